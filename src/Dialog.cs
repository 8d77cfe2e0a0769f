/*
 * Modal dialog with localized buttons that stores the user's choice in properties for callers to
 * poll. Awake wires buttons by child position: child 0 is not a button, one more child gives OK,
 * two more give Yes and No, and a fourth adds Cancel. An object named "Reward Dialog" gets no
 * wiring. Enabling the object shows the shade and disabling it hides the shade, and a click
 * outside the dialog closes it. Objects tagged "extDialog" answer through the three-valued
 * DialogExtAnswer; others answer through the bool DialogAnswer.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Utils;

public class Dialog : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI messageText;

    [SerializeField] GameObject shade;
    Button yesButton, noButton, cancelButton;
    public bool DialogAnswer { get; set; }
    /// <summary>
    /// 1 for yes, 0 for no, and 2, set in Awake, while no answer has been given; Cancel leaves it
    /// as it is.
    /// </summary>
    public int DialogExtAnswer { get; set; }
    /// <summary>
    /// Set by callers to tell what the answer is for, for example "update".
    /// </summary>
    public string DialogPurpose { get; set; }

    Dictionary dictionary;

    /// <summary>
    /// Set by PointerEnter and PointerExit; while it is false, any left click closes the dialog.
    /// </summary>
    bool pointerInside;

    private void Awake()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Utils.Dictionary>();

        DialogExtAnswer = 2;

        // With only the message child there are no buttons to wire.
        if (transform.childCount <= 1)
            return;

        if (gameObject.name.Equals("Reward Dialog"))
        {
            return;
        }

        // With exactly two children, child 1 is a single OK button that answers like Yes.
        if(transform.childCount < 3)
        {
            yesButton = transform.GetChild(1).GetComponent<Button>();
            transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["ok"];
            yesButton.onClick.AddListener(YesButtonClicked);
            return;
        }
        else
        {
            yesButton = transform.GetChild(1).GetComponent<Button>();
            noButton = transform.GetChild(2).GetComponent<Button>();
            transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["yes"];
            transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["no"];

            yesButton.onClick.AddListener(YesButtonClicked);
            noButton.onClick.AddListener(NoButtonClicked);

            // Cancel only closes the dialog, so the answer values keep their previous state.
            if(transform.childCount > 3)
            {
                cancelButton = transform.GetChild(3).GetComponent<Button>();
                transform.GetChild(3).GetComponentInChildren<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["cancel"];
                cancelButton.onClick.AddListener(CancelAction);
            }
        }
    }

    void Update()
    {
        // An outside click closes without answering, so DialogAnswer and DialogExtAnswer keep
        // their previous values.
        if (Input.GetMouseButtonDown(0))
        {
            if(!pointerInside) { 
                print(pointerInside);
                gameObject.SetActive(false);
            }
        }
    }

    private void YesButtonClicked()
    {
        if (gameObject.CompareTag("extDialog"))
        {
            DialogExtAnswer = 1;
            gameObject.SetActive(false);
        }
        else
        {
            // Nothing here resets DialogAnswer, so once true it stays true until a No click or a
            // caller clears it.
            DialogAnswer = true;
            
            gameObject.SetActive(false);
        }
    }

    private void NoButtonClicked()
    {
        if (gameObject.CompareTag("extDialog"))
        {
            DialogExtAnswer = 0;
            gameObject.SetActive(false);
            return;
        }

        DialogAnswer = false;
        gameObject.SetActive(false);
    }

    public void SetMessageText(string textId, string additionalText="", bool specialContent=false)
    {
        if (!specialContent)
        {
            messageText.text = dictionary.cytetorLanguage.InterfaceStrings[textId] + additionalText;
        }
        else
        {
            // With specialContent, the interface string is a format template and additionalText
            // fills its {0} placeholder; otherwise the text is simply appended.
            messageText.text = string.Format(dictionary.cytetorLanguage.InterfaceStrings[textId], additionalText);
        }
    }

    public void CancelAction()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        DarkenBackground();
    }

    /// <summary>
    /// Every close path uses SetActive(false), so the shade is always hidden through here.
    /// </summary>
    private void OnDisable()
    {
        UnDarkenBackground();
    }

    private void DarkenBackground()
    {
        shade.SetActive(true);
    }

    private void UnDarkenBackground()
    {
        shade.SetActive(false);
    }

    public void PointerEnter()
    {
        pointerInside = true;
    }
    
    public void PointerExit()
    {
        pointerInside = false;
    }
}
