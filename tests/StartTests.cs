/*
 * Tests the menu shown at start: the first level, 20 starting hints, the contact dialog with its
 * options and analytics events, and the hidden tap sequence that unlocks a late level.
 */
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheGameStartsToTheMenu()
    {
        Start();
        string screen = Run("show");

        Assert.Contains("screen: menu", screen);
        Assert.Contains("Menu/LevelNumber: 1", screen);
        Assert.Contains("HintCount: HINT(20)", screen);
    }

    [Fact]
    public void TheContactDialogOpensEachAddressAndLogsTheCancel()
    {
        Start();
        string[] options = { "Review game", "Twitter (@ExamplePuzzleGame)", "Email (support@game.example)" };
        string[] addresses = { "OpenURL: https://play.google.com/", "OpenURL: https://twitter.com/", "OpenURL: mailto:" };
        // Each option opens its address, which shows in the log, and closes the dialog, so it is
        // opened again for every pass.
        for (int i = 0; i < options.Length; i++)
        {
            Run("press Info_btn");
            Assert.NotNull(GameObject.Find("contact_us_panel"));
            Run("press " + options[i]);
            Assert.True(Logged(addresses[i]));
            Assert.Null(GameObject.Find("contact_us_panel"));
        }

        Run("press Info_btn", "press X");

        Assert.Null(GameObject.Find("contact_us_panel"));
        Assert.Contains("cancel_contact_us_dialog", FirebaseAnalytics.LoggedEvents);
        // The email event was logged by the last pass of the loop above.
        Assert.Contains("option_contact_us_email", FirebaseAnalytics.LoggedEvents);
    }

    [Fact]
    public void TheKonamiSequenceUnlocksLevel98AndATapElsewhereResetsIt()
    {
        Start();
        TapKonami("1321");
        // A tap away from the sequence's spots resets it, so the two halves do not add up and
        // nothing is unlocked.
        Run("tap 3 8");
        TapKonami("22331");
        Assert.Equal(0, Player.UnlockedLevel);

        Run("tap 3 8");
        TapKonami("132122331");

        // The full sequence sets the zero-based index 97, shown as level 98.
        Assert.Equal(97, Player.UnlockedLevel);
        Assert.Contains("Menu/LevelNumber: 98", Run("show"));
    }

    private static void TapKonami(string numbers)
    {
        foreach (char number in numbers)
        {
            // Maps each digit to an x at y -3: 1 gives 1.5, 2 gives 3.5 and 3 gives 5.5.
            Run("tap " + ((number - '0') * 2 - 1) + ".5 -3");
        }
    }
}
