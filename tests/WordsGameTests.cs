/*
 * Plays the words games (Alphabetically, Choose, One Missing, Two Missing, Type Master and Riddle)
 * in English and Czech, typing letters by command and checking the picture, the Word text, the lit
 * keys and the sounds played. Shown strips the colour tags from the Word text, and Cards lists the
 * riddle cards by their object names. Waits after typing let the sounds play and the next picture
 * or scene load. The Czech tests check that "ch" counts as one letter and that a number-row key
 * gives a riddle letter.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WordsGameTests : EngineTest
{
    [Fact]
    public void AlphabeticallyTypesEachPicturesWordLetterByLetterThenPlaysItAndShowsTheNextPicture()
    {
        PlayFrom("en_US", "Words", "click Alphabetically", "click Uppercase");
        Assert.Equal("Images/apple", Sprite("Picture"));
        Assert.Equal("APPLE", Text("Word"));
        // Before any letter is typed, the whole word is grey.
        Assert.Equal(Color.grey, GameObject.Find("Word").GetComponent<TextMeshProUGUI>().color);
        Commands.Run("wait 0.1");
        Assert.NotNull(GameObject.Find("A/Key Border(Clone)"));

        Commands.Run("type b");
        // A wrong letter plays nothing.
        Assert.Empty(Played());
        Commands.Run("type a");
        // Typed letters are wrapped in a black colour tag and the rest in a grey one. Color.grey
        // is written as #808080.
        Assert.Equal("<color=#000000>A<color=#808080>PPLE", Text("Word"));
        Commands.Run("wait 0.1");
        Assert.NotNull(GameObject.Find("P/Key Border(Clone)"));
        Commands.Run("type pple");
        Commands.Run("wait 3");
        // Each letter is played as it is typed, then the whole word.
        Assert.Equal(new[] { "a", "p", "p", "l", "e", "apple" }, Played());
        Assert.Equal("Images/ball", Sprite("Picture"));
        Assert.Equal("BALL", Text("Word"));
    }

    [Fact]
    public void SkipMovesToTheNextPictureAndAfterTheLastOneTheGameReturnsToWords()
    {
        PlayFrom("en_US", "Words", "click Alphabetically", "click Lowercase");
        // The game starts at apple, so twenty-five skips reach the twenty-sixth picture, zebra.
        for (int picture = 0; picture < 25; picture++)
        {
            Commands.Run("click Skip");
        }
        Assert.Equal("Images/zebra", Sprite("Picture"));
        Commands.Run("wait 0.1");
        Commands.Run("type zebra");
        Commands.Run("wait 3");
        // After the last picture is typed, the game returns to Words.
        Assert.Equal("Words", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "z", "e", "b", "r", "a", "zebra" }, Played());
    }

    [Fact]
    public void CzechAlphabeticallyShowsEachAccentedPartnerAfterItsLetterAndChAfterHAsOneSound()
    {
        PlayFrom("cs_CZ", "Words", "click Alphabetically", "click Lowercase");
        string pictures = "";
        // The expected list holds 40 pictures, so the 60-step cap only ends a run that never
        // leaves the game.
        for (int step = 0; step < 60 && SceneManager.GetActiveScene().name == "Words Game"; step++)
        {
            // "Images/" is seven characters long, so Substring(7) turns "Images/auto" into "auto".
            pictures += Sprite("Picture").Substring(7) + " ";
            if (Sprite("Picture") == "Images/chleba")
            {
                Commands.Run("type c");
                // "c" alone plays nothing, and "ch" is played once "h" follows.
                Assert.Empty(Played());
                Commands.Run("type h");
                Assert.Equal(new[] { "ch" }, Played());
                Commands.Run("type leba");
                Commands.Run("wait 3");
                Assert.Equal("chleba", Played().Last());
                // Typing the word moves on to the next picture by itself, so there is no Skip
                // here.
                continue;
            }
            Commands.Run("click Skip");
        }
        Assert.Equal("auto pav bota citron cepice dort lod emu mleko fazole guma had chleba ibis mic jablko kolo lev mrkev nos kun okno gol " +
            "pes quido ryba repa slon snek traktor tuhyk ucho ul vlak wafle xylofon yeti syr zebra zaba ", pictures);
        Assert.Equal("Words", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ChooseWordHasAButtonForEachPictureWhoseWordIsTypedThenTheGameReturnsToChooseWord()
    {
        PlayFrom("en_US", "Words", "click Choose");
        // There is one SetElement button per picture, 36 in all.
        Assert.Equal(36, GameObject.Find("Canvas").GetComponentsInChildren<SetElement>().Length);

        Commands.Run("click cat");
        Assert.Equal("Images/cat", Sprite("Picture"));
        Assert.Equal("cat", Text("Word"), ignoreCase: true);
        Commands.Run("wait 0.1");
        Commands.Run("type cat");
        Commands.Run("wait 4");
        Assert.Equal(new[] { "c", "a", "t", "cat" }, Played());
        // After a chosen word is typed, the game returns to Choose Word.
        Assert.Equal("Choose Word", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OneMissingTakesOnlyTheMissingLetterThenPlaysTheWord()
    {
        PlayFrom("en_US", "Words", "click One Missing", "click umbrella");
        string shown = Shown();
        Assert.Equal(8, shown.Length);
        Assert.Single(shown, '_');
        // Shown has the same length as "umbrella", so the underscore's index picks the missing
        // letter from the word.
        char missing = "umbrella"[shown.IndexOf('_')];

        Commands.Run("type x");
        Assert.Empty(Played());
        // A wrong letter leaves the word as it was.
        Assert.Equal(shown, Shown());
        Commands.Run("type " + missing);
        Assert.Equal("umbrella", Shown());
        Commands.Run("wait 4");
        Assert.Equal(new[] { missing.ToString(), "umbrella" }, Played());
        Assert.Equal("Choose Word", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TwoMissingTakesBothMissingLettersInTurnThenPlaysTheWord()
    {
        PlayFrom("en_US", "Words", "click Two Missing", "click tiger");
        string shown = Shown();
        Assert.Equal(2, shown.Count(c => c == '_'));
        char first = "tiger"[shown.IndexOf('_')], second = "tiger"[shown.LastIndexOf('_')];

        Commands.Run("type " + second);
        // The missing letters are taken in order, so the second one is ignored while the first is
        // still missing.
        Assert.Empty(Played());
        Commands.Run("type " + first);
        Commands.Run("wait 0.1");
        Commands.Run("type " + second);
        Assert.Equal("tiger", Shown());
        Commands.Run("wait 4");
        Assert.Equal(new[] { first.ToString(), second.ToString(), "tiger" }, Played());
        Assert.Equal("Choose Word", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CzechChCountsAsOneLetterInOneAndTwoMissing()
    {
        PlayFrom("cs_CZ", "Words", "click One Missing", "click chleba");
        // The blank is chosen by the game, so the word is reopened up to 60 times until "ch" is
        // the blank. "_leba" has five characters because "ch" takes one place.
        for (int tries = 0; tries < 60 && Shown() != "_leba"; tries++)
        {
            Commands.Run("click Back Button");
            Commands.Run("click chleba");
        }
        Assert.Equal("_leba", Shown());
        Commands.Run("type c");
        Assert.Empty(Played());
        Commands.Run("type h");
        Assert.Equal("chleba", Shown());
        Commands.Run("wait 4");
        Assert.Equal(new[] { "ch", "chleba" }, Played());

        Commands.Run("click Back Button");
        Commands.Run("click Two Missing");
        Commands.Run("click chleba");
        // The same retry is done for Two Missing until "ch" is one of the blanks.
        for (int tries = 0; tries < 60 && !Shown().StartsWith("_"); tries++)
        {
            Commands.Run("click Back Button");
            Commands.Run("click chleba");
        }
        string shown = Shown();
        Assert.Equal(5, shown.Length);
        Assert.Equal(2, shown.Count(c => c == '_'));
        // "ch" takes two characters in the word but one place in Shown, so the index shifts by
        // one. For "_l_ba", LastIndexOf gives 2 and "chleba"[3] is 'e'.
        char other = "chleba"[shown.LastIndexOf('_') + 1];
        Commands.Run("type c");
        Commands.Run("type h");
        Commands.Run("wait 0.1");
        Commands.Run("type " + other);
        Commands.Run("wait 4");
        Assert.Equal(new[] { "ch", other.ToString(), "chleba" }, Played());
        Assert.Equal("Choose Word", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TypeMasterHidesTheWordAndShowsEachRightLetterAsItIsTyped()
    {
        PlayFrom("en_US", "Words", "click Type Master", "click fish");
        // Type Master shows nothing until a right letter is typed.
        Assert.Equal("", Shown());
        Commands.Run("wait 0.1");
        Commands.Run("type x");
        Assert.Equal("", Shown());
        Commands.Run("type f");
        Assert.Equal("f", Shown(), ignoreCase: true);
        Commands.Run("type ish");
        Assert.Equal("fish", Shown(), ignoreCase: true);
        Commands.Run("wait 4");
        Assert.Equal(new[] { "f", "i", "s", "h", "fish" }, Played());
        Assert.Equal("Choose Word", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RiddleShowsEachRightLettersCardThenTheSolvedWordsPictureAndGoesThroughTheWordsShortestFirst()
    {
        PlayFrom("en_US", "Words", "click Riddle");
        // Each card shows a picture whose word begins with that card's letter. Cat, owl and whale
        // spell COW.
        Assert.Equal(new[] { "Images/cat", "Images/owl", "Images/whale" }, Cards().Select(card => Sprite(card + "/Riddle Image")));
        Assert.Equal(new[] { "C", "O", "W" }, Cards().Select(card => Text(card + "/Letter Text")));
        // The target picture stays hidden, with an alpha of 0, until the word is solved.
        Assert.Equal(0, GameObject.Find("Target Word").GetComponent<Image>().color.a);

        Commands.Run("type x");
        Assert.Empty(Played());
        Assert.True(GameObject.Find("Riddle Element 1").GetComponent<Image>().enabled);
        foreach (char letter in "cow")
        {
            Commands.Run("type " + letter);
            Commands.Run("wait 0.6");
        }
        // After a right letter, its card's image is turned off and its letter turns black.
        Assert.False(GameObject.Find("Riddle Element 1").GetComponent<Image>().enabled);
        Assert.Equal(Color.black, GameObject.Find("Riddle Element 3/Letter Text").GetComponent<TextMeshProUGUI>().color);
        Commands.Run("wait 0.5");
        // The solved word's picture appears about half a second after the last letter.
        Assert.Equal("Images/cow", Sprite("Target Word"));
        Assert.Equal(1, GameObject.Find("Target Word").GetComponent<Image>().color.a);
        Commands.Run("wait 2");
        Assert.Equal(new[] { "c", "o", "w", "cow" }, Played());
        // The next word is BUS, also three letters. FROG, DUCK and TRAIN follow, so the words go
        // from shortest to longest.
        Assert.Equal(new[] { "B", "U", "S" }, Cards().Select(card => Text(card + "/Letter Text")));

        foreach (string word in new[] { "FROG", "DUCK", "TRAIN" })
        {
            Commands.Run("click Skip");
            Assert.Equal(word, string.Concat(Cards().Select(card => Text(card + "/Letter Text"))));
        }
        Commands.Run("click Skip");
        // A Skip past the last word returns to Words.
        Assert.Equal("Words", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CzechRiddleTakesANumberRowLetterWithItsLettersPicture()
    {
        PlayFrom("cs_CZ", "Words", "click Riddle", "click Skip", "click Skip", "click Skip");
        Assert.Equal("KOČKA", string.Concat(Cards().Select(card => Text(card + "/Letter Text"))));
        // The card for Č shows the cepice picture.
        Assert.Equal("Images/cepice", Sprite("Riddle Element 3/Riddle Image"));
        // The key command gives a key and the character it produced. Č is typed on the number-row
        // key Alpha4.
        foreach (string key in new[] { "K k", "O o", "Alpha4 č", "K k", "A a" })
        {
            Commands.Run("key " + key);
            Commands.Run("wait 0.6");
        }
        Commands.Run("wait 2.5");
        // The word's sound is named "kocka", without the háček.
        Assert.Equal(new[] { "k", "o", "č", "k", "a", "kocka" }, Played());
        Assert.Equal("Words", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The sounds played since the last call, by name.
    /// </summary>
    private static string[] Cards()
    {
        // Builds one name per child of Riddle Images, numbered from 1, so three cards give "Riddle
        // Element 1" to "Riddle Element 3".
        return Enumerable.Range(1, GameObject.Find("Riddle Images").transform.childCount).Select(i => "Riddle Element " + i).ToArray();
    }

    /// <summary>
    /// The word as the player sees it, without its colour tags, in lower case.
    /// </summary>
    private static string Shown()
    {
        // This removes every tag, so "<color=#000000>A<color=#808080>PPLE" becomes "apple".
        return Regex.Replace(Text("Word"), "<[^>]+>", "").ToLower();
    }
}
