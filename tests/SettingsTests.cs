/*
 * Checks the Settings screen: the language and voice choices saved in preferences and used for the
 * labels and the audio paths, the window modes reported in the printed output, and the
 * registration tab's key fields with its answers to a complete key and a short one.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsTests : EngineTest
{
    [Fact]
    public void ChoosingALanguageSavesItWithItsFirstVoiceAndRelabelsTheScreenAndTheVoiceNamesTheAudio()
    {
        Scenes.Start();
        Run("click Dialog/No", "click Settings");
        TMP_Dropdown language = GameObject.Find("Language").GetComponent<TMP_Dropdown>();
        // There are four languages in this order, so index 1 is Czech.
        Assert.Equal(new[] { "English", "Čeština", "Deutsch", "Español" }, language.options.ConvertAll(o => o.text));
        Assert.Equal("Language", Text("Language Label"));

        Commands.Run("choose Language 1");
        // Choosing a language also stores a voice, the first one for that language.
        Assert.Equal(("cs_CZ", "Jakub"), (PlayerPrefs.GetString("language", ""), PlayerPrefs.GetString("voice", "")));
        Assert.Equal("Settings", SceneManager.GetActiveScene().name);
        Assert.Equal(("Jazyk", "Hlas", "Okno"), (Text("Language Label"), Text("Voice Label"), Text("Window/window")));
        // The dropdown is looked up again after the relabel and still shows the chosen language.
        Assert.Equal(1, GameObject.Find("Language").GetComponent<TMP_Dropdown>().value);

        Commands.Run("choose Voice 1");
        Assert.Equal("Tereza", PlayerPrefs.GetString("voice", ""));
        Run("click Back Button", "click Dialog/No", "click Start", "click Letters", "click Explorer", "click Lowercase", "type a");
        // Audio paths are built from the saved language code and voice name, as in
        // Audio/cs_CZ/<voice>/a_.
        Assert.Contains("audio: Audio/cs_CZ/Tereza/a_", printed.ToString());
    }

    [Fact]
    public void WindowAndFullScreenChangeTheWindowOnlyFromTheOtherMode()
    {
        Scenes.Start();
        Run("click Dialog/No", "click Settings", "click Window", "click Window", "click Full Screen", "click Full Screen");
        // Each mode button acts only when the other mode is current, so two clicks on each give
        // two lines. The window size 1344x756 is 0.7 of 1920x1080 on both sides.
        Assert.Equal(new[] { "screen: 1344x756 window", "screen: 1920x1080 full screen" }, Regex.Matches(printed.ToString(), "screen: [^\r\n]+").Select(m => m.Value));
    }

    [Fact]
    public void RegistrationShowsTheTrialTabMovesThroughTheKeyFieldsAndAFullKeyIsRefused()
    {
        Assets(1);
        Scenes.Start();
        Run("click Registration", "wait 0.1");
        Assert.Equal("Your trial ends in 29 days.", Text("Trial"));
        Assert.Equal("Activate", Text("Register/Activate"));

        Commands.Run("input Key 1 abcde");
        // Tab moves from field to field, and on the last field it stays on Key 4.
        foreach (string next in new[] { "Key 2", "Key 3", "Key 4", "Key 4" })
        {
            Commands.Run("key Tab");
            Assert.Equal(next, EventSystem.current.currentSelectedGameObject.name);
        }
        // Four full five-character fields, twenty characters in all, get the connecting message
        // and then a failed activation.
        Run("input Key 2 fghij", "input Key 3 klmno", "input Key 4 pqrst", "click Register");
        Assert.Equal("Connecting to the server...", Text("Info"));
        Commands.Run("wait 0.1");
        Assert.Equal("Activation failed.", Text("Info"));
    }

    [Fact]
    public void AKeyShorterThanTwentyThreeCharactersIsInvalidWithoutAskingTheServer()
    {
        Scenes.Start();
        // Here the last field has four characters, nineteen in all, and the answer is the
        // invalid-key message instead of the connecting one.
        Run("click Registration", "input Key 1 abcde", "input Key 2 fghij", "input Key 3 klmno", "input Key 4 pqrs", "click Register", "wait 0.1");
        Assert.Equal("The license key is invalid.", Text("Info"));
    }
}
