using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void TheSoundButtonTurnsSoundOffAndOnAgain()
    {
        Start();

        Run("press Sound_btn");
        Assert.Equal(0, Player.Sound);
        Assert.Equal(gm.soundOff, gm.toggleSound.sprite);
        // Turning the sound off zeroes the sounds source, and turning it on restores the
        // audioSource volume to 1.
        Assert.Equal(0f, gm.soundManager.sounds.volume);

        Run("press Sound_btn");
        Assert.Equal(1, Player.Sound);
        Assert.Equal(gm.soundOn, gm.toggleSound.sprite);
        Assert.Equal(1f, gm.soundManager.audioSource.volume);
    }

    [Fact]
    public void TheStorePanelOpensWithItsPacksClosesAndWithoutNetworkSaysSo()
    {
        // The price is set before Start, so the panel shows 0.99 EUR for the first pack.
        StoreStandIn.SetPrice("pack1", 0.99m, "EUR");
        Start();
        Play(2);

        string screen = Run("press STORE", "show");
        Assert.True(gm.panelBuy.activeSelf);
        Assert.Contains("panel_buy_current_number_of_hints: 20 HINTS.", screen);
        Assert.Contains("HintsPack3/HintsNumber: 100 HINTS", screen);
        Assert.Contains("HintsPack1/Price: 0.99 EUR", screen);

        Run("press CLOSE");
        Assert.False(gm.panelBuy.activeSelf);
        Assert.Equal(GameManager.Screens.level, gm.screens);

        // With the network off the panel stays closed and the alert says there is no connection.
        Run("net off", "press STORE");
        Assert.False(gm.panelBuy.activeSelf);
        Assert.Contains("HintAlert/Text: NO CONNECTION", Run("show"));

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // Carrier data reachability also leaves the panel closed.
        Run("press STORE");
        Assert.False(gm.panelBuy.activeSelf);
    }

    [Fact]
    public void ADeclinedPurchaseLeavesTheHints()
    {
        Start();
        Run("press STORE", "press HintsPack1");

        // Purchases are declined unless PurchasesPay is set, and the constructor resets the store
        // each time, so the hints stay at 20.
        Assert.Equal(20, Player.Hints);
        Assert.Equal(0, Player.DidBuy);
    }

    [Fact]
    public void APaidPurchaseAddsThePacksHints()
    {
        Start();
        StoreStandIn.PurchasesPay = true;
        Run("press STORE", "press HintsPack2");

        // The second pack adds 50 to the 20 starting hints, giving 70, which the hint counter also
        // shows.
        Assert.Equal(70, Player.Hints);
        Assert.Equal(1, Player.DidBuy);
        Assert.Contains("HintAlert/Text: YOU RECEIVED 50 HINTS!", Run("show"));
        Assert.Equal("HINT(70)", gm.hintText.text);
    }
}
