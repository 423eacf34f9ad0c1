/*
 * Tests the choosing screens, going from the menu's LEVELS button to the pack grid, then to one
 * pack's level grid, and from there into a level. Open and locked entries are checked by colour
 * and by whether a press changes the screen. BACK is checked one grid at a time.
 */
using UnityEngine.UI;
using Xunit;

public class ChoosingTests : GameTest
{
    [Fact]
    public void AnOpenLevelChosenFromItsPackIsPlayed()
    {
        Start();
        // UnlockedLevel is zero-based, so 12 leaves labels 1 to 13 open; pressing "12" in pack 2
        // plays index 11.
        Player.UnlockedLevel = 12;

        Run("press LEVELS", "press PACK 2", "press 12");

        Assert.Equal(GameManager.Screens.level, gm.screens);
        Assert.Equal(11, Player.CurrentLevel);
        Assert.Contains("LevelText: 12", Run("show"));
    }

    [Fact]
    public void ALockedPackOrLevelKeepsItsColourAndDoesNothing()
    {
        Start();
        Player.UnlockedLevel = 12;

        // Pack 3 begins at label 21, past the last open label 13, so the press leaves the pack
        // grid showing.
        Run("press LEVELS", "press PACK 3");
        Assert.Equal(GameManager.Screens.packSelection, gm.screens);
        Assert.Equal(PackSelection.LOCKED_COLOR, Program.FindButton("PACK 3").GetComponent<Image>().color);

        Run("press PACK 2", "press 14");
        Assert.Equal(GameManager.Screens.levelSelection, gm.screens);
        Assert.Equal(PackSelection.LOCKED_COLOR, Program.FindButton("14").GetComponent<Image>().color);
        // Label 13 is the last open level, so it gets the primary colour, while 14 just after it
        // stays locked.
        Assert.Equal(gm.colorManager.PrimaryColor(), Program.FindButton("13").GetComponent<Image>().color);
    }

    [Fact]
    public void BackGoesFromTheLevelGridToThePacksAndThenToTheMenu()
    {
        Start();
        Run("press LEVELS", "press PACK 1");

        Run("press BACK");
        Assert.Equal(GameManager.Screens.packSelection, gm.screens);
        Assert.NotNull(Program.FindButton("PACK 1"));
        // The level buttons are gone once BACK returns to the packs, so label "1" is not found.
        Assert.Null(Program.FindButton("1"));

        Run("press BACK");
        Assert.Equal(GameManager.Screens.menu, gm.screens);
        Assert.True(gm.objectFromMenu.activeSelf);
    }
}
