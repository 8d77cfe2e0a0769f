/*
 * Tracks keyboard input for the active language in two ways: Update stores the text typed this
 * frame in pressedKey, while OnGUI records the KeyCode of each key-down event in PressedKey and
 * each key-up in ReleasedKey. Key-down codes are remapped for QWERTZ layouts and for Spanish or
 * German. The language is read once in Awake from the saved setting, so a change takes effect only
 * when the component is created again. Other scripts poll these public members; nothing here
 * clears them, so each holds its last value until the next key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// This class handles the keyboard input
    /// </summary>
    public class KeyboardReader : MonoBehaviour
    {
        private Dictionary dictionary;
        private bool isCzech;
        private bool isSpanish;
        private bool isGerman;
        /// <summary>
        /// Language codes whose keyboards have Z and Y in swapped places compared with QWERTY.
        /// </summary>
        private List<string> qwertzLanguages;
        
        /// <summary>
        /// Public variable giving access to the currently pressed key
        /// </summary>
        public string pressedKey;
        

        /// <summary>
        /// Reads the active language and prepares the key buffer
        /// </summary>
        void Awake()
        {
            // Prepare for special keyboard layouts
            qwertzLanguages = new List<string>(new string[] { "hr_HR", "sr_Latn", "de_DE","cs_CZ" });
            // ActiveLanguage is static, so every KeyboardReader shares it, and the one that wakes
            // last sets it.
            ActiveLanguage = PlayerPrefs.GetString("language", "en_US");
            isCzech = ActiveLanguage.Equals("cs_CZ");
            isSpanish = ActiveLanguage.Equals("es_ES");
            isGerman = ActiveLanguage.Equals("de_DE");
            keyCodesBuffer = new List<KeyCode>();
        }

        /// <summary>
        /// Stores the typed input string
        /// </summary>
        void Update()
        {
            if (Input.anyKeyDown)
            {
                var key = Input.inputString;
                if (!string.IsNullOrEmpty(key))
                {
                    // Keys that type no character, such as Shift or the arrows, give empty input
                    // and leave the previous text in place.
                    pressedKey = key;
                }
            }
        }

        /// <summary>
        /// Maps pressed keys to the active language's keyboard layout
        /// </summary>
        void OnGUI()
        {
            // OnGUI can run several times per frame, once for each GUI event, so each key event is
            // handled here on its own.
            var e = Event.current;
            if (e.type == EventType.KeyDown)
            {
                if (e.keyCode != KeyCode.None)
                {
                    Debug.Log(string.Format("Pressed key: {0}, Character: {1}", e.keyCode, e.character));
                    // The raw KeyCode is stored first and then rewritten in place by the remaps
                    // below.
                    PressedKey = e.keyCode;
                    
                    // switch Z and Y for certain languages
                    if (qwertzLanguages.Contains(ActiveLanguage))
                    {
                        // The else-if makes this a true swap, Z to Y and Y to Z, without the
                        // second test undoing the first.
                        if (PressedKey == KeyCode.Z)
                        {
                            PressedKey = KeyCode.Y;
                        }
                        else if (PressedKey == KeyCode.Y)
                        {
                            PressedKey = KeyCode.Z;
                        }
                    }

                    // remap keys for es_ES and de_DE
                    if (isSpanish || isGerman)
                    {
                        // Applied after the Z/Y swap, so German gets both remaps; the else-if
                        // chain changes each event at most once, e.g. Semicolon becomes
                        // LeftBracket and is not then turned into Minus.
                        if (PressedKey == KeyCode.BackQuote)
                        {
                            PressedKey = KeyCode.Semicolon;
                        }
                        else if (PressedKey == KeyCode.Quote) // German a
                        {
                            PressedKey = KeyCode.Quote;
                        }
                        else if (PressedKey == KeyCode.Semicolon) // German o
                        {
                            PressedKey = KeyCode.LeftBracket;
                        }
                        else if (PressedKey == KeyCode.LeftBracket) // German ß
                        {
                            PressedKey = KeyCode.Minus;
                        }
                    }

                    // Print buffer
                    foreach (var keyCode in keyCodesBuffer)
                    {
                        print(keyCode);
                    }
                }
            }

            // Record released key
            if (e.type == EventType.KeyUp)
            {
                // Kept separately from PressedKey; a later key-down does not reset it.
                ReleasedKey = e.keyCode;
            }
        }

        /// <summary>
        /// Accesses currently pressed keycode
        /// </summary>
        /// <value>KeyCode</value>
        public KeyCode PressedKey { get; set; }

        /// <summary>
        /// Currently active language
        /// </summary>
        public static string ActiveLanguage;
        
        /// <summary>
        /// Accesses currently released keycode
        /// </summary>
        /// <value>KeyCode</value>
        public KeyCode ReleasedKey { get; set; }
        
        public List<KeyCode> keyCodesBuffer;

        public bool shiftClicked;
        public bool quoteClicked;
    }
}
