/*
 * Shows the current numbers-exercise element on this object's Image and moves on after a correct
 * answer. Start builds the NumberElement, which loads its first element. NextElement plays that
 * element's audio, waits 1.5 seconds, then loads and shows the next one or returns to the Numbers
 * scene.
 */
using System.Collections;
using CytetorKeyboard;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NumbersPicker : MonoBehaviour
{
    [SerializeField] private Sprite image;
    
    [SerializeField] private string gameMode;

    [SerializeField] private TextMeshProUGUI titleText;

    private Utils.Dictionary dictionary;
    public CytetorKeyboard.CytetorKeyboard cytetorKeyboard;
    public GraphicRaycaster gameCanvasRaycaster;

    public AudioSource audioSource;
    
    public NumberElement element;

    void Awake()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Utils.Dictionary>();
        cytetorKeyboard = GameObject.FindGameObjectWithTag("CytetorKeyboard").GetComponent<CytetorKeyboard.CytetorKeyboard>();
    }

    void Start()
    {
        gameCanvasRaycaster = GameObject.FindGameObjectWithTag("GameCanvas").GetComponent<GraphicRaycaster>();
        cytetorKeyboard = GameObject.FindGameObjectWithTag("CytetorKeyboard").GetComponent<CytetorKeyboard.CytetorKeyboard>();
        titleText.text = dictionary.cytetorLanguage.InterfaceStrings["learn_numbers"];
        
        element = new NumberElement(dictionary, cytetorKeyboard);
        gameObject.GetComponent<Image>().sprite = element.GetImage();

        audioSource = gameObject.GetComponent<AudioSource>();
    }

    public void NextElement()
    {
        // Passes 0, so the exercise never ends through this overload.
        StartCoroutine(WaitForTwo(0));
    }

    public void NextElement(int end)
    {
        StartCoroutine(WaitForTwo(end));
    }
    
    public void LoadChosenElement(int elementChosen)
    {
        element.DeselectKey();
        element.LoadChosenElement(elementChosen);
        // Shows the chosen element's image at once, with no wait.
        gameObject.GetComponent<Image>().sprite = element.GetImage();
    }
    
    private IEnumerator WaitForTwo(int end)
    {
        // Audio plays for the element just answered, before the next one is loaded.
        audioSource.PlayOneShot(element.GetAudio());
        
        element.DeselectKey();
        
        yield return new WaitForSeconds(1.5f);
        
        // end is the count of earlier correct answers passed in by the caller; the ninth answer
        // arrives with end 8 and loads the Numbers scene instead.
        if (end < 8)
        {
            element.LoadNextElement();
            gameObject.GetComponent<Image>().sprite = element.GetImage();
        }
        else
        {
            SceneManager.LoadScene("Numbers");
        }
    }
}
