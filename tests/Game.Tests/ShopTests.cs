/*
 * Buys shop items: an item the store has not marked paid grants nothing, and once Store.MarkPaid
 * has been called for it, the same click grants it.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest {

    [Fact]
    public void TheShopGrantsOnlyWhatTheStoreReportsPaid() {
        Start();
        Click("shopBtn");
        // The shop may open with an offer on top, which is closed before the shop is read.
        if (Shown("OfferWin")) {
            Click("backBtn");
        }
        Assert.Equal("Shop", Text("title"));
        Click("ShopItem");
        Assert.True(Shown("Loader"));
        Host.Wait(1);
        Assert.False(Saves.instance.getUnlimLifes());
        Assert.False(Shown("Loader"));
        Store.instance.MarkPaid("item_endless_lifes");
        Click("ShopItem");
        Host.Wait(1);
        Assert.True(Saves.instance.getUnlimLifes());
        // Once endless lives are owned, their shop button is disabled.
        Assert.False(Host.Find("ShopItem").GetComponent<UnityEngine.UI.Button>().enabled);
        Click("tipsImage");
        Store.instance.MarkPaid("item_tip_skip");
        Click("ShopItem");
        Host.Wait(1);
        // The new player's 3 skip hints plus the pack make 8, so the pack adds 5.
        Assert.Equal(8, Saves.instance.getShopItems()["item_tip_skip"].item_number);
    }
}
