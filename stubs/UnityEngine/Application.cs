/*
 * Stand-in for the engine's application, screen, saved preferences, JSON and scene manager. What
 * would reach the desktop (a URL, the window size, quitting) is printed instead; preferences are
 * kept in a JSON file so that they last between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The StreamingAssets folder beside the program, unless the host sets another.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string version
        {
            get { return "1.0.0"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static void OpenURL(string url)
        {
            Host.Log("open URL: " + url);
        }

        public static void Quit()
        {
            Host.Log("quit");
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        private static readonly Resolution[] list =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// A fixed list, the largest last.
        /// </summary>
        public static Resolution[] resolutions
        {
            get { return (Resolution[])list.Clone(); }
        }

        public static Resolution currentResolution
        {
            get { return list[list.Length - 1]; }
        }

        public static bool fullScreen { get; internal set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            fullScreen = fullscreen;
            Host.Log("screen: " + width + "x" + height + (fullscreen ? " full screen" : " window"));
        }
    }

    public static class PlayerPrefs
    {
        private static string path;
        private static Saved saved;

        /// <summary>
        /// Where the preferences are kept unless the host says otherwise: a file in the user's
        /// application data folder.
        /// </summary>
        internal static readonly string DefaultFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName, "PlayerPrefs.json");

        static PlayerPrefs()
        {
            Load(DefaultFile);
        }

        private sealed class Saved
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();

            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
        }

        internal static void Load(string file)
        {
            path = file;
            saved = File.Exists(file) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(file)) : new Saved();
        }

        public static string GetString(string key, string defaultValue)
        {
            return saved.Strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            saved.Strings[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return saved.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            saved.Ints[key] = value;
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(saved));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// The public fields of obj; a null string is written as "".
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = field.GetValue(obj);
                fields[field.Name] = value == null && field.FieldType == typeof(string) ? "" : value;
            }
            return JsonSerializer.Serialize(fields, new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.sceneName };
        }

        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.RequestScene(sceneName);
            return new AsyncOperation();
        }
    }
}
