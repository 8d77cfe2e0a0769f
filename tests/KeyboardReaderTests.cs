/*
 * Checks, for each saved language, how KeyboardReader reads a key press on that layout. PressedKey
 * holds the mapped key, pressedKey holds the frame's typed text, and ReleasedKey holds the raw key
 * that was let go. PressedKey keeps its value after the key is released.
 */
using UnityEngine;
using Utils;
using Xunit;

public class KeyboardReaderTests : EngineTest
{
    [Theory]
    [InlineData("en_US", KeyCode.Z, KeyCode.Z)]
    [InlineData("de_DE", KeyCode.Z, KeyCode.Y)]
    [InlineData("cs_CZ", KeyCode.Y, KeyCode.Z)]
    [InlineData("es_ES", KeyCode.BackQuote, KeyCode.Semicolon)]
    public void APressedKeyIsReadInTheSavedLanguagesLayout(string language, KeyCode pressed, KeyCode read)
    {
        PlayerPrefs.SetString("language", language);
        KeyboardReader reader = null;
        Host.Build(() =>
        {
            // The reader is built as a child of an object tagged "Utils".
            GameObject utils = new GameObject("Utils") { tag = "Utils" };
            GameObject child = new GameObject("KeyboardReader") { tag = "KeyboardReader" };
            child.transform.SetParent(utils.transform);
            reader = child.AddComponent<KeyboardReader>();
        });

        Host.Frame(down: new[] { pressed }, text: "x");
        Assert.Equal(read, reader.PressedKey);
        Assert.Equal("x", reader.pressedKey);

        Host.Frame(up: new[] { pressed });
        Assert.Equal(pressed, reader.ReleasedKey);
        Assert.Equal(read, reader.PressedKey);
    }
}
