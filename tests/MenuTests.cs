/*
 * Drives the start scene and the menu through the scripted engine and checks the effects on the
 * static selection fields and on the loaded scene. Opening Main and running one frame lets the
 * start script run and hand over to Menu. Each button press sets MenuScript's mode and theme
 * before loading its scene, and a second press during the busy time is ignored. Other tests cover
 * the Help image, Escape, and the swaying background tiles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void MainRunsStartScriptAndOpensTheMenu()
    {
        Engine.Open("Main");
        Engine.Frame();
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal("English", StartScript.Language);
    }

    /// <summary>
    /// Easy, Medium and Hard all load Level with mode 0 and themes 0 to 2, while Challenge and
    /// Random load their own scenes with modes 1 and 2.
    /// </summary>
    [Theory]
    [InlineData("Easy", "Level", 0, 0)]
    [InlineData("Medium", "Level", 0, 1)]
    [InlineData("Hard", "Level", 0, 2)]
    [InlineData("Challenge", "LevelChallenge", 1, 0)]
    [InlineData("Random", "LevelRandom", 2, 0)]
    public void MenuButtonsOpenTheirModes(string button, string scene, int mode, int theme)
    {
        Engine.Open("Main");
        Engine.Frame();
        Run("press " + button);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(mode, MenuScript.SelModernMode);
        Assert.Equal(theme, MenuScript.SelThemes);
    }

    [Fact]
    public void ASecondPressWithinTheBusyTimeDoesNothing()
    {
        Run("load Menu");
        var menu = GameObject.Find("Menu").GetComponent<MenuScript>();
        // No frame runs between the two calls, so only Hard takes effect: the scene is Level and
        // the theme is 2.
        menu.OnButtonHard();
        menu.OnButtonChallenge();
        Engine.Frame();
        Assert.Equal("Level", Application.loadedLevelName);
        Assert.Equal(2, MenuScript.SelThemes);
    }

    [Fact]
    public void HelpShowsItsImageUntilAClickOrTapAfterTheBusyTime()
    {
        Run("load Menu", "press Help");
        Assert.StartsWith("gui help 54 459 612 490", Run("show").Split('\n')[1]);
        // This click falls within the busy time after the press, so the image stays.
        Run("click 10 10");
        Assert.Contains("gui help", Run("show"));
        Run("wait 1", "click 10 10");
        Assert.DoesNotContain("gui", Run("show"));
        Run("press Help", "wait 1", "tap 10 10");
        Assert.DoesNotContain("gui", Run("show"));
    }

    [Fact]
    public void HelpIsInChineseWhenTheLanguageIsChinese()
    {
        // The language is set before Main opens, because the start script reads it there.
        Application.systemLanguage = SystemLanguage.Chinese;
        Engine.Open("Main");
        Run("wait 0.1", "press Help");
        Assert.Contains("gui help_zh ", Run("show"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Run("load Menu", "key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheMenuBackgroundShowsLayoutOneWithRandomFacesAndSways()
    {
        Run("load Menu");
        var tiles = Engine.Objects.Where(o => o.name.StartsWith("Mjbox_")).ToArray();
        // There is one tile object for each '#' or '@' in the layout at index 1.
        Assert.Equal(LevelTable0.TabDef0[1].Count(c => c == '#' || c == '@'), tiles.Length);
        Assert.True(tiles.Select(t => t.GetComponent<Renderer>().material.name).Distinct().Count() > 5);
        string before = At(tiles[0]);
        // A positive screen z means the tile is in front of the camera.
        Assert.True(tiles.All(t => Camera.main.WorldToScreenPoint(t.transform.position).z > 0));
        Run("wait 1");
        Assert.NotEqual(before, At(tiles[0]));
    }
}
