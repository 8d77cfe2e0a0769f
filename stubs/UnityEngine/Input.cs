/*
 * Stand-in for the engine's input: what the host sets for the current frame (Host.Frame), read as
 * the scripts read it, and the GUI key events that OnGUI sees.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        internal static KeyCode[] down = new KeyCode[0];
        internal static KeyCode[] up = new KeyCode[0];
        private static KeyCode[] held = new KeyCode[0];
        private static int[] mouse = new int[0];

        internal static void Set(KeyCode[] keysDown, KeyCode[] keysHeld, KeyCode[] keysUp, string text, int[] mouseButtons)
        {
            down = keysDown ?? new KeyCode[0];
            held = down.Concat(keysHeld ?? new KeyCode[0]).ToArray();
            up = keysUp ?? new KeyCode[0];
            inputString = text ?? "";
            mouse = mouseButtons ?? new int[0];
        }

        /// <summary>
        /// True while a key or a mouse button is held.
        /// </summary>
        public static bool anyKey
        {
            get { return held.Length > 0 || mouse.Length > 0; }
        }

        /// <summary>
        /// True in the frame in which a key or a mouse button is pressed.
        /// </summary>
        public static bool anyKeyDown
        {
            get { return down.Length > 0 || mouse.Length > 0; }
        }

        /// <summary>
        /// The text typed this frame.
        /// </summary>
        public static string inputString { get; private set; } = "";

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouse.Contains(button);
        }
    }

    public enum EventType
    {
        KeyDown,
        KeyUp
    }

    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; internal set; }

        public KeyCode keyCode { get; internal set; }

        public char character { get; internal set; }
    }

    /// <summary>
    /// Keys by name; only None = 0 and the order of Alpha0 to Alpha9 carry meaning.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Tab,
        Return,
        KeypadEnter,
        LeftShift,
        RightShift,
        AltGr,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        Alpha6,
        Alpha7,
        Alpha8,
        Alpha9,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        BackQuote,
        Tilde,
        Minus,
        Plus,
        Equals,
        LeftBracket,
        RightBracket,
        Semicolon,
        Quote,
        Comma,
        Period,
        Slash,
        LessThan,
        Backslash,
        Backspace,
        CapsLock,
        Space
    }
}
