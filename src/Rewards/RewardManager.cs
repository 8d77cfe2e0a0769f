/*
 * Tracks a reward state for each exercise and saves the states as JSON. Non-professional licenses
 * use one rewards.json file, and Professional uses one file per user id in the Users folder. Awake
 * fixes the license type, the base folder and the active user, and hides controls by license.
 * Start loads the file into both a Rewards object and a name-to-state dictionary, then fills the
 * exercise fields. A reward chosen in the dialog updates both copies and rewrites the file. PDF
 * output first waits for NameManager to accept the name, which Update picks up by polling. Static
 * members share the path, license and active user with other classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using License;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Rewards
{
    public class RewardManager : MonoBehaviour
    {
        private readonly LicenseManager licenseManager = LicenseManager.Create();

        /// <summary>
        /// Exercise rows, each holding a RewardElement whose second child is named with the
        /// exercise id; Update replaces them with the PdfField-tagged objects when the PDF fields
        /// are refilled.
        /// </summary>
        [SerializeField] private GameObject[] fields;
        [SerializeField] private GameObject rewardDialog;
        [SerializeField] private GameObject printObject;
        [SerializeField] private GameObject addObject;
        [SerializeField] private GameObject selectObject;
        [SerializeField] private GameObject RewardsCanvas;
        [SerializeField] private GameObject pdfDialog;

        [SerializeField] private Image trophyImage;
        [SerializeField] private TMP_InputField nameField;
        [SerializeField] private NameManager nameManager;

        private Dictionary dictionary;
        /// <summary>
        /// Reward state per Rewards field name, kept in step with the string values in rewards;
        /// JsonToDictionary fills it with Add, so it must start empty.
        /// </summary>
        private Dictionary<string, RewardState> rewardsDictionary;
        private Rewards rewards;
        /// <summary>
        /// True only when a saved rewards file was read and parsed in Start; otherwise SetExercises
        /// shows every exercise as unrewarded.
        /// </summary>
        private bool rewardsExists;
        /// <summary>
        /// Set while a PDF request waits for NameManager's name check; see LoadPdfGenerator.
        /// </summary>
        private bool pdfCheck;
        
        public List<string> proUsers;
        public List<string> proMentors;

        /// <summary>
        /// The row whose reward dialog is open; ActivateRewardDialog sets it and
        /// SetSingleExerciseReward changes it.
        /// </summary>
        private RewardElement chosenRewardElement;

        public static readonly string FolderName = "ABCMaestro";
        public static readonly string ProUsersFolder = "Users";
        public static readonly string ProMentorsFolder = "Mentors";
        public static readonly string HomeRewardsFileName = "rewards.json";
        private static bool redoPdf;

        public static License.LicenseType LicenseType;
        /// <summary>
        /// For Professional this is an id of the form NAME-GUID in upper case that matches a file
        /// name in Users; other licenses keep the plain typed name from PlayerPrefs.
        /// </summary>
        public static string ActiveUsername;
        /// <summary>
        /// UserMentorSelection builds its Users and Mentors paths from this, so RewardManager.Awake
        /// must run before it reads them.
        /// </summary>
        public static string UserRewardsPath;
        /// <summary>
        /// Raised elsewhere and consumed once in Update to refill the PDF fields.
        /// </summary>
        public static bool RepopulateRewardFields;
        /// <summary>
        /// True when CheckForCertificate finds every reward state FullyRewarded.
        /// </summary>
        public static bool Certificate;

        private void Awake()
        {
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            LicenseType = licenseManager.GetLicenseType();
            // Backslashes become slashes so every path below can be joined with '/'; after the
            // next line the path ends in '/'.
            UserRewardsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/");
            UserRewardsPath = UserRewardsPath + "/" + FolderName + "/";
            CheckAndCreateFolders();
            // A missing Trial key counts as trial: rewards can be viewed, but printing and adding
            // or selecting users are hidden.
            if (PlayerPrefs.GetInt("Trial", 1) == 1)
            {
                printObject.SetActive(false);
                addObject.SetActive(false);
                selectObject.SetActive(false);
                ActiveUsername = PlayerPrefs.GetString("username", string.Empty);
                return;
            }
            // Home has a single rewards file, so only the user add and select controls are hidden.
            if (LicenseType == License.LicenseType.Home)
            {
                addObject.SetActive(false);
                selectObject.SetActive(false);
                ActiveUsername = PlayerPrefs.GetString("username", string.Empty);
                return;
            }
            if (LicenseType == License.LicenseType.Professional)
            {
                // ReadUserList sets ActiveUsername to the stored id if its file exists, or else to
                // the first file found. With a user the name is locked until AddUser; with none,
                // the user controls stay hidden until the first save shows them.
                ReadUserList();
                if (!string.IsNullOrEmpty(ActiveUsername))
                {
                    nameField.readOnly = true;
                    return;
                }
                addObject.SetActive(false);
                selectObject.SetActive(false);
            }
        }

        private void Start()
        {
            // Everything is rebuilt here because LoadPdfGenerator calls Start again to reload the
            // saved file; a fresh dictionary keeps JsonToDictionary's Add from hitting duplicate
            // keys.
            chosenRewardElement = new RewardElement();
            rewardsDictionary = new Dictionary<string, RewardState>();
            rewards = new Rewards();
            NameSetter();
            rewardsExists = LoadRewardsFromJson();
            SetExercises();
        }

        private void Update()
        {
            // NameManager raises PositiveAnswer after its name check passes; the flag is cleared
            // first so one approval saves once, and a pending PDF request then continues.
            if (nameManager.PositiveAnswer)
            {
                nameManager.PositiveAnswer = false;
                WriteRewardsToJson();
                if (pdfCheck)
                {
                    LoadPdfGenerator(true);
                }
            }

            if (RepopulateRewardFields)
            {
                RepopulateRewardFields = false;
                // The PDF canvas has its own fields, found by tag, so they are filled from the
                // same states and PdfRewardsGenerator is told they are ready.
                fields = GameObject.FindGameObjectsWithTag("PdfField");
                SetExercises();
                PdfRewardsGenerator.RewardsPopulated = true;
            }
        }

        private void CheckAndCreateFolders()
        {
            // Trial use writes nothing, so no folders are made.
            if (PlayerPrefs.GetInt("Trial", 1) == 1)
            {
                return;
            }
            if (LicenseType == License.LicenseType.Home)
            {
                if (!Directory.Exists(UserRewardsPath + FolderName))
                {
                    Directory.CreateDirectory(UserRewardsPath);
                }
            }
            else if (LicenseType == License.LicenseType.Professional)
            {
                // Professional keeps user reward files in Users and mentor files in Mentors under
                // the base folder; CreateDirectory also creates the base folder when it is
                // missing.
                if (!Directory.Exists(UserRewardsPath + ProUsersFolder))
                {
                    Directory.CreateDirectory(UserRewardsPath + ProUsersFolder);
                }

                if (!Directory.Exists(UserRewardsPath + ProMentorsFolder))
                {
                    Directory.CreateDirectory(UserRewardsPath + ProMentorsFolder);
                }
            }
        }

        /// <summary>
        /// Shows only the part of the id before its first hyphen, so NAME-GUID appears as NAME; a
        /// hyphen at position 0 is not cut. With no name, the placeholder shows the localized
        /// prompt instead.
        /// </summary>
        private void NameSetter()
        {
            var name = ActiveUsername;
            var index = name.IndexOf("-", StringComparison.Ordinal);
            if (index > 0)
            {
                name = name.Substring(0, index);
            }
            if (string.IsNullOrEmpty(name))
            {
                nameField.placeholder.GetComponent<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["rewarding_name_prompt"];
            }
            else
            {
                nameField.text = name;
            }
        }

        /// <summary>
        /// Numbers rows from 1 in the order of fields and labels each with the localized text for
        /// its id. Saved states are looked up under the Rewards field name that Translator gives
        /// for the id; with no saved file every row starts Unrewarded.
        /// </summary>
        private void SetExercises()
        {
            var i = 1;
            foreach (var field in fields)
            {
                var rewardElement = field.GetComponent<RewardElement>();
                var id = field.transform.GetChild(1).name;
                if (rewardsExists)
                {
                    rewardElement.SetReward(id, i, dictionary.cytetorLanguage.InterfaceStrings[id], rewardsDictionary[rewards.Translator(id)]);
                }
                else
                {
                    rewardElement.SetReward(id, i, dictionary.cytetorLanguage.InterfaceStrings[id], RewardState.Unrewarded);
                }

                i++;
            }
        }

        /// <summary>
        /// Called through RewardSelector with the clicked option's object name. Children 0 to 3 of
        /// the row are its state images. Smile shows 0 to 2 and means PartiallyRewarded; Trophy
        /// shows only 3, with the exercise's own image, and means FullyRewarded. Any other name
        /// shows 0 and 1 and means Unrewarded.
        /// </summary>
        public void SetSingleExerciseReward(string rewardName)
        {
            RewardState rewardState;
            switch (rewardName)
            {
                case "Smile":
                    chosenRewardElement.transform.GetChild(0).gameObject.SetActive(true);
                    chosenRewardElement.transform.GetChild(1).gameObject.SetActive(true);
                    chosenRewardElement.transform.GetChild(2).gameObject.SetActive(true);
                    chosenRewardElement.transform.GetChild(3).gameObject.SetActive(false);
                    rewardState = RewardState.PartiallyRewarded;
                    break;
                case "Trophy":
                    chosenRewardElement.transform.GetChild(0).gameObject.SetActive(false);
                    chosenRewardElement.transform.GetChild(1).gameObject.SetActive(false);
                    chosenRewardElement.transform.GetChild(2).gameObject.SetActive(false);
                    chosenRewardElement.transform.GetChild(3).gameObject.GetComponent<Image>().sprite = chosenRewardElement.elementImage;
                    chosenRewardElement.transform.GetChild(3).gameObject.SetActive(true);
                    rewardState = RewardState.FullyRewarded;
                    break;
                default:
                    chosenRewardElement.transform.GetChild(0).gameObject.SetActive(true);
                    chosenRewardElement.transform.GetChild(1).gameObject.SetActive(true);
                    chosenRewardElement.transform.GetChild(2).gameObject.SetActive(false);
                    chosenRewardElement.transform.GetChild(3).gameObject.SetActive(false);
                    rewardState = RewardState.Unrewarded;
                    break;
            }

            // Reflection finds the Rewards field that Translator names for this id and stores the
            // state as its enum name, which JsonToDictionary parses back on load. If no field
            // matches, nothing is stored, but the file is still rewritten.
            foreach (var fieldInfo in typeof(Rewards).GetFields())
            {
                if (fieldInfo.Name.Equals(rewards.Translator(chosenRewardElement.reward.id)))
                {
                    rewardsDictionary[chosenRewardElement.reward.id] = rewardState;
                    fieldInfo.SetValue(rewards, rewardState.ToString());
                    break;
                }
            }
            WriteRewardsToJson();
        }

        /// <summary>
        /// Remembers the row for SetSingleExerciseReward and copies its image, number and name into
        /// the dialog; child 1 of the dialog holds the two reward options, each with a number text
        /// and a name text.
        /// </summary>
        public void ActivateRewardDialog(RewardElement rewardElement)
        {
            chosenRewardElement = rewardElement;
            var rewardDialogTransform = rewardDialog.transform;
            var rewardSelectorTransform = rewardDialogTransform.GetChild(1);
            trophyImage.sprite = rewardElement.elementImage;
            rewardDialogTransform.GetChild(0).GetComponent<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["select_reward"];
            for (var i = 0; i < 2; i++)
            {
                rewardSelectorTransform.GetChild(i).GetChild(0).GetComponent<TextMeshProUGUI>().text = rewardElement.NumberText.text;
                rewardSelectorTransform.GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text = rewardElement.NameText.text;
            }

            rewardDialog.SetActive(true);
        }

        /// <summary>
        /// Reads rewards.json for non-professional licenses, or Users/ActiveUsername.json for
        /// Professional. Any failure, such as a missing file or unreadable JSON, lands in the
        /// catch, which fills the dictionary with Unrewarded and returns false.
        /// </summary>
        private bool LoadRewardsFromJson()
        {
            try
            {
                StreamReader file;
                if (LicenseType != License.LicenseType.Professional)
                {
                    file = new StreamReader(UserRewardsPath + HomeRewardsFileName);
                }
                else
                {
                    file = new StreamReader(UserRewardsPath + ProUsersFolder + "/" + ActiveUsername + ".json");
                }

                var rewardsJsonString = file.ReadToEnd();
                file.Close();
                rewards = JsonUtility.FromJson<Rewards>(rewardsJsonString);
                JsonToDictionary(true);
                return true;
            }
            catch
            {
                JsonToDictionary(false);
                return false;
            }
        }

        /// <summary>
        /// Adds one entry per public Rewards field except username, so the dictionary must be empty
        /// beforehand or Add throws on a duplicate key. A saved string that does not parse as a
        /// RewardState leaves the default enum value.
        /// </summary>
        private void JsonToDictionary(bool exists)
        {
            foreach (var f in typeof(Rewards).GetFields())
            {
                if (f.Name.Equals("username"))
                {
                    continue;
                }
                if (exists)
                {
                    RewardState state;
                    Enum.TryParse(f.GetValue(rewards).ToString(), out state);
                    rewardsDictionary.Add(f.Name, state);
                }
                else
                {
                    rewardsDictionary.Add(f.Name, RewardState.Unrewarded);
                }
            }
        }

        /// <summary>
        /// Non-professional licenses keep the typed name in PlayerPrefs and overwrite rewards.json.
        /// Professional stores the name in upper case inside the file and names the file by the id
        /// NAME-GUID.
        /// </summary>
        public void WriteRewardsToJson()
        {
            if (LicenseType != License.LicenseType.Professional)
            {
                PlayerPrefs.SetString("username", nameField.text);
                var rewardsJsonString = JsonUtility.ToJson(rewards, true);
                if (!Directory.Exists(UserRewardsPath))
                {
                    Directory.CreateDirectory(UserRewardsPath);
                }
                File.WriteAllText(UserRewardsPath + HomeRewardsFileName, rewardsJsonString);
            }
            else
            {
                rewards.username = nameField.text.ToUpper();
                var name = PlayerPrefs.GetString("username", string.Empty);
                // With no stored user and an empty name field there is nothing to name the file
                // after, so nothing is written.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(nameField.text))
                {
                    return;
                }

                var oldName = ActiveUsername;
                var nameIndex = oldName.IndexOf("-", StringComparison.Ordinal);
                if (nameIndex > 0)
                {
                    oldName = oldName.Substring(0, nameIndex);
                }
                // A new id is made when the active id is not the stored one, as after AddUser
                // clears it, or when the typed name differs from the id's name part, ignoring
                // case. Example: active ANNA-G with the field reading Anna keeps the id, while the
                // field reading Ben gives BEN- plus a new GUID, so the rewards go to a new file.
                if (!ActiveUsername.Equals(name) || !oldName.ToUpper().Equals(nameField.text.ToUpper()))
                {
                    PlayerPrefs.SetString("username", (nameField.text + "-" + Guid.NewGuid()).ToUpper());
                }

                var rewardsJsonString = JsonUtility.ToJson(rewards, true);
                
                if (!Directory.Exists(UserRewardsPath))
                {
                    Directory.CreateDirectory(UserRewardsPath);
                }

                // Re-read from PlayerPrefs so that ActiveUsername follows the id just stored,
                // which also names the file.
                ActiveUsername = PlayerPrefs.GetString("username", string.Empty);
                try
                {
                    File.WriteAllText(UserRewardsPath + ProUsersFolder + "/" + ActiveUsername.ToUpper() + ".json", rewardsJsonString);
                }
                catch
                {
                    // ignored
                }

                nameField.readOnly = true;
                // Awake hid the add and select controls when no user existed, so they appear after
                // the first user is saved.
                if (string.IsNullOrEmpty(name))
                {
                    addObject.SetActive(true);
                    selectObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Starts a new unsaved user. The field is unlocked and emptied, the states reset and the
        /// stored id cleared, so the next WriteRewardsToJson makes a new id and file instead of
        /// overwriting the previous user's.
        /// </summary>
        public void AddUser()
        {
            nameField.readOnly = false;
            nameField.text = "";
            nameField.placeholder.GetComponent<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["rewarding_name_prompt"];

            rewards = new Rewards();
            rewardsDictionary.Clear();
            rewardsExists = false;
            
            PlayerPrefs.SetString("username", String.Empty);
            SetExercises();
        }

        /// <summary>
        /// Each file name in Users, without its .json ending, is one user id. index is the position
        /// of the slash that ends the folder path. For a file named ANNA-1.json, the substring
        /// starts after that slash and runs for the full length minus that prefix and five
        /// characters, giving ANNA-1.
        /// </summary>
        private void ReadUserList()
        {
            proUsers = new List<string>();
            var index = (UserRewardsPath + ProUsersFolder + "/").LastIndexOf("/", StringComparison.Ordinal);
            foreach (var user in Directory.GetFiles(UserRewardsPath + ProUsersFolder + "/"))
            {
                if (index > 0)
                {
                    proUsers.Add(user.Substring(index + 1, user.Length - index - 6));
                }
            }

            // The stored id is kept only if its file exists; otherwise the first file
            // Directory.GetFiles returns becomes active, or none when the folder is empty.
            ActiveUsername = PlayerPrefs.GetString("username", string.Empty);
            if (!proUsers.Contains(ActiveUsername))
            {
                ActiveUsername = string.Empty;
            }
            if (string.IsNullOrEmpty(ActiveUsername))
            {
                if (proUsers.Count == 0)
                {
                    PlayerPrefs.SetString("username", string.Empty);
                    ActiveUsername = string.Empty;
                }
                else
                {
                    PlayerPrefs.SetString("username", proUsers.First());
                    ActiveUsername = proUsers.First();
                }
            }
        }

        /// <summary>
        /// Runs in two passes. The first call only sets pdfCheck and starts NameManager's name
        /// check. When the name is accepted, Update saves and calls back with positive true. A call
        /// made while pdfCheck is set but without positive repeats the check.
        /// </summary>
        public void LoadPdfGenerator(bool positive=false)
        {
            if (!pdfCheck)
            {
                pdfCheck = true;
                nameManager.CheckName();
                return;
            }
            if (positive)
            {
                pdfCheck = false;
            }
            else
            {
                nameManager.CheckName();
                return;
            }
            
            // Start reloads the file just saved, so the dialog, the certificate check and the
            // canvas all use the stored states.
            Start();
            pdfDialog.SetActive(true);
            pdfDialog.GetComponent<Dialog>().SetMessageText("rewarding_generating_pdf", "", false);

            CheckForCertificate();
            RewardsCanvas.SetActive(true);
        }

        /// <summary>
        /// Certificate is true only when every dictionary entry is FullyRewarded, so 11 full out of
        /// 12 gives false. An empty dictionary also gives true, since 0 equals 0.
        /// </summary>
        private void CheckForCertificate()
        {
            Certificate = false;
            var counter = 0;
            foreach (var reward in rewardsDictionary)
            {
                if (reward.Value == RewardState.FullyRewarded)
                {
                    counter++;
                }
            }

            if (counter == rewardsDictionary.Count)
            {
                Certificate = true;
            }
        }
    }
}
