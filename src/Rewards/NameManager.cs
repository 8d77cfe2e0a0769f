using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;

namespace Rewards
{
    /// <summary>
    /// This script manages the name saving in the rewarding scene.
    /// </summary>
    public class NameManager : MonoBehaviour
    {
        [SerializeField] private GameObject questionDialog;   // canvas for a dialog box
        [SerializeField] private GameObject questionDialog2;  // second canvas for a dialog box
        [SerializeField] private GameObject infoDialog;       // canvas for unsupported character info dialog box

        // ReSharper disable once InconsistentNaming
        private string previousName = "";    // last saved value of username
        private static string specialChar = "\\\"|!#$%&/()=?»«@£§€{}.-;'<>_,*";

        private Dialog dialogScript;        // script of dialog, for managing answers
        private Dialog dialogScript2;       // second script of dialog, for managing answers

        private TMP_InputField nameInput;
        private Dictionary dictionary;
        private KeyboardReader keyboardReader;

        private bool nameDialogActive;
        private bool nameDialogActive2;

        public bool PositiveAnswer { get; set; }  // did user action cause a dialog to open and it is accepted?

        private RewardManager rewardManager;

        public static bool InvalidName;  // does the txt field contain a special character (not supported in data base)?
        public static bool EmptyName;    // is the txt field empty?
        public static bool ProNameChange;// user has changed the pro user's name and is trying to exit the scene.

        private void Awake()
        {
            nameInput = GetComponent<TMP_InputField>();
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            rewardManager = GameObject.FindGameObjectWithTag("RewardManager").GetComponent<RewardManager>();
            keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader").GetComponent<KeyboardReader>();
            dialogScript = questionDialog.GetComponent<Dialog>();
            dialogScript2 = questionDialog2.GetComponent<Dialog>();
        }

        private void Start()
        {
            NameEndEdit();
        }

        private void Update()
        {
            if (nameDialogActive)
            {
                if (dialogScript.DialogAnswer)
                {
                    switch (dialogScript.DialogPurpose)
                    {
                        case "RewardingName":
                            PositiveAnswer = true;
                            dialogScript.DialogAnswer = false;
                            nameDialogActive = false;
                            break;
                        case "LeaveQuestion":
                            dialogScript.DialogAnswer = false;
                            nameDialogActive = false;
                            LoadSceneAfterCheck();
                            break;
                    }
                }
                // For Pro license type and user has made changes to saved name, triggered when leaving the scene.
                else if (nameDialogActive2)
                {
                    switch (dialogScript2.DialogExtAnswer)
                    {
                        case 0:
                            nameDialogActive = false;
                            LoadSceneAfterCheck();
                            break;
                        case 1:
                            PositiveAnswer = true;
                            nameDialogActive = false;
                            LoadSceneAfterCheck();
                            break;
                        default:
                            break;
                    }
                }
            }

            // For Pro license type and user has made changes to pro user's name, triggered when going back.
            if (ProNameChange && !questionDialog2.activeSelf)
            {
                ProNameChange = false;
                BackButton();
            }
        }

        /// <summary>
        /// OnEndEdit event callback, checks if input field has a special character, or if it's empty.
        /// </summary>
        public void NameEndEdit()
        {
            if (string.IsNullOrEmpty(nameInput.text) || string.IsNullOrWhiteSpace(nameInput.text))
            {
                InvalidName = false;
                EmptyName = true;
            }
            else if (HasSpecialChar(nameInput.text))
            {
                InvalidName = true;
                EmptyName = false;
            }
            else
            {
                InvalidName = false;
                EmptyName = false;

                if (RewardManager.LicenseType != License.LicenseType.Pro)
                {
                    PlayerPrefs.SetString("username", nameInput.text); 
                }

                if ((keyboardReader.PressedKey == KeyCode.KeypadEnter || keyboardReader.PressedKey == KeyCode.Return) && SceneManager.GetActiveScene().name.Equals("Rewards"))
                {
                    CheckName();
                    keyboardReader.PressedKey = KeyCode.None;
                }
            }
        }

