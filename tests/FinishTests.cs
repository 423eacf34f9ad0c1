/*
 * Tests what follows a solved level: unlocking, the analytics event, a tap into the next level,
 * the optional buy-or-review panel and the winning screen after the last level. The panel test
 * sets remote config server values before Start and drives both of its choices.
 */
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

public class FinishTests : GameTest
{
    [Fact]
    public void SolvingALevelUnlocksTheNextAndATapPlaysIt()
    {
        Start();
        // On level 1, tapping 2 2 selects the 1 and tapping 3 2 extends it onto the goal beside
        // it.
        Run("press Play_btn", "tap 2 2", "tap 3 2");

        // UnlockedLevel 1 is the zero-based index of level 2.
        Assert.Equal(1, Player.UnlockedLevel);
        Assert.Contains("level_finished_0", FirebaseAnalytics.LoggedEvents);

        string screen = Run("tap 0 0", "show");
        Assert.Contains("LevelText: 2", screen);
        Assert.EndsWith(".....\n.....\n.2.G.\n.....\n.....\n", screen);

        // On level 2, tapping 1 2 selects the 2 and tapping 0 2 extends it left; UNDO puts it back
        // as touchable.
        Run("tap 1 2", "tap 0 2", "press UNDO");
        Assert.Equal(1, Player.Undos);
        Assert.Equal("touchable", gm.board[1, 2].tag);
    }

    [Fact]
    public void ThePanelBetweenLevelsOffersPacksThenARatingAndDeclinesUnpaidPacks()
    {
        // Set before Start; with these values the panel shows after the first solved level, as the
        // assertions below check.
        FirebaseRemoteConfig.SetServerValue("buy_or_review_levels", "{\"levels\": [1, 2]}");
        FirebaseRemoteConfig.SetServerValue("buy_or_review_buy_enabled", true);
        FirebaseRemoteConfig.SetServerValue("buy_or_review_review_enabled", true);
        Start();
        Run("press Play_btn", "tap 2 2", "tap 3 2", "tap 0 0");

        Assert.NotNull(GameObject.Find("buy_or_review_panel"));
        Assert.NotNull(Program.FindButton("20 HINTS"));
        Assert.NotNull(Program.FindButton("50 HINTS"));
        Assert.NotNull(Program.FindButton("100 HINTS"));
        Assert.Equal("2", gm.levelText.text);

        // Declining removes only the hint buttons; the panel stays up and offers the rating next.
        Run("press No, thanks!");
        Assert.Null(Program.FindButton("20 HINTS"));
        Run("press Rate game", "wait 1");
        Assert.True(Logged("OpenURL: https://play.google.com/"));
        Assert.Equal(1, Player.DidClickReview);
        Assert.Null(GameObject.Find("buy_or_review_panel"));

        Run("tap 1 2", "tap 3 2", "tap 0 0");
        int hints = Player.Hints;
        Run("press 20 HINTS", "wait 1");

        Assert.Equal(hints, Player.Hints);
        Assert.Equal(0, Player.DidBuy);
        Assert.Equal(1, Player.DidClickSupportBuy);
        Assert.Null(GameObject.Find("buy_or_review_panel"));
    }

    [Fact]
    public void TheLastLevelShowsTheWinningScreenAndATapGoesToTheMenu()
    {
        Start();
        // Index 99 is the last of the 100 levels.
        Play(99);

        SolveWithHints();
        Run("wait 1");
        Assert.True(gm.winning.activeSelf);

        Run("tap 0 0");
        Assert.False(gm.winning.activeSelf);
        Assert.Equal(GameManager.Screens.menu, gm.screens);
    }
}
