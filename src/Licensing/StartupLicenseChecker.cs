/*
 * Gates the start screen on the license state. Awake refreshes the trial and starts an async state
 * check. That check stores "Playable" and "Trial" in PlayerPrefs and shows a message for any
 * non-active state. For expired or disabled licenses it also disables the start button. In trial
 * state it asks the server whether a trial is registered and, if not, opens a dialog. Update polls
 * that dialog each frame and activates the trial once the user answers yes.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using License;

namespace Licensing
{
    public class StartupLicenseChecker : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI registerMessage;
        [SerializeField] private Button startButton;
        [SerializeField] private GameObject dialog;

        private Dialog dialogComponent;
        private Dictionary dictionary;
        private string path;
        private bool dialogActive;
        private LicenseState licenseState;
        private LicenseManager licenseManager = LicenseManager.Create();

        private DeviceOs deviceOs;
        void Awake()
        {
            path = Application.streamingAssetsPath;
            deviceOs = DeviceOs.Windows;
            licenseManager.CheckAndUpdateTrial(path, deviceOs);
            CheckLicenseState();
            // A "Playable" of 0 saved by an earlier run disables the button at once, before the
            // async check finishes. An unset value counts as playable.
            if (PlayerPrefs.GetInt("Playable", 1) == 0) startButton.interactable = false;
            dictionary = GameObject.FindGameObjectWithTag("Dictionary").GetComponent<Dictionary>();
        }

        private void Update()
        {
            // dialogActive is set only after dialogComponent is assigned. Clearing the flag before
            // activating makes the trial activation run once per dialog.
            if (dialogActive && dialogComponent.DialogAnswer && dialogComponent.DialogPurpose == "trial")
            {
                dialogActive = false;
                ActivateTrial();
            }
        }

        private async void CheckLicenseState()
        {
            licenseState = await licenseManager.GetLicenseState(path, deviceOs);
            // Active: playable, Trial 0. Trial: playable, Trial 1. Expired: not playable, Trial 1.
            // Disabled: not playable, Trial 0. Other states change nothing.
            switch (licenseState)
            {
                case LicenseState.Active:
                    PlayerPrefs.SetInt("Playable", 1);
                    PlayerPrefs.SetInt("Trial", 0);
                    break;
                case LicenseState.Trial:
                    registerMessage.text = dictionary.cytetorLanguage.InterfaceStrings["please_register"];
                    registerMessage.enabled = true;
                    CheckTrialActivation();
                    PlayerPrefs.SetInt("Playable", 1);
                    PlayerPrefs.SetInt("Trial", 1);
                    break;
                case LicenseState.Expired:
                    startButton.interactable = false;
                    registerMessage.text = dictionary.cytetorLanguage.InterfaceStrings["please_register"];
                    registerMessage.enabled = true;
                    PlayerPrefs.SetInt("Playable", 0);
                    PlayerPrefs.SetInt("Trial", 1);
                    break;
                case LicenseState.Disabled:
                    startButton.interactable = false;
                    registerMessage.text = dictionary.cytetorLanguage.InterfaceStrings["license_disabled"];
                    registerMessage.enabled = true;
                    PlayerPrefs.SetInt("Playable", 0);
                    PlayerPrefs.SetInt("Trial", 0);
                    break;
            }
        }

        private async void CheckTrialActivation()
        {
            try
            {
                var response = await licenseManager.CheckTrialOnline(path, deviceOs);
                // The dialog opens only when no online trial activation is recorded locally and
                // the server reports "NotFound". Any failure of the online check is swallowed, so
                // no dialog appears.
                if (!licenseManager.GetTrialOnlineActivationStatus() && response["trial"].Equals("NotFound"))
                {
                    dialog.SetActive(true);
                    dialogComponent = dialog.GetComponent<Dialog>();
                    dialogComponent.SetMessageText("activate_trial");
                    dialogComponent.DialogPurpose = "trial";
                    dialogActive = true;
                }
            }
            catch { }
        }

        private void ActivateTrial()
        {
            try
            {
                // The call's result isn't used, and an exception thrown by it here is ignored.
                licenseManager.ActivateTrialLicense(Application.productName, path, deviceOs);
            }
            catch { }
        }
    }
}
