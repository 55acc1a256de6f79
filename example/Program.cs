// The start: builds the scenes, loads "slots" and runs frames for the commands typed on standard input,
// one a line, until the input ends or the game quits. `dotnet run --project example [-- WIDTH HEIGHT]`.
using System;
using System.Globalization;
using System.Text;
using Reign;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // A non-number here throws outside the loop's catch and stops the program.
        if (args.Length == 2)
        {
            Screen.width = int.Parse(args[0]);
            Screen.height = int.Parse(args[1]);
        }
        Start();
        string line;
        while (!Player.Quit && (line = Console.ReadLine()) != null)
        {
            // Only these three exception types become "Bad command" and the loop goes on. For
            // example, "swipe coin" lacks words[2], "pad A x" is not a number and "key Space" is
            // not a KeyCode. Any other exception ends Main.
            try { Run(line); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("Bad command: " + line);
            }
        }
    }

    public static void Start()
    {
        Scenes.Register();
        Player.Play();
        Player.Frame();
    }

    public static void Run(string line)
    {
        // Runs of spaces give no empty words. name is words[1], or null when the command is a
        // single word.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string name = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "tap": Touch(name, 0); break;
            // swipe NAME PIXELS moves the touch by PIXELS along the screen's y axis, and tap is
            // the same touch with no movement.
            case "swipe": Touch(name, Number(words[2])); break;
            case "click": Click(name); break;
            case "key":
                // The key counts as pressed for this one frame only, because Input clears keysDown
                // when a frame ends.
                Input.keysDown.Add(Enum.Parse<KeyCode>(name));
                Player.Frame();
                break;
            case "button":
                var button = Find(name)?.GetComponent<Button>();
                if (button != null) button.onClick.Invoke();
                Player.Frame();
                break;
            case "pad":
                // An analog name such as LeftX takes the value. Any other name is a button that
                // stays held until it is set to 0, as in "pad A 1" then "pad A 0".
                InputEx.Set(name, Number(words[2]));
                Player.Frame();
                break;
            case "adclick":
                // Click only queues the LeftApplication callback of the interstitial last shown,
                // which runs in a later frame's update. It does nothing when no interstitial is
                // shown.
                InterstitialAdManager.Click();
                Player.Frame();
                break;
            case "wait": Player.Run(Number(name)); break;
            case "level":
                Application.LoadLevel(name);
                Player.Frame();
                break;
            case "fade":
                var shot = new GameObject("ScreenShot").AddComponent<ScreenShot>();
                shot.StartCoroutine(shot.StartLoadScene(name));
                Player.Frame();
                break;
            case "scroll":
                var area = Find(name)?.GetComponent<TextAreaMesh>();
                if (area == null) return;
                area.scrollLine = (int)Number(words[2]);
                area.updateTextArea();
                break;
            case "show": Show(); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" parses on any locale and "0,5" throws
    /// FormatException.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine("No active object: " + name);
        return go;
    }

    // Each input starts with a frame of looking, so that a level loaded by the last command has placed its objects.
    static void Touch(string name, float pixels)
    {
        Player.Frame();
        var go = Find(name);
        if (go == null) return;
        Vector2 at = Camera.main.WorldToScreenPoint(go.transform.position);
        Finger(TouchPhase.Began, at);
        // Ten Moved frames at evenly spaced points: for 300 pixels they sit 30, 60 … 300 from the
        // start. A tap (0 pixels) skips the loop.
        for (int i = 1; pixels != 0 && i <= 10; i++) Finger(TouchPhase.Moved, new Vector2(at.x, at.y + pixels * i / 10));
        Finger(TouchPhase.Ended, new Vector2(at.x, at.y + pixels));
        // Emptying touches after the Ended frame lets later frames fall back to the mouse state
        // instead of still seeing a finger.
        Input.touches = new Touch[0];
    }

    static void Finger(TouchPhase phase, Vector2 position)
    {
        Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = position } };
        Player.Frame();
    }

    static void Click(string name)
    {
        Player.Frame();
        var go = Find(name);
        if (go == null) return;
        Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        // Press and release take separate frames. GetMouseButtonDown is true in the first, where
        // wasHeld is still false, and GetMouseButtonUp in the second.
        Input.mouseHeld = true;
        Player.Frame();
        Input.mouseHeld = false;
        Player.Frame();
    }

    static void Show()
    {
        Console.WriteLine("level " + Application.loadedLevelName);
        foreach (var root in Player.Roots()) Show(root.transform, 1);
    }

    static void Show(Transform t, int depth)
    {
        var go = t.gameObject;
        // An object inactive by itself is skipped together with its whole subtree, as are hidden
        // objects such as the ads runner.
        if (!go.activeSelf || go.hideFlags == HideFlags.HideInHierarchy) return;
        var line = new StringBuilder(new string(' ', 2 * depth) + go.name + " at " + Format(t.position) + " scale " + Format(t.localScale));
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) line.Append(" sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name) + " alpha " + Format(sprite.color.a));
        var mesh = go.GetComponent<MeshFilter>();
        if (mesh != null && mesh.mesh.colors.Length > 0) line.Append(" alpha " + Format(mesh.mesh.colors[0].a));
        var text = go.GetComponent<TextMesh>();
        if (text != null) line.Append(" alpha " + Format(text.color.a) + " text \"" + text.text.Replace("\n", "|") + "\"");
        var uiText = go.GetComponent<Text>();
        if (uiText != null) line.Append(" text \"" + uiText.text.Replace("\n", "|") + "\"");
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }

    static string Format(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
    static string Format(Vector3 v) { return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")"; }
}
