/*
 * Stand-in for the engine's events and UI parts (UnityEngine.Events, UnityEngine.UI,
 * UnityEngine.EventSystems and TMPro): the state that scripts set and read, and the events that
 * the host fires for clicks, edits and choices. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>
        /// Calls each listener; one that throws is printed and the others still run.
        /// </summary>
        protected void Fire(params object[] args)
        {
            foreach (Delegate listener in listeners.ToList())
            {
                try
                {
                    listener.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    Host.Report(e);
                }
            }
        }

        /// <summary>
        /// A copy for a copied object: listeners on objects of the copied tree call their copies.
        /// </summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate listener in listeners)
            {
                copy.listeners.Add(listener.Target is Object target && map.TryGetValue(target, out Object mapped)
                    ? Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method)
                    : listener);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            Fire();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            Fire(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; internal set; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; internal set; }

        /// <summary>
        /// True where the pointer is over an active object (Host.PointerOver).
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return Host.PointerOver != null && Host.PointerOver.activeInHierarchy;
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public Material material { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        public bool interactable { get; set; } = true;

        public Transition transition { get; set; } = Transition.ColorTint;

        public virtual void Select()
        {
            EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class GraphicRaycaster : Behaviour
    {
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public enum TextAlignmentOptions
    {
        Left
    }

    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";

        public TextAlignmentOptions alignment { get; set; }

        public Vector4 margin { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";

        public bool readOnly { get; set; }

        public Graphic placeholder { get; set; }

        /// <summary>
        /// Fired by the host once an edit ends.
        /// </summary>
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private int current;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();

        /// <summary>
        /// Kept within the options; setting another value fires onValueChanged.
        /// </summary>
        public int value
        {
            get { return current; }
            set
            {
                int clamped = Math.Max(0, Math.Min(value, options.Count - 1));
                if (clamped == current)
                {
                    return;
                }
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(o => new OptionData(o)));
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }

        /// <summary>
        /// Nothing is drawn, so there is nothing to refresh.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }
}
