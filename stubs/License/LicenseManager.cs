/*
 * Stand-in for the licence client and its licence server, which can't be had here. The server that
 * it stands for always refuses: no key activates or deactivates, no trial is known online and none
 * is activated there, so the state is never Active. What it does for real is the local trial: 30
 * days counted from the first run, whose date is kept in a file in the folder that the caller
 * passes. Answers that would come from the server arrive later, on a later turn of the caller's
 * synchronization context, as a network answer would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace License
{
    public enum LicenseState
    {
        Trial,
        Expired,
        Active,
        Disabled
    }

    public enum DeviceOs
    {
        Windows
    }

    public enum LicenseType
    {
        Home,
        Professional,
        Pro = Professional
    }

    public class LicenseManager
    {
        /// <summary>
        /// Length of the trial in days.
        /// </summary>
        private const int TrialDays = 30;

        /// <summary>
        /// Name of the file, in the caller's folder, that holds the date of the first run.
        /// </summary>
        private const string TrialFileName = "trial.txt";

        private string trialPath;

        public static LicenseManager Create()
        {
            return new LicenseManager();
        }

        /// <summary>
        /// Starts the trial on the first run by writing today's date; a trial already started is
        /// left as it is.
        /// </summary>
        public void CheckAndUpdateTrial(string path, DeviceOs deviceOs)
        {
            trialPath = Path.Combine(path, TrialFileName);
            if (!File.Exists(trialPath))
            {
                Directory.CreateDirectory(path);
                File.WriteAllText(trialPath, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Days left of the trial, from 0 to 30; 0 where the trial's file is missing or unreadable.
        /// </summary>
        public int GetTrialDaysLeft()
        {
            try
            {
                DateTime firstRun = DateTime.ParseExact(File.ReadAllText(trialPath).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                return Math.Clamp(TrialDays - (DateTime.Today - firstRun).Days, 0, TrialDays);
            }
            catch
            {
                return 0;
            }
        }

        public async Task<LicenseState> GetLicenseState(string path, DeviceOs deviceOs)
        {
            CheckAndUpdateTrial(path, deviceOs);
            await Task.Yield();
            return GetTrialDaysLeft() > 0 ? LicenseState.Trial : LicenseState.Expired;
        }

        /// <summary>
        /// No key is ever activated.
        /// </summary>
        public string GetLicenseKey()
        {
            return string.Empty;
        }

        public async Task<string> ActivateLicense(string licenseKey, string deviceName, string path, DeviceOs deviceOs)
        {
            await Task.Yield();
            return "Activation failed";
        }

        public async Task<string> DeactivateLicense()
        {
            await Task.Yield();
            return "Deactivation failed";
        }

        /// <summary>
        /// The server knows no trial for this machine.
        /// </summary>
        public async Task<Dictionary<string, string>> CheckTrialOnline(string path, DeviceOs deviceOs)
        {
            await Task.Yield();
            return new Dictionary<string, string> { { "trial", "NotFound" } };
        }

        public bool GetTrialOnlineActivationStatus()
        {
            return false;
        }

        /// <summary>
        /// The server refuses to activate a trial.
        /// </summary>
        public string ActivateTrialLicense(string deviceName, string path, DeviceOs deviceOs)
        {
            return "Trial activation refused";
        }

        public LicenseType GetLicenseType()
        {
            return LicenseType.Home;
        }
    }
}
