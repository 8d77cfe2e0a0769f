/*
 * Settings screen logic for language, voice and window size. Awake fills the language dropdown
 * from the display names in cytetorLanguages and the voice dropdown from the current language's
 * "Voices" entry, selects the saved preferences, then labels the screen. Changing the language
 * saves its key, resets the Dictionary, saves the new language's first voice and reloads the
 * Settings scene so everything is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

using Utils;

public class SettingsManager : MonoBehaviour
{
    [SerializeField] TMP_Dropdown languageDropdown, voiceDropdown;

    [SerializeField] TextMeshProUGUI versionText, languageText, voiceText;

    Dictionary dictionary;

    /// <summary>
    /// False while SetDropdowns runs. A ChangeLanguage call triggered by setting the dropdown value
    /// at that point only saves the preference; it does not reset or reload.
    /// </summary>
    bool settingsInit;

    private void Awake()
    {
        dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Utils.Dictionary>();

        SetDropdowns();

        settingsInit = true;

        languageText.text = dictionary.cytetorLanguage.InterfaceStrings["language"];
        voiceText.text = dictionary.cytetorLanguage.InterfaceStrings["voice"];
        versionText.text = "v" + Application.version;
    }

    public void ChangeLanguage()
    {
        // The dropdown index is used as a position in cytetorLanguages' values, which is the
        // order used to fill the dropdown. The key with that display name is then saved, and if
        // two keys share a display name, the first one wins.
        string chosen = dictionary.cytetorLanguages.Values.ToList()[languageDropdown.value];

        foreach (KeyValuePair<string, string> item in dictionary.cytetorLanguages)
        {
            if (item.Value.Equals(chosen))
            {
                PlayerPrefs.SetString("language", item.Key);
                KeyboardReader.ActiveLanguage = item.Key;
                break;
            }
        }

        if (settingsInit)
        {
            dictionary.ResetLanguage();
            // The first listed voice becomes the saved voice. For example, "v1, v2" splits into
            // "v1" and "v2" and saves "v1".
            string[] voices = dictionary.cytetorLanguageDictionary["Voices"].Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            PlayerPrefs.SetString("voice", voices[0]);
            SceneManager.LoadScene("Settings");
        }
    }

    public void ChangeVoice()
    {
        // Splitting on commas and spaces with empty entries removed gives the same list as
        // SetDropdowns, so the dropdown index lines up with it.
        string[] voices = dictionary.cytetorLanguageDictionary["Voices"].Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        string chosen = voices[voiceDropdown.value];

        List<string> usedVoices = voices.ToList();

        foreach (string item in usedVoices)
        {
            if (item.Equals(chosen))
            {
                PlayerPrefs.SetString("voice", item);
                return;
            }
        }
    }

    private void SetDropdowns()
    {
        List<string> languages = dictionary.cytetorLanguages.Values.ToList();

        languageDropdown.AddOptions(languages);

        foreach (KeyValuePair<string, string> item in dictionary.cytetorLanguages)
        {
            if (item.Key == PlayerPrefs.GetString("language", "en_US"))
            {
                // If the saved language key is not listed, the dropdown keeps its default
                // selection.
                languageDropdown.value = languages.IndexOf(item.Value);
                break;
            }
        }

        string[] voices = dictionary.cytetorLanguageDictionary["Voices"].Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        voiceDropdown.AddOptions(voices.ToList());

        foreach (string item in voices.ToList())
        {
            if (item == PlayerPrefs.GetString("voice", "Zach"))
            {
                voiceDropdown.value = voices.ToList().IndexOf(item);
                break;
            }
        }
    }

    /// <summary>
    /// Treats the last entry of Screen.resolutions as the largest. Setting 2 turns full screen into
    /// a window at 70% of that size, so 1920x1080 gives 1344x756. Setting 1 turns a window into
    /// full screen at that size. Any other setting, or a request for the mode already in use, does
    /// nothing.
    /// </summary>
    public void ChangeScreenSize(int setting = 0) // 1 - force full size; 2 - force windowed size;
    {
        Resolution[] myResolutions = Screen.resolutions;

        if (Screen.fullScreen && setting == 2) 
        {
            Resolution max = myResolutions[myResolutions.Length - 1];
            Screen.SetResolution((int)(max.width * 0.7), (int)(max.height * 0.7), false);
        }
        else if(!Screen.fullScreen && setting == 1) 
        {
            Resolution max = myResolutions[myResolutions.Length - 1];
            Screen.SetResolution(max.width, max.height, true);
        }
    }
}
