// Test helpers: a fresh start of the game through the example's host, its commands, and a player's
// way of placing pieces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    static string prefs_path;

    /// <summary>
    /// A first launch: fresh settings, an empty PlayerPrefs file or the given saved keys.
    /// </summary>
    public static void Fresh(string saved = "", int seed = 1)
    {
        if (prefs_path != null)
        {
            File.Delete(prefs_path);
        }
        prefs_path = Path.Combine(Path.GetTempPath(), "triblox-test-" + Guid.NewGuid() + ".txt");
        File.WriteAllText(prefs_path, saved.Replace(" ", "\n"));
        UnityEngine.Random.InitState(seed);
        Restart();
    }

    /// <summary>
    /// The next start of the app: new settings read from the same PlayerPrefs file.
    /// </summary>
    public static void Restart()
    {
        typeof(GlobalGameSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Start(prefs_path);
    }

    /// <summary>
    /// What the action writes to standard output, where the ad SDK shows itself.
    /// </summary>
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static GlobalGameSettings Settings
    {
        get { return GlobalGameSettings.SharedInstance; }
    }

    public static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Run));
    }

    public static string SceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static string Text(string name)
    {
        GameObject go = GameObject.Find(name);
        return go ? go.GetComponent<Text>().text : null;
    }

    public static T Find<T>(string name) where T : class
    {
        GameObject go = GameObject.Find(name);
        return go ? go.GetComponent<T>() : null;
    }

    public static Dictionary<string, int> Saved()
    {
        return File.ReadAllLines(prefs_path).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
    }

    public static bool WaitFor(Func<bool> condition, float seconds = 20)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition())
            {
                return true;
            }
            Host.Frames(1);
        }
        return condition();
    }

    public static int[] Elements(GameObject piece)
    {
        return piece.GetComponent<TribloxBehaviour>()?.elements ?? piece.GetComponent<TribloxTutorialBehaviour>().elements;
    }

    public static int Cell(int x, int y)
    {
        return Find<GridElementScript>("grid_element_" + x + "_" + y).blox_type;
    }

    /// <summary>
    /// As a player: taps the falling piece until the picture is at its bottom, drags it to the
    /// column (a column for each cell crossed) and swipes it down.
    /// </summary>
    public static void Place(int picture, int column)
    {
        GameObject piece = GameObject.Find("CurrentTriblox");
        for (int turn = 0; turn < 3 && Elements(piece)[2] != picture; turn++)
        {
            Run("click 0 0");
        }
        float x = piece.transform.position.x;
        int moves = column - (int)Math.Round((x + 4.8f) / 1.2f);
        if (moves != 0)
        {
            Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} 0 {1} 0", x, x + 1.2f * moves));
        }
        Run("swipe");
    }
}

static class Blocks
{
    /// <summary>
    /// A block of the picture resting at the cell, as a split piece leaves it.
    /// </summary>
    public static BloxBehaviour Drop(int column, int row, int picture)
    {
        GameObject blox = UnityEngine.Object.Instantiate(Resources.Load("Blox"), new Vector2(-4.8f + 1.2f * column, 6.0f - 1.2f * row), Quaternion.Euler(0, 0, 0)) as GameObject;
        blox.GetComponent<BloxBehaviour>().InitializeBlox(picture);
        blox.transform.parent = GameObject.Find("Bloxes").transform;
        return blox.GetComponent<BloxBehaviour>();
    }

    /// <summary>
    /// The grid as `show` prints it, row by row.
    /// </summary>
    public static string[] Grid()
    {
        string shown = Play.Run("show");
        return shown.Substring(shown.IndexOf("grid:\n") + 6).Split('\n')[..12];
    }

    /// <summary>
    /// Lines of three (down, across, diagonal) that clear, and a block above them that then falls
    /// into a second line: a chain of two clears. A pair stays.
    /// </summary>
    public static (int x, int y, int picture)[] Cascade = {
        (8, 11, 2), (8, 10, 2), (8, 9, 2),
        (0, 11, 3), (1, 11, 3), (2, 11, 4), (3, 11, 4), (4, 11, 4), (2, 10, 3),
        (5, 11, 1), (6, 11, 5), (6, 10, 1), (7, 11, 5), (7, 10, 6), (7, 9, 1) };

    public static ComboBonusScript Combo
    {
        get { return Play.Find<ComboBonusScript>("ComboBonus"); }
    }

    /// <summary>
    /// Waits for the combo bonus's roll to end; the picture it shows in the slot.
    /// </summary>
    public static int Rolled(SpriteRenderer slot)
    {
        Assert.True(Play.WaitFor(() => Combo.bonus_status == "bonus_activated", 3));
        return int.Parse(slot.sprite.name.Substring(slot.sprite.name.Length - 1));
    }
}
