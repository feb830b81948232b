// Stand-in for the Unity engine: the frame loop, scenes, time, application, screen, prefs and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: scenes are registered by name, opened, and run a frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string scene, pending;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>The scene's objects go and the builder registered under that name runs; Awake follows.</summary>
        public static void Open(string name)
        {
            pending = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (var o in objects.ToArray()) Remove(o);
            destroys.Clear();
            scene = name;
            build();
            Awaken();
        }

        /// <summary>One frame, in Unity's order: Awake, Start, Update, OnGUI, destroys, then a pending LoadLevel.
        /// The host's UI clicks run after Start, as Unity's event system sends them.</summary>
        public static void Frame(Action clicks = null)
        {
            Time.time += Time.deltaTime;
            Awaken();
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            clicks?.Invoke();
            foreach (var b in Behaviours()) b.Call("Update");
            GUI.drawn.Clear();
            foreach (var b in Behaviours()) b.Call("OnGUI");
            foreach (var o in destroys.ToArray()) Remove(o);
            destroys.Clear();
            if (pending != null) Open(pending);
            Input.EndFrame();
        }

        /// <summary>The active objects of the scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() =>
            Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();

        static void Awaken()
        {
            foreach (var b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Call("Awake");
            }
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (!(o is GameObject g)) return;
            objects.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in objects.Where(x => ReferenceEquals(x.transform.parent, g.transform)).ToArray()) Remove(child);
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese, English }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string loadedLevelName => Engine.scene;
        public static void LoadLevel(string name) => Engine.pending = name;
        public static void Quit() => Engine.quit = true;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    /// <summary>Kept in memory; a missing key reads as 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Reads the blank placeholder Resources/PATH.prefab beside the build output: a Renderer whose
        /// material is named after it, and a box collider where a line "BoxCollider x y z" asks for one.</summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            var prefab = new GameObject(Path.GetFileName(path), false);
            prefab.AddComponent<Renderer>().material = new Material(prefab.name);
            foreach (var line in File.ReadAllLines(file))
            {
                var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 4 && w[0] == "BoxCollider")
                    prefab.AddComponent<BoxCollider>().size = new Vector3(Parse(w[1]), Parse(w[2]), Parse(w[3]));
            }
            return prefab;
        }

        static float Parse(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }
}
