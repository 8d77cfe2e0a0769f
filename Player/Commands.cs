/*
 * The Player's commands, one a line: each becomes the input of one or more frames, or shows the
 * loaded scene. `show`; `click PATH`; `type TEXT`; `key KEYCODE [TEXT]`; `mouse N`;
 * `input PATH TEXT`; `choose PATH N`; `point PATH` or `point none`; `wait SECONDS`; `quit`.
 * PATH is an active object's name, or a path of names such as "Dialog/Yes".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// The keys that type the US punctuation characters, in the order of Punctuation.
    /// </summary>
    private const string Punctuation = " `-=[]\\;',./";

    private static readonly KeyCode[] punctuationKeys =
    {
        KeyCode.Space, KeyCode.BackQuote, KeyCode.Minus, KeyCode.Equals, KeyCode.LeftBracket, KeyCode.RightBracket,
        KeyCode.Backslash, KeyCode.Semicolon, KeyCode.Quote, KeyCode.Comma, KeyCode.Period, KeyCode.Slash
    };

    /// <summary>
    /// The object under the pointer and its ancestors, which its pointer events reach too.
    /// </summary>
    private static List<GameObject> pointed = new List<GameObject>();

    /// <summary>
    /// Runs one command; false where the Player is to end.
    /// </summary>
    public static bool Run(string line)
    {
        GameObject sceneRoot = Host.RootObjects.LastOrDefault();
        bool running = Command(line);
        // A scene loaded by the command is shown after its first frames, as the engine draws it:
        // the second starts what the first one's Start methods added, such as key choosers.
        if (running && (object)sceneRoot != null && !sceneRoot)
        {
            Host.Frame();
            Host.Frame();
        }
        return running && !Host.QuitRequested;
    }

    private static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                break;
            case "show":
                foreach (GameObject root in Host.RootObjects)
                {
                    Show(root, 0);
                }
                break;
            case "click":
                Click(rest);
                break;
            case "type":
                foreach (char character in rest)
                {
                    Press(KeyFor(character), character.ToString());
                }
                break;
            case "key":
                string[] key = rest.Split(' ', 2);
                if (!Enum.TryParse(key[0], true, out KeyCode keyCode) || keyCode == KeyCode.None)
                {
                    Host.Out.WriteLine("no key named " + key[0]);
                    break;
                }
                Press(keyCode, key.Length > 1 ? key[1] : keyCode == KeyCode.Backspace ? "\b" : keyCode == KeyCode.Return ? "\n" : "");
                break;
            case "mouse":
                Host.Frame(mouse: new[] { int.Parse(rest) });
                break;
            case "input":
                Input(rest);
                break;
            case "choose":
                int space = rest.LastIndexOf(' ');
                TMP_Dropdown dropdown = Find<TMP_Dropdown>(space < 0 ? rest : rest.Substring(0, space));
                if (dropdown != null)
                {
                    dropdown.value = int.Parse(rest.Substring(space + 1));
                    Host.Frame();
                }
                break;
            case "point":
                Point(rest == "none" ? null : GameObject.Find(rest), rest);
                break;
            case "wait":
                for (int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Host.DeltaTime); frames > 0 && !Host.QuitRequested; frames--)
                {
                    Host.Frame();
                }
                break;
            case "quit":
                return false;
            default:
                Host.Out.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Prints the object, with what it shows, and its active children, indented by depth.
    /// </summary>
    private static void Show(GameObject gameObject, int depth)
    {
        List<string> shown = new List<string>();
        TMP_Text text = gameObject.GetComponent<TMP_Text>();
        if (text != null && text.enabled)
        {
            shown.Add("\"" + text.text + "\"" + Look(text));
        }
        TMP_InputField field = gameObject.GetComponent<TMP_InputField>();
        if (field != null)
        {
            shown.Add("input \"" + field.text + "\"");
        }
        Image image = gameObject.GetComponent<Image>();
        if (image != null && image.enabled)
        {
            shown.Add("image " + (image.sprite == null ? "none" : image.sprite.name) + " alpha " + Number(image.color.a) + Look(image));
        }
        TMP_Dropdown dropdown = gameObject.GetComponent<TMP_Dropdown>();
        if (dropdown != null)
        {
            shown.Add("dropdown [" + string.Join(", ", dropdown.options.Select(o => o.text)) + "] value " + dropdown.value);
        }
        Button button = gameObject.GetComponent<Button>();
        if (button != null)
        {
            shown.Add(Interactable(button) ? "button" : "button, not interactable");
        }
        CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
        if (group != null)
        {
            shown.Add("canvas group alpha " + Number(group.alpha));
        }
        Host.Out.WriteLine(new string(' ', 2 * depth) + gameObject.name + (shown.Count > 0 ? ": " + string.Join(", ", shown) : ""));
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Show(child, depth + 1);
            }
        }
    }

    /// <summary>
    /// A graphic's colour where it is not white, and its material where it has one.
    /// </summary>
    private static string Look(Graphic graphic)
    {
        Color color = graphic.color;
        string look = color.r == 1 && color.g == 1 && color.b == 1 ? "" : $" color #{(int)Math.Round(color.r * 255):X2}{(int)Math.Round(color.g * 255):X2}{(int)Math.Round(color.b * 255):X2}";
        return look + (graphic.material == null ? "" : " material " + graphic.material.name);
    }

    private static string Number(float value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs the listeners of an active button that takes clicks, then a frame.
    /// </summary>
    private static void Click(string path)
    {
        Button button = Find<Button>(path);
        if (button == null)
        {
            return;
        }
        if (!Interactable(button))
        {
            Host.Out.WriteLine(path + " can't be clicked");
        }
        else
        {
            button.onClick.Invoke();
        }
        Host.Frame();
    }

    /// <summary>
    /// A button takes clicks where it is interactable and no canvas group above it is not.
    /// </summary>
    private static bool Interactable(Button button)
    {
        bool interactable = button.interactable;
        for (Transform transform = button.transform; transform != null; transform = transform.parent)
        {
            interactable &= transform.GetComponent<CanvasGroup>()?.interactable ?? true;
        }
        return interactable;
    }

    /// <summary>
    /// One key press: a key-down frame with the typed text, then a key-up frame.
    /// </summary>
    private static void Press(KeyCode key, string text)
    {
        if (key == KeyCode.None)
        {
            Host.Out.WriteLine("no key types " + text);
            return;
        }
        Host.Frame(down: new[] { key }, text: text);
        Host.Frame(up: new[] { key });
    }

    /// <summary>
    /// The key of a US keyboard that types the character, or None.
    /// </summary>
    private static KeyCode KeyFor(char character)
    {
        if (char.IsAsciiLetter(character))
        {
            return Enum.Parse<KeyCode>(char.ToUpperInvariant(character).ToString());
        }
        if (char.IsAsciiDigit(character))
        {
            return KeyCode.Alpha0 + (character - '0');
        }
        int index = Punctuation.IndexOf(character);
        return index < 0 ? KeyCode.None : punctuationKeys[index];
    }

    /// <summary>
    /// The input field named by the longest start of the line takes the rest as its text, selected
    /// first; then its edit ends.
    /// </summary>
    private static void Input(string rest)
    {
        for (int end = rest.Length; end > 0; end = rest.LastIndexOf(' ', end - 1))
        {
            TMP_InputField field = GameObject.Find(rest.Substring(0, end))?.GetComponent<TMP_InputField>();
            if (field != null)
            {
                string text = end < rest.Length ? rest.Substring(end + 1) : "";
                field.Select();
                field.text = text;
                field.onEndEdit.Invoke(text);
                Host.Frame();
                return;
            }
        }
        Host.Out.WriteLine("no active input field in " + rest);
    }

    /// <summary>
    /// Moves the pointer: objects that it leaves get their exit handlers, then objects that it
    /// enters, outermost first, their enter handlers; then a frame.
    /// </summary>
    private static void Point(GameObject target, string path)
    {
        if (target == null && path != "none")
        {
            Host.Out.WriteLine("no active object " + path);
            return;
        }
        List<GameObject> chain = new List<GameObject>();
        for (Transform transform = target?.transform; transform != null; transform = transform.parent)
        {
            chain.Add(transform.gameObject);
        }
        foreach (GameObject left in pointed.Except(chain).Where(o => o))
        {
            left.GetComponent<PointerHandlers>()?.exit.Invoke();
        }
        foreach (GameObject entered in chain.Except(pointed).Reverse())
        {
            entered.GetComponent<PointerHandlers>()?.enter.Invoke();
        }
        pointed = chain;
        Host.PointerOver = target;
        Host.Frame();
    }

    private static T Find<T>(string path) where T : Component
    {
        T component = GameObject.Find(path)?.GetComponent<T>();
        if (component == null)
        {
            Host.Out.WriteLine("no active " + typeof(T).Name + " " + path);
        }
        return component;
    }
}

/// <summary>
/// The pointer handlers that a scene wires to an object, as its event trigger does.
/// </summary>
public class PointerHandlers : MonoBehaviour
{
    public UnityEvent enter = new UnityEvent();
    public UnityEvent exit = new UnityEvent();
}
