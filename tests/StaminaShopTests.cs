using UnityEngine;
using Xunit;
using static LevelWorld;

/// <summary>Job 12: the stamina potions, the stamina shop and its swiped pages.</summary>
public class StaminaShopTests
{
    [Fact]
    public void ShortStaminaOpensPotionsOneIsUsedThenTheShopSellsStaminaAndASwipeTurnsThePage()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "stamina", 2);
            Save("item", "quantity", 1, 3);
            ClickLevel(0);
            Click("Start");
            StPanel st = w.stPanel.GetComponent<StPanel>();
            Assert.True(st.isActiveAndEnabled);
            Assert.Equal("2/30", st.st.text);
            Assert.Equal("1", st.st1Text.text);
            Click("UseST1");
            Assert.Equal(7, Saved().vo.stamina);
            Assert.Equal(0, Saved().itemList[3].quantity);
            Assert.Equal("7/30", st.st.text);

            Click("UseST1");
            Assert.True(Shown("StShop"));
            Assert.Equal(0, w.pages.isActive);
            Click("BuySt1");
            Assert.Equal(500, Saved().vo.money);
            Assert.Equal(10, Saved().vo.stamina);
            Assert.Equal("500", w.s.mainControl.goldText.text);

            Swipe(600, 300);
            Assert.True(Shown("GoldShop"));
            Assert.Equal(1, w.pages.isActive);
            Scene.Frames(10);
            Assert.False(Shown("StShop"));
            Assert.Equal(Vector3.zero, w.s.mainControl.gobPanel.transform.localPosition);
            Swipe(300, 600);
            Scene.Frames(10);
            Assert.True(Shown("StShop"));
            Assert.False(Shown("GoldShop"));
            Assert.Equal(0, w.pages.isActive);
            Click("ShopClose");
            Assert.False(w.s.mainControl.bPanel.activeSelf);
            Assert.Equal(-1, w.pages.isActive);
        }
    }

    [Fact]
    public void PotionsAddFiveFifteenThirtyPastTheCapAndTimeKeepsTheSurplus()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "stamina", 28);
            for (int i = 3; i < 6; i++) Save("item", "quantity", 1, i);
            Click("OpenSt");
            Click("UseST1");
            Click("UseST2");
            Click("UseST3");
            Assert.Equal(28 + 5 + 15 + 30, Saved().vo.stamina);
            for (int i = 3; i < 6; i++) Assert.Equal(0, Saved().itemList[i].quantity);
            Scene.Frames(60);
            Assert.Equal(78, Saved().vo.stamina);
            Assert.Equal("78/30", w.stPanel.GetComponent<StPanel>().st.text);
            Assert.Equal("0", w.stPanel.GetComponent<StPanel>().st3Text.text);
            Click("StQuit");
            Assert.False(w.stPanel.activeSelf);
        }
    }

    [Fact]
    public void StaminaCostsTheFullPriceElseTheGoldNoticeWhoseOkReopensThePotions()
    {
        using (LevelWorld w = Build())
        {
            Save("user", "stamina", 0);
            w.s.mainControl.OpenSTBuyPanel();
            Click("BuySt3");
            Assert.True(w.goldNotice.activeSelf);
            Assert.Equal(1000, Saved().vo.money);
            Assert.Equal(0, Saved().vo.stamina);
            Click("GoldNoticeOk");
            Assert.False(w.goldNotice.activeSelf);
            Assert.True(w.stPanel.activeSelf);
            Click("BuySt2");
            Assert.Equal(0, Saved().vo.money);
            Assert.Equal(8, Saved().vo.stamina);
        }
    }

    [Fact]
    public void ShopPagesStopAtTheEndsAndIgnoreSwipesWhileSliding()
    {
        using (LevelWorld w = Build())
        {
            w.s.mainControl.OpenGoldBuyPanel();
            Swipe(600, 300);
            Assert.Equal(1, w.pages.isActive);
            Assert.True(Shown("GoldShop"));
            Swipe(300, 600);
            Swipe(600, 300);
            Assert.Equal(0, w.pages.isActive);
            Scene.Frames(10);
            Swipe(300, 600);
            Assert.Equal(0, w.pages.isActive);
            Assert.True(Shown("StShop"));
        }
    }
}
