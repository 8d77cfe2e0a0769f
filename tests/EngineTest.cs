using System;
using System.IO;
using TMPro;
using UnityEngine;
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

    protected EngineTest()
    {
        Directory.CreateDirectory(folder);
        Host.Reset(Path.Combine(folder, "PlayerPrefs.json"));
        Host.Out = printed;
    }

    /// <summary>
    /// Starts the game in the language, with the voice that Settings saves for it.
    /// </summary>
    protected static void Start(string language)
    {
        PlayerPrefs.SetString("language", language);
        PlayerPrefs.SetString("voice", language == "cs_CZ" ? "Jakub" : "Cameron");
        Scenes.Start();
    }

    /// <summary>
    /// The text that the object at the path shows.
    /// </summary>
    protected static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    public void Dispose()
    {
        Host.Reset(Path.Combine(folder, "PlayerPrefs.json"));
        Host.Out = Console.Out;
        Directory.Delete(folder, true);
    }
}
