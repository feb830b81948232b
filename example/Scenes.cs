// The host's part: one builder a scene that the game loads, making its objects and setting the
// fields that Unity's inspector would set.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each name maps to a builder that runs when Engine.Open is given that name; Main holds only a
    /// StartScript, and the two level-select names get just a camera.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Main", () => new GameObject("Start").AddComponent<StartScript>());
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("LevelChallenge", LevelChallenge);
        Engine.AddScene("MainGame", MainGame);
        // Their level-select scripts are not part of this code: they open empty.
        Engine.AddScene("Level", () => MainCamera());
        Engine.AddScene("LevelRandom", () => MainCamera());
    }

    static void Menu()
    {
        var camera = MainCamera();
        // MenuAniProc gets an empty Target object whose position stays at the origin.
        camera.gameObject.AddComponent<MenuAniProc>().target = new GameObject("Target").transform;
        var menu = new GameObject("Menu").AddComponent<MenuScript>();
        // Every texture is 1000 × 800 and carries only a name, so each button can be told apart.
        menu.myGUI_PB_Random = Texture("pb_random");
        menu.myGUI_PB_Challenge = Texture("pb_challenge");
        menu.myGUI_PB_EasyStart = Texture("pb_easy");
        menu.myGUI_PB_MediumStart = Texture("pb_medium");
        menu.myGUI_PB_HardStart = Texture("pb_hard");
        menu.myGUI_PB_Help = Texture("pb_help");
        menu.myGUI_PB_Home = Texture("pb_home");
        menu.myGUI_Dialog_Help = Texture("help");
        menu.myGUI_Dialog_HelpZH = Texture("help_zh");
    }

    static void LevelChallenge()
    {
        var camera = MainCamera();
        // With an orthographic size of 5, the view is 10 world units tall at any distance, centred
        // on (0, 0) as seen from z = -10.
        camera.orthographic = true;
        camera.orthographicSize = 5;
        new GameObject("LevelChallenge").AddComponent<LevelChallengeScript>();
    }

    static void MainGame()
    {
        var camera = MainCamera();
        camera.gameObject.AddComponent<CamScript>();
        var scripts = new GameObject("Scripts");
        scripts.AddComponent<MakeCube>();
        scripts.AddComponent<FinalProc>();
        // PlayScript gets the same camera that CamScript sits on.
        new GameObject("Play").AddComponent<PlayScript>()._camPlayer = camera;
        // Nested so that GameObject.Find can reach paths such as
        // "GuiPanel/UpperPanel/Canvas/PbHint/Text"; every Text starts empty.
        var canvas = Child(Child(new GameObject("GuiPanel"), "UpperPanel"), "Canvas");
        Child(canvas, "LebelText").AddComponent<Text>();
        Child(Child(canvas, "PbHint"), "Text").AddComponent<Text>();
        Child(Child(canvas, "PbReshuffle"), "Text").AddComponent<Text>();
        new GameObject("FinalPanel");
        new GameObject("Effects").AddComponent<SpecialEffectsScript>();
    }

    // At (0, 0, -10), looking along +z.
    static Camera MainCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        return camera.AddComponent<Camera>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Only the parent link is set; the child's position stays at the origin.
        child.transform.parent = parent.transform;
        return child;
    }

    static Texture2D Texture(string name) => new Texture2D(1000, 800) { name = name };
}
