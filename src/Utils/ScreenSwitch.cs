/*
 * A right click toggles between fullscreen and a smaller window. Outside the main menu, mouse
 * button 3 or a typed backspace invokes the scene's Back Button as if it were clicked. Both screen
 * sizes come from the last entry of Screen.resolutions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// This class handles the mouse right (or left) click at the Cytetor 3
    /// It toggles through window, full screen and minimum screen sizes
    /// </summary>
    public class ScreenSwitch : MonoBehaviour
    {


        private Vector2 currentRes;
        private Resolution[] resolutions;
        private int minWidth;
        private int minHeight;

        private bool minimumScreenSizeSet;


        private void Awake()
        {
            currentRes = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
            resolutions = Screen.resolutions;
            // 65% of the last listed resolution; an empty resolutions array makes this indexing
            // throw.
            minWidth = (int)(resolutions[resolutions.Length - 1].width * 0.65);
            minHeight = (int)(resolutions[resolutions.Length - 1].height * 0.65);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(1))
            {
                ChangeScreenSizeOnClick();
            }

            if (!(SceneManager.GetActiveScene().name.Equals("Main Menu")))
            {
                // Input.inputString is "\b" when backspace was the only key typed this frame.
                if (Input.GetMouseButtonDown(3) || Input.inputString == "\b")
                { 
                    BackButtonPressed();
                }
            }
        }

        private static void BackButtonPressed()
        {
            // These scenes never get back navigation from the keyboard or mouse.
            if (SceneManager.GetActiveScene().name.Equals("Rewards")
                || SceneManager.GetActiveScene().name.Equals("Select User")
                || SceneManager.GetActiveScene().name.Equals("Registration"))
            {
                return;
            }

            var backButton = GameObject.Find("Back Button");

            if (backButton == null)
            {
                return;
            }

            // Invoking onClick runs the button's listeners, so back navigation behaves exactly
            // like the on-screen button.
            backButton.GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// This method handles the mouse right (or left if mouse is being used) click event to toggle the fullscreen mode
        /// </summary>
        private void ChangeScreenSizeOnClick()
        {
            var reso = Screen.resolutions;
            if (Screen.fullScreen)
            {
                var maxResolution = reso[reso.Length - 1];
                // Windowed at 70% of the last resolution, e.g. 1920x1080 gives 1344x756.
                Screen.SetResolution((int)(maxResolution.width * 0.7), (int)(maxResolution.height * 0.7), false);
            }
            else
            {
                var maxResolution = reso[reso.Length - 1];
                // From a window, it switches to fullscreen at the full size of the last
                // resolution.
                Screen.SetResolution(maxResolution.width, maxResolution.height, true);
            }
        }
    }
}
