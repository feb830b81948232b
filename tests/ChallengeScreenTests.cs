/*
 * Checks the challenge level screen: locks set by the saved record RunMaxLevelB, best times from
 * RecordTimeB_ entries, paging with the arrows, and which taps open MainGame or the menu. Levels
 * are reached through the fixed screen points of their frames, and locks are mapped back to level
 * numbers from where the camera draws them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeScreenTests : Game
{
    // Screen points of the 4 × 5 level frames (level 1 top left) and of the arrows and Home below.
    static readonly int[] Column = { 149, 290, 430, 571 };
    static readonly int[] Row = { 992, 851, 710, 570, 429 };
    const string Left = "tap 181 253", Right = "tap 539 253", Home = "tap 360 253";

    /// <summary>
    /// Level numbers wrap every 20, so the same tap serves each page: Level(6) is "tap 290 851".
    /// </summary>
    static string Level(int n) => $"tap {Column[(n - 1) % 4]} {Row[(n - 1) % 20 / 4]}";

    /// <summary>
    /// A lock counts only when its rounded screen point matches a row and a column exactly; one at
    /// (149, 851) is level 5.
    /// </summary>
    static int[] LockedLevels() => Objects("fr__lock")
        .Select(o => Camera.main.WorldToScreenPoint(o.transform.position))
        .Select(p => System.Array.IndexOf(Row, (int)System.Math.Round(p.y)) * 4 + System.Array.IndexOf(Column, (int)System.Math.Round(p.x)) + 1)
        .OrderBy(n => n).ToArray();

    [Fact]
    public void ShowsTwentyLevelsWithLocksPastTheRecordAndBestTimes()
    {
        PlayerPrefs.SetInt("RunMaxLevelB", 2);
        PlayerPrefs.SetFloat("RecordTimeB_0", 65.5f);
        PlayerPrefs.SetFloat("RecordTimeB_1", 1.5f);
        Run("load LevelChallenge", "wait 0.2");
        Assert.Equal(20, Objects("fr__blue").Length);
        // With a record of 2, levels 1 to 3 are open and 4 to 20 are locked.
        Assert.Equal(Enumerable.Range(4, 17), LockedLevels());
        // "01:05" under level 1; under 2 s (level 2) no time is shown.
        Assert.Single(Objects("num_colon"));
        Assert.Equal(new[] { "num_0", "num_1", "num_colon", "num_0", "num_5" }, Engine.Objects
            .Where(o => o.transform.localScale.x == 0.15f).OrderBy(o => o.transform.position.x)
            .Select(o => o.GetComponent<Renderer>().material.name));
        // One digit for level 9 and two for each of 10, 11 and 12 in the third row.
        Assert.Equal(7, Engine.Objects.Count(o => o.transform.localScale.x == 0.22f
            && (int)System.Math.Round(Camera.main.WorldToScreenPoint(o.transform.position).y) == Row[2]));
    }

    [Fact]
    public void ANegativeRecordLeavesOnlyTheFirstLevelOpen()
    {
        PlayerPrefs.SetInt("RunMaxLevelB", -3);
        Run("load LevelChallenge", "wait 0.2");
        Assert.Equal(Enumerable.Range(2, 19), LockedLevels());
    }

    [Fact]
    public void TheArrowsPageAndWrapRound()
    {
        PlayerPrefs.SetInt("RunMaxLevelB", 100);
        // Left from the first page wraps to page 4, and Right from there goes back to 0; level 1
        // of page 2 is stored as 40, that is the page times 20 plus the zero-based place.
        Run("load LevelChallenge", "wait 0.2", Left, "wait 0.2");
        Assert.Equal(4, MenuScript.SelPageB);
        Run(Right, "wait 0.2");
        Assert.Equal(0, MenuScript.SelPageB);
        Run(Right, "wait 0.2", Right, "wait 0.2");
        Assert.Equal(2, MenuScript.SelPageB);
        Run(Level(1));
        Assert.Equal("MainGame", Application.loadedLevelName);
        Assert.Equal(40, MenuScript.SelLevelB);
    }

    [Fact]
    public void ATapOpensAnUnlockedLevelAndNotALockedOne()
    {
        PlayerPrefs.SetInt("RunMaxLevelB", 1);
        // With a record of 1, level 3 is locked, so the tap leaves this screen open.
        Run("load LevelChallenge", "wait 0.2", Level(3), "wait 0.2");
        Assert.Equal("LevelChallenge", Application.loadedLevelName);
        Run(Level(2));
        Assert.Equal("MainGame", Application.loadedLevelName);
        Assert.Equal(1, MenuScript.SelLevelB);
    }

    [Fact]
    public void HomeAndEscapeOpenTheMenu()
    {
        Run("load LevelChallenge", "wait 0.2", Home, "wait 0.1");
        Assert.Equal("Menu", Application.loadedLevelName);
        Run("load LevelChallenge", "wait 0.2", "key Escape", "wait 0.1");
        Assert.Equal("Menu", Application.loadedLevelName);
    }
}
