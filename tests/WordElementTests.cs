/*
 * Builds a WordElement by hand from a Dictionary holding four spell images and checks that in
 * Riddle mode it hands out the words shortest first. After the last word, a further call loads the
 * registered Words scene on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

public class WordElementTests : EngineTest
{
    [Fact]
    public void TheRiddleGoesThroughTheSpellImagesShortestFirstThenBackToWords()
    {
        // The Words scene is registered with an empty builder so the element can load it.
        Host.RegisterScene("Words", () => { });
        GameObject holder = new GameObject("Utils");
        // Because the object is inactive, components added to it do not run Awake, and the
        // Dictionary keeps only what is set below.
        holder.SetActive(false);
        Dictionary dictionary = holder.AddComponent<Dictionary>();
        dictionary.cytetorLanguage = new CytetorLanguage
        {
            SpellImages = new List<CytetorSpellImages>
            {
                new CytetorSpellImages("mouse", "mouse_img", "mouse.wav"),
                new CytetorSpellImages("cat", "cat_img", "cat.wav"),
                new CytetorSpellImages("frog", "frog_img", "frog.wav"),
                new CytetorSpellImages("dog", "dog_img", "dog.wav")
            }
        };
        GameStates.GameName = "Riddle";

        WordElement element = new WordElement(dictionary);
        List<string> words = new List<string> { element.ReturnWord() };
        // The element's image is named "Images/" plus the spell image's second value.
        Assert.Equal("Images/cat_img", element.image.name);
        for (int i = 0; i < 3; i++)
        {
            element.LoadNextElement();
            words.Add(element.ReturnWord());
        }
        // The word lengths are 3, 3, 4 and 5, so the two three-letter words come first and mouse
        // comes last.
        Assert.Equal(new[] { "cat", "dog", "frog", "mouse" }, words);

        Host.Frame();
        // Before the element moves past the last word, a frame passes with no scene loaded. The
        // switch to Words shows only on the frame after that call.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        element.LoadNextElement();
        Host.Frame();
        Assert.Equal("Words", SceneManager.GetActiveScene().name);
    }
}
