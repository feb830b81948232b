using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game through the example host's scenes and commands, from a clean start.</summary>
public abstract class Game
{
    static Game() => Scenes.Register();

    protected Game()
    {
        PlayerPrefs.DeleteAll();
        Engine.quit = false;
        Application.systemLanguage = SystemLanguage.English;
        MenuScript.SelPageB = 0;
    }

    /// <summary>Runs host commands; returns what they print.</summary>
    protected static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) Program.Run(line, output);
        return output.ToString();
    }

    protected static GameObject[] Objects(string art) =>
        Engine.Objects.Where(o => o.GetComponent<Renderer>()?.material.name == art).ToArray();

    protected static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    protected static string Top => Text("GuiPanel/UpperPanel/Canvas/LebelText");

    /// <summary>The object's screen point, as "X Y" for tap, click and drag.</summary>
    protected static string At(GameObject o)
    {
        var p = Camera.main.WorldToScreenPoint(o.transform.position);
        return System.FormattableString.Invariant($"{p.x} {p.y}");
    }

    // The board: tiles are named "MJ:index:x:y:layer" and wear their face as art.
    protected static GameObject[] Tiles => Engine.Objects.Where(o => o.name.StartsWith("MJ:")).ToArray();
    protected static string Face(GameObject tile) => tile.GetComponent<Renderer>().material.name;
    protected static GameObject Cell(int x, int y, int layer) =>
        Tiles.SingleOrDefault(t => t.name.Split(':').Skip(2).SequenceEqual(new[] { x, y, layer }.Select(v => v.ToString())));

    /// <summary>Opens MainGame on a challenge level (0-based) and runs its start sequence.</summary>
    protected static void Challenge(int level)
    {
        MenuScript.SelModernMode = 1;
        MenuScript.SelLevelB = level;
        Run("load MainGame", "wait 2.5");
    }

    /// <summary>A pick, as PlayScript hands it on after its raycast.</summary>
    protected static void Pick(GameObject tile) =>
        GameObject.Find("Scripts").SendMessage("SeledObject", tile.name, SendMessageOptions.DontRequireReceiver);

    protected static bool Selected(GameObject tile) =>
        GameObject.Find("MJMask0") is GameObject mask && mask.transform.position == tile.transform.position;
}
