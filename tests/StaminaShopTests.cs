/*
 * Tests the stamina panel (StPanel), the two-page shop driven by BuyPanelCon, and the gold notice,
 * all from the map. Map makes a returning player and writes stamina and potion counts into the
 * saved database. It then restarts so those values load the way a real start loads them, and
 * enters the map. Checks read the saved row through StartUpHelp.Saved and potion counts through a
 * new UserManager. BuyPanelCon.isActive is -1 while the shop is closed, 0 on the stamina page and
 * 1 on the gold page.
 */
using UnityEngine;
using Xunit;
using Y = Yishimu;

/// <summary>The stamina potions, the stamina shop and its swiped pages, from the map; and the map's waiting panel.</summary>
public class StaminaShopTests
{
    /// <summary>A returning player (first panel seen, guide done) on the map, with the saved stamina and potions 3, 4, 5.</summary>
    static GameScene Map(int stamina, params int[] potions)
    {
        Scene.Fresh();
        // With the guide marked finished and the first panel marked seen, the map opens with
        // neither of them in the way.
        Y.Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        // The first start creates the saved database that the writes below change.
        Scene.Start();
        StartUpHelp.SetUser("stamina", stamina);
        for (int i = 0; i < potions.Length; i++)
            Y.SingleTon<DBManager>.Instance.db.UpdateValues("item", new[] { "quantity" }, new[] { potions[i].ToString() }, "id", "=", (3 + i).ToString());
        Scene.Restart();
        GameScene s = Scene.Start();
        // R leaves the start screen, and the wait lets the map finish opening.
        Scene.Play("R\nwait 1");
        return s;
    }

    static bool Shown(string name) { return Engine.Find(name) != null; }

    static int Potions(int id)
    {
        // A new UserManager rereads the item table, so the count reflects what was stored.
        UserManager u = new UserManager();
        u.InitItemData();
        return u.itemList[id].quantity;
    }

