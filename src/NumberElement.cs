/*
 * Picks which digit the numbers exercise shows and loads its picture, audio and answer text from
 * the language dictionary. Entries of type Digit, plus DigitLetter in Czech, are indexed in
 * dictionary order. The mode in GameStates.GameName decides whether the next index goes in order,
 * is drawn at random without repeats, or comes from the player through LoadChosenElement.
 * LoadElement fills the image, audio and elementID that callers read, and with GameOption 1 it
 * also highlights the matching key on the on-screen keyboard.
 */
using CytetorKeyboard;
using UnityEngine;
using System.Linq;

public class NumberElement
{
    private int numberOfElements;
    private int help = 0;
    private bool firstKey;
    private bool isCzech;
    /// <summary>
    /// One slot per index; a 1 marks an index already shown in Random mode.
    /// </summary>
    private int[] usedElements;

    public string elementID;

    public Sprite image;
    private string imagePath;
    private string audioPath;
    private string gameMode;
    private string languageAndVoice;
    private Utils.Dictionary dict;
    private AudioClip audio;

    private CytetorKeyboard.CytetorKeyboard cytetorKeyboard;

    public int numberOfCurrentElement;

    public NumberElement(Utils.Dictionary dictionary, CytetorKeyboard.CytetorKeyboard keyboard)
    {
        firstKey = true;
        cytetorKeyboard = keyboard;
        usedElements = new int[9];
        
        dict = dictionary;
        isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
        
        languageAndVoice = "Audio/" + PlayerPrefs.GetString("language", "en_US") + "/" +
                           PlayerPrefs.GetString("voice", "Cameron") + "/";
        gameMode = Utils.GameStates.GameName;

        numberOfElements = CountElements();
        numberOfCurrentElement = 0;
        
        // The constructor already loads the first element, so callers can read its image at once.
        LoadNextElement();
    }

    private int CountElements()
    {
        // Starts at -1, so the result is one less than the number of matching entries; with ten
        // matches it returns 9, and the index range 0 to 8 fits the nine slots of usedElements.
        int num = -1;
        foreach (var keyPair in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (keyPair.Value.KeyType == Utils.CytetorKeyType.Digit)
        {
            num++;
        }
            else if (isCzech && keyPair.Value.KeyType == Utils.CytetorKeyType.DigitLetter)
            {
                num++;
            }
        }

        return num;
    }

    public void DeselectKey()
    {
        cytetorKeyboard.DeselectKey();
    }
    
    public void LoadNextElement()
    {
        switch (gameMode)
        {
            case "Sequence":
            LoadElementInOrder();
            break;
            case "Random":
                LoadRandomElement();
                break;
            case "Choose":
                // Choose mode adds the number chooser only once; later elements arrive through
                // LoadChosenElement.
                if (firstKey)
                {
                    cytetorKeyboard.AddNumberChooser();
                    firstKey = false;
                }
                break;
        }
    }

    public void LoadChosenElement(int chosenElement)
    {
        cytetorKeyboard.DeselectKey();
        // chosenElement is one-based; the index is zero-based.
        numberOfCurrentElement = chosenElement - 1;
        LoadElement();
    }

    private void LoadRandomElement()
    {
        do
        {
            // Once every slot is used the loop exits, and the last index is marked and shown
            // again.
            if (!usedElements.Contains(0))
            {
                break;
            }
            // Random.Range with integers excludes the upper bound, giving 0 to numberOfElements -
            // 1.
            numberOfCurrentElement = Random.Range(0, numberOfElements);
        } while (usedElements[numberOfCurrentElement] == 1);
        
        usedElements[numberOfCurrentElement] = 1;
        LoadElement();
    }

    private void LoadElementInOrder()
    {
        // Past the last index nothing new loads, and the previous element stays.
        if (numberOfCurrentElement < numberOfElements)
        {
            LoadElement();
            // Incremented after loading, so it holds the next index to show.
            numberOfCurrentElement++;
        }
    }

    private void LoadElement()
    {
        int number = 0;
        
        foreach (var keyPair in dict.cytetorLanguage.CytetorKeyDictionary)
        {
            if (keyPair.Value.KeyType == Utils.CytetorKeyType.Digit)
            {
                // number counts matching entries in dictionary order, so which key an index maps
                // to depends on that order; elementID is the one-based number as text, which is
                // compared with typed input.
                if (number == numberOfCurrentElement)
                {
                    imagePath = "Images/" + keyPair.Value.ImageName;
                    audioPath = languageAndVoice + keyPair.Value.AudioName.Substring(0, keyPair.Value.AudioName.Length - 4);
                    audio = Resources.Load<AudioClip>(audioPath);
                    elementID = (number + 1).ToString();
                    image = Resources.Load<Sprite>(imagePath);

                    if (Utils.GameStates.GameOption == 1)
                    {
                        CytetorSelect(number + 1);
                    }
                }

                number++;
            }
            else if (isCzech && keyPair.Value.KeyType == Utils.CytetorKeyType.DigitLetter)
            {
                if (number == numberOfCurrentElement)
                {
                    imagePath = "Images/" + keyPair.Value.ImageName;
                    audioPath = languageAndVoice + keyPair.Value.AudioName.Substring(0, keyPair.Value.AudioName.Length - 4);
                    audio = Resources.Load<AudioClip>(audioPath);
                    elementID = (number + 1).ToString();
                    image = Resources.Load<Sprite>(imagePath);

                    if (Utils.GameStates.GameOption == 1)
                    {
                        CytetorSelect(number + 1);
                    }
                }

                number++;
            }
        }
    }
    
    private void CytetorSelect(int numOfElement)
    {
        // The first selection has no earlier key to deselect.
        if (firstKey)
        {
            firstKey = false;
            cytetorKeyboard.SelectKey("Alpha" + numOfElement);
        }
        else
        {
            cytetorKeyboard.DeselectKey();
            cytetorKeyboard.SelectKey("Alpha" + numOfElement);
        }

        // In Czech, Left Shift is highlighted alongside the digit key.
        if (isCzech)
        {
            cytetorKeyboard.SelectKey(KeyCode.LeftShift.ToString());
        }
    }

    public Sprite GetImage()
    {
        return image;
    }

    public AudioClip GetAudio()
    {
        return audio;
    }

    public string GetElementID()
    {
        return elementID;
    }
}
