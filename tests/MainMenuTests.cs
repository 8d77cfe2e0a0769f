/*
 * Starts the main menu on a fresh engine and checks the trial and registration state and the
 * online activation dialog. It also checks the manual and poster buttons, switching to full
 * screen, going back, and how buttons scale when hovered. Assets(days) sets up a trial that began
 * that many days before today. Results are read from PlayerPrefs, the objects that are shown, the
 * active scene, the printed log, and the file that the system opener writes to.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : EngineTest
{
    [Fact]
    public void InTheTrialTheMenuAsksToRegisterAndToActivateTheTrialOnlineWhichTheServerRefuses()
    {
        Assets(0);
        Scenes.Start();
        Assert.Equal("Please register", Text("Register Message"));
        Assert.Equal("Would you like to activate your trial online?", Text("Dialog/Message"));
        Assert.True(Shown("Shade"));

        // The short wait lets the answer finish before the check; afterwards both the dialog and
        // the shade are gone.
        Run("click Dialog/Yes", "wait 0.1");
        Assert.False(Shown("Dialog") || Shown("Shade"));
        // Both values are read with -1 as the default, so a key that was never saved fails the
        // assertion instead of matching.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Playable", -1), PlayerPrefs.GetInt("Trial", -1)));
        Commands.Run("click Start");
        Assert.Equal("Games", SceneManager.GetActiveScene().name);
        Commands.Run("click Back Button");
        // Coming back to the menu asks about activation again.
        Assert.True(Shown("Dialog"));
    }

    [Fact]
    public void OnceTheTrialIsOverStartCannotBeClickedAndRegistrationSaysTheTrialHasEnded()
    {
        // A trial that began 30 days ago is over, so Playable is saved as 0 and Start does
        // nothing.
        Assets(30);
        Scenes.Start();
        Assert.False(GameObject.Find("Start").GetComponent<Button>().interactable);
        Assert.Equal("Please register", Text("Register Message"));
        Assert.False(Shown("Dialog"));
        Assert.Equal(0, PlayerPrefs.GetInt("Playable", -1));

        Commands.Run("click Start");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Run("click Registration", "wait 0.1");
        Assert.Equal("Your trial has ended.", Text("Trial"));
    }

    [Fact]
    public void AFailedUpdateDownloadPromptsNothingAndTheCheckRunsOnceARun()
    {
        Scenes.Start();
        Commands.Run("click Dialog/No");
        // The flag is set once the update check has run; coming back to the menu shows only the
        // activation dialog, and nothing throws.
        Assert.True(UpdateFlag.Instance.flag);
        Run("click Start", "click Back Button");
        Assert.Equal("Would you like to activate your trial online?", Text("Dialog/Message"));
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    [Fact]
    public void ManualAndPosterAreShownOnlyWhereTheLanguagesFolderHoldsExactlyOnePdfWhichTheirClickOpens()
    {
        string assets = Assets(0);
        // English gets one manual and two posters, and Czech gets one poster, so English shows
        // Manual but no Poster and Czech shows Poster but no Manual.
        foreach (string pdf in new[] { "Manual/en_US/manual.pdf", "Poster/en_US/a.pdf", "Poster/en_US/b.pdf", "Poster/cs_CZ/poster.pdf" })
        {
            string file = Path.Combine(assets, pdf);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "");
        }
        Scenes.Start();
        Assert.False(Shown("Poster"));
        Run("click Dialog/No", "click Manual");
        // Opened polls the list written by the fake xdg-open in PATH.
        Assert.True(Opened(Path.Combine(assets, "Manual/en_US/manual.pdf")));

        PlayerPrefs.SetString("language", "cs_CZ");
        // The new language takes effect only once the menu is opened again, here through Settings
        // and Back.
        Run("click Settings", "click Back Button");
        Assert.False(Shown("Manual"));
        Commands.Run("click Poster");
        Assert.True(Opened(Path.Combine(assets, "Poster/cs_CZ/poster.pdf")));
    }

    [Fact]
    public void ARightClickTogglesFullScreenAndBackspaceOrMouseThreeClicksTheBackButton()
    {
        Scenes.Start();
        // The game starts in full screen, so the first right click switches to a window; the
        // printed screen lines show the two sizes.
        Commands.Run("mouse 1");
        Assert.False(Screen.fullScreen);
        Commands.Run("mouse 1");
        Assert.True(Screen.fullScreen);
        Assert.Contains("screen: 1344x756 window\nscreen: 1920x1080 full screen", printed.ToString().Replace("\r", ""));

        // "mouse 3" steps back one screen, from Letters to Games, and Backspace steps back again
        // to the Main Menu.
        Run("click Start", "click Letters", "mouse 3");
        Assert.Equal("Games", SceneManager.GetActiveScene().name);
        Commands.Run("key Backspace");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RegistrationKeepsItsScreenOnBackspaceAndMouseThree()
    {
        Scenes.Start();
        // Neither Backspace, while text is in the "Key 1" field, nor mouse 3 leaves Registration.
        Run("click Registration", "input Key 1 ab", "key Backspace", "mouse 3");
        Assert.Equal("Registration", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoveringGrowsAButtonToItsBoundAndLeavingShrinksItBack()
    {
        Scenes.Start();
        Transform start = GameObject.Find("Start").transform;
        Run("point Start", "wait 1");
        // After one second of hovering, the scale is at least 1.2 and at most one frame's step of
        // 0.7 per second above it.
        Assert.InRange(start.localScale.x, 1.2f, 1.2f + 0.7f * Host.DeltaTime);
        Run("point none", "wait 1");
        Assert.InRange(start.localScale.x, 1 - 0.7f * Host.DeltaTime, 1);
    }

    [Fact]
    public void TheDialogClosesOnNoAndOnAClickOutsideItButNotOnAClickInside()
    {
        Scenes.Start();
        // A click inside the dialog keeps it open; a click on Start, which lies outside the
        // dialog, closes it along with the shade.
        Run("point Dialog/Message", "mouse 0");
        Assert.True(Shown("Dialog"));
        Run("point Start", "mouse 0");
        Assert.False(Shown("Dialog") || Shown("Shade"));

        Run("click Settings", "click Back Button");
        Dialog dialog = GameObject.Find("Dialog").GetComponent<Dialog>();
        // The answer is set by hand so the test can check that No clears it back to false.
        dialog.DialogAnswer = true;
        Commands.Run("click Dialog/No");
        Assert.False(dialog.DialogAnswer || Shown("Dialog") || Shown("Shade"));
    }
}
