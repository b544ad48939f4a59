// The start: plays the engine's player. It loads a scene, reads commands from standard input, one
// a line, runs frames and prints what the screen shows. See README.md for the commands.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Takes the scene from the first argument, MainMenu when there is none, then runs one command
    /// per input line. Quit is tested before each read, so no line is read once Engine.quit is set.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Register has to come before Load, which looks the name up in Engine.scenes. Reset first
    /// kills whatever an earlier Start left and zeroes the clock and input.
    /// </summary>
    public static void Start(string scene)
    {
        Scenes.Register();
        Engine.Reset();
        Engine.Load(scene);
    }

    public static void Run(string line)
    {
        // Splits into at most three parts, so the last keeps its spaces: "type Phone 555 0100"
        // gives the name Phone and the text "555 0100". A blank line gives no words and falls to
        // the help text.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "wait":
                // Seconds become frames at sixty a second, rounded: "wait 1.5" runs 90 frames and
                // "wait 0.01" runs 1.
                for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0 && !Engine.quit; i--)
                {
                    Engine.Frame();
                }
                break;
            case "mouse":
                // Only moves the pointer and runs no frame, so the next command's frame is the
                // first to see it.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                break;
            case "down":
                Input.held = true;
                Engine.Frame();
                break;
            case "up":
                Input.held = false;
                // Frame clears up, the scroll delta and the keys at its end, so each lasts exactly
                // one frame, while held stays set until the next "up".
                Input.up = true;
                Engine.Frame();
                break;
            case "click":
                Run("down");
                Run("up");
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(words[1]));
                Engine.Frame();
                break;
            case "key":
                Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
                Engine.Frame();
                break;
            case "press":
                // Calls the listeners at once, without a frame. A missing object, or one without a
                // Button, does nothing beyond Find's message.
                Find<Button>(words[1])?.onClick.Invoke();
                break;
            case "slide":
                // The slider's setter calls onValueChanged only when the value really changes.
                Find<Slider>(words[1]).value = Number(words[2]);
                break;
            case "select":
                Find<TMP_Dropdown>(words[1]).value = int.Parse(words[2]);
                break;
            case "type":
                var field = Find<TMP_InputField>(words[1]);
                // Each character goes through the field's validator with the caret at the end of
                // the text, and the validator decides what the text becomes.
                foreach (var ch in words.Length > 2 ? words[2] : "")
                {
                    var text = field.text;
                    var caret = text.Length;
                    field.inputValidator.Validate(ref text, ref caret, ch);
                    field.text = text;
                }
                Console.WriteLine($"{words[1]} \"{field.text}\"");
                break;
            case "show":
                foreach (var root in Engine.Roots)
                {
                    Show(root.transform);
                }
                break;
            default:
                Console.WriteLine("Commands: wait S, mouse X Y, down, up, click, scroll N, key NAME, press NAME, slide NAME V, select NAME I, type NAME TEXT, show");
                break;
        }
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so anything under an inactive parent is reported
    /// and null comes back.
    /// </summary>
    static T Find<T>(string name)
    {
        var found = GameObject.Find(name);
        if (found == null)
        {
            Console.WriteLine($"No active {name}");
            return default;
        }
        return found.GetComponent<T>();
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" reads the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Gives at most two decimals and no trailing zeros: 0.5 gives "0.5", 1 gives "1" and 0.333
    /// gives "0.33".
    /// </summary>
    static string Text(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    // One line per visible part of each active object, in hierarchy order.
    static void Show(Transform transform)
    {
        var o = transform.gameObject;
        // An inactive object hides its whole subtree, active children included.
        if (!o.activeSelf)
        {
            return;
        }
        if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label)
        {
            Console.WriteLine($"{o.name} \"{label.text}\"");
        }
        if (o.GetComponent<Image>() is Image image)
        {
            Console.WriteLine($"{o.name} fill {Text(image.fillAmount)}");
        }
        if (o.GetComponent<Slider>() is Slider slider)
        {
            Console.WriteLine($"{o.name} value {Text(slider.value)}");
        }
        if (o.GetComponent<SpriteRenderer>() != null)
        {
            Console.WriteLine($"{o.name} at ({Text(transform.position.x)}, {Text(transform.position.y)})");
        }
        foreach (var source in o.GetComponents<AudioSource>())
        {
            if (source.isPlaying)
            {
                Console.WriteLine($"{o.name} plays {source.clip.name}");
            }
        }
        foreach (Transform child in transform)
        {
            Show(child);
        }
    }
}
