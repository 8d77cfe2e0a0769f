/*
 * Builds and drives an on-screen keyboard. At Awake it finds every object tagged "Key" and reads
 * Czech or default layout from PlayerPrefs. It parses each key object's name as a KeyCode to label
 * and colour it from the language dictionary. SelectKey highlights a key by wrapping it in a
 * shadow-key copy. It then adds a border at the end of the frame, if requested, and flags the
 * key's CytetorKey to animate. selectedKeys is a queue shared by SelectKey and both coroutines.
 * DeselectKey destroys borders, and AddKeyChooser and AddNumberChooser make eligible keys
 * clickable for exercises.
 */
using Activities;
using Activities.First_Exercise;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace CytetorKeyboard
{
    public class CytetorKeyboard : MonoBehaviour
    {
        public static KeyCode[] SecondaryKeyCodes = CzechSpecialKeys.SecondaryKeyCodes;

        [SerializeField] private Material redKey;
        [SerializeField] private Material blueKey;
        [SerializeField] private Material orangeKey;
        [SerializeField] private Material skyblueKey;
        [SerializeField] private GameObject shadowKey;
        private GameObject keyBorder;
        /// <summary>
        /// Borders in creation order. DeselectKey removes either the oldest one or all of them.
        /// </summary>
        private List<GameObject> selectedKeyBorders;
        /// <summary>
        /// Queue of keys waiting for their end-of-frame coroutine. SelectKey enqueues one, and each
        /// WaitForAnimation removes the front entry. WaitForAnimationWithBorder is started first,
        /// so it reads that same front entry before it is removed.
        /// </summary>
        private List<GameObject> selectedKeys;
        private Dictionary dictionary;
        private GameObject selectedKey;
        public GameObject[] cytetorKeys;

        private bool isCzech;
        void Awake()
        {
            // FindGameObjectWithTag returns null when no object has the tag, so a scene without a
            // "Dictionary" object fails here.
            this.dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            cytetorKeys = GameObject.FindGameObjectsWithTag("Key");
            this.keyBorder = GameObject.FindGameObjectWithTag("CytetorBorder");
            // Czech layout applies only when the stored language is exactly "cs_CZ". An unset
            // preference counts as "en_US".
            isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
            selectedKeyBorders = new List<GameObject>();
            selectedKeys = new List<GameObject>();
            this.AssignKeys();
        }

        public void SelectKey(string key, bool animate = true, bool border = true)
        {
            try
            {
                // Single throws when no key or more than one key has this name. The exception is
                // printed and the method returns before any state changes. Keys renamed "Not
                // Selectable" by AssignKeys can't match a real key name.
                this.selectedKey = cytetorKeys.Single(o => o.name.Equals(key));
                this.selectedKeys.Add(selectedKey);
            }
            catch (Exception e)
            {
                print(e.Message);
                return;
            }
            Transform parent = this.selectedKey.transform;
            if (parent.childCount > 1)
            {
                // In the non-Czech layout, a Row1 key with more than two children is not selected.
                // Its queue entry is undone, and no shadow, border or animation is made.
                if (parent.childCount > 2 && parent.parent.name.Equals("Row1") && !isCzech)
                {
                    this.selectedKeys.RemoveAt(this.selectedKeys.Count - 1);
                    return;
                }
            }
            // After this call the key's parent is the shadow wrapper, so the row is its
            // grandparent. WaitForAnimationWithBorder therefore climbs three levels to find
            // "Row1".
            this.EncapsulateKey();
            if (border)
                this.StartCoroutine(WaitForAnimationWithBorder(parent));
            else
            {
                // Without a border, Size is set right away, because CytetorKey uses it to choose
                // the animation.
                Vector2 keySize = parent.gameObject.GetComponent<RectTransform>().sizeDelta;
                selectedKey.GetComponent<CytetorKey>().Size = keySize.x;
            }
            // With animate false, the key is still dequeued, but its Selected flag is set to
            // false, so no animation plays.
            this.StartCoroutine(WaitForAnimation(animate));
        }

        private IEnumerator WaitForAnimation(bool animate)
        {
            yield return new WaitForEndOfFrame();
            this.selectedKeys.First().GetComponent<CytetorKey>().Selected = animate;
            this.selectedKeys.RemoveAt(0);
        }

        private IEnumerator WaitForAnimationWithBorder(Transform parent)
        {
            yield return new WaitForEndOfFrame();
            // The border is instantiated with world position kept, then its local position is
            // reset to centre it on the key.
            this.selectedKeyBorders.Add(Instantiate(this.keyBorder, parent, true));
            RectTransform keyBorderRect = this.selectedKeyBorders[this.selectedKeyBorders.Count - 1].GetComponent<RectTransform>();
            keyBorderRect.localPosition = new Vector2(0, 0);
            Vector2 keySize = parent.gameObject.GetComponent<RectTransform>().sizeDelta;
            // The border width copies the key width and its height is set to 0. Size gets the same
            // width, so a 130-wide key later plays KeySelection2 and KeyBorderSelection2.
            keyBorderRect.sizeDelta = new Vector2(keySize.x, 0);
            this.selectedKeys.First().GetComponent<CytetorKey>().Size = keySize.x;
            Color col;
            // For Row1 keys, the border moves to first sibling, so it draws beneath the key's
            // other children, and is black. Keys in other rows get a dark red border.
            if (parent.parent.parent.name.Equals("Row1"))
            {
                this.selectedKeyBorders.Last().transform.SetAsFirstSibling();
                ColorUtility.TryParseHtmlString("#000000", out col);
            }
            else ColorUtility.TryParseHtmlString("#8B0000", out col);
            this.selectedKeyBorders[selectedKeyBorders.Count - 1].GetComponent<Image>().color = col;
        }

        /// <summary>
        /// Puts a shadow-key instance at the key's sibling index so it takes the key's place in the
        /// layout, then moves the key inside it. The shadow is forced to 130x60 only for keys about
        /// 130 wide. Other keys keep the prefab's size.
        /// </summary>
        private void EncapsulateKey()
        {
            GameObject shadowKey = Instantiate(this.shadowKey, this.selectedKey.transform.parent, false);
            shadowKey.transform.SetSiblingIndex(this.selectedKey.transform.GetSiblingIndex());
            shadowKey.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 0);
            RectTransform selectedKeyRect = this.selectedKey.GetComponent<RectTransform>();
            if (selectedKeyRect.sizeDelta.x > 129 && selectedKeyRect.sizeDelta.x < 131)
                shadowKey.GetComponent<RectTransform>().sizeDelta = new Vector3(130, 60, 0);
            this.selectedKey.transform.SetParent(shadowKey.transform);
        }

        /// <summary>
        /// With oneKey, only the oldest border is destroyed. Otherwise all borders go, whether
        /// there are several or one, and an empty list is a no-op. Only borders are removed; shadow
        /// wrappers from EncapsulateKey stay in place.
        /// </summary>
        public void DeselectKey(bool oneKey = false)
        {
            if (this.selectedKeyBorders.Count == 0) return;
            if (!oneKey)
            {
                
                if (this.selectedKeyBorders.Count > 1)
                {
                    foreach (GameObject selectedKeyBorder in this.selectedKeyBorders)
                        Destroy(selectedKeyBorder);
                    this.selectedKeyBorders.Clear();
                }
                else
                {
                    // Destroy takes effect later in the frame, but the list entry is dropped
                    // immediately so later calls don't see it.
                    Destroy(this.selectedKeyBorders.Last());
                    this.selectedKeyBorders.Remove(this.selectedKeyBorders.Last());
                }
            }
            else
            {
                Destroy(this.selectedKeyBorders.First());
                this.selectedKeyBorders.Remove(this.selectedKeyBorders.First());
                
            }
            
        }

        /// <summary>
        /// Any key whose name doesn't parse as a KeyCode, or isn't in the dictionary, falls into
        /// the catch and keeps its default look. Czech "Alpha" keys show DigitInDigitLetter
        /// left-aligned with an 8-unit margin. They also activate child 0 to show Content.
        /// </summary>
        private void AssignKeys()
        {
            foreach(GameObject cytetorKey in this.cytetorKeys)
            {
                KeyCode keyCode;
                Utils.CytetorKey key;
                try
                {
                    if (isCzech && cytetorKey.name.Contains("Alpha"))
                    {
                        key = this.dictionary.cytetorLanguage.CytetorKeyDictionary[(KeyCode)Enum.Parse(typeof(KeyCode), cytetorKey.name)];
                        TextMeshProUGUI text = cytetorKey.GetComponentInChildren<TextMeshProUGUI>();
                        text.text = key.DigitInDigitLetter;
                        RectTransform digitLetterRec = cytetorKey.transform.GetChild(1).gameObject.GetComponent<RectTransform>();
                            
                        text.alignment = TextAlignmentOptions.Left;
                        text.margin = new Vector4(8, 0, 0, 0);
                        GameObject digitName = cytetorKey.transform.GetChild(0).gameObject;
                        digitName.SetActive(true);
                        digitName.GetComponent<TextMeshProUGUI>().text = key.Content;
                    }
                    else
                    {
                        keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), cytetorKey.name);
                        // Secondary keys are still labelled and coloured, but the new name no
                        // longer parses as a KeyCode. They are therefore skipped by SelectKey
                        // lookups and both chooser methods.
                        if (SecondaryKeyCodes.Contains(keyCode))
                        {
                            cytetorKey.name = "Not Selectable";
                        }
                        key = dictionary.cytetorLanguage.CytetorKeyDictionary[keyCode];
                        cytetorKey.GetComponentInChildren<TextMeshProUGUI>().text = key.Content;
                    }
                }
                catch
                {
                    continue;
                }
                // Digit and DigitLetter keys share the red material. Control keys get a tint
                // colour instead of a material, and unlisted types keep their default.
                switch (key.KeyType)
                {
                    case CytetorKeyType.Consonant:
                        cytetorKey.GetComponent<Image>().material = this.blueKey;
                        break;
                    case CytetorKeyType.Vowel:
                        cytetorKey.GetComponent<Image>().material = this.skyblueKey;
                        break;
                    case CytetorKeyType.Digit:
                    case CytetorKeyType.DigitLetter:
                        cytetorKey.GetComponent<Image>().material = this.redKey;
                        break;
                    case CytetorKeyType.Punctuation:
                        cytetorKey.GetComponent<Image>().material = this.orangeKey;
                        break;
                    case CytetorKeyType.Control:
                        Color col;
                        ColorUtility.TryParseHtmlString("#689522", out col);
                        cytetorKey.GetComponent<Image>().color = col;
                        break;
                }
            }
        }

        /// <summary>
        /// Makes clickable only keys that have children and are a consonant, vowel or DigitLetter
        /// with a non-empty ImageName. In the Czech layout, Row1 keys also need to be letter-number
        /// keys. Transition None keeps the Button from tinting the key.
        /// </summary>
        public void AddKeyChooser()
        {
            foreach(GameObject cytetorKey in this.cytetorKeys)
            {
                if (cytetorKey.transform.childCount != 0)
                {
                    GameObject firstExerciseChoice;
                    try
                    {
                        KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), cytetorKey.name);
                        if (isCzech && cytetorKey.transform.parent.name.Equals("Row1") && !CzechSpecialKeys.LetterNumberKeyCodes.Contains(keyCode))
                            continue;
                        Utils.CytetorKey key = dictionary.cytetorLanguage.CytetorKeyDictionary[keyCode];
                        if ((key.KeyType != CytetorKeyType.Consonant && key.KeyType != CytetorKeyType.Vowel && key.KeyType != CytetorKeyType.DigitLetter)
                            || String.IsNullOrEmpty(key.ImageName))
                            continue;
                    }
                    catch
                    {
                        continue;
                    }
                    // The chooser goes on the second child when there are exactly two children,
                    // otherwise on the first.
                    if (cytetorKey.transform.childCount == 2)
                        firstExerciseChoice = cytetorKey.transform.GetChild(1).gameObject;
                    else
                        firstExerciseChoice = cytetorKey.transform.GetChild(0).gameObject;
                    firstExerciseChoice.AddComponent<KeyChooser>();
                    firstExerciseChoice.AddComponent<Button>();
                    firstExerciseChoice.GetComponent<Button>().transition = Selectable.Transition.None;
                }
            }
        }

        /// <summary>
        /// Same pattern as AddKeyChooser, but for Digit and DigitLetter keys with an image. It
        /// always targets the second child.
        /// </summary>
        public void AddNumberChooser()
        {
            foreach (GameObject cytetorKey in this.cytetorKeys)
            {
                if (cytetorKey.transform.childCount != 0)
                {
                    try
                    {
                        KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), cytetorKey.name);
                        Utils.CytetorKey key = dictionary.cytetorLanguage.CytetorKeyDictionary[keyCode];
                        if ((key.KeyType != CytetorKeyType.Digit && key.KeyType != CytetorKeyType.DigitLetter)
                            || String.IsNullOrEmpty(key.ImageName))
                            continue;
                    }
                    catch
                    {
                        continue;
                    }

                    GameObject firstExerciseChoice = cytetorKey.transform.GetChild(1).gameObject;
                    firstExerciseChoice.AddComponent<KeyChooser>();
                    firstExerciseChoice.AddComponent<Button>();
                    firstExerciseChoice.GetComponent<Button>().transition = Selectable.Transition.None;
                }
            }
        }
    }
}
