using UnityEngine;
using UnityEngine.Events;

namespace Utils
{
    /// <summary>
    /// This class holds key names
    /// </summary>
    public class CytetorKey
    {
        /// <summary>
        /// This refers to a character or key name (keyboard configuration)
        /// </summary>
        /// <value>Character or key name to be displayed</value>
        public string Content { get; set; }

        /// <summary>
        /// This specifies the key's type
        /// </summary>
        /// <value>CytetorKeyType</value>
        public CytetorKeyType KeyType { get; set; }

        /// <summary>
        /// This refers to the key's respective image filename
        /// </summary>
        /// <value>Filename of valid image</value>
        public string ImageName { get; set; }

        /// <summary>
        /// This refers to the main audio filename
        /// </summary>
        /// <value>Filename of valid audio</value>
        public string AudioName { get; set; }

        /// <summary>
        /// This refers to the audio containing the key's content (letter) read by the TTS voice
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string ContentAudioName { get; set; }

        /// <summary>
        /// This refers to the key's most likely sequential content (letter) audio
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string PossibleFollowUpContentAudioName { get; set; }

        /// <summary>
        /// This refers to the audio combining the content (letter) and image (word)
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string ImageAudioName { get; set; }

        /// <summary>
        /// This refers to the key's most likely sequential (content + image) audio
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string PossibleFollowUpImageAudioName { get; set; }

        /// <summary>
        /// This refers to the key's most likely sequential key press
        /// </summary>
        /// <value>KeyCode to be pressed next</value>
        public KeyCode PossibleFollowUpKey { get; set; }

        /// <summary>
        /// This refers to the key's most likely sequential image filename
        /// </summary>
        /// <value>Filename of valid image</value>
        public string PossibleFollowUpImageName { get; set; }

        /// <summary>
        /// This refers to the key's most likely sequential audio filename
        /// </summary>
        /// <value>Filename of valid audio</value>
        public string PossibleFollowUpAudioName { get; set; }

        /// <summary>
        /// This refers to the special key content (i.e. for diacritics)
        /// </summary>
        /// <value>Special character(s)</value>
        public string SpecialContent { get; set; }

        /// <summary>
        /// This refers to the special key image name (i.e. for diacritics)
        /// </summary>
        /// <value>Filename of valid image</value>
        public string SpecialImageName { get; set; }

        /// <summary>
        /// This refers to the special key audio name (i.e. for diacritics)
        /// </summary>
        /// <value>Filename of valid audio</value>
        public string SpecialAudioName { get; set; }

        /// <summary>
        /// This refers to the special key content audio name (i.e. for diacritics)
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string SpecialContentAudioName { get; set; }

        /// <summary>
        /// This refers to the special key content + image audio name (i.e. for diacritics)
        /// </summary>
        /// <value>Filename of valid TTS audio</value>
        public string SpecialImageAudioName { get; set; }
        
        /// <summary>
        /// This refers to the digit in digit letter of a word (e.g. 2 for 23, 3 for 323)
        /// </summary>
        /// <value>Digit character</value>
        public string DigitInDigitLetter { get; set; }
    }
}
