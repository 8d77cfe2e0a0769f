/*
 * Drives the Letters games through the menus in English and Czech with text commands. The tests
 * then check the on-screen letter, the key borders, the pictures, the played audio and the active
 * scene. Play starts a game in a chosen case and asserts that the game scene is open. The private
 * Played overload reads letter names from the printed "audio:" lines for one language and voice.
 * It does not clear the log, so counts and sequences cover the whole test.
 */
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
        // The first argument is the game button and the second is the letter-case button.
        Play("Explorer", "Uppercase");
        Assert.Equal("A", Text("A/Label"));
        Assert.Equal("Caps Lock", Text("CapsLock/Label"));
        // Key colours by type are read from material names; Return has no material, so its look
        // comes from a non-white Image colour instead.
        Assert.Equal("skyblue", GameObject.Find("A").GetComponent<Image>().material.name);
        Assert.Equal("blue", GameObject.Find("B").GetComponent<Image>().material.name);
        Assert.Equal("red", GameObject.Find("Alpha1").GetComponent<Image>().material.name);
        Assert.Equal("orange", GameObject.Find("Comma").GetComponent<Image>().material.name);
        Assert.Null(GameObject.Find("Return").GetComponent<Image>().material);
        Assert.NotEqual(Color.white, GameObject.Find("Return").GetComponent<Image>().color);

        // Backspace leaves the game, so Explorer and a case can be chosen again from the menu.
        Commands.Run("key Backspace");
        Commands.Run("click Explorer");
        Commands.Run("click Lowercase");
        Assert.Equal("a", Text("A/Label"));
        // In lowercase, the number key shows its digit in a "Digit" child.
        Assert.Equal("1", Text("Alpha1/Digit"));
    }

    [Fact]
    public void ExplorerShowsAnyLetterWithItsPictureAndSoundAndLightsItsKey()
    {
        Play("Explorer", "Lowercase");
        Commands.Run("type b");

        Assert.Equal("b", Text("Letter"));
        Assert.Equal("Images/ball", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        // An alpha of 1 means the picture is fully visible.
        Assert.Equal(1, GameObject.Find("Picture").GetComponent<CanvasGroup>().alpha);
        Assert.Contains("audio: Audio/en_US/Cameron/b_ball", printed.ToString());
        Assert.Contains("animation: B KeySelection", printed.ToString());

        // A digit in English Explorer has no letter to show; the test only requires that it throws
        // nothing and that the next letter still shows.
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
        // A "Key Border(Clone)" child marks the key that is asked for, starting on A.
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));

        Commands.Run("type b");
        // A wrong key plays no clip and leaves the border where it was.
        Assert.DoesNotContain("audio:", printed.ToString());
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));

        Commands.Run("type a");
        Assert.Equal("A", Text("Letter"));
        Assert.Contains("audio: Audio/en_US/Cameron/a_apple", printed.ToString());
        // The border goes as soon as the right key is typed, and the next one appears only after
        // the wait.
        Assert.Null(GameObject.Find("A/Key Border(Clone)"));
        Commands.Run("wait 2");
        Assert.NotNull(GameObject.Find("B/Key Border(Clone)"));

        // These are the letters b to y; z is typed separately so the test can see that the game
        // scene is still open just before the last letter.
        foreach (char letter in "bcdefghijklmnopqrstuvwxy")
        {
            Commands.Run("type " + letter);
            Commands.Run("wait 2");
        }
        Assert.Equal("Letters Game", SceneManager.GetActiveScene().name);
        Commands.Run("type z");
        Commands.Run("wait 2");
        Assert.Equal("Letters", SceneManager.GetActiveScene().name);
        // There are exactly 26 clips, one per letter, which confirms that the wrong "b" at the
        // start played nothing.
        Assert.Equal(26, Regex.Matches(printed.ToString(), "audio:").Count);
    }

    [Fact]
    public void RandomAsksEveryLetterOnceInAShuffledOrderThenReturnsToLetters()
    {
        Play("Random", "Uppercase");
        // Each round types the whole alphabet, but only the asked letter is accepted before the
        // wait, so 26 rounds are needed; the cap of 30 stops the loop if the game never leaves.
        for (int round = 0; round < 30 && SceneManager.GetActiveScene().name == "Letters Game"; round++)
        {
            Commands.Run("type abcdefghijklmnopqrstuvwxyz");
            Commands.Run("wait 2");
        }

        string[] played = Played("en_US/Cameron");
        // Sorted, the played letters are the alphabet exactly once each; unsorted, they must
        // differ from it, which shows the order was shuffled.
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

        // Frames are stepped by hand: press C with its text, hold it, release it, then one empty
        // frame, so the border can be seen while C is held and after it is released.
        Host.Frame(down: new[] { KeyCode.C }, text: "c");
        Host.Frame(held: new[] { KeyCode.C });
        Assert.NotNull(GameObject.Find("C/Key Border(Clone)"));
        Host.Frame(up: new[] { KeyCode.C });
        Host.Frame();
        Assert.Null(GameObject.Find("C/Key Border(Clone)"));
        // C is not the asked letter, so the colour stays grey.
        Assert.Equal(Color.grey, letter.color);
        // A key that is not on the on-screen keyboard marks no key, nor the last one again.
        Commands.Run("key KeypadEnter");
        Assert.Equal("Row4", GameObject.Find("C").transform.parent.parent.name);
        Assert.DoesNotContain("Exception", printed.ToString());

        Commands.Run("type a");
        // The right key turns the letter black and shows its picture; after the wait, the next
        // letter, b, appears in grey.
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
        // Before a key is chosen, typing plays nothing.
        Assert.DoesNotContain("audio:", printed.ToString());

        // Clicking a label chooses that key and borders it; while that choice is open, other
        // labels report that they can't be clicked.
        Commands.Run("click A/Label");
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));
        Commands.Run("click B/Label");
        Assert.Contains("B/Label can't be clicked", printed.ToString());
        Commands.Run("type b");
        Assert.DoesNotContain("audio:", printed.ToString());

        Commands.Run("type a");
        Assert.Equal("A", Text("Letter"));
        Assert.Contains("audio: Audio/en_US/Cameron/a_apple", printed.ToString());
        // Once A has been typed, the choice is free again and B can be chosen.
        Commands.Run("click B/Label");
        Assert.NotNull(GameObject.Find("B/Key Border(Clone)"));
    }

    [Fact]
    public void CzechExplorerShowsANumberRowLetterAndALetterTypedAsItsAccentedPartner()
    {
        // The third argument picks the Czech language, which plays with the Jakub voice.
        Play("Explorer", "Lowercase", "cs_CZ");
        Assert.Equal("š", Text("Alpha3/Name"));
        Assert.Equal("3", Text("Alpha3/Digit"));

        // "key Alpha3 š" presses the key code while typing the given text; the shown letter
        // follows the text, so č on C and z on Y both show correctly.
        Commands.Run("key Alpha3 š");
        Assert.Equal("š", Text("Letter"));
        Assert.Equal("Images/snek", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        Assert.Contains("audio: Audio/cs_CZ/Jakub/š_snek", printed.ToString());

        Commands.Run("wait 2");
        Commands.Run("key C č");
        Assert.Equal("č", Text("Letter"));
        Assert.Equal("Images/cepice", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        Commands.Run("wait 2");
        Commands.Run("key Y z");
        Assert.Equal("z", Text("Letter"));
        Assert.DoesNotContain("Exception", printed.ToString());
    }

    [Fact]
    public void CzechAlphabeticallyFollowsEachLetterWithItsAccentedPartnerAndHWithCh()
    {
        Play("Alphabetically", "Uppercase", "cs_CZ");
        // Accented partners are typed either on their base key with accented text ("key A á") or
        // on the number row ("key Alpha4 č"); y and z are typed on the swapped Z and Y keys, and
        // Ch comes as "type ch" after H.
        string[] steps =
        {
            "type a", "key A á", "type b", "type c", "key Alpha4 č", "type d", "key D ď", "type e", "key E é", "type f",
            "type g", "type h", "type ch", "type i", "key I í", "type j", "type k", "type l", "type m", "type n",
            "key N ň", "type o", "key O ó", "type p", "type q", "type r", "key Alpha5 ř", "type s", "key Alpha3 š",
            "type t", "key T ť", "type u", "key U ú", "type v", "type w", "type x", "key Z y", "key Z ý", "key Y z",
            "key Alpha6 ž"
        };
        foreach (string step in steps)
        {
            Commands.Run(step);
            Commands.Run("wait 2");
        }

        // Each partner is expected straight after its letter, and ch after h.
        Assert.Equal("a á b c č d ď e é f g h ch i í j k l m n ň o ó p q r ř s š t ť u ú v w x y ý z ž", string.Join(" ", Played("cs_CZ/Jakub")));
        Assert.Equal("Letters", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CzechAlphabeticallyRefusesAPlainLetterForItsPartnerAndAPartnerForItsPlainLetter()
    {
        Play("Alphabetically", "Lowercase", "cs_CZ");
        Commands.Run("type a");
        Commands.Run("wait 2");
        // After a, the asked letter is á, so its border is on the Plus key and not on A.
        Assert.NotNull(GameObject.Find("Plus/Key Border(Clone)"));
        // A plain a is refused while á is asked; then "key C č" and "key Alpha4 č" are both
        // refused while plain c is asked, which leaves only a, á and b played and the border on C.
        Commands.Run("type a");
        Commands.Run("wait 2");
        Commands.Run("key A á");
        Commands.Run("wait 2");
        Commands.Run("type b");
        Commands.Run("wait 2");
        Commands.Run("key C č");
        Commands.Run("wait 2");
        Commands.Run("key Alpha4 č");

        Assert.Equal("a á b", string.Join(" ", Played("cs_CZ/Jakub")));
        Assert.NotNull(GameObject.Find("C/Key Border(Clone)"));
    }

    [Fact]
    public void CzechRandomAsksEveryLetterOnceWithTheNumberRowLettersAndChThenReturnsToLetters()
    {
        Play("Random", "Uppercase", "cs_CZ");
        // Each round offers every plain letter, y and z on their swapped keys, and the four
        // number-row letters; the cap of 40 ends the loop if the game never leaves.
        for (int round = 0; round < 40 && SceneManager.GetActiveScene().name == "Letters Game"; round++)
        {
            Run("type abcdefghijklmnopqrstuvwx", "key Z y", "key Y z", "key Alpha3 š", "key Alpha4 č", "key Alpha5 ř", "key Alpha6 ž", "wait 2");
        }

        string[] played = Played("cs_CZ/Jakub");
        // Ordinal order puts č, ř, š and ž after z, because their code points lie above the ASCII
        // letters (č is U+010D). The list has no other accented letters, so those are not asked in
        // this game.
        Assert.Equal("a b c ch d e f g h i j k l m n o p q r s t u v w x y z č ř š ž", string.Join(" ", played.OrderBy(l => l, System.StringComparer.Ordinal)));
        // However the letters are shuffled, ch is always played right after c.
        Assert.Equal("ch", played[System.Array.IndexOf(played, "c") + 1]);
        Assert.Equal("Letters", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CzechFindKeyAsksForTheAccentedPartnerAfterItsLetter()
    {
        Play("Find Key", "Uppercase", "cs_CZ");
        TextMeshProUGUI letter = GameObject.Find("Letter").GetComponent<TextMeshProUGUI>();
        Commands.Run("type a");
        Commands.Run("wait 2");
        // After A, the game asks for its partner Á, shown in grey until it is typed.
        Assert.Equal("Á", letter.text);
        Assert.Equal(Color.grey, letter.color);

        Commands.Run("key A á");
        Assert.Equal(Color.black, letter.color);
        Assert.Equal("Images/pav", GameObject.Find("Picture").GetComponent<Image>().sprite.name);
        Commands.Run("wait 2");
        Assert.Equal("B", letter.text);
    }

    [Fact]
    public void CzechChooseKeyTakesANumberRowLetterButNotADigit()
    {
        Play("Choose Key", "Lowercase", "cs_CZ");
        // Alpha1 carries only a digit, so its Digit has no active button, while Alpha3 carries š
        // and can be chosen.
        Commands.Run("click Alpha1/Digit");
        Assert.Contains("no active Button Alpha1/Digit", printed.ToString());

        Commands.Run("click Alpha3/Digit");
        // After š is chosen, another number-row letter plays nothing.
        Commands.Run("key Alpha4 č");
        Assert.DoesNotContain("audio:", printed.ToString());
        Commands.Run("key Alpha3 š");
        Assert.Equal("š", Text("Letter"));
        Assert.Contains("audio: Audio/cs_CZ/Jakub/š_snek", printed.ToString());
    }

    private string[] Played(string voice)
    {
        // The lazy match stops at the first underscore: "audio: Audio/cs_CZ/Jakub/š_snek" gives
        // "š".
        return Regex.Matches(printed.ToString(), "audio: Audio/" + voice + "/(.+?)_").Select(m => m.Groups[1].Value).ToArray();
    }

    private static void Play(string game, string option, string language = "en_US")
    {
        PlayFrom(language, "Letters", "click " + game, "click " + option);
        // Every test starts from the game scene, so a failed menu path shows up here.
        Assert.Equal("Letters Game", SceneManager.GetActiveScene().name);
    }
}
