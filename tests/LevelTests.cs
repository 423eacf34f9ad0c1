/*
 * Tests the shipped content: every level in order, solved with hints alone, and the level list
 * built from the ten pack files with their colours.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void EveryShippedSolutionSolvesItsLevelThroughTheHints()
    {
        Start();
        // Each hint costs one, so a large stock keeps all 100 levels solvable without the store
        // opening.
        Player.Hints = 1000;
        Run("press Play_btn");
        for (int level = 0; level < 100; level++)
        {
            Assert.Equal((level + 1).ToString(), gm.levelText.text);
            SolveWithHints();
            // After the wait, a tap moves on to the next level; after index 99 it goes to the
            // menu, and UnlockedLevel stays at 99.
            Run("wait 1", "tap 0 0");
        }

        Assert.Equal(GameManager.Screens.menu, gm.screens);
        Assert.Equal(99, Player.UnlockedLevel);
    }

    [Fact]
    public void TheStartedGameHoldsThePacksLevelsInOrderWithTheirColours()
    {
        Start();
        LevelPackLoader loader = gm.levelPackLoader;

        Assert.Equal(100, loader.levelNames.Count);
        for (int level = 0; level < 100; level++)
        {
            // level / 10 picks the pack file and level % 10 the entry in it: level 37 reads
            // level_packs_3.json, entry 7.
            LevelPack pack = JsonUtility.FromJson<LevelPack>(File.ReadAllText(Path.Combine(Source, "Resources", "level_packs_" + level / 10 + ".json")));
            Assert.Equal(pack.levels[level % 10], loader.levelNames[level]);
            Assert.Equal((Color)pack.colorPrimaryPack, loader.colorPrimaryPack[level]);
            Assert.Equal((Color)pack.colorSecundaryPack, loader.colorSecundaryPack[level]);
        }
        Assert.Equal(loader.colorSecundaryPack[0], Camera.main.backgroundColor);
    }
}
