/*
 * Drives the license activation screen. Four input fields hold the dash-separated key parts, and
 * one button toggles between activating and deactivating. Awake refreshes trial data under
 * streaming assets for Windows, localises both button labels, and checks the license state. An
 * active or disabled license fills and locks the fields; any state except active goes on to show a
 * trial message. Each click re-queries the state to choose activation or deactivation, and
 * ChangeButtonText swaps the visible label and greys or restores the fields.
 */
using License;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

namespace Licensing
{
    public class RegistrationManager : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI infoMessage;
        [SerializeField] private TextMeshProUGUI trialMessage;
        [SerializeField] private Button registerButton;
        [SerializeField] private TMP_InputField[] licenseFields;

        private LicenseState licenseState;
        private LicenseManager licenseManager;
        private string path;
        private Dictionary dictionary;
        private DeviceOs deviceOs;
        void Awake()
        {
            licenseManager = LicenseManager.Create();
            path = Application.streamingAssetsPath;
            deviceOs = DeviceOs.Windows;
            licenseManager.CheckAndUpdateTrial(path, deviceOs);
            registerButton.onClick.AddListener(RegisterButton);
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
            registerButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["activate"];
            registerButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = dictionary.cytetorLanguage.InterfaceStrings["deactivate"];
            CheckLicenseState();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Tab moves focus to the next of the four fields. If the focused object isn't a
                // license field, k is -1 and focus goes to field 0. From the last field (k = 3)
                // focus stays put.
                int k = licenseFields.ToList().IndexOf(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<TMP_InputField>());
                if (k < 3) licenseFields[k + 1].Select();
            }
        }

        /// <summary>
        /// Runs as async void, so Awake returns before the state arrives and the UI updates later.
        /// </summary>
        private async void CheckLicenseState()
        {
            licenseState = await licenseManager.GetLicenseState(path, deviceOs);
            if (licenseState == LicenseState.Active || licenseState == LicenseState.Disabled)
            {
                // The stored key is split on '-' and its first four parts fill the four fields.
                string[] key = licenseManager.GetLicenseKey().Split('-');
                for (int k = 0; k < 4; k++)
                {
                    licenseFields[k].text = key[k];
                    licenseFields[k].enabled = false;
                }
                ChangeButtonText(false);
            }
            // Trial, Expired and Disabled continue to CheckTrialState. For Disabled, this rewrites
            // the trial message that ChangeButtonText just cleared.
            if (licenseState == LicenseState.Active) return;
            CheckTrialState();
        }

        private async void CheckTrialState()
        {

            // The trial is refreshed before days left is read. For Trial, that count fills the {0}
            // slot of the "trial_ends" string.
            licenseManager.CheckAndUpdateTrial(path, deviceOs);
            int daysLeft = licenseManager.GetTrialDaysLeft();
            Debug.Log(path);
            Debug.Log(deviceOs);
            licenseState = await licenseManager.GetLicenseState(path, deviceOs);
            switch (licenseState)
            {
                case LicenseState.Trial:
                    trialMessage.text = string.Format(dictionary.cytetorLanguage.InterfaceStrings["trial_ends"], daysLeft);
                    break;
                case LicenseState.Expired:
                    trialMessage.text = dictionary.cytetorLanguage.InterfaceStrings["trial_ended"];
                    break;
                case LicenseState.Disabled:
                    trialMessage.text = dictionary.cytetorLanguage.InterfaceStrings["license_disabled"];
                    break;
            }
            // The message is enabled for every state, keeping its previous text when no case
            // matched.
            trialMessage.enabled = true;
        }

        private async void RegisterButton()
        {
            infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["connecting_to_server"];
            string licenseCode = "";
            licenseState = await licenseManager.GetLicenseState(path, deviceOs);
            if (licenseState != LicenseState.Active && licenseState != LicenseState.Disabled)
            {
                string deviceName = Application.productName;
                // The key is the four fields uppercased and joined with '-'. Four 5-character
                // parts give 23 characters, so anything shorter is rejected without a server call.
                // The rejection replaces the "connecting" message.
                licenseCode += licenseFields[0].text.ToUpper();
                for (int j = 1; j < 4; j++)
                {
                    licenseCode += "-" + licenseFields[j].text.ToUpper();
                }
                if (licenseCode.Length < 23)
                {
                    infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["invalid_license_key"];
                    return;
                }
                string output = await licenseManager.ActivateLicense(licenseCode, deviceName, path, deviceOs);
                // Success is detected only by an exact match on the returned text.
                if (output.Equals("Activation successful"))
                {
                    infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["activation_successful"];
                    ChangeButtonText(false);
                    for (int k = 0; k < 4; k++) licenseFields[k].enabled = false;
                }
                else
                {
                    infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["activation_failed"];
                }
            }
            else
            {
                // Deactivation refills the fields from the stored key and locks them during the
                // request. On success it unlocks them and re-runs the trial check so the trial
                // message reappears.
                licenseCode = licenseManager.GetLicenseKey();
                string[] key = licenseCode.Split('-');
                for (int k = 0; k < 4; k++)
                {
                    licenseFields[k].text = key[k];
                    licenseFields[k].enabled = false;
                }
                string output = await licenseManager.DeactivateLicense();
                if (output.Equals("Deactivation successful"))
                {
                    infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["deactivation_successful"];
                    ChangeButtonText(true);
                    for (int k = 0; k < 4; k++) licenseFields[k].enabled = true;
                    CheckTrialState();
                }
                else
                {
                    infoMessage.text = dictionary.cytetorLanguage.InterfaceStrings["deactivation_failed"];
                }

            }
            
        }

        /// <summary>
        /// true means activation mode: the first label shows and the fields have black text on
        /// white. false means deactivation mode: the second label shows, the fields are greyed, and
        /// the trial message is cleared.
        /// </summary>
        private void ChangeButtonText(bool option)
        {
            if (option)
            {
                registerButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().enabled = true;
                registerButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().enabled = false;
                foreach (TMP_InputField licenseField in licenseFields)
                {
                    licenseField.transform.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().color = Color.black;
                    licenseField.transform.gameObject.GetComponent<Image>().color = Color.white;
                }
            }
            else
            {
                registerButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().enabled = true;
                registerButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().enabled = false;
                trialMessage.text = "";
                foreach (TMP_InputField licenseField in licenseFields)
                {
                    licenseField.transform.GetChild(0).GetChild(2).GetComponent<TextMeshProUGUI>().color = Color.grey;
                    licenseField.transform.gameObject.GetComponent<Image>().color = new Color(0.92f, 0.92f, 0.92f, 1);
                }
            }
        }
    }

}
