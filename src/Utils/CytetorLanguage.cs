using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// This class holds all images, characters, and key names
    /// </summary>
    public class CytetorLanguage
    {
        /// <summary>
        /// This refers to the language name
        /// </summary>
        /// <value>Language name</value>
        public string Name { get; set; }

        /// <summary>
        /// List of all pre-defined words and images of the keyboard
        /// </summary>
        /// <value>List of CytetorSpellImage objects</value>
        public List<CytetorSpellImages> SpellImages { get; set; }

        /// <summary>
        /// Dictionary with all used strings and their respective character values
        /// </summary>
        /// <value>Dictionary with string keys and grapheme/string values</value>
        public Dictionary<string, string> InterfaceStrings { get; set; }

        /// <summary>
        /// All default images which are to be (partly) changed by the user on any subsequent run
        /// </summary>
        /// <value>Dictionary with filename keys and base64 string values of images</value>
        public Dictionary<string, string> ImageNames { get; set; }

        /// <summary>
        /// CytetorKey instances for each key
        /// </summary>
        /// <value>Dictionary with KeyCode keys and CytetorKey objects</value>
        public Dictionary<KeyCode?, CytetorKey> CytetorKeyDictionary { get; set; }
    }
}
