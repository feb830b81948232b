// The host's part: opens scene Main, then runs one typed command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

public static class Program
{
    public static void Main(string[] args)
    {
        int lang = Array.IndexOf(args, "--lang");
        if (lang >= 0) Application.systemLanguage = Enum.Parse<SystemLanguage>(args[lang + 1]);
        Scenes.Register();
        Engine.Open("Main");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line, Console.Out);
            if (Engine.quit)
            {
                Console.WriteLine("quit");
                return;
            }
        }
    }

    public static void Run(string line, TextWriter output)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        Vector2 At(int i) => new Vector2(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture));
        switch (w[0])
        {
            case "show":
                Show(output);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60); i > 0; i--) Engine.Frame();
                break;
            case "press":
                Engine.Frame(() =>
                {
                    var buttons = Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>())
                        .Select(b => (b, m: b.GetType().GetMethod("OnButton" + w[1]))).Where(x => x.m != null).ToList();
                    if (buttons.Count == 0) output.WriteLine("no button " + w[1]);
                    foreach (var (b, m) in buttons) m.Invoke(b, null);
                });
                break;
            case "tap":
                Input.SetTouches(At(1));
                Engine.Frame();
                Input.ReleaseTouches();
                Engine.Frame();
                break;
            case "touch":
                // Four numbers give two fingers; the touches stay down across commands until a
                // release.
                Input.SetTouches(w.Length > 3 ? new[] { At(1), At(3) } : new[] { At(1) });
                Engine.Frame();
                break;
            case "release":
                Input.ReleaseTouches();
                Engine.Frame();
                break;
            case "click":
                Input.SetMouse(At(1), down: true);
                Engine.Frame();
                Input.SetMouse(At(1), up: true);
                Engine.Frame();
                break;
            case "drag":
                Input.SetMouse(At(1), down: true);
                Engine.Frame();
                // Thirty evenly spaced moves, the last landing on the end point: "drag 0 0 300 0"
                // moves 10 pixels a frame, 32 frames in all.
                for (int i = 1; i <= 30; i++)
                {
                    Input.SetMouse(At(1) + (At(3) - At(1)) * (i / 30f));
                    Engine.Frame();
                }
                Input.SetMouse(At(3), up: true);
                Engine.Frame();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                break;
            case "load":
                Engine.Open(w[1]);
                Engine.Frame();
                break;
            default:
                output.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene " + Application.loadedLevelName);
        foreach (var o in Engine.Objects.Where(o => o.GetComponent<Text>() != null))
            output.WriteLine("text " + PathOf(o.transform) + " = " + o.GetComponent<Text>().text);
        foreach (var (r, background) in GUI.drawn)
            output.WriteLine(Invariant($"gui {background} {r.x:0} {r.y:0} {r.width:0} {r.height:0}"));
        var camera = Camera.main;
        // The camera test sits in the filter, so with no main camera no object lines are printed;
        // z is the distance along the view.
        foreach (var o in Engine.Objects.Where(o => o.GetComponent<Renderer>() != null && camera != null))
        {
            var p = camera.WorldToScreenPoint(o.transform.position);
            output.WriteLine(Invariant($"object {o.name} {o.GetComponent<Renderer>().material.name} {p.x:0} {p.y:0} {p.z:0.00}")
                + (o.GetComponent<BoxCollider>() != null ? " collider" : ""));
        }
    }

    /// <summary>
    /// Joins names from the root down, as in "GuiPanel/UpperPanel/Canvas/LebelText", the form
    /// GameObject.Find takes.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
