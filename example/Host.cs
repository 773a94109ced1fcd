// The host's part that Unity does: it builds the scenes, runs the frames and hands on the player's
// typed commands as input; `show` prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns typed command lines into simulated input and frames for the game's scripts, and reports
/// the result as text. Start resets the engine, registers the scenes and loads MainMenu. While a
/// scene is built, it calls AddButton, so Press can later call a button's handler by name. Each
/// input command sets mouse, touch or key state and then runs frames of frame_time so the scripts
/// react. Show reads the live objects to print texts, on-screen buttons, GUI labels, the grid and
/// the pieces. The buttons list is shared across scenes and is cleared only by Start, so entries
/// from earlier scenes stay listed but are skipped while their object tests false or is inactive.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame at 60 frames per second, so "wait 0.5" runs Math.Round(0.5 / frame_time) = 30
    /// frames.
    /// </summary>
    public const float frame_time = 1f / 60;
    /// <summary>
    /// Longest move, in world units, between two mouse samples of a drag, so scripts that track the
    /// pointer see a steady path.
    /// </summary>
    const float drag_step = 0.2f;
    static List<(string name, GameObject button, Action handler)> buttons = new List<(string, GameObject, Action)>();

    /// <summary>
    /// Starts the game at MainMenu on a 1080 × 1920 screen, saving PlayerPrefs to prefs_path.
    /// </summary>
    public static void Start(string prefs_path)
    {
        // The reset comes first so a second Start in the same process begins with no objects,
        // scenes, prefabs or saved values left over.
        Engine.Reset();
        buttons.Clear();
        Screen.width = 1080;
        Screen.height = 1920;
        // PlayerPrefs reads its file lazily on first use after a reset, so the path must be set
        // before any scene script reads a value.
        PlayerPrefs.path = prefs_path;
        Scenes.Register();
        Engine.LoadNow("MainMenu");
        // This frame runs the menu scripts' Start methods before the first command arrives.
        Frames(1);
    }

    /// <summary>
    /// A UI button of the scene being built, wired to its handler.
    /// </summary>
    public static GameObject AddButton(string name, Action handler, Transform parent = null)
    {
        // The button is a bare object with no collider, so it can only be pressed by name through
        // Press, never by a click.
        GameObject button = Scenes.Make(name, 0, 0, parent);
        buttons.Add((name, button, handler));
        return button;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(frame_time);
        }
    }

    static Vector3 ToScreen(float x, float y)
    {
        return GameObject.Find("MainCamera").GetComponent<Camera>().WorldToScreenPoint(new Vector3(x, y, 0));
    }

    /// <summary>
    /// Runs one command line; returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        // Numbers parse with the invariant culture, so "0.5" reads the same in any locale; a word
        // that is not a number becomes 0.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0).ToArray();
        switch (words[0])
        {
            case "wait":
                Frames((int)Math.Round(numbers[0] / frame_time));
                return "";
            case "click":
                // Press and release go in separate frames, and EndFrame clears the edge flags
                // after each frame, so GetMouseButtonDown and GetMouseButtonUp each fire in
                // exactly one frame.
                Input.SetMouse(ToScreen(numbers[0], numbers[1]), true);
                Frames(1);
                Input.SetMouse(ToScreen(numbers[0], numbers[1]), false);
                Frames(1);
                return "";
            case "drag":
                return Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
            case "swipe":
                // The finger goes from 60% to 30% of the height at x 540, that is from 1152 to 576
                // pixels with y growing upward, so this is a downward swipe; each phase gets its
                // own frame because EndFrame clears the touches.
                Input.SetTouch(TouchPhase.Began, new Vector2(Screen.width / 2, Screen.height * 0.6f));
                Frames(1);
                Input.SetTouch(TouchPhase.Moved, new Vector2(Screen.width / 2, Screen.height * 0.3f));
                Frames(1);
                Input.SetTouch(TouchPhase.Ended, new Vector2(Screen.width / 2, Screen.height * 0.3f));
                Frames(1);
                return "";
            // Only the space key is known; "key" followed by any other word falls through to the
            // unknown-command reply.
            case "key" when words.Length > 1 && words[1] == "space":
                Input.PressKey(KeyCode.Space);
                Frames(1);
                return "";
            case "button" when words.Length > 1:
                return Press(words[1]);
            case "app" when words.Length > 1 && (words[1] == "pause" || words[1] == "resume"):
                // Every running script gets OnApplicationPause with true for pause and false for
                // resume; a frame then lets them react.
                Engine.SendAll("OnApplicationPause", words[1] == "pause");
                Frames(1);
                return "";
            case "show":
                return Show();
        }
        return "unknown command: " + line + "\n";
    }

    static string Drag(float x1, float y1, float x2, float y2)
    {
        Input.SetMouse(ToScreen(x1, y1), true);
        Frames(1);
        // The number of steps keeps each step at most drag_step along the longer axis. For
        // example, a 0.5-unit drag takes ceil(2.5) = 3 steps, and a drag that ends where it starts
        // takes none.
        int steps = (int)Math.Ceiling(Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1)) / drag_step);
        for (int i = 1; i <= steps; i++)
        {
            Input.SetMouse(ToScreen(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps), true);
            Frames(1);
        }
        // Release happens at the end point in a frame of its own, after the last held position.
        Input.SetMouse(ToScreen(x2, y2), false);
        Frames(1);
        return "";
    }

    static string Press(string name)
    {
        foreach (var entry in buttons.ToArray())
        {
            // The first matching active entry wins, so a name registered by several scenes, such
            // as GameButtonResume, presses the one now on screen.
            if (entry.name == name && entry.button && entry.button.activeInHierarchy)
            {
                // The handler is called directly, with no input events; the frame after it lets
                // scripts update and carries out any scene load it asked for.
                entry.handler();
                Frames(1);
                return "";
            }
        }
        return "no button " + name + " on screen\n";
    }

    static string Show()
    {
        var output = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        // Inactive objects and empty texts are left out, and line breaks become spaces so each
        // text stays on one output line.
        foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.text != "")
            {
                output.Append("text " + go.name + ": " + text.text.Replace("\n", " ") + "\n");
            }
        }
        var on_screen = buttons.Where(entry => entry.button && entry.button.activeInHierarchy).Select(entry => entry.name);
        output.Append("buttons: " + string.Join(" ", on_screen) + "\n");
        // These are the labels drawn by OnGUI during the last frame, since the engine clears the
        // list just before each OnGUI pass.
        foreach (string label in GUI.labels)
        {
            output.Append("label: " + label + "\n");
        }
        // The grid is printed only when its first cell exists, as 12 rows of 9 cells. A cell with
        // a block prints its type from 0-9, A and B (type 10 prints A); an empty cell prints '.',
        // or a space if its sprite is fully transparent.
        if (GameObject.Find("grid_element_0_0"))
        {
            output.Append("grid:\n");
            for (int j = 0; j < 12; j++)
            {
                for (int i = 0; i < 9; i++)
                {
                    GridElementScript cell = GameObject.Find("grid_element_" + i + "_" + j).GetComponent<GridElementScript>();
                    bool hidden = cell.GetComponent<SpriteRenderer>().color.a == 0;
                    output.Append(cell.blox_type > -1 ? "0123456789AB"[cell.blox_type] : hidden ? ' ' : '.');
                }
                output.Append("\n");
            }
        }
        // Pieces come from all objects, inactive ones included, and use the elements of whichever
        // of the two piece behaviours the object has.
        foreach (GameObject go in Engine.objects)
        {
            int[] elements = go.GetComponent<TribloxBehaviour>()?.elements ?? go.GetComponent<TribloxTutorialBehaviour>()?.elements;
            if (elements != null)
            {
                output.Append("piece " + go.name + " at " + go.transform.position + ": " + string.Join(" ", elements) + "\n");
            }
        }
        return output.ToString();
    }
}
