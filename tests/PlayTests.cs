/*
 * Tests play inside a level through taps, swipes and buttons, checking the board printed by
 * "show". That output lists rows from the top y down and x from left to right: "." is empty,
 * digits are pieces with their range, "#" are blocks, "G" goals and "*" preview cells. Most tests
 * start on level 3, whose starting board is kept in LEVEL_3.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    // Level 3: a 1 at (3,3), a 3 at (4,4) and the goal at (0,4).
    private const string LEVEL_3 = "G...3\n...1.\n.....\n.....\n.....\n";

    [Fact]
    public void ThePlayButtonPlaysTheUnlockedLevel()
    {
        Start();
        Player.UnlockedLevel = 2;

        string screen = Run("press Play_btn", "show");

        Assert.Contains("screen: level", screen);
        Assert.Contains("LevelText: 3", screen);
        // UnlockedLevel 2 is zero-based, so the play button opens the level labelled 3.
        Assert.EndsWith(LEVEL_3, screen);
    }

    [Fact]
    public void TappingAPieceSelectsItWithAPreviewAndTappingItAgainDeselectsIt()
    {
        Start();
        Play(0);

        Run("tap 2 2");
        Assert.Equal(gm.board[2, 2].transform, gm.GetSelectedTransform());
        // The 1 at (2,2) has range 1, so its preview marks the four cells next to it.
        Assert.EndsWith(".....\n..*..\n.*1*.\n..*..\n.....\n", Run("show"));

        Run("tap 2 2");
        Assert.Null(gm.GetSelectedTransform());
        Assert.Empty(gm.previewGameObjects);
    }

    [Fact]
    public void APieceExtendsByTapAndBySwipe()
    {
        Start();
        Play(2);

        Run("tap 3 3", "tap 3 4");
        // The 1 at (3,3) spends itself on (3,4), leaving two blocks.
        Assert.EndsWith("G..#3\n...#.\n.....\n.....\n.....\n", Run("show"));

        Run("swipe 4 4 left");
        // The 3 at (4,4) moves left over the block at (3,4) without spending range, so its three
        // cells are (2,4), (1,4) and (0,4), which is the goal.
        Assert.True(gm.finishLevel);
    }

    [Fact]
    public void UndoTakesTheBlocksAwayAndGivesThePieceBack()
    {
        Start();
        Play(2);
        Run("tap 3 3", "tap 3 4");

        Run("press UNDO");

        Assert.EndsWith(LEVEL_3, Run("show"));
        // The undo is counted, and the piece is touchable again.
        Assert.Equal(1, Player.Undos);
        Assert.Equal("touchable", gm.board[3, 3].tag);
    }

    [Fact]
    public void RestartPutsTheLevelBackAndCountsIt()
    {
        Start();
        Play(2);
        Run("tap 3 3", "tap 3 4");

        Run("press RESTART");

        Assert.EndsWith(LEVEL_3, Run("show"));
        Assert.Equal(1, Player.Restarts);
    }

    [Fact]
    public void TheArrowsGoToThePreviousAndTheNextLevel()
    {
        Start();
        Play(2);

        Run("press <");
        Assert.Equal("2", gm.levelText.text);
        // CurrentLevel is zero-based, so the label "2" is index 1.
        Assert.Equal(1, Player.CurrentLevel);

        Run("press >");
        Assert.Equal("3", gm.levelText.text);
        Assert.EndsWith(LEVEL_3, Run("show"));
    }

    [Fact]
    public void AHintReplaysTheNextStepAndWithNoneLeftOpensTheStore()
    {
        Start();
        Play(2);

        Run("press Hint_btn");
        // The hint applies the same first step as the taps in APieceExtendsByTapAndBySwipe and
        // costs one of the 20 starting hints.
        Assert.EndsWith("G..#3\n...#.\n.....\n.....\n.....\n", Run("show"));
        Assert.Equal(19, Player.Hints);

        Player.Hints = 0;
        // With no hints left, the store opens instead of a step being played.
        Run("press Hint_btn");
        Assert.True(gm.panelBuy.activeSelf);
        Assert.Equal(GameManager.Screens.store, gm.screens);
    }

    [Fact]
    public void HomeGoesToTheMenuAndAddsTheTimePlayed()
    {
        Start();
        Play(2);
        Run("wait 5");

        Run("press HOME");

        Assert.Equal(GameManager.Screens.menu, gm.screens);
        Assert.True(Player.Time >= 5f);
        Assert.True(gm.objectFromMenu.activeSelf);
    }

    [Fact]
    public void AStuckBoardOnAnEarlyLevelRestartsItselfAfterACountdown()
    {
        Start();
        Play(2);

        // Both pieces move away from the goal, so the board can no longer be solved and the
        // tutorial text counts down to a restart.
        Run("tap 3 3", "tap 3 2", "tap 4 4", "tap 4 3");
        Assert.StartsWith("Restart (", GameObject.Find("Canvas/fundo_cima/Tutorial/Tutorial3").GetComponent<UnityEngine.UI.Text>().text);

        // After the countdown the board is back to its start, and the restart is counted as if
        // pressed.
        Run("wait 3");
        Assert.EndsWith(LEVEL_3, Run("show"));
        Assert.Equal(1, Player.Restarts);
    }

    [Fact]
    public void TheFirstAndSecondLevelsShowTheirTutorials()
    {
        Start();
        Run("press Play_btn");
        Assert.Contains("Square1/Text: 1", Run("show"));
        Assert.True(gm.fingerFirstTutorial.activeInHierarchy);

        // Solving level 1 and tapping leads to level 2, whose restart plays the second tutorial's
        // animation on the same finger object.
        Run("tap 2 2", "tap 3 2", "wait 1", "tap 0 0", "press RESTART");
        Assert.Contains("Square1/Text: 2", Run("show"));
        Assert.Equal("FingerSecondTutorial", gm.fingerFirstTutorial.GetComponent<Animator>().lastPlayed);
    }

    [Fact]
    public void EscapeQuitsOnTheMenuAndNotInALevel()
    {
        Start();
        // Escape in a level sets no quit request; the same key on the menu does.
        Run("press Play_btn", "key escape");
        Assert.False(Application.quitRequested);

        Run("press HOME", "key escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheWalkPassesOverPiecesAndBlocksStopsAtTheEdgeAndSolvesOnAGoal()
    {
        string data = ScratchData();
        // A 6x6 level with a 3 at (0,0), a 1 at (1,0), a 2 at (2,1), a 3 at (4,2), a 2 at (3,3)
        // and the goal at (4,0).
        File.WriteAllText(Path.Combine(data, "Resources", "level1.txt"), "{\"width\":6,\"height\":6,\"rangeElements\":[" +
            "{\"position\":{\"x\":0.0,\"y\":0.0},\"range\":3},{\"position\":{\"x\":1.0,\"y\":0.0},\"range\":1}," +
            "{\"position\":{\"x\":4.0,\"y\":2.0},\"range\":3},{\"position\":{\"x\":3.0,\"y\":3.0},\"range\":2}," +
            "{\"position\":{\"x\":2.0,\"y\":1.0},\"range\":2}],\"goals\":[{\"position\":{\"x\":4.0,\"y\":0.0}}]}");
        Start(data);
        Run("press Play_btn");

        // The 3 at (4,2) going right has only (5,2) before the edge, so it stops there and the
        // piece is used up.
        Run("tap 4 2", "tap 5 2");
        Assert.EndsWith("...2..\n....##\n..2...\n31..G.\n", Run("show"));
        // The 2 at (3,3) fills (3,2) and (3,1); the 2 at (2,1) then passes over the block at (3,1)
        // to fill (4,1) and (5,1), and no goal is reached.
        Run("tap 3 3", "tap 3 2", "tap 2 1", "tap 3 1");
        Assert.EndsWith("...#..\n...###\n..####\n31..G.\n", Run("show"));
        Assert.False(gm.finishLevel);

        // The 3 at (0,0) passes over the 1 at (1,0) and fills (2,0), (3,0) and (4,0), ending on
        // the goal.
        Run("tap 0 0", "tap 2 0");
        Assert.True(gm.finishLevel);
        Directory.Delete(data, true);
    }
}
