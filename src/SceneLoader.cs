/*
 * Scene navigation entry points for UI buttons. They also record in GameStates which game, option,
 * scene or word was picked before switching. Game scenes go through an option menu first:
 * LoadGameScene and LoadNumberScene store the target scene and open "Game Option" or "Numbers
 * Option", and LoadGameOption then stores the choice and loads the stored scene. SetWord uses this
 * path to start "Words Game" with a chosen word.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Rewards;
using Utils;

public class SceneLoader : MonoBehaviour
{
    string gameOptionMenu = "Game Option";
    string numberOptions = "Numbers Option";
    public void ReturnToGameChooser()
    {
        if (Utils.GameStates.GameScene == "Letters Game")
        {
            SceneManager.LoadScene("Letters");
        }
        else
        {
            SceneManager.LoadScene("Words");
        }
    }

    public void LoadScene(string sceneName)
    {
        GameStates.GameScene = sceneName;
        SceneManager.LoadScene(sceneName);
    }

    public void LoadNumberScene(string sceneName)
    {
        GameStates.GameScene = sceneName;
        SceneManager.LoadScene(numberOptions);
    }

    public void LoadGameScene(string sceneName)
    {
        GameStates.GameScene = sceneName;

        SceneManager.LoadScene(gameOptionMenu);
    }

    public void LoadGameOption(int sceneOption)
    {
        GameStates.GameOption = sceneOption;

        SceneManager.LoadScene(GameStates.GameScene);
    }

    public void LoadSceneWithNameCheck(string sceneName)
    {
        // Stays on the current scene while NameManager reports an invalid or empty name, or while
        // ProNameChange is set.
        if (NameManager.InvalidName || NameManager.EmptyName || NameManager.ProNameChange)
            return;

        SceneManager.LoadScene(sceneName);
    }

    public void ReturnToWordsMidMenu()
    {
        string gameState = GameStates.GameName;

        // These modes go back to the "Choose Word" menu; every other mode goes back to "Words".
        if (gameState == "Choose" || gameState == "One Missing" || gameState == "Two Missing" || gameState == "Type Master")
        {
            SceneManager.LoadScene("Choose Word");
            return;
        }
        else
        {
            SceneManager.LoadScene("Words");
        }
    }

    public void SetGame(string gameName)
    {
        GameStates.GameName = gameName;
    }

    public void SetWord(string word)
    {
        GameStates.GameWord = word;
        LoadGameScene("Words Game");
    }

    public void ExitGame()
    {
        print("exit game");
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
