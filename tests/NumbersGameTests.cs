/*
 * Plays the numbers game in its three modes (Sequence, Random and Choose) through text commands,
 * checking the dice picture, the lit keys, the Number text and the sounds played. Each test enters
 * the game with PlayFrom, giving a language and a scripted path of clicks, then types numbers with
 * a pause after each so the next picture can appear. The last test checks the Czech game, where
 * the Left Shift key is lit and only the digit character is taken from the number-row keys.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NumbersGameTests : EngineTest
{
    /// <summary>
    /// Indexed by number minus one. The dice pictures are named "Images/dice" plus one of these
    /// words, so Numbers[2] gives "Images/dicethree".
    /// </summary>
    private static readonly string[] Numbers = { "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    [Fact]
    public void SequenceShowsOneToNineInOrderWithTheirKeysLitAndPlaysEachTypedNumberThenReturnsToNumbers()
    {
        PlayFrom("en_US", "Numbers", "click Sequence", "click Keys Shown");
        for (int number = 1; number <= 9; number++)
        {
            Assert.Equal("Images/dice" + Numbers[number - 1], Sprite("Picture"));
            // With Keys Shown, the key for the current number carries a cloned Key Border child,
            // so finding one under AlphaN shows that key is lit.
            Assert.NotNull(GameObject.Find("Alpha" + number + "/Key Border(Clone)"));
            Commands.Run("type " + number);
            Assert.Equal(number.ToString(), Text("Number"));
            // The next picture only comes after this pause. The wrong-number test shows that
            // typing again before it is ignored.
            Commands.Run("wait 2");
        }
        Assert.Equal(Numbers, Played());
        // Once all nine have been typed, the game returns to the Numbers menu, so the scene name
        // shows the run ended.
        Assert.Equal("Numbers", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RandomAsksEachNumberOnceThenReturnsToNumbers()
    {
        PlayFrom("en_US", "Numbers", "click Random", "click Keys Hidden");
        string asked = "";
        for (int step = 0; step < 9; step++)
        {
            // "Images/dice" is eleven characters long, so Substring(11) leaves the word. For
            // "Images/dicefive" that is "five", which is at index 4 of Numbers, and adding one
            // gives "5".
            string number = (System.Array.IndexOf(Numbers, Sprite("Picture").Substring(11)) + 1).ToString();
            asked += number;
            Commands.Run("type " + number);
            Commands.Run("wait 2");
        }
        // Nine answers sorted into "123456789" means every number was asked exactly once, in
        // whatever order the game chose.
        Assert.Equal("123456789", string.Concat(asked.OrderBy(c => c)));
        // With Keys Hidden, no key anywhere carries a border.
        Assert.Null(GameObject.Find("Key Border(Clone)"));
        Assert.Equal("Numbers", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ChooseShowsTheClickedKeysNumberAndTakesAnotherOnlyOnceItIsTyped()
    {
        PlayFrom("en_US", "Numbers", "click Choose", "click Keys Shown");
        // In Choose there is no picture until a key's digit is clicked.
        Assert.Null(Sprite("Picture"));
        Commands.Run("click Alpha3/Digit");
        Assert.Equal("Images/dicethree", Sprite("Picture"));
        Commands.Run("click Alpha5/Digit");
        // While three is waiting to be typed, clicking another digit does not replace the picture.
        Assert.Equal("Images/dicethree", Sprite("Picture"));
        Commands.Run("wait 0.1");
        Assert.NotNull(GameObject.Find("Alpha3/Key Border(Clone)"));

        Commands.Run("type 3");
        Assert.Equal("3", Text("Number"));
        Commands.Run("wait 2");
        Commands.Run("click Alpha5/Digit");
        Commands.Run("type 5");
        // Five is played only because it was clicked after three was typed and the pause passed.
        // With no pause after five, the game is still running.
        Assert.Equal(new[] { "three", "five" }, Played());
        Assert.Equal("Numbers Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AWrongNumberOrTheSameNumberTypedAgainBeforeTheNextPictureDoesNothing()
    {
        PlayFrom("en_US", "Numbers", "click Sequence", "click Keys Hidden");
        Commands.Run("type 2");
        // The sequence starts at one, so typing 2 first shows nothing.
        Assert.Equal("", Text("Number"));
        Commands.Run("type 1");
        Commands.Run("type 1");
        // The second 1 does not play "one" again.
        Assert.Equal(new[] { "one" }, Played());
        Commands.Run("wait 2");
        Assert.Equal("Images/dicetwo", Sprite("Picture"));
        Commands.Run("type 2");
        // Only "two" is expected here, so Played is read as the sounds since its previous call.
        Assert.Equal(new[] { "two" }, Played());
    }

    [Fact]
    public void CzechNumbersAreTypedWithShiftOnTheLetterKeysAndCountToNine()
    {
        PlayFrom("cs_CZ", "Numbers", "click Sequence", "click Keys Shown");
        // The Czech game lights Left Shift along with the number keys.
        Assert.NotNull(GameObject.Find("LeftShift/Key Border(Clone)"));
        Commands.Run("key Alpha1 1");
        Commands.Run("wait 2");
        // The key command gives a key and the character it produced. Alpha2 with "ě" is not taken,
        // and the picture stays on two.
        Commands.Run("key Alpha2 ě");
        Assert.Equal("Images/dicetwo", Sprite("Picture"));
        for (int number = 2; number <= 9; number++)
        {
            Assert.NotNull(GameObject.Find("Alpha" + number + "/Key Border(Clone)"));
            Commands.Run("key Alpha" + number + " " + number);
            Commands.Run("wait 2");
        }
        Assert.Equal(new[] { "jedna", "dva", "tři", "čtyři", "pět", "šest", "sedm", "osm", "devět" }, Played());
        Assert.Equal("Numbers", SceneManager.GetActiveScene().name);
    }
}
