/*
 * Shows the current WordElement picture on this object's Image and forwards word and audio lookups
 * to it. Awake finds the shared Dictionary by tag, and Start builds the WordElement, which needs
 * GameStates.GameName to be set. Each LoadNextElement call advances the element and swaps the
 * sprite, after a two-second wait in "Inorder" mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Utils;

public class WordsPicker : MonoBehaviour
{
    Dictionary dictionary;
    WordElement element;

    private void Awake()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Utils.Dictionary>();
    }

    private void Start()
    {
        element = new WordElement(dictionary);
        foreach (KeyValuePair<KeyCode?, CytetorKey> item in dictionary.cytetorLanguage.CytetorKeyDictionary)
        {
            if (item.Value.ImageName == "diceone")
                break;
        }
        gameObject.GetComponent<Image>().sprite = element.image;
    }

    public void LoadNextElement()
    {
        // Only "Inorder" delays the change. The coroutine runs on this component, so it stops if
        // the component's object is disabled.
        if (GameStates.GameName == "Inorder")
        {
            StartCoroutine(LoadElementWithDelay());
            return;
        }
        element.LoadNextElement();
        gameObject.GetComponent<Image>().sprite = element.image;
    }

    IEnumerator LoadElementWithDelay()
    {
        yield return new WaitForSeconds(2f);
        element.LoadNextElement();
        gameObject.GetComponent<Image>().sprite = element.image;
    }

    public string GetText()
    {
        // The display word is returned lower-cased.
        return element.ReturnWord().ToLower();
    }

    public string GetGameMode()
    {
        return element.gameMode;
    }

    public string GetLetterPath(string letter)
    {
        return element.ReturnLetter(letter);
    }

    public string GetWordPath()
    {
        return element.ReturnAudio();
    }
}
