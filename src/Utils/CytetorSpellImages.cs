/*
 * Pairs a word with its image and audio filenames; Dictionary builds one from the first three
 * attributes of each spell-image section element.
 */
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// This class holds the spell image names
    /// </summary>
    public class CytetorSpellImages
    {
        public CytetorSpellImages(string word, string imageName, string audioName)
        {
            Word = word;
            ImageName = imageName;
            AudioName = audioName;
        }

        public string Word { get; set; }
        public string ImageName { get; set; }
        public string AudioName { get; set; }
    }
}
