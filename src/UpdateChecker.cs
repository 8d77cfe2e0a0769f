/*
 * Compares the app version with a version number downloaded once per run and, if the online one is
 * newer, opens the Dialog with an update prompt. Start runs the check only while the persistent
 * UpdateFlag is false and then sets it, so coming back to this scene does not prompt again. Update
 * polls the dialog and, once it was opened for "update" and answered yes, passes the download
 * address to Process.Start and hides it. If the download fails, the online version falls back to
 * the local one and no update is reported.
 */
using System;
using System.Diagnostics;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class UpdateChecker : MonoBehaviour
{
    [SerializeField] GameObject dialog;
    [SerializeField] Button startButton;

    private void Start()
    {
        if (!UpdateFlag.Instance.flag)
        {
            LocalVersion();
            OnlineVersion();

            if (Check() != NewUpdate.None)
            {
                EnablePopup();
            }

            UpdateFlag.Instance.flag = true;
        }
    }

    void Update()
    {
        // dialogActive is cleared once the download starts, so it starts only once per prompt;
        // when it is false, the other checks are never reached.
        if (dialogActive && dialogComponent.DialogAnswer && dialogComponent.DialogPurpose == "update")
        {
            Process.Start(new ProcessStartInfo("https://downloads.example/abc-maestro/Windows/ABCMaestro.msi") { UseShellExecute = true }); //If the update is detected, and the player pressed yes -> redirect them to the msi file.
            dialog.SetActive(false);
            dialogActive = false;
        }
    }

    enum NewUpdate
    {
        /// <summary>
        /// Minor means only the third number is behind, Major means the second, and Upgrade means
        /// the first.
        /// </summary>
        None, Minor, Major, Upgrade
    }

    private static NewUpdate Check()
    {
        LocalVersion();
        OnlineVersion();

        int[] localVersionInt = Array.ConvertAll(localVersion, int.Parse);
        int[] onlineVersionInt = Array.ConvertAll(onlineVersion, int.Parse);

        // Parts are compared from the left, and the first difference decides the result. For
        // example, local 1.2.3 against online 1.3.0 gives Major, and local 2.0.0 against online
        // 1.9.9 gives None.
        if (localVersionInt[0] != onlineVersionInt[0])
            return localVersionInt[0] < onlineVersionInt[0] ? NewUpdate.Upgrade : NewUpdate.None;

        if (localVersionInt[1] != onlineVersionInt[1])
            return localVersionInt[1] < onlineVersionInt[1] ? NewUpdate.Major : NewUpdate.None;

        if (localVersionInt[2] < onlineVersionInt[2])
            return NewUpdate.Minor;

        return NewUpdate.None;
    }

    private static void LocalVersion()
    {
        // localVersion and onlineVersion are static and must be filled before Check parses them;
        // Check fills both itself.
        localVersion = Application.version.Split('.');
    }

    private static void OnlineVersion()
    {
        try
        {
            string onlineVersionUrl = "https://downloads.example/abc-maestro/Windows/version.txt"; // Link might need changes with new release

            using WebClient client = new WebClient();

            onlineVersion = client.DownloadString(onlineVersionUrl).Split('.');
        }
        catch
        {
            // On any download error the local parts are reused, so Check reports None.
            onlineVersion = localVersion;
        }
    }

    private void EnablePopup()
    {
        dialog.SetActive(true); //by the time you get here (in start), it is already deactivated
        // dialogComponent is assigned only here, and Update reads it only after dialogActive is
        // set just below.
        dialogComponent = dialog.GetComponent<Dialog>();
        dialogComponent.SetMessageText("requesting_to_updated","",false);
        dialogComponent.DialogPurpose = "update";
        dialogActive = true;
    }

    private NewUpdate updateNotifier;

    static string[] localVersion;
    static string[] onlineVersion;

    private bool dialogActive;
    private Dialog dialogComponent;
}
