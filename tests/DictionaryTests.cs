/*
 * Builds the Dictionary component on a tagged object and checks the language data it loads.
 * Languages are switched by saving the "language" preference and then calling ResetLanguage. One
 * test edits its own copy of the language file before building. Another scans the source files for
 * the interface string ids the scripts read, and checks that each language defines all of them.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Utils;
using Xunit;

public class DictionaryTests : EngineTest
{
    private static Dictionary BuildDictionary()
    {
        Dictionary dictionary = null;
        // The component is created inside the lambda given to Host.Build and handed out through
        // the local variable; the object gets the "Dictionary" tag before the component is added.
        Host.Build(() => dictionary = new GameObject("Dictionary") { tag = "Dictionary" }.AddComponent<Dictionary>());
        return dictionary;
    }

    [Fact]
    public void TheSavedLanguageIsLoadedAndResetLanguageLoadsTheNewOne()
    {
        Dictionary dictionary = BuildDictionary();

        CytetorLanguage english = dictionary.cytetorLanguage;
        Assert.Equal("English", english.Name);
        Assert.Equal("Learn letters", english.InterfaceStrings["learn_letters"]);
        Assert.Equal("Your trial ends in 5 days.", string.Format(english.InterfaceStrings["trial_ends"], 5));
        CytetorSpellImages riddle = english.SpellImages[0];
        Assert.Equal(("cow", "cow", "cow.wav"), (riddle.Word, riddle.ImageName, riddle.AudioName));
        Assert.Equal("one", english.ImageNames["diceone"]);
        CytetorKey a = english.CytetorKeyDictionary[KeyCode.A];
        Assert.Equal((CytetorKeyType.Vowel, "A", "apple", "a_apple.wav", KeyCode.None), (a.KeyType, a.Content, a.ImageName, a.AudioName, a.PossibleFollowUpKey));
        // ElementAt follows the dictionary's enumeration order, so this checks that Alpha1 is the
        // 27th entry, after the 26 entries before it, and that its picture is the dice one.
        Assert.Equal(KeyCode.Alpha1, english.CytetorKeyDictionary.ElementAt(26).Key);
        Assert.Equal("diceone", english.CytetorKeyDictionary.ElementAt(26).Value.ImageName);

        // Saving the preference alone changes nothing; the Czech language is loaded only when
        // ResetLanguage runs.
        PlayerPrefs.SetString("language", "cs_CZ");
        dictionary.ResetLanguage();

        CytetorLanguage czech = dictionary.cytetorLanguage;
        Assert.Equal("Čeština", czech.Name);
        Assert.Equal("Učíme se písmena", czech.InterfaceStrings["learn_letters"]);
        Assert.Equal("Jakub, Tereza", dictionary.cytetorLanguageDictionary["Voices"]);
        CytetorKey three = czech.CytetorKeyDictionary[KeyCode.Alpha3];
        Assert.Equal((CytetorKeyType.DigitLetter, "Š", "3"), (three.KeyType, three.Content, three.DigitInDigitLetter));
        CytetorKey c = czech.CytetorKeyDictionary[KeyCode.C];
        Assert.Equal((KeyCode.H, "chleba", "Č"), (c.PossibleFollowUpKey, c.PossibleFollowUpImageName, c.SpecialContent));
        // The language codes are expected in this exact order, so reordering the languages in the
        // file fails this test.
        Assert.Equal(new[] { "en_US", "cs_CZ", "de_DE", "es_ES" }, dictionary.cytetorLanguages.Keys);
    }

    [Fact]
    public void AnElementWithoutAnIdInTheLanguagesSectionIsSkipped()
    {
        string file = Path.Combine(Assets(0), "Cytetor_Dictionary.xaml");
        // Assets(0) points streamingAssetsPath at a private copy, so the inserted "<Note />",
        // which has no ID, changes only this test's file.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<CytetorLanguage ID=\"en_US\"", "<Note /><CytetorLanguage ID=\"en_US\""));

        Assert.Equal("English", BuildDictionary().cytetorLanguage.Name);
    }

    [Fact]
    public void EveryLanguageHoldsEveryInterfaceStringThatTheScriptsRead()
    {
        // Climbs four folders up from the test binaries to reach the source tree, so this depends
        // on where the build puts its output.
        string src = Path.Combine(System.AppContext.BaseDirectory, "../../../../src");
        string code = string.Concat(Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
        // Each match fills only one of the two groups and leaves the other empty, so joining them
        // gives the id: SetMessageText("trial_ends" yields "" + "trial_ends". The case labels in
        // Rewards.cs add the ids that are chosen through a switch.
        string[] ids = Regex.Matches(code, "InterfaceStrings\\[\"([a-z_]+)\"\\]|SetMessageText\\(\"([a-z_]+)\"")
            .Concat(Regex.Matches(File.ReadAllText(Path.Combine(src, "Rewards/Rewards.cs")), "case \"([a-z_]+)\":"))
            .Select(match => match.Groups[1].Value + match.Groups[2].Value).Distinct().ToArray();
        // If both patterns matched nothing, the check below would pass with an empty list; this
        // known id guards against that.
        Assert.Contains("explore_letters", ids);
        Dictionary dictionary = BuildDictionary();

        // The keys are copied with ToList first, because the loop calls ResetLanguage on every
        // pass.
        foreach (string language in dictionary.cytetorLanguages.Keys.ToList())
        {
            PlayerPrefs.SetString("language", language);
            dictionary.ResetLanguage();
            // Assert.Empty over the missing ids names every missing id in the failure, instead of
            // stopping at the first one.
            Assert.Empty(ids.Where(id => !dictionary.cytetorLanguage.InterfaceStrings.ContainsKey(id)));
        }
    }
}