        /// <summary>
        /// Checks if there are any errors.<br/>
        /// Meant to be called when the user is leaving the rewards scene to go to Bonus scene.
        /// </summary>
        public void QuestionBeforeLeaving()
        {
            if (InvalidName) // contains a special character that is not acceptable, show dialog and return
            {
                questionDialog.SetActive(true);
                questionDialog.GetComponent<Dialog>().SetMessageText("rewarding_save_specialchars_adduser_warning", "", false);
                dialogScript.DialogPurpose = "LeaveQuestion";
                nameDialogActive = true;
            }
            else if (EmptyName)
            {
                questionDialog.SetActive(true);
                questionDialog.GetComponent<Dialog>().SetMessageText("rewarding_save_empty_prompt", "", false);
                dialogScript.DialogPurpose = "LeaveQuestion";
                nameDialogActive = true;
            }
            else if (RewardManager.LicenseType == License.LicenseType.Pro)
            {
                // Trying to go to bonus scene and user has made change to pro user name without saving.
                if (!PlayerPrefs.GetString("username", string.Empty).Equals(RewardManager.ActiveUsername) && !string.IsNullOrEmpty(nameInput.text))
                {
                    dialogScript2.DialogPurpose = "LeaveQuestion";
                    questionDialog2.SetActive(true);
                    ProNameChange = true;
                    questionDialog2.GetComponent<Dialog>().SetMessageText("rewarding_save_prompt", "", false);
                    nameDialogActive2 = true;
                }
                else
                {
                    LoadSceneAfterCheck();
                }
            }
            else
            {
                LoadSceneAfterCheck();
            }
        }

        /// <summary>
        /// Callback function for addUser button in infinite license.<br/>
        /// Opens a dialog box if name field is empty or name has a special character.
        /// </summary>
        public void CheckName()
        {
            if (string.IsNullOrEmpty(nameInput.text) || string.IsNullOrWhiteSpace(nameInput.text))
            {
                infoDialog.SetActive(true);
                infoDialog.GetComponent<Dialog>().SetMessageText("rewarding_empty_name_warning", "", false);
            }
            else if (HasSpecialChar(nameInput.text))
            {
                infoDialog.SetActive(true);
                infoDialog.GetComponent<Dialog>().SetMessageText("rewarding_save_specialchars_warning", "\n" + specialChar, false);
            }
            else
            {
                questionDialog.SetActive(true);
                questionDialog.GetComponent<Dialog>().SetMessageText("rewarding_name_warning", "", false);
                dialogScript.DialogPurpose = "RewardingName";
                nameDialogActive = true;
                InvalidName = false;
                EmptyName = false;
            }
        }

        /// <summary>
        /// Checks if the given input field contains any character that is in specialChar.
        /// </summary>
        /// <param name="input">Given input field.</param>
        /// <returns>True if input string contains any special chars.</returns>
        private static bool HasSpecialChar(string input)
        {
            return specialChar.Any(item => input.Contains(item.ToString()));
        }

        /// <summary>
        /// A callback for BoxedButton's OnClick event.<br/>
        /// Checks which dialog has been activated and acts accordingly.<br/>
        /// Meant for Back Button in Pro License.
        /// </summary>
        public void BackButton()
        {
            switch (dialogScript2.DialogExtAnswer)
            {
                case 0:
                    LoadSceneAfterCheck();
                    break;
                case 1:
                    rewardManager.WriteRewardsToJson();
                    LoadSceneAfterCheck();
                    break;
            }
            
        }

        /// <summary>
        /// Loads the appropriate scene between Rewards and Bonus scenes after checks.
        /// </summary>
        private void LoadSceneAfterCheck()
        {
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name.Equals("Rewards") ? "Bonus" : "Rewards");
        }

    }
}
