using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine with its own saved preferences, and keeps what it prints.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    protected readonly StringWriter printed = new StringWriter();
    private readonly string home = Environment.GetEnvironmentVariable("HOME");
    private readonly string path = Environment.GetEnvironmentVariable("PATH");

    protected EngineTest()
    {
        Directory.CreateDirectory(folder);
        // What the game opens with the system's opener is written down by this xdg-open instead.
        string opener = Path.Combine(folder, "xdg-open");
        File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> '" + Path.Combine(folder, "opened.txt") + "'\n");
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
        Host.Reset(Path.Combine(folder, "PlayerPrefs.json"));
        Host.Out = printed;
    }

    /// <summary>
    /// Starts the game in the language, with the voice that Settings saves for it, clicks Start and
    /// the games menu, then runs the commands.
    /// </summary>
    protected static void PlayFrom(string language, string menu, params string[] commands)
    {
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetString("voice", language == "cs_CZ" ? "Jakub" : "Cameron");
        Scenes.Start();
        Run(new[] { "click Start", "click " + menu }.Concat(commands).ToArray());
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>
    /// The text that the object at the path shows.
    /// </summary>
    protected static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>
    /// The names of the clips played since the last call, without the language and voice folders.
    /// </summary>
    protected string[] Played()
    {
        string[] played = Regex.Matches(printed.ToString(), "audio: Audio/[^/]+/[^/]+/(.+)").Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();
        printed.GetStringBuilder().Clear();
        return played;
    }

    protected static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    protected static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite?.name;
    }

    /// <summary>
    /// Gives the test its own StreamingAssets folder, with the language file and a trial that began
    /// the days before today, and returns it.
    /// </summary>
    protected string Assets(int trialBegan)
    {
        string assets = Path.Combine(folder, "StreamingAssets");
        Directory.CreateDirectory(assets);
        File.Copy(Path.Combine(Application.streamingAssetsPath, "Cytetor_Dictionary.xaml"), Path.Combine(assets, "Cytetor_Dictionary.xaml"));
        File.WriteAllText(Path.Combine(assets, "trial.txt"), DateTime.Today.AddDays(-trialBegan).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        Application.streamingAssetsPath = assets;
        return assets;
    }

    /// <summary>
    /// Gives the test its own documents folder, as HOME/Documents, and returns the rewards' folder
    /// in it.
    /// </summary>
    protected string Documents()
    {
        string documents = Path.Combine(folder, "home", "Documents");
        Directory.CreateDirectory(documents);
        Environment.SetEnvironmentVariable("HOME", Path.Combine(folder, "home"));
        return Path.Combine(documents, RewardManager.FolderName);
    }

    /// <summary>
    /// Whether the system's opener was asked to open the file or address, waiting up to five
    /// seconds for it to start.
    /// </summary>
    protected bool Opened(string file)
    {
        string opened = Path.Combine(folder, "opened.txt");
        for (int tries = 0; tries < 50; tries++)
        {
            if (File.Exists(opened) && File.ReadAllLines(opened).Contains(file))
            {
                return true;
            }
            Thread.Sleep(100);
        }
        return false;
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("PATH", path);
        Host.Reset(Path.Combine(folder, "PlayerPrefs.json"));
        Host.Out = Console.Out;
        Directory.Delete(folder, true);
    }
}
