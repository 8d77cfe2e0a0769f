/*
 * Starts the game from the beginning and walks its menus by command, checking the active scene
 * after each step. Along the way it checks the objects tagged Utils, Dictionary and
 * KeyboardReader, that the game name chosen under Numbers survives backing out, that returning to
 * the main menu keeps the same Utils object, and that Exit asks the host to quit with no exception
 * printed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

public class PlayerTests : EngineTest
{
    [Fact]
    public void TheStartBringsUpThePersistentObjectsAndTheMainMenuWhoseButtonsLeadToTheScenesTheyName()
    {
        Scenes.Start();

        GameObject utils = GameObject.FindGameObjectWithTag("Utils");
        Assert.NotNull(utils.GetComponent<ScreenSwitch>());
        Assert.NotNull(utils.GetComponent<UpdateFlag>());
        // Dictionary and KeyboardReader are children of the Utils object, so they share its life
        // across scenes.
        Assert.Equal(utils.transform, GameObject.FindGameObjectWithTag("Dictionary").transform.parent);
        Assert.Equal(utils.transform, GameObject.FindGameObjectWithTag("KeyboardReader").transform.parent);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Please register", GameObject.Find("Register Message").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Start", GameObject.Find("Start/start").GetComponent<TextMeshProUGUI>().text);

        // Each pair is a command and the scene expected after it. Backspace takes Game Option back
        // to Letters, just as the back button does elsewhere.
        foreach ((string command, string scene) in new[]
        {
            ("click Start", "Games"), ("click Letters", "Letters"), ("click Find Key", "Game Option"),
            ("key Backspace", "Letters"), ("click Back Button", "Games"),
            ("click Words", "Words"), ("click Alphabetically", "Game Option"), ("click Back Button", "Words"), ("click Back Button", "Games"),
            ("click Numbers", "Numbers"), ("click Sequence", "Numbers Option"), ("click Back Button", "Numbers"),
            ("click Back Button", "Games"), ("click Back Button", "Main Menu")
        })
        {
            Commands.Run(command);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
        Assert.Equal("Sequence", GameStates.GameName);
        // After returning to the main menu, the search still finds the object found at the start,
        // not a new copy.
        Assert.Same(utils, GameObject.FindGameObjectWithTag("Utils"));

        // Run returns false for Exit, and the host records the quit request.
        Assert.False(Commands.Run("click Exit"));
        Assert.True(Host.QuitRequested);
        Assert.DoesNotContain("Exception", printed.ToString());
    }
}
