/*
 * Loads every layout of the plain, challenge and random tables into a board scene that holds only
 * MakeCube, and checks the dealt tiles. The checks cover the tile count, the board bounds MakeCube
 * reports, that every face comes in pairs, and that challenge levels never shrink in tile count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LayoutTests : Game
{
    [Fact]
    public void EveryLayoutParsesWithinTheBoardAndDealsPairs()
    {
        Engine.AddScene("Board", () => new GameObject("Scripts").AddComponent<MakeCube>());
        var challenge = LevelCTable0.TabDef0.Concat(LevelCTable1.TabDef0).ToArray();
        Assert.Equal(50, LevelCTable0.TabDef0.Length);
        Assert.Equal(50, LevelCTable1.TabDef0.Length);
        Assert.True(LevelTable0.TabDef0.Length >= 2);
        Assert.True(LevelTable0.TabDef0[1].IndexOf('z') < 1000, "the menu reads 1000 characters");
        var tables = new (string start, string[] layouts, int[] counts)[]
        {
            ("Start0", LevelTable0.TabDef0, new[] { 88, 100, 120 }),
            ("Start1", LevelTable1.TabDef1, new[] { 252 }),
            ("Start2", LevelTable2.TabDef2, new[] { 252 }),
            ("StartChallenge0", challenge, null),
            ("StartRandom0", LevelRandTable.TabDef0, null),
        };
        var challengeCounts = new List<int>();
        foreach (var (start, layouts, counts) in tables)
            for (int level = 0; level < layouts.Length; level++)
            {
                Run("load Board");
                // The int level goes to the table's one-parameter Start method, for example Start1
                // with 0 for the first layout of LevelTable1.
                GameObject.Find("Scripts").SendMessage(start, level, SendMessageOptions.DontRequireReceiver);
                int n = Tiles.Length;
                Assert.True(counts == null ? n % 2 == 0 && n <= 272 : counts.Contains(n), $"{start} {level}: {n} tiles");
                Assert.Equal(MakeCube.CardDefAmount, n);
                Assert.InRange(MakeCube.DefMaxX, 2, 19);
                Assert.InRange(MakeCube.DefMaxY, 2, 19);
                Assert.InRange(MakeCube.DefMaxZ, 1, 9);
                Assert.All(Tiles.GroupBy(Face), face => Assert.Equal(0, face.Count() % 2));
                if (start == "StartChallenge0") challengeCounts.Add(n);
            }
        // OrderBy is stable, so this holds only if the challenge tile counts never go down from
        // one level to the next.
        Assert.Equal(challengeCounts.OrderBy(n => n), challengeCounts);
    }
}
