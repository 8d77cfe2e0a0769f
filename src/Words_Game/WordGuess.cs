/*
 * Runs a word-spelling exercise on a UI text. It takes a word and a mode from WordsPicker and
 * shows the word whole, partly grayed, or with one or two letters hidden. It highlights the
 * on-screen key for the next expected letter and plays letter and word audio as the player types.
 * Start sets up the display and per-word state, then starts CytetorSelectLetter; each frame Update
 * compares KeyboardReader.pressedKey with the expected letter and hands a match to the current
 * mode's handler. Handlers update the text and start PlayLetter, and setting playWord makes Update
 * start PlayWord once audio is idle. Letters typed as two keys are tracked through doubleElement,
 * doubleChar and waitForFollowUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

namespace Words_Game
{
    public class WordGuess : MonoBehaviour
    {
        /// <summary>
        /// Letter-to-key lookups in this class go through its cytetorLanguage.CytetorKeyDictionary.
        /// </summary>
        private Dictionary dictionary;

        public CytetorKeyboard.CytetorKeyboard cytetorKeyboard;
        public KeyboardReader keyboardReader;

        [SerializeField] private WordsPicker wordToBeGuessed;

        [SerializeField] private TMPro.TextMeshProUGUI titleText;
        [SerializeField] private GameObject skipButton;

        private TMPro.TextMeshProUGUI wordText;
        private string word;
        /// <summary>
        /// Resource folder prefix for clips; Awake replaces this initial value from PlayerPrefs.
        /// </summary>
        private String languageAndVoice = "Audio/en_US/Madalyn/";
        /// <summary>
        /// Index in word of the letter the player must type next; Update ignores presses once it
        /// reaches word.Length.
        /// </summary>
        private int currentLetter;
        /// <summary>
        /// Hidden positions in the missing-letter modes; after the Two Missing setup, firstMissing
        /// is the smaller index and secondMissing the larger.
        /// </summary>
        private int firstMissing;
        private int secondMissing;

        private bool
            waitForNextLetter;

        public AudioSource audio;
        private String gameMode;
        private bool firstKey;

        /// <summary>
        /// spamFlag gates input: a handled match sets it false and PlayLetter sets it true again.
        /// endGame stops all key handling in Update.
        /// </summary>
        private bool spamFlag,
            endGame,
            isDoubleChar,
            playDoubleAudio,
            waitForFollowUp;

        /// <summary>
        /// Dictionary entry of the first key of a two-key pair; its follow-up key and follow-up
        /// audio name are used after the pair is found.
        /// </summary>
        private KeyValuePair<KeyCode?, CytetorKey> doubleElement;
        /// <summary>
        /// missingDoubleLetter is true when a hidden gap stands for a two-key pair. Update then
        /// accepts only that pair's letters, through FollowUpDoubleMissing.
        /// </summary>
        private bool missingDoubleLetter,
            playWord;

        /// <summary>
        /// doubleChar holds the letters of a hidden pair still to be typed, first letter first.
        /// doubleCharBuffer keeps both letters so TwoMissingGuess can write them back.
        /// </summary>
        private String doubleChar, doubleCharBuffer;

        /// <summary>
        /// When selectChar is false, the next CytetorSelectLetter call skips its highlight and
        /// resets the flag to true. doubleCharSwitched marks a Two Missing draw whose first pick is
        /// the later gap. wordPlayed stops MissingGuess from running twice.
        /// </summary>
        private bool
            isCzech,
            isCzechSpecial,
            selectChar = true,
            doubleCharSwitched,
            wordPlayed;

        private bool shiftClicked = false;
        private bool quoteClicked = false;

        /// <summary>
        /// Resolves scene objects by tag; if no object has a tag, the chained GetComponent call
        /// throws. With no saved preferences, the clip prefix is Audio/en_US/Cameron/.
        /// </summary>
        void Awake()
        {
            cytetorKeyboard = GameObject.FindGameObjectWithTag("CytetorKeyboard")
                .GetComponent<CytetorKeyboard.CytetorKeyboard>();
            keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader")
                .GetComponent<KeyboardReader>();
            dictionary = GameObject.FindGameObjectWithTag("Dictionary")
                .GetComponent<Dictionary>();
            audio = gameObject.GetComponent<AudioSource>();
            languageAndVoice = "Audio/" + PlayerPrefs.GetString("language", "en_US") + "/" +
                           PlayerPrefs.GetString("voice", "Cameron") + "/";

            // Czech enables the SpecialContent lookup in CytetorSelectLetter.
            isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");

            titleText.text = dictionary.cytetorLanguage.InterfaceStrings["learn_words"];
        }

        /// <summary>
        /// Rebuilds all per-word state from WordsPicker. SkipWord and the Two Missing retry call it
        /// again, so it has to leave everything ready for a fresh word.
        /// </summary>
        void Start()
        {
            // Opens input; handlers close it until PlayLetter reopens it.
            spamFlag = true;

            endGame = false;
            missingDoubleLetter = false;

            SetFont();

            cytetorKeyboard.DeselectKey(false);
            currentLetter = 0;
            wordText = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
            wordText.color = Color.gray;
            word = wordToBeGuessed.GetText();
            gameMode = wordToBeGuessed.GetGameMode();

            // Uppercases only the displayed word, because matching in Update uppercases both sides
            // anyway.
            if (GameStates.GameOption == 1)
            {
                word = word.ToUpper();
            }

            // The whole word is shown, and WordProgress later blackens the typed prefix.
            if (gameMode == "Alphabetically")
            {
                skipButton.SetActive(true);
                wordText.text = word;
            }
            else if (gameMode == "One Missing")
            {
                // Random.Range with int arguments excludes the maximum, so the index runs from 0
                // to word.Length - 1.
                firstMissing = UnityEngine.Random.Range(0, word.Length);
                currentLetter = firstMissing;

                doubleCharBuffer = "";
                doubleChar = "";
                CytetorKey previousKey = new CytetorKey();
                CytetorKey key = new CytetorKey();
                bool keyNotFound = false;

                try
                {
                    // Single throws when no key or more than one key has this content. That case,
                    // or a failed lookup of the previous letter, sets keyNotFound.
                    key = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                        o.Content.Equals(word[firstMissing].ToString().ToUpper()));
                    if (firstMissing > 0)
                    {
                        previousKey = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                            o.Content.Equals(word[firstMissing - 1].ToString().ToUpper()));
                    }
                }
                catch
                {
                    keyNotFound = true;
                }

                // True when the hidden letter starts a pair (its key's follow-up content equals
                // the next letter) or ends one (the previous letter's key has a follow-up whose
                // content equals this letter). In either case both letters are hidden behind one
                // underscore.
                if ((!keyNotFound &&
                     key.PossibleFollowUpKey != default(KeyCode) &&
                     firstMissing + 1 < word.Length &&
                     dictionary.cytetorLanguage.CytetorKeyDictionary[key.PossibleFollowUpKey].Content.Equals(
                         word[firstMissing + 1].ToString().ToUpper())) ||
                    (firstMissing > 0 && previousKey.PossibleFollowUpKey != default(KeyCode) &&
                     dictionary.cytetorLanguage.CytetorKeyDictionary[previousKey.PossibleFollowUpKey].Content
                         .Equals(word[firstMissing].ToString().ToUpper())))
                {
                    // Starting-letter case. Example: word ABCDE, firstMissing 2, and C's key has a
                    // follow-up whose content is D. The text becomes AB + _ + E = AB_E, and
                    // doubleChar is CD.
                    if (key.PossibleFollowUpKey != default(KeyCode))
                    {
                        wordText.text = word.Substring(0, firstMissing) + "_" + word.Substring(firstMissing + 2);
                        missingDoubleLetter = true;
                        doubleChar = word.Substring(firstMissing, 2);
                        // The first entry whose content equals the pair's first letter.
                        doubleElement = dictionary.cytetorLanguage.CytetorKeyDictionary.FirstOrDefault(x =>
                            x.Value.Content == key.Content);
                    }
                    else
                    {
                        // Ending-letter case. With the same word and firstMissing 3, Substring(0,
                        // 2) + _ + Substring(4) again gives AB_E and doubleChar CD. currentLetter
                        // moves back to 2 so input starts at the pair's first letter.
                        wordText.text = word.Substring(0, firstMissing - 1) + "_" + word.Substring(firstMissing + 1);
                        doubleElement = dictionary.cytetorLanguage.CytetorKeyDictionary.FirstOrDefault(x =>
                            x.Value.Content == previousKey.Content);
                        missingDoubleLetter = true;
                        doubleChar = word.Substring(firstMissing - 1, 2);
                        currentLetter = firstMissing - 1;
                    }
                }
                else
                {
                    if (firstMissing == word.Length - 1)
                    {
                        wordText.text = word.Substring(0, firstMissing) + "_";
                    }
                    else
                    {
                        wordText.text = word.Substring(0, firstMissing) + "_" + word.Substring(firstMissing + 1);
                    }
                }

                // Hidden-letter text is shown black; MissingGuess later replaces the whole text.
                wordText.text = "<color=#000000>" + wordText.text + "</color>";
            }
            else if (gameMode == "Two Missing")
            {
                CytetorKey previousKey = new CytetorKey();
                CytetorKey key = new CytetorKey();
                CytetorKey keyBeforeSecond = new CytetorKey();
                CytetorKey secondKey = new CytetorKey();
                doubleCharBuffer = "";
                currentLetter = -1;

                firstMissing = UnityEngine.Random.Range(0, word.Length);

                bool pickAgain = false;

                // Repeats until the second index differs from the first. For words longer than
                // three letters, it also rejects an index whose letter or preceding letter is not
                // found exactly once, or whose key or preceding key has a follow-up. There the
                // second gap is a single plain letter and cannot sit right after a pair's first
                // letter.
                do
                {
                    secondMissing = UnityEngine.Random.Range(0, word.Length);
                    if (word.Length > 3)
                    {
                        try
                        {
                            secondKey = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                                o.Content.Equals(word[secondMissing].ToString().ToUpper()));
                            if (secondMissing > 0)
                            {
                                keyBeforeSecond = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                                    o.Content.Equals(word[secondMissing - 1].ToString().ToUpper()));
                            }
                        }
                        catch
                        {
                            pickAgain = true;
                            // In a do-while, continue jumps to the condition, which sees pickAgain
                            // set and draws again.
                            continue;
                        }

                        if (secondKey.PossibleFollowUpKey != default(KeyCode) ||
                            (secondMissing > 0 && keyBeforeSecond.PossibleFollowUpKey != default(KeyCode)))
                        {
                            pickAgain = true;
                        }
                        else
                        {
                            pickAgain = false;
                        }
                    }
                } while (firstMissing == secondMissing | pickAgain);

                // Keeps the original first pick, because the pair test below runs on it, not on
                // the sorted index.
                var swapMissing = firstMissing;
                if (firstMissing > secondMissing)
                {
                    // Records that the original first pick is the later of the two gaps.
                    doubleCharSwitched = true;
                }

                // Sorts the two indices so input starts at the earlier gap.
                currentLetter = Math.Min(firstMissing, secondMissing);
                secondMissing = Math.Max(firstMissing, secondMissing);
                firstMissing = currentLetter;
                // Example: word ABCDE with gaps 1 and 3 gives A + _ + C + _ + E. The black color
                // prefix is 15 characters long, and the offsets below and in TwoMissingGuess rely
                // on that.
                wordText.text = "<color=#000000>" + word.Substring(0, firstMissing) + "_" +
                                word.Substring(firstMissing + 1, (secondMissing - firstMissing - 1)) + "_" +
                                word.Substring(secondMissing + 1, (word.Length - 1 - secondMissing));

                bool keyNotFound = false;
                try
                {
                    key = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                        o.Content.Equals(word[swapMissing].ToString().ToUpper()));
                    if (swapMissing > 0)
                    {
                        previousKey = dictionary.cytetorLanguage.CytetorKeyDictionary.Values.Single(o =>
                            o.Content.Equals(word[swapMissing - 1].ToString().ToUpper()));
                    }
                }
                catch
                {
                    keyNotFound = true;
                }

                if ((!keyNotFound &&
                     key.PossibleFollowUpKey != default(KeyCode) &&
                     swapMissing + 1 < word.Length &&
                     dictionary.cytetorLanguage.CytetorKeyDictionary[key.PossibleFollowUpKey].Content.Equals(
                         word[swapMissing + 1].ToString().ToUpper())) ||
                    (swapMissing > 0 && previousKey.PossibleFollowUpKey != default(KeyCode) &&
                     dictionary.cytetorLanguage.CytetorKeyDictionary[previousKey.PossibleFollowUpKey].Content
                         .Equals(word[swapMissing].ToString().ToUpper())))
                {
                    // TwoMissingGuess writes a collapsed pair back on the first guess, so a pair
                    // has to be the earlier gap. If it fell on the later gap, Start reruns with
                    // new picks. The return keeps this call from starting a second highlight
                    // coroutine.
                    if (doubleCharSwitched)
                    {
                        doubleCharSwitched = false;
                        Start();

                        return;
                    }

                    if (key.PossibleFollowUpKey != default(KeyCode))
                    {
                        // Removes the letter after the underscore: 14 + swapMissing + 2 is 15 +
                        // (swapMissing + 1) in the prefixed text. For ABCDE with gaps 1 and 3 and
                        // pair BC, A_C_E becomes A__E.
                        wordText.text = "<color=#000000>" +
                                        wordText.text.Remove(14 + swapMissing + 2, 1);
                        missingDoubleLetter = true;
                        doubleChar = word.Substring(swapMissing, 2);
                        doubleCharBuffer = doubleChar;
                        doubleElement = dictionary.cytetorLanguage.CytetorKeyDictionary.FirstOrDefault(x =>
                            x.Value.Content == key.Content);
                    }
                    else
                    {
                        // Removes the letter before the underscore, at 15 + (swapMissing - 1), and
                        // moves input back to the pair's first letter.
                        wordText.text = "<color=#000000>" +
                                        wordText.text.Remove(14 + swapMissing, 1);
                        doubleElement = dictionary.cytetorLanguage.CytetorKeyDictionary.FirstOrDefault(x =>
                            x.Value.Content == previousKey.Content);
                        missingDoubleLetter = true;
                        doubleChar = word.Substring(swapMissing - 1, 2);
                        doubleCharBuffer = doubleChar;
                        currentLetter = swapMissing - 1;
                    }
                }
            }
            else if (gameMode == "Choose")
            {
                wordText.text = word;
            }

            // Highlights the key for currentLetter after a short delay; the coroutine also starts
            // pair and Czech handling.
            StartCoroutine(CytetorSelectLetter(currentLetter));
        }

        /// <summary>
        /// With GameOption 2, lowercases the label of each object tagged Key that has a text child;
        /// other options leave labels unchanged.
        /// </summary>
        private void SetFont()
        {
            GameObject[] keyArray = GameObject.FindGameObjectsWithTag("Key");

            if (GameStates.GameOption == 2)
            {
                foreach (GameObject g in keyArray)
                {
                    var keyText = g.GetComponentInChildren<TMPro.TextMeshProUGUI>();
                    if (keyText != null)
                    {
                        keyText.text = keyText.text.ToLower();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the key for word[indexOfLetter] and, past the first letter, clears the previous
        /// highlight. It then waits 0.06 s and highlights the new key, and finally starts pair or
        /// Czech-special handling.
        /// </summary>
        private IEnumerator CytetorSelectLetter(int indexOfLetter)
        {
            // Past the end it only clears the highlight; WordProgress relies on this after the
            // last letter.
            if (indexOfLetter >= word.Length)
            {
                cytetorKeyboard.DeselectKey(false);
                yield break;
            }

            // Falls back to A when no entry matches.
            var key = KeyCode.A;
            // Scans entries in dictionary order and stops at the first whose content equals the
            // uppercased letter.
            for (int i = 0; i < dictionary.cytetorLanguage.CytetorKeyDictionary.Count; i++)
            {
                var keyPair = dictionary.cytetorLanguage.CytetorKeyDictionary.ElementAt(i);
                if (keyPair.Value.Content == word[indexOfLetter].ToString().ToUpper())
                {
                    key = keyPair.Key.Value;
                    // A pair is recognised only when a next letter exists and equals the follow-up
                    // key's content. In Choose mode, selectChar is cleared so the normal highlight
                    // below is skipped.
                    if (keyPair.Value.PossibleFollowUpKey != default(KeyCode) &&
                        indexOfLetter + 1 < word.Length)
                    {
                        if (word[indexOfLetter + 1].ToString().ToUpper().Equals(
                            dictionary.cytetorLanguage.CytetorKeyDictionary[keyPair.Value.PossibleFollowUpKey].Content))
                        {
                            isDoubleChar = true;
                            doubleElement = keyPair;
                            if (gameMode.Equals("Choose"))
                            {
                                selectChar = false;
                            }
                        }
                    }

                    break;
                }
                else if (isCzech)
                {
                    if (keyPair.Value.SpecialContent == word[indexOfLetter].ToString().ToUpper())
                    {
                        if (!Activities.CzechSpecialKeys.SpecialAlphaKeys.ContainsValue(word[indexOfLetter].ToString()
                            .ToUpper()))
                        {
                            key = keyPair.Key.Value;
                            isCzechSpecial = true;
                            break;
                        }
                    }
                }
            }

            // The first letter has no earlier highlight to clear, so it only waits and highlights.
            if (indexOfLetter == 0)
            {
                yield return new WaitForSeconds(.06f);
                cytetorKeyboard.SelectKey(key.ToString(), true, true);
            }
            else
            {
                if (!selectChar)
                {
                    cytetorKeyboard.DeselectKey(true);
                }
                else
                {
                    cytetorKeyboard.DeselectKey(false);
                }

                yield return new WaitForSeconds(.06f);

                // When selectChar is false, the highlight is skipped once and the flag restored.
                // The follow-up letter of a pair therefore gets no highlight of its own.
                if (selectChar)
                {
                    cytetorKeyboard.SelectKey(key.ToString(), true, true);
                }
                else
                {
                    selectChar = true;
                }
            }

            // In Choose mode past the first letter, the pair's first key is highlighted here,
            // since the step above skipped it. Setting selectChar false makes the next call, for
            // the follow-up letter, skip its highlight.
            if (isDoubleChar && gameMode == "Choose")
            {
                isDoubleChar = false;

                if (indexOfLetter > 0)
                {
                    cytetorKeyboard.SelectKey(doubleElement.Key.ToString(), true, true);
                }

                selectChar = false;
                DoubleCharControl();
            }
            else if (isDoubleChar)
            {
                isDoubleChar = false;
                selectChar = false;

                DoubleCharControl();
            }

            if (isCzechSpecial)
            {
                isCzechSpecial = false;
                SelectCzechSpecial(true);
            }
        }

        /// <summary>
        /// Highlights LeftShift and Plus together for Czech letters found through SpecialContent.
        /// </summary>
        private void SelectCzechSpecial(bool border = false)
        {
            cytetorKeyboard.SelectKey(KeyCode.LeftShift.ToString(), true, border);
            cytetorKeyboard.SelectKey(KeyCode.Plus.ToString(), true, border);
        }

        /// <summary>
        /// For L+J, N+J, D+Ž and C+H at currentLetter, highlights the follow-up key and sets
        /// waitForFollowUp. PlayLetter then stays silent on the first letter, unless the pair is
        /// hidden, and plays the pair audio next. Other hidden pairs highlight the pair's first
        /// key. Reads currentLetter, which the shown callers set to the index they pass to
        /// CytetorSelectLetter.
        /// </summary>
        private void DoubleCharControl()
        {
            if (word[currentLetter].ToString().ToUpper().Equals("L"))
            {
                if (word[currentLetter + 1].ToString().ToUpper().Equals("J"))
                {
                    waitForFollowUp = true;
                    cytetorKeyboard.SelectKey(doubleElement.Value.PossibleFollowUpKey.ToString(), true, true);
                    return;
                }
            }

            if (word[currentLetter].ToString().ToUpper().Equals("N"))
            {
                if (word[currentLetter + 1].ToString().ToUpper().Equals("J"))
                {
                    waitForFollowUp = true;
                    cytetorKeyboard.SelectKey(doubleElement.Value.PossibleFollowUpKey.ToString(), true, true);
                    return;
                }
            }

            if (word[currentLetter].ToString().ToUpper().Equals("D"))
            {
                if (word[currentLetter + 1].ToString().ToUpper().Equals("Ž"))
                {
                    waitForFollowUp = true;
                    cytetorKeyboard.SelectKey(doubleElement.Value.PossibleFollowUpKey.ToString(), true, true);
                    return;
                }
            }

            if (word[currentLetter].ToString().ToUpper().Equals("C"))
            {
                if (word[currentLetter + 1].ToString().ToUpper().Equals("H"))
                {
                    waitForFollowUp = true;
                    cytetorKeyboard.SelectKey(doubleElement.Value.PossibleFollowUpKey.ToString(), true, true);
                    return;
                }
            }

            if (missingDoubleLetter)
            {
                cytetorKeyboard.SelectKey(doubleElement.Key.ToString(), true, true);
            }
        }

        /// <summary>
        /// Starts PlayWord once the current clip has finished. While the game runs, it then checks
        /// the key press read this frame against the expected letter.
        /// </summary>
        void Update()
        {
            if (playWord && !audio.isPlaying)
            {
                playWord = false;
                StartCoroutine(PlayWord());
            }

            if (!endGame)
            {
                if (Input.anyKeyDown && spamFlag)
                {
                    // Presses after the end of the word are ignored.
                    if (currentLetter >= word.Length)
                    {
                        return;
                    }

                    if (gameMode == "One Missing" || gameMode == "Two Missing")
                    {
                        // While a pair is hidden, only its next letter advances input, and return
                        // skips the single-letter check.
                        if (missingDoubleLetter && doubleChar.Length > 0)
                        {
                            if (keyboardReader.pressedKey.ToUpper() == doubleChar[0].ToString().ToUpper())
                            {
                                FollowUpDoubleMissing();
                                keyboardReader.pressedKey = String.Empty;
                                return;
                            }
                        }
                    }

                    // Single-letter matching applies only when no pair is hidden; a wrong press
                    // does nothing.
                    if (!missingDoubleLetter)
                    {
                        if (keyboardReader.pressedKey.ToUpper() == word[currentLetter].ToString().ToUpper())
                        {
                            if (gameMode == "Alphabetically" || gameMode == "Choose")
                            {
                                WordProgress();
                            }
                            else if (gameMode == "One Missing")
                            {
                                MissingGuess();
                            }
                            else if (gameMode == "Two Missing")
                            {
                                TwoMissingGuess();
                            }
                            else if (gameMode == "Type Master")
                            {
                                TypeMaster();
                            }
                        }
                    }
                }

                // Cleared every frame, so a press counts only in the frame it is read.
                keyboardReader.pressedKey = String.Empty;
            }
        }

        /// <summary>
        /// Example with doubleChar AB: pressing A leaves B and clears the highlight. Pressing B
        /// empties doubleChar and reveals the gap through the mode's guess handler.
        /// </summary>
        private void FollowUpDoubleMissing()
        {
            if (doubleChar.Length > 1)
            {
                doubleChar = doubleChar[1].ToString();
            }
            else
            {
                doubleChar = "";
                cytetorKeyboard.DeselectKey(false);
                if (gameMode == "One Missing")
                {
                    MissingGuess();
                    return;
                }

                TwoMissingGuess();
                return;
            }

            cytetorKeyboard.DeselectKey(true);
        }

        /// <summary>
        /// Plays the letter, advances, highlights the next key and shows the typed prefix. After
        /// the last letter it sets playWord and moves currentLetter past the length.
        /// </summary>
        private void TypeMaster()
        {
            if (currentLetter >= word.Length)
            {
                playWord = true;
            }

            if (currentLetter < word.Length)
            {
                StartCoroutine(PlayLetter());
                currentLetter++;
                StartCoroutine(CytetorSelectLetter(currentLetter));
                wordText.text = "<color=#000000>" + word.Substring(0, currentLetter);
            }

            if (currentLetter == word.Length)
            {
                playWord = true;
                currentLetter++;
            }
        }

        /// <summary>
        /// Writes the guessed letter, or the whole hidden pair, back into the text. The word's
        /// start is measured from the end as Length - word.Length, so any number of color prefixes
        /// is dropped and one is added. Example: prefix + A_D_ for ABCDE with pair BC at 1 starts
        /// at Length - 5 + 1 and gives A + BC + D_.
        /// </summary>
        private void TwoMissingGuess()
        {
            spamFlag = false;
            if (doubleCharBuffer.Length > 1)
            {
                wordText.text = "<color=#000000>" + wordText.text.Substring(wordText.text.Length - word.Length + 1,
                                    currentLetter) +
                                doubleCharBuffer + wordText.text.Substring(wordText.text.Length - word.Length +
                                                                           currentLetter + 2);
                doubleCharBuffer = "";
            }
            else
            {
                // Single letter: replaces the underscore at currentLetter, since the text already
                // has the word's full length here.
                wordText.text = "<color=#000000>" +
                                wordText.text.Substring(wordText.text.Length - word.Length, currentLetter) +
                                word[currentLetter] +
                                wordText.text.Substring((wordText.text.Length - word.Length + currentLetter + 1));
            }

            StartCoroutine(PlayLetter());
            selectChar = true;

            // The correct letter at the larger index ends the game and queues the word audio.
            if (currentLetter == Math.Max(firstMissing, secondMissing))
            {
                endGame = true;
                playWord = true;
            }

            // Moves to the second gap; on the final guess currentLetter already has this value.
            currentLetter = secondMissing;
            if (!endGame)
            {
                StartCoroutine(CytetorSelectLetter(currentLetter));
                missingDoubleLetter = false;
            }
        }

        /// <summary>
        /// Ignores calls while audio plays or after the word was revealed. Otherwise it shows the
        /// whole word, plays the letter and queues the word.
        /// </summary>
        private void MissingGuess()
        {
            if (audio.isPlaying || wordPlayed)
            {
                return;
            }

            wordText.text = "<color=#000000>" + word;
            spamFlag = false;
            StartCoroutine(PlayLetter());
            playWord = true;
            wordPlayed = true;
        }

        /// <summary>
        /// Example: for CAT with currentLetter 1, CA is shown black and T gray, then currentLetter
        /// becomes 2 and the T key is highlighted.
        /// </summary>
        private void WordProgress()
        {
            spamFlag = false;
            wordText.text = "<color=#000000>" + word.Substring(0, currentLetter + 1) + "<color=#808080>" +
                            word.Substring(currentLetter + 1);
            GetWord();
            StartCoroutine(PlayLetter());
            currentLetter++;

            //The end of the word.
            if (currentLetter >= word.Length)
            {
                // Only queues the word; the highlight call below, now past the end, clears the
                // keyboard.
                LoadNextElement();
            }

            StartCoroutine(CytetorSelectLetter(currentLetter));
            waitForNextLetter = false;
        }

        private void LoadNextElement()
        {
            playWord = true;
        }

        /// <summary>
        /// Stops any running clip so letters do not overlap. StartCoroutine runs this body up to
        /// its first yield at once, so GetLetter still reads this frame's pressedKey before Update
        /// clears it.
        /// </summary>
        private IEnumerator PlayLetter()
        {
            audio.Stop();

            //Wait for next leg of double letter.
            if (waitForFollowUp)
            {
                playDoubleAudio = true;
                waitForFollowUp = false;

                spamFlag = true;
                // With a hidden pair both letters are already typed, so the pair audio plays now.
                // Otherwise the first letter of a pair is silent.
                if (!missingDoubleLetter)
                {
                    yield break;
                }
            }

            if (playDoubleAudio)
            {
                playDoubleAudio = false;
                // Drops the last four characters of the stored name, since Resources.Load takes
                // paths without a file extension.
                String followUpAudioName = doubleElement.Value.PossibleFollowUpContentAudioName;
                audio.PlayOneShot((AudioClip) Resources.Load(languageAndVoice +
                                                             followUpAudioName.Substring(0, followUpAudioName.Length - 4)));
            }
            else
            {
                audio.PlayOneShot((AudioClip) Resources.Load(languageAndVoice + GetLetter()));
            }

            // Input reopens only after this short wait, on a later frame.
            yield return new WaitForSeconds(.001f);
            spamFlag = true;
            keyboardReader.pressedKey = String.Empty;
        }

        /// <summary>
        /// Waits 0.25 s, plays the word, then waits 2 s, with the skip button disabled meanwhile.
        /// </summary>
        private IEnumerator PlayWord()
        {
            cytetorKeyboard.DeselectKey(false);

            skipButton.GetComponent<Button>().interactable = false;
            yield return new WaitForSeconds(.25f);
            audio.PlayOneShot((AudioClip) Resources.Load(languageAndVoice + GetWord()));

            yield return new WaitForSeconds(2f);
            // Alphabetically and Riddle continue with the next word in place; other games return
            // to the Choose Word scene after one more second.
            if (GameStates.GameName == "Alphabetically" || GameStates.GameName == "Riddle")
            {
                wordToBeGuessed.LoadNextElement();
                word = wordToBeGuessed.GetText();

                // Here any option other than 1 lowercases the word, while Start leaves it as
                // returned.
                if (GameStates.GameOption == 1)
                {
                    word = word.ToUpper();
                }
                else
                {
                    word = word.ToLower();
                }

                wordText.text = word;
                currentLetter = 0;

                StartCoroutine(CytetorSelectLetter(currentLetter));
                skipButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                cytetorKeyboard.DeselectKey(false);

                yield return new WaitForSeconds(1f);
                SceneManager.LoadScene("Choose Word");
            }
        }

        private String GetLetter()
        {
            // The clip is chosen from the key just pressed, not from the expected letter.
            return wordToBeGuessed.GetLetterPath(keyboardReader.pressedKey);
        }

        private String GetWord()
        {
            return wordToBeGuessed.GetWordPath();
        }

        /// <summary>
        /// Advances the picker, clears pair flags that a running highlight may have set, and reruns
        /// Start for the new word.
        /// </summary>
        public void SkipWord()
        {
            wordToBeGuessed.LoadNextElement();
            isDoubleChar = false;
            waitForFollowUp = false;
            selectChar = true;
            Start();
        }
    }
}
