/*
 * Checks typed digits against the current numbers-exercise element and shows the answer in this
 * text field. In the non-Choose modes, each correct key advances NumbersPicker and counts toward
 * nine answers. In Choose mode a guess is taken only after a number is chosen. The static
 * elementChosen and isChosen fields carry that choice into Update, which loads the chosen number
 * and opens one guess.
 */
using System.Collections;
using System.Collections.Generic;
using CytetorKeyboard;
using TMPro;
using UnityEngine;
using Utils;

public class UserGuess : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textField;

    [SerializeField] private NumbersPicker numPick;

    private KeyboardReader keyboardReader;
    private bool isCzech;
    private int endGame;
    public string pressedKey;
    public static int elementChosen;
    public static bool isChosen;
    public static bool hasBeenGuessed;
    private bool SpamFlag = true;
    
    // for Czech purposes
    private List<KeyCode> czechPressed;

    void Awake()
    {
        keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader").GetComponent<KeyboardReader>();
        isCzech = PlayerPrefs.GetString("language", "en_US").Equals("cs_CZ");
        
        if (isCzech)
        {
            czechPressed = new List<KeyCode>();
        }

        // Static fields keep their values across scene loads, so they are reset here.
        elementChosen = 0;
        isChosen = false;
        // Starting as true means Choose mode ignores answers until a number is chosen.
        hasBeenGuessed = true;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        endGame = 0;
        textField = gameObject.GetComponent<TextMeshProUGUI>();
        SpamFlag = true;
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
                pressedKey = Input.inputString;

            // Input.inputString holds the characters typed this frame and must equal elementID
            // exactly; SpamFlag blocks input until LoadElement's wait ends.
            if (SpamFlag && endGame < 9 && Input.inputString == numPick.element.GetElementID())
            {
                if (GameStates.GameName == "Choose" && !hasBeenGuessed)
                {
                    textField.text = numPick.element.elementID;
                    SpamFlag = false;
                    numPick.NextElement();
                    StartCoroutine(LoadElement());
                    hasBeenGuessed = true;
                }
                else if (GameStates.GameName == "Choose" && hasBeenGuessed)
                {
                    return;
                }
                else
                {
                    textField.text = numPick.element.elementID;
                    SpamFlag = false;
                    // endGame is passed before it is incremented, so the values seen are 0 to 8.
                    numPick.NextElement(endGame);
                    StartCoroutine(LoadElement());
                    endGame++;
                }
            }
        }

        // Consumes a choice: clearing isChosen and hasBeenGuessed opens one guess for the chosen
        // number.
        if (GameStates.GameName == "Choose" && hasBeenGuessed && elementChosen != 0 && isChosen)
        {
            isChosen = false;
            hasBeenGuessed = false;
            ChooseNumber();
        }
    }
    
    private void ChooseNumber()
    {
        numPick.LoadChosenElement(elementChosen);
        textField.text = " ";
    }
    
    private IEnumerator LoadElement()
    {
        yield return new WaitForSeconds(1.5f);
        
        // The answer stays visible after the ninth answer and in Choose mode, where ChooseNumber
        // clears it instead.
        if (endGame < 9 && GameStates.GameName != "Choose")
        {
            textField.text = " ";
        }
        SpamFlag = true;
    }
}
