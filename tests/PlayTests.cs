/*
 * Plays levels through the scripted engine and checks the board, the top status line, the button
 * counters and the records kept in PlayerPrefs. A test sets MenuScript's static mode, theme and
 * level, or calls Challenge, to open MainGame. It then picks tiles by cell and waits out
 * animations with "wait" steps. Faces are dealt at random, so ChallengeUntil reopens a level until
 * the faces fit the case a test needs. The level comments below give the cells that these cases
 * rely on.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests : Game
{
    /// <summary>
    /// Paths to the labels that show the remaining hints and reshuffles.
    /// </summary>
    const string HintText = "GuiPanel/UpperPanel/Canvas/PbHint/Text";
    const string ReshuffleText = "GuiPanel/UpperPanel/Canvas/PbReshuffle/Text";

    // Level 1 (index 0): "##.##" on layer 0, row 2; an '@' tile on (2, 2) on layers 1 and 2.
    // Level 2 (index 1): "####" in rows 2 and 3; an '@' tile on (2, y) on layer 1 covers x 1 and 2,
    // so x 3 is boxed in by x 2 and x 4, and the free tiles are the two '@' tiles and x 4.

    /// <summary>Opens the challenge level again until its random faces fit the case.</summary>
    static void ChallengeUntil(int level, Func<bool> fits)
    {
        // The loop has no exit condition of its own: it returns once the deal fits, or the
        // assertion stops it after 300 deals.
        for (int tries = 0; ; tries++)
        {
            Assert.True(tries < 300, "no deal fits");
            Challenge(level);
            if (fits()) return;
        }
    }

    /// <summary>Takes off pairs, a pick at a time, as long as tiles are left.</summary>
    static void Clear()
    {
        // Each round waits 2.2 s, then picks candidates in turn until a pair comes off; the loop
        // fails after 20 rounds.
        for (int tries = 0; Tiles.Length > 0; tries++)
        {
            Assert.True(tries < 20, "no free pair found");
            Run("wait 2.2");
            var tiles = Tiles;
            // Only tiles whose face appears more than once can be part of a pair.
            foreach (var tile in tiles.Where(a => tiles.Count(b => Face(b) == Face(a)) > 1))
            {
                Pick(tile);
                if (Tiles.Length < tiles.Length) break;
            }
        }
    }

    /// <summary>
    /// Each row gives the mode, theme, level index, level text shown, starting hints and starting
    /// reshuffles; for example, challenge index 50 shows "51" and starts with 3 hints and 1
    /// reshuffle.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 0, "1-1", "5", "3")]
    [InlineData(0, 1, 0, "2-1", "3", "1")]
    [InlineData(0, 2, 0, "3-1", "3", "1")]
    [InlineData(1, 0, 0, "1", "5", "3")]
    [InlineData(1, 0, 50, "51", "3", "1")]
    [InlineData(2, 0, 0, "1", "3", "1")]
    public void ALevelStartsInEveryMode(int mode, int theme, int level, string shown, string hints, string reshuffles)
    {
        MenuScript.SelModernMode = mode;
        MenuScript.SelThemes = theme;
        MenuScript.SelLevelB = level;
        Run("load MainGame", "wait 2.5");
        // Selects the layout for the case. For example, mode 1 with level 50 uses LevelCTable1
        // entry 0.
        string layout = mode == 2 ? LevelRandTable.TabDef0[0]
            : mode == 1 ? (level < 50 ? LevelCTable0.TabDef0[level] : LevelCTable1.TabDef0[level - 50])
            : new[] { LevelTable0.TabDef0[0], LevelTable1.TabDef1[0], LevelTable2.TabDef2[0] }[theme];
        int tiles = layout.Count(c => c == '#' || c == '@');
        Assert.Equal(tiles, Tiles.Length);
        // The status line must show a positive pair count in brackets and a time under ten
        // seconds.
        Assert.Matches($@"^Level:{shown}  Tiles:{tiles}\([1-9]\d*\)  Time:00:0\d$", Top);
        Assert.Equal(hints, Text(HintText));
        Assert.Equal(reshuffles, Text(ReshuffleText));
        Assert.True(Camera.main.transform.position != new Vector3(0, 0, -10), "the camera turns and draws back");
    }

    [Fact]
    public void ATapOrAClickPicksAFreeTileAndASecondOfTheSameFaceTakesBothOff()
    {
        // Level 2 has ten tiles, so taking off one pair leaves 8.
        Challenge(1);
        // Four free tiles wear three faces: two of them match.
        var pair = new[] { Cell(2, 2, 1), Cell(2, 3, 1), Cell(4, 2, 0), Cell(4, 3, 0) }
            .GroupBy(Face).First(g => g.Count() > 1).Take(2).ToArray();
        Run($"tap {At(pair[0])}");
        Assert.True(Selected(pair[0]));
        Run("wait 0.3", $"click {At(pair[1])}");
        Assert.Equal(8, Tiles.Length);
        Assert.StartsWith("Level:2  Tiles:8(", Top);
        Assert.False(GameObject.Find("MJMask0") != null, "the pick's mask is hidden");
        Run("wait 1");
        // A destroyed Unity object compares equal to null.
        Assert.True(pair[0] == null && pair[1] == null, "both slid out and went");
    }

    [Fact]
    public void CoveredAndBoxedInTilesAreRefusedButTheSameFaceNeighbourOfThePickIsNot()
    {
        int row = 0;
        // FirstOrDefault returns 0 when neither row fits, so "> 0" means row 2 or row 3 has x 3
        // and x 4 of the same face; the lambda also stores that row.
        ChallengeUntil(1, () => (row = new[] { 2, 3 }.FirstOrDefault(y => Face(Cell(3, y, 0)) == Face(Cell(4, y, 0)))) > 0);
        var free = Cell(4, row, 0);
        var boxedIn = Cell(3, row, 0);
        var other = new[] { Cell(2, 2, 1), Cell(2, 3, 1), Cell(4, 5 - row, 0) }.First(t => Face(t) != Face(free));
        Pick(other);
        Assert.True(Selected(other));
        // Cells x 1 and x 2 are covered by the '@' tile, and x 3 is boxed in.
        foreach (var refused in new[] { Cell(1, row, 0), Cell(2, row, 0), boxedIn })
        {
            Pick(refused);
            Assert.True(Selected(other), refused.name + " is refused");
        }
        Pick(free);
        Assert.True(Selected(free), "a free tile of another face is the new pick");
        // The boxed-in tile has the same face as the free pick next to it, so it is accepted and
        // the pair comes off, leaving 8 tiles.
        Pick(boxedIn);
        Assert.Equal(8, Tiles.Length);
    }

    [Fact]
    public void ThePairCountCountsEachTileOnceAndABoxedInNeighbourOfTheSameFace()
    {
        // In this deal the two '@' tiles make one pair, and (4, 2) with its boxed-in twin (3, 2)
        // makes a second pair. The expected count of 2 shows that each tile is counted once.
        ChallengeUntil(1, () => Face(Cell(2, 2, 1)) == Face(Cell(2, 3, 1))
            && Face(Cell(4, 2, 0)) == Face(Cell(3, 2, 0)) && Face(Cell(4, 2, 0)) != Face(Cell(2, 2, 1))
            && Face(Cell(4, 3, 0)) != Face(Cell(3, 3, 0)));
        Assert.StartsWith("Level:2  Tiles:10(2)", Top);
    }

    [Fact]
    public void AfterAPairALoneFreeTileMovesToAnOpenCell()
    {
        // After (4, 2) and (5, 2) are taken off, the tower at x 2 and the tile at (1, 2) are left
        // on level 1.
        ChallengeUntil(0, () => Face(Cell(4, 2, 0)) == Face(Cell(5, 2, 0)) && Face(Cell(2, 2, 1)) != Face(Cell(2, 2, 2)));
        var top = Cell(2, 2, 2);
        var others = new[] { Cell(1, 2, 0), Cell(2, 2, 0), Cell(2, 2, 1) };
        Pick(Cell(4, 2, 0));
        Pick(Cell(5, 2, 0));
        // Only the top of the tower is free: it alone comes down beside the tower, onto layer 0,
        // and frees the tile below it, of another face, so no pair is left.
        Run("wait 1.3");
        Assert.Same(top, Cell(3, 2, 0));
        Assert.Equal(others, new[] { Cell(1, 2, 0), Cell(2, 2, 0), Cell(2, 2, 1) });
        Assert.StartsWith("Level:1  Tiles:4(0)", Top);
        Run("wait 2");
        Assert.StartsWith("Level:1  Tiles:4(1)", Top);
    }

    [Fact]
    public void AfterAPairWithNoFreePairLeftTheBoardIsReshuffled()
    {
        // After the top of the tower and (4, 2) come off, (5, 2) and (2, 2, 1) have different
        // faces, so no free pair is left until the reshuffle makes them match.
        ChallengeUntil(0, () => Face(Cell(2, 2, 2)) == Face(Cell(4, 2, 0)) && Face(Cell(5, 2, 0)) != Face(Cell(2, 2, 1)));
        Pick(Cell(2, 2, 2));
        Pick(Cell(4, 2, 0));
        Run("wait 0.1");
        Assert.StartsWith("Level:1  Tiles:4(0)", Top);
        Run("wait 2");
        Assert.StartsWith("Level:1  Tiles:4(1)", Top);
        Assert.Equal(Face(Cell(5, 2, 0)), Face(Cell(2, 2, 1)));
    }

    [Fact]
    public void HintMarksAFreePairAndCountsDownToNothing()
    {
        Challenge(1);
        Run("press Hint");
        var marks = Objects("MjboxHint");
        Assert.Equal(2, marks.Length);
        Assert.Equal("4", Text(HintText));
        // Each mark sits at a tile's position, and this is how the hinted pair is found.
        var pair = marks.Select(m => Tiles.Single(t => t.transform.position == m.transform.position)).ToArray();
        Run("wait 0.4");
        Pick(pair[0]);
        Pick(pair[1]);
        Assert.Equal(8, Tiles.Length);
        Run("wait 0.5");
        Assert.Empty(Objects("MjboxHint"));
        // With no hints left, a press adds no marks.
        PlayScript.HintCount = 0;
        Run("press Hint");
        Assert.Empty(Objects("MjboxHint"));
        Assert.Equal("0", Text(HintText));
    }

    [Fact]
    public void ReshuffleMovesTheTilesAndCountsDownToNothing()
    {
        Challenge(1);
        // The names recorded before the reshuffle let the test detect moved tiles, because a
        // tile's name changes when it moves.
        var cells = Tiles.ToDictionary(t => t, t => t.name);
        Run("press Reshuffle", "wait 3");
        Assert.Equal("2", Text(ReshuffleText));
        Assert.Contains(cells, c => c.Key.name != c.Value);
        Assert.Matches(@"Tiles:10\([1-9]", Top);
        PlayScript.ReshuffleCount = 0;
        var names = Tiles.Select(t => t.name).ToArray();
        Run("press Reshuffle", "wait 3");
        // With no reshuffles left, a press moves nothing.
        Assert.Equal(names, Tiles.Select(t => t.name));
        Assert.Equal("0", Text(ReshuffleText));
    }

    [Fact]
    public void ClearingTheBoardEndsTheLevelWritesTheRecordAndUnlocksTheNext()
    {
        // Level 1 has six tiles, and Clear takes them all off.
        Challenge(0);
        Clear();
        Run("wait 1");
        Assert.NotNull(GameObject.Find("FinalPanel"));
        Assert.Single(Objects("Explosion"));
        Assert.Equal(1, PlayerPrefs.GetInt("RunMaxLevelB"));
        // The time must land between 5 and 30 seconds.
        Assert.InRange(PlayerPrefs.GetFloat("RecordTimeB_0"), 5, 30);
        Assert.Equal(1, PlayerPrefs.GetInt("RecordCountB_0"));
        // A game-over banner after the final time drops to y 0 although it carries its rotation.
        GameObject.Find("Scripts").SendMessage("CreateGameOver", string.Empty, SendMessageOptions.DontRequireReceiver);
        Run("wait 1");
        Assert.Equal(0, Objects("text_gameover").Single().transform.position.y);
        // Play opens the next level, and Home returns to the challenge list.
        Run("press Play", "wait 2.5");
        Assert.StartsWith("Level:2  Tiles:10", Top);
        Run("press Home", "wait 0.2");
        Assert.Equal("LevelChallenge", Application.loadedLevelName);
        Assert.Equal(18, Objects("fr__lock").Length);
    }

    [Fact]
    public void RecordsKeepBetterTimesOfFiveSecondsOrMoreAndChallengeRecordsUnlock()
    {
        // WriteRecord is private, so the test calls it by reflection with a theme, a level and a
        // time.
        var write = typeof(PlayScript).GetMethod("WriteRecord", BindingFlags.Instance | BindingFlags.NonPublic);
        void Write(int theme, int level, float time) =>
            write.Invoke(GameObject.Find("Play").GetComponent<PlayScript>(), new object[] { theme, level, time });
        MenuScript.SelModernMode = 0;
        Run("load MainGame");
        // A time under five seconds writes nothing, so the read returns 0.
        Write(1, 3, 4.9f);
        Assert.Equal(0, PlayerPrefs.GetFloat("RecordTime1_3"));
        Write(1, 3, 30);
        Write(1, 3, 20);
        Write(1, 3, 25);
        Assert.Equal(20, PlayerPrefs.GetFloat("RecordTime1_3"));
        // The best time, 20, is kept, and the count is 3: only the three writes of five seconds or
        // more are counted.
        Assert.Equal(3, PlayerPrefs.GetInt("RecordCount1_3"));
        MenuScript.SelModernMode = 1;
        MenuScript.RunMaxSubLevelB = 0;
        Run("load MainGame");
        Write(0, 4, 10);
        Write(0, 2, 10);
        // Writing index 4 sets the unlocked level to 5, and the later write for index 2 does not
        // lower it. Challenge records use the "B_" keys.
        Assert.Equal(5, PlayerPrefs.GetInt("RunMaxLevelB"));
        Assert.Equal(10, PlayerPrefs.GetFloat("RecordTimeB_2"));
    }
}
