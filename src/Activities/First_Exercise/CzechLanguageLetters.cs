/*
 * Runs the Czech variant of a letter game: each target key shows its letter, picture and sound,
 * with extra handling for Czech letters typed with Shift plus the Plus key, for letters on the
 * number keys, and for two-letter digraphs made from a key and its follow-up key. Awake builds a
 * list of dictionary indexes, shuffled in random mode and otherwise arranged so that each letter's
 * special variant follows it. FindNextKey walks that list to pick the next target, and
 * SelectNextLetter highlights or reveals that target. CheckElement judges a key press against the
 * target and, on success, calls PlayElement and advances. The flag and index fields carry the
 * state of one step into the next, so these methods rely on being called in that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace Activities.First_Exercise
{
    public class CzechLanguageLetters : LettersGame
    {
        /// <summary>
        /// Set when the current press or target stands for the special variant, and read by
        /// PlayElement to choose between the normal and special text, image and audio.
        /// </summary>
        private bool isCzechSpecial;
        /// <summary>
        /// Set in PlayElement, outside random mode, when the pressed key has an entry in
        /// SpecialKeys; the special-content branch can only run when this is true.
        /// </summary>
        private bool checkCzechSpecial;
        private bool alphabetically;
        /// <summary>
        /// Set by SelectNextLetter when the target is a repeated entry in alphabeticalOrder, so
        /// CheckElement expects SpecialContent rather than Content; one accepted press clears it.
        /// </summary>
        private bool comboOnly;
        /// <summary>
        /// Armed when the ordered walk reaches H, so that a later FindNextKey returns to chIndex
        /// and presents the postponed digraph.
        /// </summary>
        private bool chActivate;
        private bool shiftClicked, quoteClicked;
        /// <summary>
        /// Cursor into alphabeticalOrder. It starts at -1 so that the first increment lands on 0.
        /// </summary>
        private int alphabeticalIndex;
        /// <summary>
        /// The value alphabeticalIndex had before the last step; -1 means there has been no step
        /// yet.
        /// </summary>
        private int previousIndex;
        private int chIndex;
        /// <summary>
        /// Outside random mode this is the same list object as randomOrder, reordered in place; in
        /// random mode it is never assigned.
        /// </summary>
        private List<int> alphabeticalOrder;
        /// <summary>
        /// Dictionary indexes of accepted keys from Alpha3 to Alpha6, searched by
        /// ReorderAlphabetically for letters that match another entry's SpecialContent.
        /// </summary>
        private List<int> lettersInNumbersIndexes;

        public override void Awake()
        {
            base.Awake();
            alphabetically = GameStates.GameName.Equals("Alphabetically");
            // Reads the dictionary prepared by base.Awake, so it must come after it.
            InitializeRandomOrder();

            alphabeticalIndex = -1;
            previousIndex = -1;
        }

        public override void Update()
        {
            // In explorer or choose-key mode a digit key counts as special; only digits listed in
            // LetterNumberKeyCodes continue, and other digits end this frame.
            if ((explorer || chooseKey) && keyboardReader.PressedKey >= KeyCode.Alpha0 && keyboardReader.PressedKey <= KeyCode.Alpha9)
            {
                isCzechSpecial = true;

                if (!CzechSpecialKeys.LetterNumberKeyCodes.Contains(keyboardReader.PressedKey))
                    return;
            }
            else
            {
                isCzechSpecial = false;
            }
            
            // A frame with a mouse-button press skips keyboard handling.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
                return;
            }

            // New text copies the reader's key string into inputString. A frame with no text after
            // one with text clears inputString and PressedKey and returns, so UpdateControl runs
            // only on new text or when nothing is pending.
            if (!string.IsNullOrEmpty(Input.inputString))
            {
                inputString = keyboardReader.pressedKey;
            }
            else if(inputString.Length > 0)
            {
                inputString = string.Empty;
                keyboardReader.PressedKey = KeyCode.None;
                return;
            }
                UpdateControl();
        }

        public override void PlayElement(CytetorKey currentElement)
        {
            // In random mode checkCzechSpecial keeps its last value.
            if(!random)
                checkCzechSpecial = CzechSpecialKeys.SpecialKeys.ContainsKey(keyboardReader.PressedKey);

            // Pokud je kliknuta special klávesa a zároven je v inputSting písmeno s háčkem/čárkou
            // vyber potřebná písmena ze speciální klávesnice

            if (!CzechSpecialKeys.NumberKeyCodes.Contains(keyboardReader.PressedKey) && CzechSpecialKeys.SpecialKeys.ContainsKey(keyboardReader.PressedKey) && CzechSpecialKeys.SpecialKeys.ContainsValue(inputString)
                && !random && !alphabetically)
            {
                // Outside the random and alphabetical modes, a special key whose typed text is a
                // special letter lights Shift and Plus without a border.
                SelectCzechSpecial(false);
            }

            // An element with no picture shows nothing and does not start WaitForInput.
            if (string.IsNullOrEmpty(currentElement.ImageName))
                return;

            if (explorer || findKey)
            {
                cytetorKeyboard.SelectKey(keyboardReader.PressedKey.ToString(), true, false);
            }

            // The state becomes special either when the typed text, in upper case, is one of the
            // special letters, or, in alphabetical and find-key modes, when the key is a letter on
            // a number key.
            if(CzechSpecialKeys.SpecialKeys.ContainsValue(inputString.ToUpper()) || ((alphabetically || findKey) && CzechSpecialKeys.LetterNumberKeyCodes.Contains(keyboardReader.PressedKey)))
            {
                isCzechSpecial = true;
            }

            if (!followUpKey)
            {
                // The input is compared after ToUpper, so lower-case typing still matches an
                // upper-case SpecialContent.
                if(checkCzechSpecial && !string.IsNullOrEmpty(currentElement.SpecialContent) && currentElement.SpecialContent.Equals(inputString.ToUpper()))
                {
                    text.text = GameStates.GameOption == 2 ? currentElement.SpecialContent.ToLower() : currentElement.SpecialContent;
                    if (!isCzechSpecial)
                    {
                        image.sprite = Resources.Load<Sprite>("Images/" + currentElement.ImageName);
                    }
                    else
                    {
                        image.sprite = Resources.Load<Sprite>("Images/" + currentElement.SpecialImageName);
                    }
                    imageCanvasGroup.alpha = 1f;

                    if (!isCzechSpecial)
                    {
                        // The second argument is the name length minus four; a 9-character
                        // AudioName gives 5.
                        PlayAudio(currentElement.AudioName, (currentElement.AudioName.Length - 4));
                    }
                    else
                    {
                        PlayAudio(currentElement.SpecialAudioName, (currentElement.SpecialAudioName.Length - 4));
                    }
                }
                else
                {
                    text.text = GameStates.GameOption == 2 ? currentElement.Content.ToLower() : currentElement.Content;
                    // Even in this branch the special text replaces Content in the special state,
                    // except on letter-on-number keys, which keep Content.
                    if (isCzechSpecial && !CzechSpecialKeys.LetterNumberKeyCodes.Contains(keyboardReader.PressedKey))
                    {
                        text.text = GameStates.GameOption == 2 ? currentElement.SpecialContent.ToLower() : currentElement.SpecialContent;
                    }

                    if (!isCzechSpecial)
                    {
                        image.sprite = Resources.Load<Sprite>("Images/" + currentElement.ImageName);
                    }
                    else
                    {
                        image.sprite = Resources.Load<Sprite>("Images/" + currentElement.SpecialImageName);
                    }

                    imageCanvasGroup.alpha = 1f;

                    if (!isCzechSpecial)
                    {
                        PlayAudio(currentElement.AudioName, (currentElement.AudioName.Length - 4));
                    }
                    else
                    {
                        PlayAudio(currentElement.SpecialAudioName, (currentElement.SpecialAudioName.Length - 4));
                    }
                }
            }
            else
            {
                // A follow-up step shows the two-character doubleChar built in FindNextKey, with
                // the follow-up picture and sound instead of the element's own.
                text.text = GameStates.GameOption == 2 ? doubleChar.ToLower() : doubleChar;
                image.sprite = Resources.Load<Sprite>("Images/" + currentElement.PossibleFollowUpImageName);
                imageCanvasGroup.alpha = 1f;
                PlayAudio(currentElement.PossibleFollowUpAudioName, (currentElement.PossibleFollowUpAudioName.Length - 4));
            }

            // Clears the highlight for every element that has a picture before waiting for the
            // next input.
            cytetorKeyboard.DeselectKey(false);

            StartCoroutine(WaitForInput());
        }

        public override bool CheckElement(KeyCode clicked)
        {
            if (wait)
                return false;

            // In choose-key mode only the chosen key can pass.
            if (chooseKey && LettersGame.ChosenKey != clicked)
            {
                return false;
            }

            if (!comboOnly)
            {
                // (U klávesy Choose key) když je stisknuta klávesa, která není stejná jako vybraná klavesa nebo když se pravda nejedná o danou klávesu a její speciální
                if (chooseKey)
                {
                    // The typed text must equal the chosen key's plain Content, so a special
                    // variant on that key fails.
                    if (clicked == LettersGame.ChosenKey && !dictionary.cytetorLanguage.CytetorKeyDictionary[clicked].Content.Equals(inputString.ToUpper()))
                    {
                        return false;
                    }
                }
                else
                {
                    // Pressing the target key with text other than its Content fails only when
                    // that key is in SpecialKeys; other mismatches pass this test.
                    if (clicked == dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key && !dictionary.cytetorLanguage.CytetorKeyDictionary[clicked].Content.Equals(inputString.ToUpper()))
                    {
                        if (CzechSpecialKeys.SpecialKeys.ContainsKey(clicked))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // In combo mode the target key must produce the target's SpecialContent.
                if (!chooseKey && clicked == dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key)
                {
                    if (!dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.SpecialContent.Equals(inputString.ToUpper()))
                    {
                        return false;
                    }
                }
            }

            // Když je random a klíč je číselný nebo písmeno s diagrafem
            if (random)
                if (CzechSpecialKeys.LetterNumberKeyCodes.Contains(dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key.Value) && !CzechSpecialKeys.SpecialKeys.ContainsValue(inputString.ToUpper()))
                    return false;
            

            // A key other than the target can still pass if it is not a number key, is a special
            // key whose typed text is a special letter, and the target's Content equals that key's
            // value in SpecialKeys.
            if(currentIndex > -1)
            {
                if (clicked != dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key)
                {
                    if (CzechSpecialKeys.NumberKeyCodes.Contains(keyboardReader.PressedKey))
                        return false;

                    if (!CzechSpecialKeys.SpecialKeys.ContainsKey(keyboardReader.PressedKey) || !CzechSpecialKeys.SpecialKeys.ContainsValue(inputString) || dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.Content != CzechSpecialKeys.SpecialKeys[keyboardReader.PressedKey])
                        return false;
                }
            }

            // Aby v případě, že je zapnuta hra Alphabetically nebo Find key nenacházel stejný issue jako s random
            if(alphabetically || findKey)
            {
                // In alphabetical and find-key steps that expect the plain letter, typing the
                // special variant fails; combo steps are exempt because they expect it.
                if (!string.IsNullOrEmpty(dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.SpecialContent))
                {

                    if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.SpecialContent.Equals(inputString.ToUpper()) && !comboOnly)
                    {

                        return false;
                    }
                }
                
            }

            if (comboOnly)
            {
                comboOnly = false;
            }

            // Plays the element of the physically pressed key, which can differ from clicked when
            // the special-key case above let the press through.
            PlayElement(dictionary.cytetorLanguage.CytetorKeyDictionary[keyboardReader.PressedKey]);

            // Game names are matched as exact strings; a name not listed still returns true
            // without advancing.
            switch (GameStates.GameName)
            {
                case "Alphabetically":
                    FindNextKey();
                    break;

                case "Random":
                    FindNextKey();
                    break;

                case "Find Key":
                    text.color = Color.black;
                    FindNextKey();
                    break;

                // Choose-key mode does not advance; it clears the chosen and previous keys and
                // makes the on-screen keyboard clickable again.
                case "Choose Key":
                    LettersGame.ChosenKey = KeyCode.None;
                    previousKey = KeyCode.None;
                    cytetorCanvasGroup.interactable = true;
                    break;
            }

            return true;
        }

        public override void FindNextKey()
        {
            if (alphabetically || findKey)
            {
                // The ordered modes end the round once the last entry of alphabeticalOrder has
                // been used; every end of round in this method calls WaitForNextLetter(true).
                if (alphabeticalIndex >= alphabeticalOrder.Count - 1)
                {
                    StartCoroutine(WaitForNextLetter(true));
                    return;
                }
            }

            CytetorKey currentElement;

            do
            {
                // nextIsFollowUp, set by an earlier call, makes this call present the digraph of
                // the key at currentIndex instead of moving on.
                if (nextIsFollowUp)
                {
                    // Pomocí tohoto checku se dostanu přímo na p v případě, že se jedna o alphabetically nebo find key a narazím na klávesu ch.
                    // Protože ch je napsané a ve slovníku před p. Posléze se zase vrátim na ch chActivate.
                    if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey == KeyCode.H && (alphabetically || findKey))
                    {
                        // In the ordered modes, a key whose follow-up is H has its index saved and
                        // its digraph postponed; the walk moves on, and reaching H later sets
                        // chActivate so that a later call comes back here.
                        chIndex = currentIndex;
                        currentIndex++;
                        nextIsFollowUp = false;
                    }
                    else
                    {
                        if (chActivate)
                        {
                            chActivate = false;
                            // Returns to the saved key so its digraph is shown after H.
                            currentIndex = chIndex;
                        }

                        followUpLetter = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey;
                        currentElement = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
                        // doubleChar joins the key's Content with the Content of its follow-up
                        // key, for example "C" + "H" gives "CH".
                        doubleChar = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.Content + dictionary.cytetorLanguage.CytetorKeyDictionary[dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey].Content;

                        followUpKey = true;
                        nextIsFollowUp = false;
                        // continue jumps to the loop test, so the loop stops here when the key has
                        // a picture.
                        continue;
                    }
                }

                // Each mode advances its own cursor: alphabeticalOrder in the ordered modes, plain
                // dictionary order when not random, and randomOrder in random mode, which ends the
                // round once it is used up.
                if (alphabetically || findKey) 
                {
                    previousIndex = alphabeticalIndex;
                    alphabeticalIndex++;
                    currentIndex = alphabeticalOrder[alphabeticalIndex];
                }
                else 
                { 
                    if (!random)
                    {
                        
                        currentIndex++;
                    }
                    else
                    {
                        if (randomIndex >= randomOrder.Count - 1)
                        {
                            StartCoroutine(WaitForNextLetter(true));
                            return;
                        }
                        randomIndex++;
                        currentIndex = randomOrder[randomIndex];
                    }
                }

                if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Key == KeyCode.H)
                {
                    if (alphabetically || findKey)
                    {
                        nextIsFollowUp = true;
                        chActivate = true;
                    }
                }

                // A key without a follow-up clears followUpKey; a key with one sets nextIsFollowUp
                // so the following call shows its digraph.
                if (dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value.PossibleFollowUpKey == KeyCode.None)
                {
                    currentElement = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
                    // Reads the entry after the current one, so the current index must not be the
                    // last in the dictionary.
                    CytetorKey nextElement = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex + 1).Value;

                    // A key that is neither a consonant nor a vowel ends the round unless the
                    // entry after it is a DigitLetter.
                    followUpKey = false;

                    // když je currentElement jiného typu než VOWEL, consonant nebo digit Letter tak se ihned end
                    if((currentElement.KeyType != CytetorKeyType.Consonant && currentElement.KeyType != CytetorKeyType.Vowel) && nextElement.KeyType != CytetorKeyType.DigitLetter)
                    {
                        StartCoroutine(WaitForNextLetter(true));
                        return;
                    } 
                    
                }
                else
                {
                    currentElement = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex).Value;
                    nextIsFollowUp = true;
                }

            } while (string.IsNullOrWhiteSpace(currentElement.ImageName));

            
            // The loop stops at the first entry with a picture, and the wait then starts without
            // ending the round.
            StartCoroutine(WaitForNextLetter(false));
        }

        //select next letters on cytetorKeyboard

        public override void SelectNextLetter()
        {
            KeyValuePair<KeyCode?, CytetorKey> currentElement = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(currentIndex);

            // Find-key mode shows the target's text in grey with the picture hidden and lights no
            // keys; the other modes light the key with a border.
            if (findKey)
            {
                // Když je další klávesa téže alphabeticalOrder jako ta předešlá, tak odhal i specialContent
                // Jinak odhal obyčejný content.
                if (previousIndex > -1 && alphabeticalOrder[previousIndex] == alphabeticalOrder[alphabeticalIndex])
                {
                    // Equal entries at previousIndex and alphabeticalIndex mark the duplicate made
                    // by ReorderAlphabetically, so the special text is shown. Here GameOption 1
                    // keeps the stored case and any other value shows lower case.
                    text.text = GameStates.GameOption == 1 ? currentElement.Value.SpecialContent : currentElement.Value.SpecialContent.ToLower();
                    isCzechSpecial = true;
                    comboOnly = true;
                }
                else if(!followUpKey)
                {
                    text.text = GameStates.GameOption == 1 ? currentElement.Value.Content : currentElement.Value.Content.ToLower();
                }
                else
                {
                    text.text = GameStates.GameOption == 1 ? doubleChar : doubleChar.ToLower();
                }
                text.color = Color.grey;
                imageCanvasGroup.alpha = 0f;
                return;
            }

            cytetorKeyboard.SelectKey(currentElement.Key.ToString(), true, true);

            // In random mode previousIndex stays -1, so this test stops before reading
            // alphabeticalOrder.
            if (previousIndex > -1 && alphabeticalOrder[previousIndex] == alphabeticalOrder[alphabeticalIndex])
            {
                isCzechSpecial = true;
                comboOnly = true;
                SelectCzechSpecial(true);
            }

            // A digraph step also lights the follow-up key.
            if (followUpKey)
            {
                cytetorKeyboard.SelectKey(followUpLetter.ToString(), true, true);
            }
        }

        // Inicializace pole randomOrder, které v sobě obsahuje pořadí písmen.
        // Pokud hra je random pole je následně zamícháno, pokud ne je setřízeney podle abecedy.

        public override void InitializeRandomOrder()
        {
            // Collects, in dictionary order, the indexes of entries that have a picture and are
            // consonants, vowels, or DigitLetter keys from Alpha3 to Alpha6.
            lettersInNumbersIndexes = new List<int>();

            Dictionary<KeyCode?, CytetorKey> dict = dictionary.cytetorLanguage.CytetorKeyDictionary;

            for(int i = 0; i < dict.Count; i++)
            {
                if(!string.IsNullOrWhiteSpace(dict.ElementAt(i).Value.ImageName))
                {
                    if(dict.ElementAt(i).Value.KeyType != CytetorKeyType.Consonant && dict.ElementAt(i).Value.KeyType != CytetorKeyType.Vowel && dict.ElementAt(i).Value.KeyType != CytetorKeyType.DigitLetter)
                    {
                        continue;
                    }

                    if (dict.ElementAt(i).Value.KeyType == CytetorKeyType.DigitLetter)
                    {
                        if (dict.ElementAt(i).Key < KeyCode.Alpha3)
                            continue;

                        if (dict.ElementAt(i).Key > KeyCode.Alpha6)
                            continue;
                    }

                    // Any accepted key from Alpha3 to Alpha6, of any of the three types, is also
                    // recorded as a letter on a number key.
                    if(dict.ElementAt(i).Key > KeyCode.Alpha2 && dict.ElementAt(i).Key < KeyCode.Alpha7)
                    {
                        lettersInNumbersIndexes.Add(i);
                    }

                    randomOrder.Add(i);
                    
                }
            }

            if (!random)
            {
                alphabeticalOrder = randomOrder; 
                ReorderAlphabetically();
                return;
            }

            // Fisher–Yates shuffle: Random.Range with int bounds excludes the maximum, so with
            // three entries slot 0 swaps with a slot from 0 to 2, slot 1 with 1 or 2, and slot 2
            // only with itself.
            for (int i = 0; i < randomOrder.Count; i++)
            {
                int temp = randomOrder[i];
                int randomIdx = UnityEngine.Random.Range(i, randomOrder.Count);
                randomOrder[i] = randomOrder[randomIdx];
                randomOrder[randomIdx] = temp;
            }

        }

        // alphabetical order must be after creation of a randomOrder since it uses it.

        private void ReorderAlphabetically()
        {
            Dictionary<KeyCode?, CytetorKey> dict = dictionary.cytetorLanguage.CytetorKeyDictionary;
            int stop = 0;
            int pos = 0;
            bool foundFlag = false;
            // Places each special variant right after its letter. Only entries with both
            // SpecialContent and SpecialImageName are changed.
            for(int i = pos; i < alphabeticalOrder.Count; i++)
            {
                if (!string.IsNullOrEmpty(dict.ElementAt(alphabeticalOrder[i]).Value.SpecialContent))
                {
                    if (!string.IsNullOrEmpty(dict.ElementAt(alphabeticalOrder[i]).Value.SpecialImageName))
                    {
                        stop++;

                        // A number-key letter whose Content equals this SpecialContent is moved to
                        // position i. The entry shifts to i+1, is visited again, and the letter
                        // moves once more to just after it: [A, E, Q, X] with X matching at i=1
                        // gives [A, X, E, Q], then [A, E, X, Q].
                        foreach (int num in lettersInNumbersIndexes)
                        {
                            if (dict.ElementAt(alphabeticalOrder[i]).Value.SpecialContent.Equals(dict.ElementAt(num).Value.Content))
                            {
                                alphabeticalOrder.Remove(num);
                                alphabeticalOrder.Insert(i, num);
                                foundFlag = true;
                                break;
                            }
                        }
                        pos++;
                        if (!foundFlag)
                        {
                            // With no matching number-key letter, the entry is duplicated and the
                            // copy skipped, so [A, E, I] becomes [A, E, E, I]; SelectNextLetter
                            // treats the second E as the Shift plus Plus variant.
                            alphabeticalOrder.Insert(i, alphabeticalOrder[i]);
                            i++;
                                continue;
                        }

                        foundFlag = false;
                            continue;
                    }
                }
                pos++;
            }
        }

        /// <summary>
        /// Lights LeftShift and Plus, the key pair used for special variants, passing border to
        /// both.
        /// </summary>
        private void SelectCzechSpecial(bool border = false)
        {
            cytetorKeyboard.SelectKey(KeyCode.LeftShift.ToString(), true, border);
            cytetorKeyboard.SelectKey(KeyCode.Plus.ToString(), true, border);
        }

        public override void SetFont()
        {
            base.SetFont();
            GameObject[] allKeys = GameObject.FindGameObjectsWithTag("Key");

            // When GameOption is 2, the text in the first child of every Key-tagged object with at
            // least two children is lower-cased.
            if (GameStates.GameOption == 2)
            {
                foreach (var item in allKeys)
                {
                    // Když child count == 1, objekt nemá nezbytný child
                    if (item.transform.childCount < 2)
                    continue;
                    var textComponent = item.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
                    if (textComponent == null)
                        continue;
                    textComponent.text = textComponent.text.ToLower();
                }
            }
        }
    }
}
