using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LettersGameTests : EngineTest
{
    [Fact]
    public void TheKeyboardShowsEachKeysLabelFromTheLanguageInTheChosenCaseAndItsColourByType()
    {
        Play("Explorer", "Uppercase");
        Assert.Equal("A", Text("A/Label"));
        Assert.Equal("Caps Lock", Text("CapsLock/Label"));
        Assert.Equal("skyblue", GameObject.Find("A").GetComponent<Image>().material.name);
        Assert.Equal("blue", GameObject.Find("B").GetComponent<Image>().material.name);
        Assert.Equal("red", GameObject.Find("Alpha1").GetComponent<Image>().material.name);
        Assert.Equal("orange", GameObject.Find("Comma").GetComponent<Image>().material.name);
        Assert.Null(GameObject.Find("Return").GetComponent<Image>().material);
        Assert.NotEqual(Color.white, GameObject.Find("Return").GetComponent<Image>().color);

        Commands.Run("key Backspace");
        Commands.Run("click Explorer");
        Commands.Run("click Lowercase");
        Assert.Equal("a", Text("A/Label"));
        Assert.Equal("1", Text("Alpha1/Digit"));
    }

    [Fact]
    public void ExplorerShowsAnyLetterWithItsPictureAndSoundAndLightsItsKey()
    {
        Play("Explorer", "Lowercase");
        Commands.Run("type b");

        Assert.Equal("b", Text("Letter"));
        Assert.Equal("Images/ball", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        Assert.Equal(1, GameObject.Find("Picture").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("audio: Audio/en_US/Cameron/b_ball", printed.ToString());
        Assert.Contains("animation: B KeySelection", printed.ToString());

        Commands.Run("type 5");
        Commands.Run("wait 2");
        Commands.Run("type z");
        Assert.Equal("z", Text("Letter"));
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    [Fact]
    public void AlphabeticallyLightsEachLetterInTurnIgnoresAWrongKeyAndReturnsToLettersAfterZ()
    {
        Play("Alphabetically", "Uppercase");
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));

        Commands.Run("type b");
        Assert.DoesNotContain("audio:", printed.ToString());
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));

        Commands.Run("type a");
        Assert.Equal("A", Text("Letter"));
        Assert.Contains("audio: Audio/en_US/Cameron/a_apple", printed.ToString());
        Assert.Null(GameObject.Find("A/Key Border(Clone)"));
        Commands.Run("wait 2");
        Assert.NotNull(GameObject.Find("B/Key Border(Clone)"));

        foreach (char letter in "bcdefghijklmnopqrstuvwxy")
        {
            Commands.Run("type " + letter);
            Commands.Run("wait 2");
        }
        Assert.Equal("Letters Game", SceneManager.GetActiveScene().name);
        Commands.Run("type z");
        Commands.Run("wait 2");
        Assert.Equal("Letters", SceneManager.GetActiveScene().name);
        Assert.Equal(26, Regex.Matches(printed.ToString(), "audio:").Count);
    }

    [Fact]
    public void RandomAsksEveryLetterOnceInAShuffledOrderThenReturnsToLetters()
    {
        Play("Random", "Uppercase");
        for (int round = 0; round < 30 && SceneManager.GetActiveScene().name == "Letters Game"; round++)
        {
            Commands.Run("type abcdefghijklmnopqrstuvwxyz");
            Commands.Run("wait 2");
        }

        string[] played = Regex.Matches(printed.ToString(), "audio: Audio/en_US/Cameron/(.)_").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal("abcdefghijklmnopqrstuvwxyz", string.Concat(played.OrderBy(l => l)));
        Assert.NotEqual("abcdefghijklmnopqrstuvwxyz", string.Concat(played));
        Assert.Equal("Letters", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FindKeyShowsTheLetterGreyLightsAKeyWhileItIsHeldAndTurnsBlackOnTheRightKey()
    {
        Play("Find Key", "Lowercase");
        TextMeshProUGUI letter = GameObject.Find("Letter").GetComponent<TextMeshProUGUI>();
        Assert.Equal("a", letter.text);
        Assert.Equal(Color.grey, letter.color);

        Host.Frame(down: new[] { KeyCode.C }, text: "c");
        Host.Frame(held: new[] { KeyCode.C });
        Assert.NotNull(GameObject.Find("C/Key Border(Clone)"));
        Host.Frame(up: new[] { KeyCode.C });
        Host.Frame();
        Assert.Null(GameObject.Find("C/Key Border(Clone)"));
        Assert.Equal(Color.grey, letter.color);

        Commands.Run("type a");
        Assert.Equal(Color.black, letter.color);
        Assert.Equal("Images/apple", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        Assert.Contains("audio: Audio/en_US/Cameron/a_apple", printed.ToString());
        Commands.Run("wait 2");
        Assert.Equal("b", letter.text);
        Assert.Equal(Color.grey, letter.color);
    }

    [Fact]
    public void ChooseKeyTakesOnlyTheChosenLetterAndNoOtherChoiceUntilItIsTyped()
    {
        Play("Choose Key", "Uppercase");
        Commands.Run("type a");
        Assert.DoesNotContain("audio:", printed.ToString());

        Commands.Run("click A/Label");
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));
        Commands.Run("click B/Label");
        Assert.Contains("B/Label can't be clicked", printed.ToString());
        Commands.Run("type b");
        Assert.DoesNotContain("audio:", printed.ToString());

        Commands.Run("type a");
        Assert.Equal("A", Text("Letter"));
        Assert.Contains("audio: Audio/en_US/Cameron/a_apple", printed.ToString());
        Commands.Run("click B/Label");
        Assert.NotNull(GameObject.Find("B/Key Border(Clone)"));
    }

    private static void Play(string game, string option)
    {
        Scenes.Start();
        foreach (string command in new[] { "click Start", "click Letters", "click " + game, "click " + option })
        {
            Commands.Run(command);
        }
        Assert.Equal("Letters Game", SceneManager.GetActiveScene().name);
    }

    private static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
    }
}
