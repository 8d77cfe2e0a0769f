/*
 * Stand-in for the engine's player loop, the part that a host program (the Player, the tests)
 * drives: it keeps the objects of the loaded scene, registers a builder for each scene name, keeps
 * prefabs out of the scene, sets each frame's input and runs the frames. No engine is rebuilt here:
 * there is no renderer, physics or asset pipeline, only the rules that the scripts rely on.
 *
 * A frame: (1) its input is set; (2) OnGUI once for each key event; (3) Start for behaviours that
 * have not started, then Update; (4) coroutines whose wait has ended, then continuations posted to
 * the main thread's SynchronizationContext; (5) LateUpdate, then coroutines waiting for the end of
 * the frame; (6) a scene asked for is loaded; (7) time moves on by DeltaTime. An exception thrown
 * by a message, a listener, a coroutine or a continuation is printed and the frame goes on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly MainThreadContext context = new MainThreadContext();
        private static int building;
        private static string pendingScene;

        internal static string sceneName = "";
        internal static int frame;
        internal static double time;

        /// <summary>
        /// Where the engine's console and the scripts print.
        /// </summary>
        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>
        /// Simulated seconds between two frames.
        /// </summary>
        public const float DeltaTime = 0.02f;

        /// <summary>
        /// Set once Application.Quit is called.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The object under the pointer, or null.
        /// </summary>
        public static GameObject PointerOver { get; set; }

        /// <summary>
        /// Destroys every object, forgets the scene builders and starts anew, with the saved
        /// preferences read from prefsFile (a file in the user's application data folder where null).
        /// </summary>
        public static void Reset(string prefsFile = null)
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            scenes.Clear();
            pendingScene = null;
            sceneName = "";
            frame = 0;
            time = 0;
            building = 0;
            QuitRequested = false;
            PointerOver = null;
            Input.Set(null, null, null, "", null);
            Screen.fullScreen = true;
            EventSystem.current = new EventSystem();
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            PlayerPrefs.Load(prefsFile ?? PlayerPrefs.DefaultFile);
            while (context.queue.TryDequeue(out _))
            {
            }
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Runs build with the messages held back, as a scene is loaded: every component that it
        /// adds gets Awake and OnEnable once build has returned, so that its fields are set first.
        /// </summary>
        public static void Build(Action build)
        {
            HashSet<MonoBehaviour> before = new HashSet<MonoBehaviour>(behaviours);
            building++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                building--;
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !before.Contains(b)).ToList())
            {
                Activate(behaviour);
            }
        }

        /// <summary>
        /// Loads the scene at once: every object not kept by DontDestroyOnLoad is destroyed and the
        /// scene's builder makes the new ones.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Log("Scene '" + name + "' couldn't be loaded: it has no builder.");
                return;
            }
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && !o.persistent && !o.prefab).ToList())
            {
                Destroy(gameObject);
            }
            sceneName = name;
            Log("scene: " + name);
            Build(build);
        }

        /// <summary>
        /// Keeps the object out of the scene: Find does not see it, it gets no messages and a scene
        /// load does not destroy it. Instantiate copies it into the scene.
        /// </summary>
        public static void MakePrefab(GameObject gameObject)
        {
            gameObject.prefab = true;
        }

        /// <summary>
        /// Active root objects of the loaded scene and of DontDestroyOnLoad, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get { return SceneObjects().Where(o => o.transform.parent == null); }
        }

        /// <summary>
        /// Runs one frame with the given input: the keys pressed this frame (each one a key-down
        /// event whose character is the matching character of text), the keys held, the keys
        /// released (key-up events), the typed text and the mouse buttons pressed.
        /// </summary>
        public static void Frame(KeyCode[] down = null, KeyCode[] held = null, KeyCode[] up = null, string text = "", int[] mouse = null)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Input.Set(down, held, up, text, mouse);

            List<MonoBehaviour> running = Running();
            for (int i = 0; i < Input.down.Length + Input.up.Length; i++)
            {
                Event.current = i < Input.down.Length
                    ? new Event { type = EventType.KeyDown, keyCode = Input.down[i], character = i < Input.inputString.Length ? Input.inputString[i] : '\0' }
                    : new Event { type = EventType.KeyUp, keyCode = Input.up[i - Input.down.Length] };
                Send(running, "OnGUI");
            }
            Event.current = null;

            foreach (MonoBehaviour behaviour in running.Where(b => !b.started).ToList())
            {
                if (IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            Send(running.Where(b => b.started).ToList(), "Update");

            foreach (Coroutine coroutine in Waiting(false))
            {
                if (!coroutine.done && coroutine.readyTime <= time + 1e-6)
                {
                    Step(coroutine);
                }
            }
            for (int n = context.queue.Count; n > 0 && context.queue.TryDequeue(out (SendOrPostCallback callback, object state) item); n--)
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }

            Send(Running().Where(b => b.started).ToList(), "LateUpdate");
            foreach (Coroutine coroutine in Waiting(true))
            {
                if (!coroutine.done)
                {
                    Step(coroutine);
                }
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }

            frame++;
            time += DeltaTime;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static void Log(string message)
        {
            Out.WriteLine(message);
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Log(e.GetType().Name + ": " + e.Message + (where == null ? "" : "\n  " + where));
        }

        /// <summary>
        /// Active objects of the scene and of DontDestroyOnLoad, in creation order.
        /// </summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.transform.Root.gameObject.prefab && o.activeInHierarchy).ToList();
        }

        private static bool Held(GameObject gameObject)
        {
            return building > 0 || gameObject.destroyed || gameObject.transform.Root.gameObject.prefab;
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy && !Held(behaviour.gameObject);
        }

        /// <summary>
        /// Behaviours that get messages this frame: those of persistent objects first, then the
        /// scene's, each in creation order.
        /// </summary>
        private static List<MonoBehaviour> Running()
        {
            return behaviours.Where(IsRunning).OrderBy(b => b.gameObject.transform.Root.gameObject.persistent ? 0 : 1).ToList();
        }

        private static void Send(List<MonoBehaviour> receivers, string message)
        {
            foreach (MonoBehaviour behaviour in receivers)
            {
                if (IsRunning(behaviour))
                {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Calls a message method found by name, whatever its access, on the most derived type
        /// that declares it.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>
        /// Awake the first time that the component's object is active in the hierarchy, then
        /// OnEnable where it is enabled.
        /// </summary>
        internal static void Activate(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || component.destroyed || Held(component.gameObject) || !component.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enableCalled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        /// <summary>
        /// Sends the messages due when an object's activity in the hierarchy may have changed.
        /// </summary>
        internal static void ActivityChanged(GameObject gameObject, bool before)
        {
            bool now = gameObject.activeInHierarchy;
            if (before && !now)
            {
                Deactivated(gameObject);
            }
            else if (!before && now)
            {
                Activated(gameObject);
            }
        }

        private static void Activated(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                Activate(component);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && gameObject.activeInHierarchy)
                {
                    Activated(child.gameObject);
                }
            }
        }

        private static void Deactivated(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(behaviour);
                Disable(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivated(child.gameObject);
                }
            }
        }

        /// <summary>
        /// A behaviour's coroutines end with it.
        /// </summary>
        private static void StopCoroutines(MonoBehaviour behaviour)
        {
            behaviour.coroutines.ForEach(c => c.done = true);
            behaviour.coroutines.Clear();
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                if (gameObject.activeInHierarchy)
                {
                    Deactivated(gameObject);
                }
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                gameObject.transform.parentTransform = null;
                Forget(gameObject);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                    Disable(behaviour);
                    behaviours.Remove(behaviour);
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Forget(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                    behaviours.Remove(behaviour);
                }
            }
            gameObject.transform.children.ForEach(c => Forget(c.gameObject));
        }

        /// <summary>
        /// A deep copy of the object tree with copies of its components, their fields copied and
        /// references inside the tree pointed at the copies; Awake and OnEnable for the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            if (position.HasValue)
            {
                copy.transform.localPosition = position.Value;
            }
            building++;
            copy.transform.SetParent(parent, false);
            building--;
            if (copy.activeInHierarchy)
            {
                Activated(copy);
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.localScale = from.localScale;
            to.localPosition = from.localPosition;
            to.sizeDelta = from.sizeDelta;
            map[original] = copy;
            map[from] = to;
            foreach (Component component in original.components.Skip(1))
            {
                Component componentCopy = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(componentCopy);
                map[component] = componentCopy;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    {
                        value = mapped;
                    }
                    else if (value is UnityEventBase unityEvent)
                    {
                        value = unityEvent.Copy(map);
                    }
                    else if (value is System.Collections.IList list && value.GetType().IsGenericType)
                    {
                        value = Activator.CreateInstance(value.GetType(), list);
                    }
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield and sets what it waits for.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                coroutine.done = true;
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.endOfFrame = wait is WaitForEndOfFrame;
            coroutine.readyFrame = frame + (coroutine.endOfFrame ? 0 : 1);
            coroutine.readyTime = wait is WaitForSeconds seconds ? time + seconds.seconds : 0;
        }

        private static List<Coroutine> Waiting(bool endOfFrame)
        {
            List<Coroutine> waiting = new List<Coroutine>();
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                behaviour.coroutines.RemoveAll(c => c.done);
                waiting.AddRange(behaviour.coroutines.Where(c => c.endOfFrame == endOfFrame && c.readyFrame <= frame && !Held(behaviour.gameObject) && behaviour.gameObject.activeInHierarchy));
            }
            return waiting;
        }

        /// <summary>
        /// The engine's main-thread context: what is posted to it runs in a later frame.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                queue.Enqueue((callback, state));
            }

            public override void Send(SendOrPostCallback callback, object state)
            {
                callback(state);
            }
        }
    }
}
