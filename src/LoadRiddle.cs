/*
 * Runs a spelling exercise. Words from the dictionary's SpellImages are sorted shortest first and
 * shown one at a time as a centred row of letter tiles, each tile carrying the key image for its
 * letter. Update compares each key read by KeyboardReader with the next letter of the word on
 * screen. A match reveals that tile and plays the letter's sound through PlayLetter. Once every
 * letter is revealed, NextElement shows the word's picture, plays its audio, clears the tiles and
 * loads the next word, and after the last word the Words scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

public class LoadRiddle : MonoBehaviour
{
    [SerializeField] private GameObject riddleElementPrefab;
    [SerializeField] private GameObject riddleImages;
    [SerializeField] private GameObject canvas;
    [SerializeField] private Image targetWord;
    [SerializeField] private Sprite backgroundImage;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] public AudioSource audio;
    public KeyboardReader keyboardReader;

    private Vector3 elementPosition;
    

    //size of a prefab
    private float parentWidth;
    /// <summary>
    /// Horizontal distance between tile centres, recomputed by SetScale for each word as the usable
    /// width divided by the word's length.
    /// </summary>
    private float step;
    private float scale;
    private float childWidth;

    private List<string> riddleWords = new List<string>();
    private List<string> sortedList = new List<string>();
    private List<string> imageNames = new List<string>();

    private TextMeshProUGUI letterText;
    private Image background;
    /// <summary>
    /// Cleared while a letter's sound plays, so further key presses are ignored until PlayLetter
    /// finishes its wait.
    /// </summary>
    private bool spamFlag = true;
    /// <summary>
    /// Cleared while the finished word's picture and audio are shown; NextElement sets it again
    /// after the next word's tiles are built.
    /// </summary>
    private bool waitNextElementFlag = true;
    
    private Dictionary dictionary;
    /// <summary>
    /// Index of the next word to load; LoadRiddleElement increments it after building the tiles, so
    /// the word on screen is at currentIndexOfWord - 1.
    /// </summary>
    private int currentIndexOfWord;
    /// <summary>
    /// One-based position of the next letter the player must type in the word on screen.
    /// </summary>
    private int numberOfCurrentElement;
    private string audioString;
    
    private string pressedLetter;
    private bool isCzech;
    private string audioPath;
    /// <summary>
    /// doubleLetter and waitForSecondLetter hold the first key of a two-key letter between presses;
    /// GetLetterAudio sets and reads them.
    /// </summary>
    private string doubleLetter;
    private bool waitForSecondLetter;
    private bool shiftClicked;
    private bool quoteClicked;

    void Awake()
    {
        isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
        audioPath = "Audio/" + PlayerPrefs.GetString("language", "en_US") + "/" +
                    PlayerPrefs.GetString("voice", "Cameron") + "/";
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
        keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader").GetComponent<KeyboardReader>();
        titleText.text = dictionary.cytetorLanguage.InterfaceStrings["learn_words"];
    }
    
    void Start()
    {
        HideImage();
        RectTransform parent = (RectTransform) riddleImages.transform;
        RectTransform child = (RectTransform) riddleElementPrefab.transform;
        // Keeps 150 units of the parent's width free; the rest is shared among the tiles of each
        // word.
        parentWidth = parent.rect.width - 150;
        childWidth = child.rect.width;

        numberOfCurrentElement = 1;
        currentIndexOfWord = 0;
        
        // sortedList must hold at least one word here, because SetScale and the position below
        // index it at 0.
        SetRiddleWords();
        scale = SetScale();
        elementPosition = new Vector3(-step * sortedList[currentIndexOfWord].Length / 2f +  step / 2f, 0, 0);
        LoadRiddleElement();
        // Sets full opacity on the prefab's own Image after this word's tiles are cloned, so it
        // affects tiles created for later words but not the ones just built.
        background = riddleElementPrefab.GetComponent<Image>();
        
        var color = background.color;
        color.a = 1;
        background.color = color;
    }
    
    private void SetRiddleWords()
    {
        foreach (var element in dictionary.cytetorLanguage.SpellImages)
        {
            riddleWords.Add(element.Word);
        }
        // OrderBy keeps dictionary order among words of equal length, so the exercise runs from
        // the shortest word to the longest.
        sortedList = riddleWords.OrderBy(x => x.Length).ToList();
    }

    private void LoadRiddleElement()
    {
        // Reached after the last word; the scene change ends the exercise.
        if (currentIndexOfWord >= sortedList.Count)
        {
            SceneManager.LoadScene("Words");
        }
        else
        {
            imageNames = new List<string>();
            
            numberOfCurrentElement = 1;
            scale = SetScale();
            // Worked example: with parentWidth 850 and a five-letter word, step is 170 and the
            // first centre is -425 + 85 = -340, so the tiles land at -340, -170, 0, 170 and 340,
            // centred on the parent.
            elementPosition.x =
                -step * sortedList[currentIndexOfWord].Length / 2f + step / 2f;
            
            int count = 0;
            string word = sortedList[currentIndexOfWord];
            
            foreach (var letter in word)
            {
                // One tile is created for each dictionary entry whose Content equals the
                // upper-cased letter, so tile count and numbering follow these matches; count
                // names the tiles Riddle Element 1, 2 and so on, and LoadTextForElement finds them
                // by that name.
                foreach (var element in dictionary.cytetorLanguage.CytetorKeyDictionary)
                {
                    if (element.Value.Content == letter.ToString().ToUpper())
                    {
                        count++;
                        GameObject riddleElement =
                            Instantiate(riddleElementPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                        riddleElement.transform.SetParent(riddleImages.transform, true);

                        riddleElement.transform.localScale = new Vector3(scale, scale);
                        
                        // In Czech, letters listed among the special alpha keys use the entry's
                        // special image; imageNames records each choice in tile order for
                        // GetLetterAudio.
                        string imageName = isCzech && Activities.CzechSpecialKeys.SpecialAlphaKeys.ContainsValue(letter.ToString().ToUpper()) ? element.Value.SpecialImageName : element.Value.ImageName;
                            
                        riddleElement.transform.Find("Riddle Image").GetComponent<Image>().sprite =
                            Resources.Load<Sprite>("Images/" + imageName);
                        imageNames.Add(imageName);
                        
                        letterText = (TextMeshProUGUI) riddleElement.GetComponentInChildren(typeof(TextMeshProUGUI));
                        letterText.text = element.Value.Content;

                        //background
                        background = riddleElement.transform.Find("Letter Text Background").GetComponent<Image>();
                        // The letter background starts transparent and turns opaque white once the
                        // letter is typed.
                        var color = background.color;
                        color.a = 0;
                        background.color = color;
                      
                        riddleElement.name = "Riddle Element " + count;
                        riddleElement.transform.localPosition = elementPosition;
                        elementPosition.x = elementPosition.x + step;

                    }
                }
            }

            // Resets the start position and moves the index on, so Update now checks input against
            // this word.
            elementPosition.x =
                -step * sortedList[currentIndexOfWord].Length / 2f + step / 2f;
            currentIndexOfWord ++;
        }
    }

    private float SetScale()
    {
        // Example: parentWidth 850 and a five-letter word give step 170; with a childWidth of 100,
        // scale is (850 - 125) / 500 = 1.45, so each tile is 145 wide and leaves a gap of 25.
        step = parentWidth / (sortedList[currentIndexOfWord].Length);
        scale = (parentWidth - 25 * sortedList[currentIndexOfWord].Length) / (childWidth * sortedList[currentIndexOfWord].Length);
        return scale;
    }

    private static void DestroyObjects()
    {
        // Destroy takes effect at the end of the frame, so the old tiles still exist while
        // LoadRiddleElement builds the next word's tiles.
        foreach (var riddleElement in GameObject.FindGameObjectsWithTag("RiddleElement"))
        {
            Destroy(riddleElement);
        }
    }


    void Update()
    {
        if (spamFlag && waitNextElementFlag)
        {
            if (Input.anyKeyDown)
            {
                // currentIndexOfWord - 1 selects the word on screen and numberOfCurrentElement - 1
                // the expected letter; both sides are compared in upper case.
                pressedLetter = keyboardReader.pressedKey.ToUpper();
                if (!sortedList[currentIndexOfWord - 1][numberOfCurrentElement - 1].Equals(null))
                {
                    if (pressedLetter ==
                        sortedList[currentIndexOfWord - 1][numberOfCurrentElement - 1].ToString().ToUpper())
                    {
                        spamFlag = false;
                        LoadTextForElement();
                    }
                }
            }
            
            // The reader's key is cleared on every frame where input is accepted, so an old key
            // cannot match on a later frame.
            keyboardReader.pressedKey = string.Empty;
        }
    }

    private void LoadTextForElement()
    {
        // numberOfCurrentElement still holds the position of the letter just typed here; it is
        // incremented at the end of this method.
        GameObject riddleElement = GameObject.Find("Riddle Element " + numberOfCurrentElement);
        riddleElement.GetComponent<Image>().enabled = false;
        letterText = (TextMeshProUGUI) riddleElement.GetComponentInChildren(typeof(TextMeshProUGUI));
        letterText.color = new Color32(0, 0, 0, 255);

        // GameOption 2 shows revealed letters in lower case.
        if (GameStates.GameOption == 2)
        {
            letterText.text = letterText.text.ToLower();
        }
        
        //background image changes
        background = riddleElement.transform.Find("Letter Text Background").GetComponent<Image>();
        background.color = new Color32(255, 255, 255, 255);
        // PlayLetter runs up to its first wait at once, so GetLetterAudio reads
        // numberOfCurrentElement before the increment below, while the length check after the wait
        // sees the incremented value.
        StartCoroutine(PlayLetter());
        
        numberOfCurrentElement++;
    }

    private IEnumerator PlayLetter()
    {
        spamFlag = false;
        audio.PlayOneShot((AudioClip) Resources.Load(audioPath + GetLetterAudio()));
        yield return new WaitForSeconds(0.5f);
        // After the increment, a value past the word's length means the last letter has been
        // typed.
        if (numberOfCurrentElement > sortedList[currentIndexOfWord - 1].Length)
        {
            LoadWordSprite();
        }
        spamFlag = true;
        keyboardReader.pressedKey = "";
    }  
    
    private string GetLetterAudio()
    {
        foreach (var element in dictionary.cytetorLanguage.CytetorKeyDictionary)
        {
            if (element.Value.Content == pressedLetter)
            {
                // Worked case: when the key's entry lists the current tile's image as a possible
                // follow-up, a blank name is returned and the letter is stored; the next matching
                // key then yields that stored letter followed by its own audio name, minus the
                // last four characters.
                if (waitForSecondLetter)
                {
                    waitForSecondLetter = false;
                    doubleLetter += element.Value.ContentAudioName;
                    return doubleLetter.Substring(0, doubleLetter.Length - 4);
                }
                if (element.Value.PossibleFollowUpImageName == imageNames[numberOfCurrentElement - 1])
                {
                    doubleLetter = pressedLetter;
                    waitForSecondLetter = true;
                    return " ";
                }

                // Czech keys on the digit row, Alpha0 to Alpha9, use their special audio name.
                if (isCzech && element.Value.Content.Equals(pressedLetter.ToUpper()) && element.Key >= KeyCode.Alpha0 &&
                    element.Key <= KeyCode.Alpha9)
                {
                    return element.Value.SpecialContentAudioName.Substring(0,
                        element.Value.SpecialContentAudioName.Length - 4);
                }

                // The last four characters of the audio name are dropped before it is used as a
                // resource path.
                return element.Value.ContentAudioName.Substring(0, element.Value.ContentAudioName.Length - 4);
            }
        }

        return " ";
    }

    private void LoadWordSprite()
    {
        // Blocks input until NextElement has loaded the next word.
        waitNextElementFlag = false;
        StartCoroutine(NextElement());
    }

    private string GetImage()
    {
        foreach (var element in dictionary.cytetorLanguage.SpellImages)
        {
            if (element.Word == sortedList[currentIndexOfWord - 1])
            {
                // Also sets audioString as a side effect, so NextElement must call this before it
                // plays the word's audio.
                audioString = element.AudioName.Substring(0, element.AudioName.Length - 4);
                return element.ImageName;
            }
        }

        return " ";
    }

    void ShowImage()
    {
        var color = targetWord.color;
        color.a = 1;
        targetWord.color = color;
    }
      
    void HideImage()
    {
        var color = targetWord.color;
        color.a = 0;
        targetWord.color = color;
    }
    
    private IEnumerator NextElement()
    {
        yield return new WaitForSeconds(0.5f);
        ShowImage();
        targetWord.sprite = Resources.Load<Sprite>("Images/" + GetImage());
        audio.PlayOneShot((AudioClip) Resources.Load(audioPath + audioString));
        yield return new WaitForSeconds(2f);
        // Old tiles are removed before LoadRiddleElement names the new ones from 1 again.
        DestroyObjects();
        HideImage();
        LoadRiddleElement();
        waitNextElementFlag = true;
    }

    /// <summary>
    /// Moves to the next word without finishing this one; LoadRiddleElement resets the letter
    /// position, and both input flags keep their current values.
    /// </summary>
    public void SkipElement()
    {
        keyboardReader.pressedKey = "";
        DestroyObjects();
        HideImage();
        LoadRiddleElement();
    }
}
