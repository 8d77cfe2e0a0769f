/*
 * Loads the chosen language's data from an XML file in the streaming assets folder into public
 * fields that other scripts read. On Awake, and whenever ResetLanguage is called, SetUserLanguage
 * first scans the languages section. It fills cytetorLanguages with every language ID and name, and
 * cytetorLanguageDictionary with all attributes of the chosen language's element. GetLanguageData
 * then treats those attribute values as section IDs and builds a fresh CytetorLanguage from the
 * matching sections, choosing a parser by each section's element name. Each read reopens the file
 * from its start, and the dictionaries and cytetorLanguage are replaced rather than merged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Reads in the Cytetor 3's dictionary XML file
    /// </summary>
    public class Dictionary : MonoBehaviour
    {
        /// <summary>
        /// Name of the dictionary file
        /// </summary>
        private const string FileName = "Cytetor_Dictionary.xaml";

        /// <summary>
        /// Holds the reference of the text asset file
        /// </summary>
        private TextAsset dictionaryAsset;

        /// <summary>
        /// This dictionary holds the currently set language's key/value pairs
        /// </summary>
        public Dictionary<string, string> cytetorLanguageDictionary;

        /// <summary>
        /// This dictionary holds all language's initials and names (e.g. en_US, English)
        /// </summary>
        public Dictionary<string, string> cytetorLanguages;

        /// <summary>
        /// This member holds the reference to the CytetorLanguage object
        /// </summary>
        public CytetorLanguage cytetorLanguage;
        
        /// <summary>
        /// Loads the language data as soon as the component is created, so it is in place before
        /// the Start methods of objects loaded with it run.
        /// </summary>
        private void Awake()
        {
            ResetLanguage();
        }

        /// <summary>
        /// This method is used to reset the keyboard language (if changed on the Settings Menu)
        /// </summary>
        public void ResetLanguage()
        {
            // SetUserLanguage must run first: GetLanguageData reads
            // cytetorLanguageDictionary["Name"] and walks its values, so on the first call it would
            // otherwise find the dictionary still null, and on later calls it would load the
            // previously chosen language.
            SetUserLanguage();
            GetLanguageData();
        }

        /// <summary>
        /// This method reads the dictionary XML file and sets all the according attributes and objects
        /// </summary>
        private void GetLanguageData()
        {
            // Instantiate the CytetorLanguage object and all other objects
            cytetorLanguage = new CytetorLanguage()
            {
                Name = cytetorLanguageDictionary["Name"],
                SpellImages = new List<CytetorSpellImages>(),
                InterfaceStrings = new Dictionary<string, string>(),
                ImageNames = new Dictionary<string, string>(),
                CytetorKeyDictionary = new Dictionary<KeyCode?, CytetorKey>()
            };

            // The CytetorLanguage above needs a Name entry, so a language element without a Name
            // attribute makes the indexer throw before the file is opened; after that the file is
            // scanned once, and every start element is compared against each value of
            // cytetorLanguageDictionary.
            using (XmlReader reader = XmlReader.Create(GetPath()))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        // Get the sections named by the current language's entries
                        foreach (KeyValuePair<string, string> keyValuePair in cytetorLanguageDictionary)
                        {
                            // selection is one attribute value of the language element; for
                            // example, if that element had SpellImages="img_en", a start element
                            // with ID="img_en" is read as a section.
                            string selection = keyValuePair.Value;
                            if (reader.HasAttributes && reader.GetAttribute("ID") != null && reader.GetAttribute("ID").Equals(selection))
                            {
                                // ReadSubtree confines the inner reader to this section, and once
                                // it is disposed the outer reader sits on the section's end
                                // element, so the outer scan resumes after the section.
                                using (XmlReader innerReader = reader.ReadSubtree())
                                {
                                    innerReader.MoveToContent();
                                    // The section's element name, not its ID, picks the parser
                                    // below; a section with any other name is read through but
                                    // adds nothing.
                                    string sectionName = innerReader.Name;
                                    while (innerReader.MoveToNextAttribute())
                                    {
                                        // Moves across the section's own attributes until it
                                        // reaches the one equal to selection, then reads onward
                                        // from there; the first pass of the do loop sits on an
                                        // attribute node, so only the section's descendant
                                        // elements are parsed.
                                        if (innerReader.Value == selection)
                                        {
                                            do
                                            {
                                                // Text, whitespace and end-element nodes are
                                                // skipped; items and secondaryItems are created anew
                                                // for every child element, so attributes never mix
                                                // between elements.
                                                if (innerReader.NodeType == XmlNodeType.Element)
                                                {
                                                    List<string> items = new List<string>();
                                                    Dictionary<string, string> secondaryItems = new Dictionary<string, string>();
                                                    while (innerReader.MoveToNextAttribute())
                                                    {
                                                        switch (sectionName)
                                                        {
                                                            case "CytetorSpellImageCollection":
                                                                // Attribute values are collected in document order,
                                                                // whatever the attribute names are.
                                                                items.Add(innerReader.Value);
                                                                break;
                                                            case "CytetorInterfaceLanguageDictionary":
                                                                // ReadString returns the element's text, keyed here
                                                                // by the current attribute's value; a key that
                                                                // already exists makes Add throw.
                                                                cytetorLanguage.InterfaceStrings.Add(innerReader.Value, innerReader.ReadString());
                                                                break;
                                                            case "CytetorImageDictionary":
                                                                // Same pattern as the interface strings: the
                                                                // attribute value becomes the key and the element
                                                                // text the value.
                                                                cytetorLanguage.ImageNames.Add(innerReader.Value, innerReader.ReadString());
                                                                break;
                                                            case "CytetorKeyDictionary":
                                                                // Unlike the other sections, keys here are attribute
                                                                // names, so the loop below can map each one to a
                                                                // CytetorKey property.
                                                                secondaryItems.Add(innerReader.Name, innerReader.Value);
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                    }

                                                    switch (sectionName)
                                                    {
                                                        case "CytetorSpellImageCollection":
                                                            // Expects at least three attributes in word, image,
                                                            // audio order; fewer makes the indexing throw, and
                                                            // extra ones are ignored.
                                                            cytetorLanguage.SpellImages.Add(new CytetorSpellImages(items[0], items[1], items[2]));
                                                            break;
                                                        case "CytetorKeyDictionary":
                                                            // keyCode carries over between the attributes of one
                                                            // element: the ID entry must be enumerated first to
                                                            // create the CytetorKey the other attributes fill,
                                                            // otherwise they land on an existing KeyCode.A
                                                            // entry, or throw if there is none.
                                                            KeyCode keyCode = KeyCode.A;
                                                            foreach (KeyValuePair<string, string> secondaryItem in secondaryItems)
                                                            {
                                                                bool isKeyCodeKey = secondaryItem.Key.Equals("ID");
                                                                if (isKeyCodeKey) // Is beginning --> instantiate new CytetorKey object
                                                                {
                                                                    // Enum.Parse converts the ID text to a KeyCode by
                                                                    // name, e.g. ID="Semicolon" gives KeyCode.Semicolon;
                                                                    // an unknown name throws, and a KeyCode already
                                                                    // added by an earlier element makes Add throw.
                                                                    keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), secondaryItem.Value);
                                                                    cytetorLanguage.CytetorKeyDictionary.Add(keyCode, new CytetorKey());
                                                                }
                                                                else if (secondaryItem.Key.Equals("KeyType"))
                                                                {
                                                                    CytetorKeyType type = (CytetorKeyType)System.Enum.Parse(typeof(CytetorKeyType), secondaryItem.Value);
                                                                    // Reflection sets the property whose name equals the
                                                                    // attribute name; KeyType and PossibleFollowUpKey
                                                                    // are parsed first because those properties are
                                                                    // enums, not strings.
                                                                    cytetorLanguage.CytetorKeyDictionary[keyCode].GetType().GetProperty(secondaryItem.Key).SetValue(cytetorLanguage.CytetorKeyDictionary[keyCode], type);
                                                                }
                                                                else if (secondaryItem.Key.Equals("PossibleFollowUpKey"))
                                                                {
                                                                    KeyCode possibleFollowUpKey = (KeyCode)System.Enum.Parse(typeof(KeyCode), secondaryItem.Value);
                                                                    cytetorLanguage.CytetorKeyDictionary[keyCode].GetType().GetProperty(secondaryItem.Key).SetValue(cytetorLanguage.CytetorKeyDictionary[keyCode], possibleFollowUpKey);
                                                                }
                                                                else
                                                                {
                                                                    // Every other attribute is assigned as a string, so
                                                                    // its name must match a string property of CytetorKey
                                                                    // exactly, e.g. ImageAudioName.
                                                                    cytetorLanguage.CytetorKeyDictionary[keyCode].GetType().GetProperty(secondaryItem.Key).SetValue(cytetorLanguage.CytetorKeyDictionary[keyCode], secondaryItem.Value);
                                                                }
                                                            }

                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                }
                                            } while (innerReader.Read());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method reads a specific xml element
        /// </summary>
        /// <returns>Parsed string from element</returns>
        /// <param name="selection">Selection.</param>
        /// <param name="target">Target.</param>
        private string ReadXml(string selection, string target)
        {
            // Looks up one value in the section whose ID equals selection, reopening the file on
            // each call; it stops at the first match and returns it.
            using (XmlReader reader = XmlReader.Create(GetPath()))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement()) // Find start element
                    {
                        if (reader.HasAttributes && reader.GetAttribute("ID") != null && reader.GetAttribute("ID").Equals(selection)) // Find specific section
                        {
                            using (XmlReader innerReader = reader.ReadSubtree())
                            {
                                innerReader.MoveToContent();
                                while (innerReader.MoveToNextAttribute()) // Find attribute within section
                                {
                                    if (innerReader.Value == selection) // Selection is "ImageNames"
                                    {
                                        do
                                        {
                                            if (innerReader.NodeType == XmlNodeType.Element)
                                            {
                                                while (innerReader.MoveToNextAttribute())
                                                {
                                                    // Return content of specific element within section
                                                    if (innerReader.AttributeCount > 1) // Look for SpecificKey
                                                    {
                                                        // Elements with several attributes match on a
                                                        // Content attribute equal to target upper-cased,
                                                        // e.g. target "b" matches Content="B" and returns
                                                        // "B".
                                                        if (innerReader.Name.Equals("Content") && innerReader.Value.Equals(target.ToUpper()))
                                                        {
                                                            return innerReader.Value;
                                                        }
                                                    }
                                                    else if (innerReader.Name.Equals("ID") && innerReader.Value.Equals(target))
                                                    {
                                                        // Elements with a single attribute match on an ID
                                                        // equal to target exactly and return their text.
                                                        return innerReader.ReadString();
                                                    }
                                                }
                                            }
                                        } while (innerReader.Read());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no section or element matched.
            return "";
        }

        /// <summary>
        /// This method sets the dictionary according to the language set on Settings Menu (otherwise default language is to be selected)
        /// </summary>
        private void SetUserLanguage()
        {
            // Fresh dictionaries on every call, so after a language change no entries of the
            // previous language remain and Add cannot collide with old keys.
            cytetorLanguageDictionary = new Dictionary<string, string>();
            cytetorLanguages = new Dictionary<string, string>();
            string language = PlayerPrefs.GetString("language", "en_US");

            using (XmlReader reader = XmlReader.Create(GetPath()))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        // Only the element with ID "languages" is read as the language list.
                        if (reader.HasAttributes && reader.GetAttribute("ID") != null && reader.GetAttribute("ID").Equals("languages"))
                        {
                            using (XmlReader innerReader = reader.ReadSubtree())
                            {
                                innerReader.MoveToContent();
                                // The list is read only if some attribute of the languages element
                                // has the chosen code as its value; otherwise both dictionaries
                                // stay empty, and GetLanguageData then throws on the missing Name.
                                while (innerReader.MoveToNextAttribute())
                                {
                                    if (innerReader.Value == language)
                                    {
                                        // As in GetLanguageData, the loop starts on an attribute
                                        // node, so the languages element itself is skipped and
                                        // each descendant element is visited once.
                                        do
                                        {
                                            if (innerReader.NodeType == XmlNodeType.Element)
                                            {
                                                if (innerReader.GetAttribute("ID") != null)
                                                {
                                                    // Each language element with an ID is listed, e.g.
                                                    // en_US mapped to its Name attribute, which is null
                                                    // if that attribute is absent; a repeated ID makes
                                                    // Add throw.
                                                    cytetorLanguages.Add(innerReader.GetAttribute("ID"), innerReader.GetAttribute("Name"));
                                                }
                                                if (language.Equals(innerReader.GetAttribute("ID")))
                                                {
                                                    // For the chosen language, all of its attributes, ID
                                                    // and Name included, are copied by attribute name;
                                                    // GetLanguageData later uses their values as section
                                                    // IDs.
                                                    while (innerReader.MoveToNextAttribute())
                                                    {
                                                        cytetorLanguageDictionary.Add(innerReader.Name, innerReader.Value);
                                                    }
                                                }
                                            }
                                        } while (innerReader.Read());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private string GetPath()
        {
            // The file is looked up by path inside StreamingAssets, whose contents Unity copies
            // unchanged into the build.
            return Application.streamingAssetsPath + "/" + FileName;
        }
    }
}
