using UnityEngine;
using Xunit;
using Y = Yishimu;

/// <summary>Job 12: the stamina potions, the stamina shop and its swiped pages, from the map.</summary>
public class StaminaShopTests
{
    /// <summary>A returning player (first panel seen, guide done) on the map, with the saved stamina and potions.</summary>
    static GameScene Map(int stamina, params int[] potions)
    {
        Scene.Fresh();
        Y.Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        Scene.Start();
        StartUpHelp.SetUser("stamina", stamina);
        for (int i = 0; i < potions.Length; i++)
            Y.SingleTon<DBManager>.Instance.db.UpdateValues("item", new[] { "quantity" }, new[] { potions[i].ToString() }, "id", "=", (3 + i).ToString());
        Scene.Restart();
        GameScene s = StartUpHelp.Main();
        Scene.Frames(20);
        return s;
    }

    static void Click(string name) { Engine.Click(Engine.Find(name)); }

    static bool Shown(string name) { return Engine.Find(name) != null; }

    /// <summary>A horizontal drag from x0 to x1, a frame each for press, move and release.</summary>
    static void Swipe(float x0, float x1)
    {
        Input.MouseDown(new Vector3(x0, 1000, 0));
        Scene.Frames(1);
        Input.MouseMove(new Vector3((x0 + x1) / 2, 1000, 0));
        Scene.Frames(1);
        Input.MouseUp(new Vector3(x1, 1000, 0));
        Scene.Frames(1);
    }

    static UserData Saved() { return StartUpHelp.Saved(); }

    static int Potions(int id)
    {
        UserManager u = new UserManager();
        u.InitItemData();
        return u.itemList[id].quantity;
    }

    [Fact]
    public void APotionIsUsedThenTheShopSellsStaminaAndASwipeTurnsThePage()
    {
        GameScene s = Map(2, 1);
        Click("StaminaIcon");
        Assert.Equal("2/30", Engine.Find("StPanelStamina").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("1", Engine.Find("Potion1Count").GetComponent<UnityEngine.UI.Text>().text);
        Click("UseST1");
        Assert.Equal(7, Saved().stamina);
        Assert.Equal(0, Potions(3));
        Assert.Equal("7/30", Engine.Find("StPanelStamina").GetComponent<UnityEngine.UI.Text>().text);

        Click("UseST1");
        Assert.True(Shown("StaminaShop"));
        Click("BuySt1");
        Assert.Equal(500, Saved().money);
        Assert.Equal(10, Saved().stamina);
        Assert.Equal("500", s.mainControl.goldText.text);

        Swipe(600, 300);
        Assert.True(Shown("GoldShop"));
        Scene.Frames(10);
        Assert.False(Shown("StaminaShop"));
        Assert.Equal(Vector3.zero, s.mainControl.gobPanel.transform.localPosition);
        Swipe(300, 600);
        Scene.Frames(10);
        Assert.True(Shown("StaminaShop") && !Shown("GoldShop"));
        Click("ShopClose");
        Assert.False(s.shop.activeSelf);
        Assert.Equal(-1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Click("StQuit");
        Assert.False(s.stPanel.activeSelf);
    }

    [Fact]
    public void PotionsAddFiveFifteenThirtyPastTheCapAndTimeKeepsTheSurplus()
    {
        GameScene s = Map(28, 1, 1, 1);
        Click("StaminaIcon");
        Click("UseST1");
        Click("UseST2");
        Click("UseST3");
        Assert.Equal(28 + 5 + 15 + 30, Saved().stamina);
        for (int i = 3; i < 6; i++) Assert.Equal(0, Potions(i));
        Scene.Frames(60);
        Assert.Equal(78, Saved().stamina);
        Assert.Equal("78/30", s.stPanel.GetComponent<StPanel>().st.text);
    }

    [Fact]
    public void EachPageClosesByItsOwnButtonAndTheBackdropQuitsTheShop()
    {
        GameScene s = Map(30);
        Click("StaminaPlus");
        Click("StaminaShopClose");
        Assert.False(s.shop.activeSelf || s.mainControl.stbPanel.activeSelf);
        Click("GoldPlus");
        Assert.Equal(1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Click("GoldShopClose");
        Assert.False(s.shop.activeSelf || s.mainControl.gobPanel.activeSelf);
        Assert.Equal(-1, s.shop.GetComponent<BuyPanelCon>().isActive);
        Click("StaminaPlus");
        Click("ShopBackdrop");
        Assert.False(s.shop.activeSelf || s.mainControl.stbPanel.activeSelf);
    }

    [Fact]
    public void StaminaCostsTheFullPriceElseTheGoldNoticeWhoseOkReopensThePotions()
    {
        GameScene s = Map(0);
        // The store part's DrawPanel, whose gold notice BuyStPanel shows, stands here until that part lands.
        GameObject store = new GameObject("Store");
        store.SetActive(false);
        store.AddComponent<DrawPanel>().goldNotice = s.goldNotice;
        Click("StaminaPlus");
        Click("BuySt3");
        Assert.True(s.goldNotice.activeSelf);
        Assert.Equal(1000, Saved().money);
        Assert.Equal(0, Saved().stamina);
        Click("GoldNoticeClose");
        Assert.False(s.goldNotice.activeSelf || s.stPanel.activeSelf);
        Click("BuySt3");
        Click("GoldNoticeOk");
        Assert.False(s.goldNotice.activeSelf);
        Assert.True(s.stPanel.activeSelf);
        Click("BuySt2");
        Assert.Equal(0, Saved().money);
        Assert.Equal(8, Saved().stamina);
    }

    [Fact]
    public void ShopPagesStopAtTheEndsAndIgnoreSwipesWhileSliding()
    {
        GameScene s = Map(30);
        BuyPanelCon pages = s.shop.GetComponent<BuyPanelCon>();
        Click("GoldPlus");
        Swipe(600, 300);
        Assert.Equal(1, pages.isActive);
        Assert.True(Shown("GoldShop"));
        Swipe(300, 600);
        Swipe(600, 300);
        Assert.Equal(0, pages.isActive);
        Scene.Frames(10);
        Swipe(300, 600);
        Assert.Equal(0, pages.isActive);
        Assert.True(Shown("StaminaShop"));
    }
}
