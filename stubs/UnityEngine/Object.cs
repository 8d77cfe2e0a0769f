/*
 * Stand-in for the engine's objects: Object, GameObject, the components and their transforms. The
 * engine is not rebuilt; the messages, activation and scene rules that the scripts rely on are
 * kept (see Host.cs for the frames).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target is Component component ? component.gameObject : target as GameObject;
            if (gameObject != null)
            {
                // In this stub, a child object's call marks its whole root tree as persistent.
                // Unity works only on root objects or components on them, and for other objects it
                // warns and keeps nothing.
                gameObject.transform.Root.gameObject.persistent = true;
            }
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // In this stub, worldPositionStays is ignored and the original must be a GameObject,
            // so a component original throws InvalidCastException. Unity accepts a component and
            // returns that component on the copy.
            return (T)(Object)Host.Clone((GameObject)(Object)original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // In this stub, the rotation argument is ignored, unlike Unity, which applies it to
            // the copy.
            return (T)(Object)Host.Clone((GameObject)(Object)original, null, position);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;
        internal bool prefab;

        public GameObject(string name)
        {
            this.name = name;
            // In this stub, every object is given a RectTransform, unlike Unity, where a new
            // GameObject gets a plain Transform.
            AddComponent<RectTransform>();
            Host.objects.Add(this);
        }

        public GameObject() : this("New Game Object")
        {
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            Host.ActivityChanged(this, before);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            Host.Activate(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return SelfAndActiveDescendants().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return SelfAndActiveDescendants().SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// This object, then its active descendants, depth first.
        /// </summary>
        private IEnumerable<GameObject> SelfAndActiveDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    foreach (GameObject descendant in child.gameObject.SelfAndActiveDescendants())
                    {
                        yield return descendant;
                    }
                }
            }
        }

        /// <summary>
        /// Finds an active object of the scene by name, or by a path of names such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject gameObject in Host.SceneObjects())
            {
                Transform transform = gameObject.transform;
                int i = path.Length - 1;
                while (i >= 0 && transform != null && transform.name == path[i])
                {
                    transform = transform.parent;
                    i--;
                }
                if (i < 0)
                {
                    return gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // In this stub, any tag string is accepted, and one that no object carries gives null.
            // Unity throws for a tag that is not defined in the project.
            return Host.SceneObjects().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.SceneObjects().Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public Component GetComponentInChildren(Type type)
        {
            return gameObject.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour)
                {
                    if (value)
                    {
                        Host.Activate(behaviour);
                    }
                    else
                    {
                        Host.Disable(behaviour);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Host.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            Host.Step(coroutine);
            return coroutine;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 localPosition { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        internal Transform Root
        {
            get { return parentTransform == null ? this : parentTransform.Root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A direct child by name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// In this stub, worldPositionStays is ignored and localPosition and localScale never
        /// change. Unity adjusts the local values when worldPositionStays is true, so the world
        /// position stays the same.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool before = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            Host.ActivityChanged(gameObject, before);
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Rect rect
        {
            // In this stub, the rect is always centred on the pivot, with sizeDelta as its full
            // size. In Unity, the rect depends on the anchors and the pivot as well.
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int readyFrame;
        internal double readyTime;
        internal bool endOfFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
