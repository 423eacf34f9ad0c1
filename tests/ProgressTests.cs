/*
 * Tests that progress lasts: between two starts through the same prefs file, and through the cloud
 * save restored on LOGIN, which takes the cloud state only when its unlocked level is higher.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void ProgressIsKeptAcrossTwoStarts()
    {
        Start();
        Run("press Play_btn", "press Hint_btn");
        Assert.Equal(1, Player.UnlockedLevel);

        // The second Start reuses the same prefs file, so the level unlocked by the hint and the
        // spent hint remain.
        Start();

        Assert.Equal(1, Player.UnlockedLevel);
        Assert.Equal(19, Player.Hints);
        Assert.Contains("Menu/LevelNumber: 2", Run("show"));
    }

    [Fact]
    public void TheLoginRestoresACloudSaveWithMoreProgress()
    {
        Start();
        Run("press LOGIN");
        Player.UnlockedLevel = 6;
        Player.Hints = 7;
        // Saving while logged in writes the cloud copy; the prefs file is then deleted, so the
        // next start begins at level 1 until LOGIN restores the copy.
        gm.SaveState();

        System.IO.File.Delete(prefs);
        Start();
        Assert.Contains("Menu/LevelNumber: 1", Run("show"));
        Run("press LOGIN");

        Assert.True(Social.localUser.authenticated);
        Assert.Equal(6, Player.UnlockedLevel);
        Assert.Contains("Menu/LevelNumber: 7", Run("show"));
        Assert.Contains("HintCount: HINT(7)", Run("show"));
    }

    [Fact]
    public void ACloudSaveWithALowerUnlockedLevelIsNotRestored()
    {
        Start();
        Run("press LOGIN");
        // The cloud copy holds unlocked level 0, lower than the 3 set afterwards, so LOGIN keeps 3
        // and logs that it could not restore.
        gm.SaveState();
        Player.UnlockedLevel = 3;

        Run("press LOGIN");

        Assert.Equal(3, Player.UnlockedLevel);
        Assert.True(Logged("Could not restore saved game"));
    }
}
