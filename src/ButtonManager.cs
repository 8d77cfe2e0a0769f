/*
 * Hover effect and label setup for a UI button. Pointer enter and exit toggle upscaling, and each
 * frame grows or shrinks the x and y scale by change units per second toward the configured
 * bounds. At Start it finds the shared Dictionary by tag and may set the label from the language's
 * interface strings, keyed by buttonName or, where that is no key, a lower-cased child object name.
 */
using UnityEngine;
using TMPro;

using Utils;

public class ButtonManager : MonoBehaviour
{
    /// <summary>
    /// Scale limits, applied to x and y alike.
    /// </summary>
    [SerializeField] float scaleUpperBound = 1.2f, scaleLowerBound = 1;
    [SerializeField] float change = 0.7f;

    [SerializeField] bool upscaling;

    [SerializeField] bool textAssign = true;

    [SerializeField] string buttonName;
    [SerializeField] TextMeshProUGUI buttonText;
    float newScaleXY = 1.0f;

    /// <summary>
    /// Never assigned in this class, so it is always 0 and the first child is read.
    /// </summary>
    int nameIndex;

    [SerializeField] Dictionary dictionary;

    public void PointerEnter()
    {
        upscaling = true;
    }

    public void PointerExit()
    {
        upscaling = false;
    }

    void Start()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Utils.Dictionary>();
        SetLanguageStrings();
    }

    private void Update()
    {
        ButtonScaling();
    }

    /// <summary>
    /// Scale the button gradually on pointer hover.
    /// </summary>
    private void ButtonScaling()
    {
        if (upscaling)
        {
            // The bound is checked before each step, so the scale can pass it by up to one frame's
            // step. For example, 1.19 with change 0.7 and a 0.02 s frame becomes 1.204 and then
            // stops growing.
            if (transform.localScale.x <= scaleUpperBound)
            {
                newScaleXY = transform.localScale.x + change * Time.deltaTime;
                transform.localScale = new Vector2(newScaleXY, newScaleXY);
            }
        }
        else
        {
            if (transform.localScale.x >= scaleLowerBound)
            {
                newScaleXY = transform.localScale.x - change * Time.deltaTime;
                transform.localScale = new Vector2(newScaleXY, newScaleXY);
            }
        }
    }
    private void SetLanguageStrings()
    {
        if (!textAssign)
        {
            return;
        }
        else
        {
            // Only when buttonName is not already an interface-string key is it replaced by the
            // child's name; the text is then looked up with buttonName.
            if (!dictionary.cytetorLanguage.InterfaceStrings.ContainsKey(buttonName))
            {
                if (transform.childCount == 0)
                {
                    return;
                }
                buttonName = transform.GetChild(nameIndex).name.ToLower();
            }
            if(buttonText == null)
            {
                return;
            }
            buttonText.text = dictionary.cytetorLanguage.InterfaceStrings[buttonName];
        }
    }
}
