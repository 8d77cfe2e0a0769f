/*
 * Runs the Professional user and mentor pickers. User and mentor ids are read from the JSON file
 * names in the Users and Mentors folders under RewardManager.UserRewardsPath and shown without
 * their hyphen suffix. The chosen ids are kept in the PlayerPrefs keys username and mentor. Adding
 * a mentor goes through NameManager's name check and is applied in Update once PositiveAnswer is
 * set. Deleting goes through a question Dialog and runs once DialogAnswer is set. Each dropdown is
 * backed by a pair of parallel lists, so every change edits both lists together with the dropdown
 * options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;

namespace Rewards
{
    /// <summary>
    /// JSON body of a mentor file; only the display name is stored, while the file name carries the
    /// unique id.
    /// </summary>
    [Serializable]
    public class Mentor
    {
        public string name;
    }
    
    public class UserMentorSelection : MonoBehaviour
    {
        [SerializeField] private TMP_Dropdown userDropdown;
        [SerializeField] private TMP_Dropdown mentorDropdown;
        [SerializeField] private GameObject mentorName;
        [SerializeField] private GameObject mentorDelete;
        [SerializeField] private GameObject mentorSave;
        [SerializeField] private NameManager nameManager;
        [SerializeField] private GameObject questionDialog;
        [SerializeField] private TextMeshProUGUI userText;
        [SerializeField] private TextMeshProUGUI mentorText;

        private Dialog dialogScript;
        
        /// <summary>
        /// proUsers and mentors hold full ids taken from file names, and the Clean lists hold
        /// display names. proUsersClean shares proUsers' indices, while mentorsClean has the
        /// add-mentor entry at 0, so mentor dropdown value v means mentors[v - 1].
        /// </summary>
        private List<string> proUsers;
        private List<string> proUsersClean;
        private List<string> mentors;
        private List<string> mentorsClean;
        private string activeUsername;
        private string activeMentor;

        private Dictionary dictionary;
        private KeyboardReader keyboardReader;

        /// <summary>
        /// add marks a mentor save waiting on NameManager; delete marks a deletion waiting on the
        /// question dialog, with deletionTarget 1 for the user and 2 for the mentor.
        /// </summary>
        private bool add;
        private bool delete;
        private int deletionTarget;
        
        private void Awake()
        {
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            keyboardReader = GameObject.FindGameObjectWithTag("KeyboardReader").GetComponent<KeyboardReader>();
            dialogScript = questionDialog.GetComponent<Dialog>();
            
            // The stored ids are read before ReadUserList and ReadMentorList, which keep them only
            // if a matching file exists.
            activeUsername = PlayerPrefs.GetString("username", string.Empty);
            activeMentor = PlayerPrefs.GetString("mentor", string.Empty);

            userText.text = dictionary.cytetorLanguage.InterfaceStrings["user"];
            mentorText.text = dictionary.cytetorLanguage.InterfaceStrings["mentor"];
            
            // With no stored mentor there is nothing to delete.
            if (string.IsNullOrEmpty(activeMentor))
            {
                mentorDelete.SetActive(false);
            }

            // NameManager keeps these flags in static fields, so they are reset here before any
            // name check on this screen.
            NameManager.InvalidName = false;
            NameManager.EmptyName = false;
            
            ReadUserList();
            ReadMentorList();
            SetDropdowns();
        }

        private void Update()
        {
            // NameManager.Start and NameEndEdit set EmptyName for an empty mentor field, which does not keep the user here.
            NameManager.EmptyName = false;

            // NameManager sets PositiveAnswer once CheckName accepts the typed name; clearing it
            // keeps the mentor from being added again on the next frame.
            if (add && nameManager.PositiveAnswer)
            {
                nameManager.PositiveAnswer = false;
                AddMentor();
            }

            // Both flags are cleared before deleting, so one confirmation deletes once.
            if (delete && dialogScript.DialogAnswer)
            {
                delete = false;
                dialogScript.DialogAnswer = false;
                DeleteUserMentor();
            }

            // Either Enter key acts like the save button; PressedKey is reset so that one press
            // starts one check.
            if (keyboardReader.PressedKey == KeyCode.KeypadEnter || keyboardReader.PressedKey == KeyCode.Return)
            {
                CheckMentorName();
                keyboardReader.PressedKey = KeyCode.None;
            }
        }

        public void CheckMentorName()
        {
            nameManager.CheckName();
            add = true;
        }

        /// <summary>
        /// Target 1 asks about the active user and target 2 about the active mentor, showing the
        /// name without its id suffix; the deletion itself waits for the dialog's answer in Update.
        /// </summary>
        public void ActivateDelete(int target)
        {
            questionDialog.SetActive(true);
            var name = "";
            switch (target)
            {
                case 2:
                    name = NameCleaner(activeMentor);
                    deletionTarget = 2;
                    questionDialog.GetComponent<Dialog>().SetMessageText("delete_mentor_prompt", name, true);
                    break;
                case 1:
                    name = NameCleaner(activeUsername);
                    deletionTarget = 1;
                    questionDialog.GetComponent<Dialog>().SetMessageText("delete_user_prompt", name, true);
                    break;
            }

            delete = true;
        }
        
        /// <summary>
        /// The lists and dropdowns are updated first, then the file is deleted; a failed delete is
        /// ignored.
        /// </summary>
        private void DeleteUserMentor()
        {
            var filePath = string.Empty;
            if (deletionTarget == 2)
            {
                filePath = RewardManager.UserRewardsPath + "/" + RewardManager.ProMentorsFolder + "/" + activeMentor.ToUpper() + ".json";
                mentorDropdown.ClearOptions();
                // The +1 turns the mentors index into the mentorsClean index, skipping the add
                // entry at 0.
                var index = mentors.IndexOf(activeMentor) + 1;
                
                mentors.Remove(activeMentor);
                mentorsClean.RemoveAt(index);
                mentorDropdown.AddOptions(mentorsClean);
                
                // The previous mentor is selected, or the next one if the first was removed. For
                // mentors A, B and C, deleting B gives index 2 and selects value 1, which is A.
                // MentorChanged then copies the selection into activeMentor and PlayerPrefs.
                if (mentorDropdown.options.Count > 1 && index > 1)
                {
                    mentorDropdown.value = index - 1;
                }
                else if (mentorDropdown.options.Count > 1 && index == 1)
                {
                    mentorDropdown.value = index;
                }
                    
                mentorDropdown.RefreshShownValue();
                    
                MentorChanged();
            }
            else if (deletionTarget == 1)
            {
                userDropdown.ClearOptions();
                // No offset is needed here, since the user dropdown has no add entry.
                var index = proUsers.IndexOf(activeUsername);
                
                proUsers.Remove(activeUsername);
                proUsersClean.RemoveAt(index);
                userDropdown.AddOptions(proUsersClean);
                
                filePath = RewardManager.UserRewardsPath + "/" + RewardManager.ProUsersFolder + "/" + activeUsername + ".json";

                if (userDropdown.options.Count > 0)
                {
                    userDropdown.value = index - 1;
                    activeUsername = proUsers.ElementAt(userDropdown.value);
                    PlayerPrefs.SetString("username", activeUsername);
                    userDropdown.RefreshShownValue();
                }
                else if (index <= 0)
                {
                    PlayerPrefs.SetString("username", string.Empty);
                    SceneManager.LoadScene("Rewards");
                }
            }

            try
            {
                File.Delete(filePath);
            }
            catch
            {
                // ignored
            }
        }
        
        private void AddMentor()
        {
            // The name is stored in upper case, and the id NAME-GUID is built from it, also in
            // upper case, so display names may repeat while ids and file names stay distinct.
            var name = mentorName.GetComponent<TMP_InputField>().text.ToUpper();
            activeMentor = (name + "-" + Guid.NewGuid()).ToUpper();
            PlayerPrefs.SetString("mentor", activeMentor);
            // Adding to both lists and to the dropdown keeps them aligned, and because of the add
            // entry at 0 the last option is the new mentor.
            mentors.Add(activeMentor);
            mentorsClean.Add(name);
            mentorDropdown.AddOptions(new List<string>() {name});
            mentorDropdown.value = mentorDropdown.options.Count - 1;

            mentorName.GetComponent<TMP_InputField>().text = string.Empty;
            
            var mentor = new Mentor() {name = name};
            var mentorJsonString = JsonUtility.ToJson(mentor, true);
            
            if (!Directory.Exists(RewardManager.UserRewardsPath))
            {
                Directory.CreateDirectory(RewardManager.UserRewardsPath);
            }
                
            // The file is named by the id; write failures are ignored.
            try
            {
                File.WriteAllText(RewardManager.UserRewardsPath + "/" + RewardManager.ProMentorsFolder +
                    "/" + activeMentor + ".json", mentorJsonString);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Value 0 is the add entry: the name input and save button appear and the stored mentor is
        /// cleared. Any other value maps to mentors[value - 1].
        /// </summary>
        public void MentorChanged()
        {
            if (mentorDropdown.value == 0)
            {
                mentorName.SetActive(true);
                mentorName.GetComponent<TMP_InputField>().readOnly = false;
                mentorSave.SetActive(true);
                mentorDelete.SetActive(false);
                PlayerPrefs.SetString("mentor", string.Empty);
            }
            else
            {
                mentorName.SetActive(false);
                mentorSave.SetActive(false);
                mentorDelete.SetActive(true);
                activeMentor = mentors.ElementAt(mentorDropdown.value - 1);
                PlayerPrefs.SetString("mentor", activeMentor);
            }
        }

        /// <summary>
        /// A negative value counts as no user selected.
        /// </summary>
        public void UserChanged()
        {
            if (userDropdown.value < 0)
            {
                activeUsername = String.Empty;
                PlayerPrefs.SetString("username", activeUsername);
            }
            else
            {
                activeUsername = proUsers.ElementAt(userDropdown.value);
                PlayerPrefs.SetString("username", activeUsername);
            }
        }

        /// <summary>
        /// Users are compared with activeUsername in upper case, matching the upper-case ids
        /// RewardManager writes. The add-mentor text is inserted after CleanLists, which creates
        /// the one-place offset every mentor lookup relies on.
        /// </summary>
        private void SetDropdowns()
        {
            CleanLists();
            userDropdown.AddOptions(proUsersClean);
            foreach (var user in proUsers)
            {
                if (user == activeUsername.ToUpper())
                {
                    userDropdown.value = proUsers.IndexOf(user);
                    break;
                }
            }
            mentorsClean.Insert(0, dictionary.cytetorLanguage.InterfaceStrings["add_mentor"]);
            mentorDropdown.AddOptions(mentorsClean);
            foreach (var mentor in mentors)
            {
                if (mentor.ToUpper().Equals(activeMentor.ToUpper()))
                {
                    mentorDropdown.value = mentors.IndexOf(mentor) + 1;
                    break;
                }
            }
        }

        private void CleanLists()
        {
            proUsersClean = new List<string>();
            foreach (var user in proUsers)
            {
                proUsersClean.Add(NameCleaner(user));
            }
            mentorsClean = new List<string>();
            foreach (var mentor in mentors)
            {
                mentorsClean.Add(NameCleaner(mentor));
            }
        }
        
        /// <summary>
        /// Follows the same rule as RewardManager.ReadUserList: each .json file name in Users is an
        /// id, and the stored id is kept only if its file exists, otherwise the first file found or
        /// none.
        /// </summary>
        private void ReadUserList()
        {
            proUsers = new List<string>();
            var index = (RewardManager.UserRewardsPath + RewardManager.ProUsersFolder + "/").LastIndexOf("/", StringComparison.Ordinal);
            foreach (var user in Directory.GetFiles(RewardManager.UserRewardsPath + RewardManager.ProUsersFolder + "/"))
            {
                if (index > 0)
                {
                    proUsers.Add(user.Substring(index + 1, user.Length - index - 6));
                }
            }
            if (!proUsers.Contains(activeUsername))
            {
                activeUsername = string.Empty;
            }
            if (String.IsNullOrEmpty(activeUsername))
            {
                if (proUsers.Count == 0)
                {
                    PlayerPrefs.SetString("username", string.Empty);
                    activeUsername = string.Empty;
                }
                else
                {
                    PlayerPrefs.SetString("username", proUsers.First());
                    activeUsername = proUsers.First();
                }
            }
        }

        /// <summary>
        /// Mentor ids come from the file names in Mentors in the same way. The stored mentor is
        /// kept only if its file exists; otherwise the first one found is stored, or the key is
        /// cleared when there are none.
        /// </summary>
        private void ReadMentorList()
        {
            mentors = new List<string>();
            var index = (RewardManager.UserRewardsPath + RewardManager.ProMentorsFolder + "/").LastIndexOf("/", StringComparison.Ordinal);
            foreach (var mentor in Directory.GetFiles(RewardManager.UserRewardsPath + RewardManager.ProMentorsFolder + "/"))
            {
                if (index > 0)
                {
                    mentors.Add(mentor.Substring(index + 1, mentor.Length - index - 6));
                }
            }
            
            activeMentor = PlayerPrefs.GetString("mentor", string.Empty);
            
            if (!mentors.Contains(activeMentor))
            {
                activeMentor = string.Empty;
            }
            
            if (string.IsNullOrEmpty(activeMentor))
            {
                if (mentors.Count == 0)
                {
                    PlayerPrefs.SetString("mentor", string.Empty);
                    activeMentor = string.Empty;
                }
                else
                {
                    PlayerPrefs.SetString("mentor", mentors.First());
                    activeMentor = mentors.First();
                }
            }
        }

        /// <summary>
        /// Returns the text before the first hyphen, so NAME-GUID shows as NAME; input with no
        /// hyphen, or with one at position 0, comes back unchanged.
        /// </summary>
        private string NameCleaner(string input)
        {
            var index = input.IndexOf("-", StringComparison.Ordinal);
            if (index > 0)
            {
                return input.Substring(0, index);
            }
            
            return input;
        }
    }
}