    [Fact]
    public void APotionIsUsedThenTheShopSellsStaminaAndASwipeTurnsThePage()
    {
        GameScene s = Map(2, 1);
        StPanel st = s.stPanel.GetComponent<StPanel>();
        Scene.Play("StaminaIcon");
        Assert.Equal("2/30", st.st.text);
        Assert.Equal("1", st.st1Text.text);
        Scene.Play("UseST1");
        // Potion 1 adds 5 stamina: 2 becomes 7, and item 3 drops to 0.
        Assert.Equal(7, StartUpHelp.Saved().stamina);
        Assert.Equal(0, Potions(3));
        Assert.Equal("7/30", st.st.text);

        Scene.Play("UseST1\nBuySt1");
        // BuySt1 costs 500 of the 1000 gold and adds 3 stamina: 7 becomes 10.
        Assert.Equal(500, StartUpHelp.Saved().money);
        Assert.Equal(10, StartUpHelp.Saved().stamina);
        Assert.Equal("500", s.mainControl.goldText.text);

        // A leftward swipe shows the gold page at once. After the 0.5-second slide the stamina
        // page is gone and the gold panel rests at zero.
        Scene.Play("drag 600,1000 450,1000 300,1000");
        Assert.True(Shown("GoldShop"));
        Scene.Play("wait 0.5");
        Assert.False(Shown("StaminaShop"));
        Assert.Equal(Vector3.zero, s.mainControl.gobPanel.transform.localPosition);
        Scene.Play("drag 300,1000 450,1000 600,1000\nwait 0.5");
        Assert.True(Shown("StaminaShop") && !Shown("GoldShop"));
        Scene.Play("ShopClose");
        Assert.False(s.shop.activeSelf);
        Assert.Equal(-1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Scene.Play("StQuit");
        Assert.False(s.stPanel.activeSelf);
    }

    [Fact]
    public void PotionsAddFiveFifteenThirtyPastTheCapAndTimeKeepsTheSurplus()
    {
        GameScene s = Map(28, 1, 1, 1);
        Scene.Play("StaminaIcon\nUseST1\nUseST2\nUseST3");
        // The potions add 5, 15 and 30 with no cap: 28 + 50 = 78, well past 30.
        Assert.Equal(28 + 5 + 15 + 30, StartUpHelp.Saved().stamina);
        for (int i = 3; i < 6; i++) Assert.Equal(0, Potions(i));
        Scene.Play("wait 3");
        // Three seconds later the stamina is still 78, so ticking time does not take away the
        // surplus.
        Assert.Equal(78, StartUpHelp.Saved().stamina);
        Assert.Equal("78/30", s.stPanel.GetComponent<StPanel>().st.text);
    }

    [Fact]
    public void EachPageClosesByItsOwnButtonAndTheBackdropQuitsTheShop()
    {
        GameScene s = Map(30);
        Scene.Play("StaminaPlus\nStaminaShopClose");
        Assert.False(s.shop.activeSelf || s.mainControl.stbPanel.activeSelf);
        Scene.Play("GoldPlus");
        Assert.Equal(1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Scene.Play("GoldShopClose");
        Assert.False(s.shop.activeSelf || s.mainControl.gobPanel.activeSelf);
        Assert.Equal(-1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Scene.Play("StaminaPlus\nShopBackdrop");
        Assert.False(s.shop.activeSelf || s.mainControl.stbPanel.activeSelf);
    }

    [Fact]
    public void StaminaCostsTheFullPriceElseTheGoldNoticeWhoseOkReopensThePotions()
    {
        GameScene s = Map(0);
        // BuySt3 costs more than the 1000 gold, so it shows the notice and changes neither gold
        // nor stamina.
        Scene.Play("StaminaPlus\nBuySt3");
        Assert.True(s.goldNotice.activeSelf);
        Assert.Equal(1000, StartUpHelp.Saved().money);
        Assert.Equal(0, StartUpHelp.Saved().stamina);
        Scene.Play("GoldNoticeClose");
        Assert.False(s.goldNotice.activeSelf || s.stPanel.activeSelf);
        Scene.Play("BuySt3\nGoldNoticeOk");
        Assert.False(s.goldNotice.activeSelf);
        Assert.True(s.stPanel.activeSelf);
        // BuySt2 costs exactly the 1000 gold and gives 8 stamina.
        Scene.Play("BuySt2");
        Assert.Equal(0, StartUpHelp.Saved().money);
        Assert.Equal(8, StartUpHelp.Saved().stamina);
    }

    [Fact]
    public void ShopPagesStopAtTheEndsAndIgnoreSwipesWhileSliding()
    {
        GameScene s = Map(30);
        BuyPanelCon pages = s.shop.GetComponent<BuyPanelCon>();
        // The gold page is the last page, so a further leftward swipe leaves isActive at 1.
        Scene.Play("GoldPlus\ndrag 600,1000 300,1000");
        Assert.Equal(1, pages.isActive);
        Assert.True(Shown("GoldShop"));
        // The second swipe comes while the page is still sliding back to 0, so it is ignored.
        Scene.Play("drag 300,1000 600,1000\ndrag 600,1000 300,1000");
        Assert.Equal(0, pages.isActive);
        Scene.Play("wait 0.5\ndrag 300,1000 600,1000");
        Assert.Equal(0, pages.isActive);
        Assert.True(Shown("StaminaShop"));
    }

    [Fact]
    public void TheNextChaptersLevelShowsTheWaitingPanelUntilItIsClosed()
    {
        // As after the last level's first win: every level is open.
        GameScene s = MissionHelp.Map("missionID=6");
        // Tapping level 6's button opens the waiting panel and not the level notice.
        Scene.Play("6");
        Assert.True(s.mainControl.waittingPanel.activeSelf);
        Assert.False(s.levelNotice.activeSelf);
        Scene.Play("WaittingClose");
        Assert.False(s.mainControl.waittingPanel.activeSelf);
    }
}
