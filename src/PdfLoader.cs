/*
 * Shows the manual and poster buttons only when a PDF exists for the current language, and hands
 * the found file to Process.Start. Awake checks the StreamingAssets "Manual" and "Poster" folders.
 * Each must hold a subfolder whose lower-cased name equals the lower-cased saved "language"
 * preference and that contains exactly one .pdf file. The found paths are stored for LoadManual
 * and LoadPoster, so those depend on Awake having found a file.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class PdfLoader : MonoBehaviour
{
    [SerializeField] GameObject posterObject;
    [SerializeField] GameObject manualObject;
    private string userManualFilePath, posterFilePath;

    /// <summary>
    /// Stay false unless a matching folder with one PDF is found, and are never reset.
    /// </summary>
    private bool manualExists, posterExists;

    void Awake()
    {
        if (ManualCheck())
            manualObject.SetActive(true);

        if (PosterCheck())
            posterObject.SetActive(true);
    }

    public void LoadManual()
    {
        Process.Start(new ProcessStartInfo(userManualFilePath) { UseShellExecute = true });
    }

    public void LoadPoster()
    {
        Process.Start(new ProcessStartInfo(posterFilePath) { UseShellExecute = true });
    }

    private bool ManualCheck()
    {
        string manualFolderPath = Application.streamingAssetsPath + "/Manual/";

        try
        {
            string[] directories = Directory.GetDirectories(manualFolderPath);

            foreach (string directory in directories)
            {
                // Takes the last path segment and drops anything after a final dot, so a folder
                // named "en_US" compares as "en_us".
                string directoryName = Path.GetFileNameWithoutExtension(directory.ToLower());

                string playerPrefsName = PlayerPrefs.GetString("language", "en_US").ToLower();
                if (directoryName == playerPrefsName)
                {
                    string[] pdfFiles = Directory.GetFiles(directory, "*.pdf");
                    // A folder with zero PDFs, or with more than one, counts as no file.
                    if (pdfFiles.Length == 1)
                    {
                        userManualFilePath = pdfFiles[0];
                        manualExists = true;
                    }
                }
            }

            return manualExists;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Same search as ManualCheck, run in the Poster folder.
    /// </summary>
    private bool PosterCheck()
    {
        string posterFolderPath = Application.streamingAssetsPath + "/Poster/";

        try
        {
            string[] directories = Directory.GetDirectories(posterFolderPath);

            foreach (string directory in directories)
            {
                string directoryName = Path.GetFileNameWithoutExtension(directory.ToLower());

                string playerPrefsName = PlayerPrefs.GetString("language", "en_US").ToLower();
                if (directoryName == playerPrefsName)
                {
                    string[] pdfFiles = Directory.GetFiles(directory, "*.pdf");
                    if (pdfFiles.Length == 1)
                    {
                        posterFilePath = pdfFiles[0];
                        posterExists = true;
                    }
                }
            }

            return posterExists;
        }
        catch
        {
            return false;
        }
    }
}
