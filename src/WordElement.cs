/*
 * Walks a language's key table to choose the current word picture, its display word, and the audio
 * clip names for its letters and for the whole word. The constructor reads the game mode from
 * GameStates and loads the first element at once. Each later LoadNextElement call either moves a
 * cursor along the key table (alphabetical mode) or looks up the chosen word. Boolean flags carry
 * state between calls so that one key can give two pictures in a row: a follow-up image, a Czech
 * special image or a Czech number image. ReturnWord, ReturnLetter and ReturnAudio read what the
 * last load set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using Utils;
using static Activities.CzechSpecialKeys;

public partial class WordElement
{
    /// <summary>
    /// Display text for the current picture, taken from the ImageNames entry whose key is the image
    /// name.
    /// </summary>
    private string word;

    private int currentLetterPosition;
    private int numberOfLetters;
    
    /// <summary>
    /// Source of CytetorKeyDictionary, whose iteration order sets the picture order, and of
    /// ImageNames.
    /// </summary>
    private Dictionary dict;

    public Sprite image;
    /// <summary>
    /// When set here, imagePath is always "Images/" plus imageName; ReturnAudio strips those seven
    /// characters back off.
    /// </summary>
    private string imagePath, imageName, audioPath;

    public string gameMode;
    /// <summary>
    /// Number of pictures already shown in ordered mode. It is compared with j, the count of
    /// picture-bearing keys passed so far, to find the next key, and it is stepped back when a key
    /// must be shown again for a second picture.
    /// </summary>
    private int currentElement;
    private bool setGame = true;

    /// <summary>
    /// Two-letter sound state: the first letter is stored here, upper-cased, and the next
    /// ReturnLetter call appends the second key's audio name.
    /// </summary>
    private string doubleLetter="";
    private bool waitForSecondLetter = false;

    /// <summary>
    /// Raised when the key just shown still has a follow-up picture; the next ordered load shows
    /// that image instead of moving on.
    /// </summary>
    private bool followUp = false;

    /// <summary>
    /// Raised after a Czech key with special content so the next load shows that same key's
    /// SpecialImageName. SpecialAlphaKeys sets the number flag and SpecialKeys sets the other, and
    /// both flags lead to the same image choice.
    /// </summary>
    private bool czechNextSpecial = false;
    private bool czechNextSpecialNumber = false;

    /// <summary>
    /// Last Czech key that has a follow-up picture other than the one just loaded; the follow-up
    /// branch reads its image name from here.
    /// </summary>
    private KeyValuePair<KeyCode?, CytetorKey> chElement;

    /// <summary>
    /// Read once per instance from the saved "language" preference, with "en_US" as the default;
    /// only "cs_CZ" turns on the Czech ordering and letter rules.
    /// </summary>
    private bool isCzech { get; set; } = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
    /// <summary>
    /// GameStates.GameName must already be set, because the mode is copied once and the first
    /// element is loaded right away.
    /// </summary>
    public WordElement(Dictionary dictionary)
    {
        gameMode = GameStates.GameName;
        dict = dictionary;

        currentElement = 0;
        currentLetterPosition = 0;

        

        LoadNextElement();
    }

    public void LoadNextElement()
    {
        // Any mode other than "Alphabetically" or "Riddle" is treated as a chosen-word game driven
        // by GameStates.GameWord.
        if (gameMode == "Alphabetically")
            LoadElementsInOrder();
        else
            if (gameMode == "Riddle")
                LoadRiddleElement();
            else
                LoadChosenElement();
    }

    private void LoadRiddleElement()
    {
        // setGame starts true and nothing in this class clears it, so every call goes through
        // LoadRiddleElements.
        if (setGame)
        {
            LoadRiddleElements();
        }
    }

    /// <summary>
    /// Makes the next spell image the current element, in LoadRiddle's order (shortest word
    /// first); after the last one the Words scene is loaded, as at the end of the ordered mode.
    /// </summary>
    private void LoadRiddleElements()
    {
        List<CytetorSpellImages> riddles = dict.cytetorLanguage.SpellImages.OrderBy(x => x.Word.Length).ToList();
        if (currentElement >= riddles.Count)
        {
            SceneManager.LoadScene("Words");
            return;
        }

        word = riddles[currentElement].Word;
        imageName = riddles[currentElement].ImageName;
        imagePath = "Images/" + imageName;
        image = Resources.Load<Sprite>(imagePath);
        currentElement++;
    }

    private void LoadElementsInOrder()
    {
        if (isCzech)
        {
            LoadElementsInCzechOrder();
            return;
        }

        // j counts only keys that have an image name. For example, with keys A, a key without an
        // image, and B, and currentElement 1: A gives j 0 < 1 so j becomes 1, the imageless key is
        // skipped without counting, and B matches at j 1.
        int j = 0;
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            // A key whose image is "diceone" ends the sequence; reaching it reloads the Words
            // scene instead of showing a picture.
            if (item.Value.ImageName == "diceone")
            {
                SceneManager.LoadScene("Words");
                return;
            }
            else
            {
                if (!string.IsNullOrEmpty(item.Value.ImageName))
                {
                    // The second test lets a pending follow-up match the key just shown, at
                    // position currentElement − 1, so that its follow-up image is used.
                    if (j >= currentElement || (followUp && j >= currentElement - 1))
                    {
                        string imgName;
                        if (followUp)
                        {
                            // Together with the increment at the end, this leaves currentElement
                            // unchanged, so the next call moves on to the following key.
                            currentElement--;
                            imgName = item.Value.PossibleFollowUpImageName;
                            followUp = false;
                        }
                        else
                            imgName = item.Value.ImageName;

                        imageName = imgName;
                        imagePath = "Images/" + imgName;
                        image = Resources.Load<Sprite>("Images/" + imgName);

                        foreach (KeyValuePair<string, string> imageNameEntry in dict.cytetorLanguage.ImageNames)
                        {
                            if(imageNameEntry.Key == imgName)
                            {
                                word = imageNameEntry.Value;

                                // If the key has a follow-up key and the picture just loaded is
                                // not its follow-up image, the flag is raised so the next call
                                // shows the follow-up.
                                if (item.Value.PossibleFollowUpKey == KeyCode.None || item.Value.PossibleFollowUpImageName == imageNameEntry.Key)
                                    break;
                                else
                                {
                                    followUp = true;
                                    break;
                                }
                            }
                        }

                        currentElement++;
                        return;
                    }
                    else j++;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same cursor scheme as LoadElementsInOrder, with these differences: number keys that
    /// have a special image are skipped without counting, keys with special content give a second,
    /// special picture on the next call, and only the H key triggers a follow-up.
    /// </summary>
    private void LoadElementsInCzechOrder()
    {
        int j = 0;
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (item.Value.ImageName == "diceone")
            {
                SceneManager.LoadScene("Words");
                currentLetterPosition = 0;
                return;
            }
            
            if(!string.IsNullOrEmpty(item.Value.ImageName))
            {
                if (item.Key >= KeyCode.Alpha0 && item.Key <= KeyCode.Alpha9 && !string.IsNullOrEmpty(item.Value.SpecialImageName))
                    continue; // skip the number keys in this case, since the czech version has specific images for numbers.
                if (j >= currentElement || (followUp && j >= currentElement - 1))
                {
                    string imgName;
                    bool shorten = false;
                    // shorten marks a second picture for a key already shown, so the
                    // special-content and H checks below do not raise their flags again for the
                    // same key.
                    if (followUp)
                    {
                        currentElement--;
                        imgName = chElement.Value.PossibleFollowUpImageName;
                        followUp = false;
                        shorten = true;
                    }
                    else if (czechNextSpecialNumber)
                    {
                        imgName = item.Value.SpecialImageName;
                        czechNextSpecialNumber = false;
                        shorten = true;
                    }
                    else if (czechNextSpecial)
                    {
                        imgName = item.Value.SpecialImageName;
                        czechNextSpecial = false;
                        shorten = true;
                    }
                    else
                        imgName = item.Value.ImageName;
                    
                    imageName = imgName;
                    imagePath = "Images/" + imgName;
                    image = Resources.Load<Sprite>("Images/" + imgName);

                    if (!string.IsNullOrEmpty(item.Value.SpecialContent) && !shorten)
                    {
                        if(SpecialAlphaKeys.ContainsValue(item.Value.SpecialContent))
                        {
                            czechNextSpecialNumber = true;
                        }
                        else if (SpecialKeys.ContainsValue(item.Value.SpecialContent)) 
                            czechNextSpecial = true;

                        // Stepping back here, together with the increment at the end, keeps
                        // currentElement where it is, so the next call lands on this same key for
                        // its special picture.
                        currentElement--;
                    }

                    // Only H gets a follow-up in Czech order; the next call then takes chElement's
                    // follow-up image.
                    if (item.Key == KeyCode.H && !shorten)
                        followUp = true;

                    foreach (KeyValuePair<string, string> imageNameEntry in dict.cytetorLanguage.ImageNames)
                    {
                        if (imageNameEntry.Key == imgName)
                        {
                            word = imageNameEntry.Value;
                            
                            // chElement changes only when the key has a follow-up and this picture
                            // is not it.
                            if (item.Value.PossibleFollowUpKey == KeyCode.None || item.Value.PossibleFollowUpImageName == imageNameEntry.Key)
                                break;

                            chElement = item;
                            break;
                        }
                    }

                    currentElement++;
                    return;
                }
                else j++;
            }
        }
    }

    /// <summary>
    /// GameStates.GameWord is looked up first among key image names and then in ImageNames. Because
    /// the second loop runs later and later matches overwrite earlier ones, an ImageNames match
    /// replaces the raw image name with its display word.
    /// </summary>
    private void LoadChosenElement()
    {
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (item.Value.ImageName == GameStates.GameWord)
            {
                imagePath = "Images/" + item.Value.ImageName;
                imageName = item.Value.ImageName;
                word = item.Value.ImageName;
            }
        }
        foreach (KeyValuePair<string, string> imageNameEntry in dict.cytetorLanguage.ImageNames)
        {
            if (imageNameEntry.Key == GameStates.GameWord)
            {
                word = imageNameEntry.Value;
                imageName = imageNameEntry.Key;
                imagePath = "Images/" + imageNameEntry.Key;
            }
        }

        image = Resources.Load<Sprite>(imagePath);
    }

    public string ReturnWord()
    {
        return word;
    }

    public string ReturnGameMode()
    {
        return gameMode;
    }

    /// <summary>
    /// Maps a typed letter to an audio name with its last four characters dropped. Keys are scanned
    /// in table order, and the first key whose Content equals the upper-cased letter decides the
    /// result. " " means no match, or a first letter that is waiting for its partner.
    /// </summary>
    public string ReturnLetter(string letter)
    {
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (item.Value.Content == letter.ToUpper())
            {
                // Second half of a two-letter sound. For example, stored "C" plus a second key's
                // audio name "h.wav" gives "Ch.wav", which is returned as "Ch".
                if(waitForSecondLetter)
                {
                    waitForSecondLetter = false;
                    doubleLetter += item.Value.ContentAudioName;
                    return doubleLetter.Substring(0, doubleLetter.Length - 4);

                }
                else
                    if (item.Value.PossibleFollowUpImageName == imageName)
                    {
                        doubleLetter = letter.ToUpper();
                        waitForSecondLetter = true;
                        return " ";
                    }
                    
                    if(isCzech && item.Value.Content.Equals(letter.ToUpper()))
                    {
                        // Czech number keys return their special audio name instead of the normal
                        // content audio.
                        if(item.Key >= KeyCode.Alpha0 && item.Key <= KeyCode.Alpha9)
                        {
                            return item.Value.SpecialContentAudioName.Substring(0, item.Value.SpecialContentAudioName.Length - 4);
                        }
                    }
                
                string audioName = item.Value.ContentAudioName;
                return audioName.Substring(0, audioName.Length - 4);
            }

            // A Czech letter that matches a key's special content uses that key's special audio.
            // This is checked only after the key's normal content did not match.
            if(isCzech && item.Value.SpecialContent == letter.ToUpper())
            {
                return item.Value.SpecialContentAudioName.Substring(0, item.Value.SpecialContentAudioName.Length - 4);
            }

        }
        return " ";
    }

    /// <summary>
    /// Finds the current picture's audio by comparing imagePath without its seven-character
    /// "Images/" prefix against each key's main, follow-up and special image names, in that order
    /// for each key. The first hit in table order wins and loses its last four characters. " "
    /// means nothing matched.
    /// </summary>
    public string ReturnAudio()
    {
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (item.Value.ImageName == imagePath.Substring(7))
            {
                string audioName = item.Value.ImageAudioName; 
                return audioName.Substring(0, audioName.Length - 4);
            }

            if (item.Value.PossibleFollowUpImageName == imagePath.Substring(7))
            {
                string audioName = item.Value.PossibleFollowUpImageAudioName; 
                return audioName.Substring(0, audioName.Length - 4);
            }

            if(item.Value.SpecialImageName == imagePath.Substring(7))
            {
                string audioName = item.Value.SpecialImageAudioName; 
                return audioName.Substring(0, audioName.Length - 4);
            }
        }
        return " ";
    }
}
