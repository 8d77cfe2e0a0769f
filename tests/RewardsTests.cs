/*
 * Drives the Rewards screens in the trial and under a professional licence. It checks the name
 * field, the reward dialog, the saved marks, the PDF export and the user and mentor lists.
 * Licensed creates the Users and Mentors folders and leaves Trial at 0, Professional reloads
 * Rewards with the licence type set, and SaveName enters and confirms a name; the professional
 * tests call them in that order. Users and mentors are checked as files in the Users and Mentors
 * folders, each named after the stored username or mentor, and printed files land in Reward PDFs.
 */
using System;
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;
using License;
using Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RewardsTests : EngineTest
{
    /// <summary>
    /// Starts the game, answers the licence's question, then leaves what an active licence leaves:
    /// the saved "Trial" preference 0, and the professional users' and mentors' folders. Returns
    /// the rewards' folder.
    /// </summary>
    private string Licensed()
    {
        string rewards = Documents();
        Directory.CreateDirectory(Path.Combine(rewards, "Users"));
        Directory.CreateDirectory(Path.Combine(rewards, "Mentors"));
        Scenes.Start();
        Commands.Run("click Dialog/No");
        // This is written after the start has run, so Trial holds 0 from here on, whatever the
        // start stored.
        PlayerPrefs.SetInt("Trial", 0);
        return rewards;
    }

    /// <summary>
    /// Loads Rewards under a professional licence: RewardManager.Awake takes the type from the
    /// licence client, so it is set once the scene is built, before its first frame.
    /// </summary>
    private static void Professional()
    {
        Host.LoadScene("Rewards");
        RewardManager.LicenseType = LicenseType.Professional;
        Commands.Run("wait 0.04");
    }

    /// <summary>
    /// Enter in the name field, and Yes to saving the name.
    /// </summary>
    private static void SaveName(string name)
    {
        // Return comes before the name is typed. Yes in the question dialog saves the name, and
        // the short wait lets the scene run before the caller checks what was saved.
        Run("key Return", "input Name " + name, "click Question Dialog/Yes", "wait 0.04");
    }

    private static string[] Names(string rewards, string folder)
    {
        // Directory.GetFiles gives no fixed order, so callers compare one entry, a count, or a
        // sorted list.
        return Directory.GetFiles(Path.Combine(rewards, folder)).Select(Path.GetFileNameWithoutExtension).ToArray();
    }

    [Fact]
    public void InTheTrialRewardsMarksExercisesAndKeepsTheNameAndTheMarksButHidesPrintAddAndSelect()
    {
        string rewards = Documents();
        Scenes.Start();
        Run("click Dialog/No", "click Rewards", "key Backspace", "mouse 3");
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        // In the trial, Print, Add and Select are all hidden.
        Assert.False(Shown("Print") || Shown("Add") || Shown("Select"));
        Assert.Equal("Enter your name", Text("Name/Placeholder"));

        Commands.Run("click explore_letters");
        // The reward dialog for explore_letters asks for a choice, names its trophy Explorer and
        // shows "1" on the Smile choice.
        Assert.Equal(("Choose a reward", "Explorer", "1"), (Text("Reward Dialog/Message"), Text("Reward Dialog/Choices/Trophy/Name"), Text("Reward Dialog/Choices/Smile/Number")));
        // This gives explore_letters a trophy, choose a smile, and alphabet a trophy followed by
        // None, so None takes back the mark just given. Return, followed by typing a name, brings
        // up the save question.
        Run("click Reward Dialog/Choices/Trophy", "click choose", "click Reward Dialog/Choices/Smile", "click alphabet", "click Reward Dialog/Choices/Trophy",
            "click alphabet", "click Reward Dialog/Choices/None", "key Return", "input Name Anna");
        Assert.False(Shown("Reward Dialog"));
        Assert.Equal("Would you like to save this name?", Text("Question Dialog/Message"));
        // Leaving and opening Rewards again reloads the saved name and marks from storage.
        Run("click Question Dialog/Yes", "click Back Button", "click Rewards");
        Assert.Equal("Anna", GameObject.Find("Name").GetComponent<TMP_InputField>().text);
        Assert.Equal((true, false, true), (Shown("explore_letters/Trophy"), Shown("explore_letters/Smile"), Shown("choose/Smile")));
        Assert.False(Shown("alphabet/Trophy") || Shown("alphabet/Smile"));
        // The trophy for explore_letters is stored in rewards.json under the key "explorer" with
        // the value FullyRewarded.
        Assert.Contains("\"explorer\": \"FullyRewarded\"", File.ReadAllText(Path.Combine(rewards, "rewards.json")));
    }

    [Fact]
    public void BonusAsksFirstWhereTheNameIsEmptyOrHoldsASpecialCharacterAndGoesBackToRewards()
    {
        Documents();
        Scenes.Start();
        Run("click Dialog/No", "click Rewards", "click Bonus");
        // Bonus checks the name first. An empty name asks whether to go on without one, and No
        // stays on Rewards.
        Assert.Equal("The name is empty. Would you like to go on without a name?", Text("Question Dialog/Message"));
        Run("click Question Dialog/No", "input Name Ann@", "click Bonus");
        Assert.Equal("The name holds a character that is not allowed. Would you like to go on without saving it?", Text("Question Dialog/Message"));
        Commands.Run("click Question Dialog/Yes");
        Assert.Equal("Bonus", SceneManager.GetActiveScene().name);
        // Going on past a name with a special character leaves the stored username empty.
        Assert.Equal("", PlayerPrefs.GetString("username", ""));

        Run("click Back Button", "input Name Anna", "click Bonus");
        // A valid name goes straight to Bonus with no question.
        Assert.Equal("Bonus", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PrintAsksForAValidNameThenWritesTheRewardsPdfWithTheCertificateWhereEveryExerciseHasATrophy()
    {
        string pdfs = Path.Combine(Licensed(), "Reward PDFs");
        Run("click Rewards", "click Print");
        Assert.Equal("Please enter a name.", Text("Info Dialog/Message"));
        Run("click Info Dialog/OK", "input Name Ann.a", "click Print");
        // The forbidden list includes the dot, which is why "Ann.a" is refused. An empty name gets
        // a different message.
        Assert.Equal("The name must not hold this character:\n\\\"|!#$%&/()=?»«@£§€{}.-;'<>_,*", Text("Info Dialog/Message"));
        Run("click Info Dialog/OK", "click explore_letters", "click Reward Dialog/Choices/Trophy", "input Name Anna", "click Print");
        // Once the name is valid and an exercise has a mark, Print asks its question instead of
        // showing the info dialog.
        Assert.False(Shown("Info Dialog"));
        Run("click Question Dialog/Yes", "wait 0.1");
        string pdf = Directory.GetFiles(pdfs).Single();
        // The file name is the name in upper case, an underscore, digits beginning with the
        // current year, another underscore, more digits and .pdf.
        Assert.Matches("^ANNA_" + DateTime.Now.Year + @"\d+_\d+\.pdf$", Path.GetFileName(pdf));
        Assert.Equal(1, new PdfReader(pdf).NumberOfPages);
        Assert.True(Opened(pdf));
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);

        // These fourteen ids are every exercise the test marks. Giving each a trophy makes the
        // next print add the certificate.
        foreach (string id in new[] { "explore_letters", "choose", "alphabet", "random", "find_key", "type", "a_to_z_pictures", "missing_letter", "two_missing_letters",
            "type_master", "random_pictures", "ordered_numbers", "random_numbers", "select_numbers" })
        {
            Run("click " + id, "click Reward Dialog/Choices/Trophy");
        }
        Run("click Print", "click Question Dialog/Yes");
        string certificate = null;
        // The certificate canvas is on screen only for a short time, so the loop checks it up to
        // ten times, 0.02 seconds apart, and keeps its texts the first time it is shown.
        for (int frame = 0; frame < 10 && certificate == null; frame++)
        {
            Commands.Run("wait 0.02");
            certificate = Shown("Certificate Canvas") ? Text("Certificate Canvas/Username") + ", " + Text("Certificate Canvas/date") : null;
        }
        Commands.Run("wait 0.1");
        // The Username text holds the name in upper case, and the date text already begins with
        // "Date: ".
        Assert.Equal("ANNA, Date: " + DateTime.Now.ToShortDateString(), certificate);
        // The folder now holds two PDFs, so the newest by last write time is the second print.
        PdfReader reader = new PdfReader(Directory.GetFiles(pdfs).OrderBy(File.GetLastWriteTime).Last());
        Assert.Equal(2, reader.NumberOfPages);
        // The certificate page is wider than it is tall.
        Assert.True(reader.GetPageSizeWithRotation(2).Width > reader.GetPageSizeWithRotation(2).Height);
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AProfessionalUserIsSavedUnderItsNameAndAnIdAndAddStartsAnotherAskingBeforeBonus()
    {
        string rewards = Licensed();
        Professional();
        SaveName("Anna");
        // The stored username is the name in upper case, a hyphen, and 36 characters of upper-case
        // hex digits and hyphens, which is a GUID's 32 digits plus its 4 hyphens.
        Assert.Matches("^ANNA-[0-9A-F-]{36}$", PlayerPrefs.GetString("username", "?"));
        // The user's file in Users is named exactly after the stored username.
        Assert.Equal(new[] { PlayerPrefs.GetString("username", "?") }, Names(rewards, "Users"));
        Run("click explore_letters", "click Reward Dialog/Choices/Trophy", "click Add");
        // Add empties the name field and clears the marks shown.
        Assert.Equal("", GameObject.Find("Name").GetComponent<TMP_InputField>().text);
        Assert.False(Shown("explore_letters/Trophy"));

        Run("input Name Dora", "click Bonus");
        // A name that differs from the saved one makes Bonus ask to save it. Cancel stays on
        // Rewards, and Yes saves the name as a new user and opens Bonus.
        Assert.Equal("The name has changed. Would you like to save it?", Text("Save Dialog/Message"));
        Run("click Save Dialog/Cancel", "wait 0.1");
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        Run("click Bonus", "click Save Dialog/Yes", "wait 0.1");
        Assert.Equal("Bonus", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Names(rewards, "Users").Length);
    }

    [Fact]
    public void AProfessionalUsersMarksComeBackOnTheNextVisit()
    {
        Licensed();
        Professional();
        SaveName("Anna");
        Run("click explore_letters", "click Reward Dialog/Choices/Trophy");
        // Loading Rewards again shows the name without its id and restores the user's trophy.
        Professional();
        Assert.Equal("ANNA", GameObject.Find("Name").GetComponent<TMP_InputField>().text);
        Assert.True(Shown("explore_letters/Trophy"));
    }

    [Fact]
    public void SelectUserSwitchesTheUserAddsSwitchesAndDeletesMentorsAndDeletesAUser()
    {
        string rewards = Licensed();
        Professional();
        SaveName("Anna");
        Commands.Run("click Add");
        SaveName("Dora");
        Commands.Run("click Select");
        Assert.Equal("Select User", SceneManager.GetActiveScene().name);
        // The id-bearing username of the second user is saved here so it can be put back after
        // returning to Rewards.
        string dora = PlayerPrefs.GetString("username", "?");
        Commands.Run("click Back Button");
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        // Rewards started under the stand-in licence's Home type, which saves the name without its id.
        PlayerPrefs.SetString("username", dora);
        Host.LoadScene("Select User");
        TMP_Dropdown users = GameObject.Find("User").GetComponent<TMP_Dropdown>();
        TMP_Dropdown mentors = GameObject.Find("Mentor").GetComponent<TMP_Dropdown>();
        // The users are sorted because the dropdown's order is not checked. The selected entry is
        // the current user.
        Assert.Equal(new[] { "ANNA", "DORA" }, users.options.Select(o => o.text).Order());
        Assert.Equal("DORA", users.options[users.value].text);
        // The index is looked up by text, so the choice does not depend on the dropdown's order.
        Commands.Run("choose User " + users.options.FindIndex(o => o.text == "ANNA"));
        string anna = PlayerPrefs.GetString("username", "?");
        // Choosing a user stores that user's id-bearing name, which matches a file in Users.
        Assert.Contains(anna, Names(rewards, "Users"));
        Assert.StartsWith("ANNA-", anna);

        Run("input Mentor Name Bob", "click Save", "click Question Dialog/Yes", "wait 0.1", "choose Mentor 0", "input Mentor Name Eva", "click Save", "click Question Dialog/Yes", "wait 0.1");
        Commands.Run("choose Mentor " + mentors.options.FindIndex(o => o.text == "BOB"));
        // Besides one entry per mentor there is an Add mentor entry. Each saved mentor adds a file
        // to Mentors.
        Assert.Equal(new[] { "Add mentor", "BOB", "EVA" }, mentors.options.Select(o => o.text).Order());
        Assert.Equal(2, Names(rewards, "Mentors").Length);
        Assert.StartsWith("BOB-", PlayerPrefs.GetString("mentor", "?"));
        Commands.Run("click Delete Mentor");
        Assert.Equal("Do you really want to delete the mentor BOB?", Text("Dialog/Message"));
        Commands.Run("click Dialog/Yes");
        // This check is not sorted: after the delete, Add mentor comes first, followed by the
        // remaining mentor.
        Assert.Equal(new[] { "Add mentor", "EVA" }, mentors.options.Select(o => o.text).ToArray());
        Assert.StartsWith("EVA-", Names(rewards, "Mentors").Single());

        // Deleting removes the selected user. The one left becomes the stored username, and its
        // file is the only one left in Users.
        Run("click Delete User", "click Dialog/Yes");
        Assert.Equal(new[] { "DORA" }, users.options.Select(o => o.text).ToArray());
        Assert.Equal(new[] { PlayerPrefs.GetString("username", "?") }, Names(rewards, "Users"));
        Commands.Run("click Back Button");
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DeletingTheLastUserClearsTheNameAndGoesBackToRewards()
    {
        string rewards = Licensed();
        Professional();
        SaveName("Anna");
        Run("click Select", "click Delete User");
        Assert.Equal("Do you really want to delete the user ANNA?", Text("Dialog/Message"));
        Commands.Run("click Dialog/Yes");
        // When no user is left, Rewards opens instead of staying on Select User.
        Assert.Equal("Rewards", SceneManager.GetActiveScene().name);
        Assert.Equal(("", 0), (PlayerPrefs.GetString("username", "?"), Names(rewards, "Users").Length));
    }
}
