/*
 * Drives the pet screen as a player would: PetScreen saves the user's gold, calls Daily.Map, opens
 * the screen and hands back the NewPetPanel singleton the tests read. Buy and Swipe type clicks
 * and drags through Scene.Play, and Locked reads a pet's lock cover. The tests check buying and
 * what it saves, page turns by buttons and swipes, a purchase without enough gold, PetPage's
 * snapping, and TestPet's countdown and stats.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>The pet screen: pets bought, pages turned, a pet's page and details (NewPetPanel, LastButton, NextButton, PetPage, PetPanel, TestPet).</summary>
public class PetTests
{
    /// <summary>The map, then its button to the pet screen.</summary>
    static NewPetPanel PetScreen(int gold)
    {
        // Writes the gold into user row 1 before Daily.Map is called, so each test sets the
        // player's money up front: 2000 buys two pets at 1000 each, and 999 buys none.
        Daily.Save(db => db.UpdateValues("user", new[] { "gold" }, new[] { gold.ToString() }, "id", "=", "1"));
        Daily.Map();
        Scene.Play("OpenPets\nwait 0.1");
        return SingleTonMono<NewPetPanel>.Instance;
    }

    /// <summary>
    /// Buying takes two clicks: the pet's lock brings up its price, and BuyPetSure confirms.
    /// </summary>
    static void Buy(int id)
    {
        Scene.Play("Lock" + id);
        Scene.Play("BuyPetSure");
    }

    /// <summary>
    /// Child 1 of a pet's entry is its lock cover, so an active cover means the pet is not owned.
    /// </summary>
    static bool Locked(NewPetPanel shop, int id) { return shop.pets[id].transform.GetChild(1).gameObject.activeSelf; }

    /// <summary>
    /// A horizontal drag at y 0. Moving left (300 to 100) turns to the next page, and moving right
    /// turns back.
    /// </summary>
    static void Swipe(float from, float to) { Scene.Play("drag " + from + ",0 " + to + ",0"); }

    [Fact]
    public void BoughtPetsArePaidSavedShownAndFirstFightsThenQuitGoesBackToTheMap()
    {
        Scene.Fresh();
        NewPetPanel shop = PetScreen(2000);
        GameScene s = GameScene.Current;
        Assert.True(s.basicScene.pet.activeSelf);
        Assert.False(s.basicScene.main.activeSelf);
        Scene.Play("NextPage");
        Scene.Frames(17);
        // After 17 frames the page move has finished. One page step is 0.2 of the scroll, so page
        // 1 sits at 0.2.
        Assert.Equal(0.2f, shop.scroll.horizontalNormalizedPosition, 4);

        Scene.Play("Lock1");
        Assert.Contains("1000", shop.priceText.text);
        Scene.Play("BuyPetSure");
        Assert.Equal("1000", s.mainControl.goldText.text);
        Assert.False(Locked(shop, 1));
        Assert.Equal(Color.white, shop.pets[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().color);
        Assert.Equal(0.05f, MovementsForm.Instance.petExtraMoney);
        Buy(0);
        // Reloading from the database checks what was saved, not just what the screen shows.
        Daily.UserManager.InitUserData();
        Daily.UserManager.InitPetData();
        Assert.Equal(0, Daily.UserManager.vo.money);
        // petList keeps the order of purchase: pet 1 first, then pet 0.
        Assert.Equal(new[] { 1, 0 }, Daily.UserManager.petList);
        // Level 1 has one pet slot: the first pet bought fights, the second waits.
        Assert.Equal(new[] { 1 }, Daily.UserManager.vo.fightPets);

        Scene.Play("QuitPets\nwait 0.1");
        Assert.True(s.basicScene.main.activeSelf);
        Assert.False(s.basicScene.pet.activeSelf);

        // After a restart the shop shows the owned pets first, in the order bought, unlocked.
        Scene.Restart();
        shop = PetScreen(0);
        // Sibling index 0 puts the first pet bought at the front of the list.
        Assert.Equal(0, shop.pets[1].transform.GetSiblingIndex());
        Assert.Equal(1, shop.pets[0].transform.GetSiblingIndex());
        Assert.False(Locked(shop, 0));
        Assert.True(Locked(shop, 2));
    }

    [Fact]
    public void PagesTurnByButtonsAndSwipesWithinBoundsOneTurnAtATime()
    {
        Scene.Fresh();
        NewPetPanel shop = PetScreen(0);
        Assert.Null(Engine.Find("LastPage"));
        // On the first page, a swipe right and a short 50-unit swipe left both leave the index at
        // 0.
        Swipe(100, 300);
        Swipe(300, 250);
        Assert.Equal(0, shop.currentIndex);
        Swipe(300, 100);
        Assert.Equal(1, shop.currentIndex);
        // The mask is up while the page moves and is gone after 16 frames.
        Assert.True(shop.mask.activeSelf);
        Assert.True(shop.lastButton.activeSelf);
        // While the page moves, swipes are ignored.
        Swipe(300, 100);
        Assert.Equal(1, shop.currentIndex);
        Scene.Frames(16);
        Assert.False(shop.mask.activeSelf);
        Assert.Equal(0.2f, shop.scroll.horizontalNormalizedPosition, 4);

        for (int i = 0; i < 4; i++)
        {
            Scene.Play("NextPage");
            Scene.Frames(17);
        }
        // Four more turns from page 1 reach page 5, the last, where NextPage is hidden and a
        // further left swipe does nothing.
        Assert.Equal(5, shop.currentIndex);
        Assert.Null(Engine.Find("NextPage"));
        Swipe(300, 100);
        Assert.Equal(5, shop.currentIndex);
        Scene.Play("LastPage");
        Scene.Frames(17);
        Swipe(100, 300);
        Scene.Frames(17);
        // LastPage from 5 and a swipe back from 4 land on page 3, at 3 × 0.2 = 0.6 of the scroll.
        Assert.Equal(3, shop.currentIndex);
        Assert.True(shop.nextButton.activeSelf);
        Assert.Equal(0.6f, shop.scroll.horizontalNormalizedPosition, 4);

        // Leaving and coming back starts at the first page.
        Scene.Play("QuitPets\nwait 0.1\nOpenPets\nwait 0.1");
        Assert.Equal(0, shop.currentIndex);
        Assert.Equal(0f, shop.scroll.horizontalNormalizedPosition);
    }

    [Fact]
    public void TooLittleGoldBuysNoPet()
    {
        Scene.Fresh();
        NewPetPanel shop = PetScreen(999);
        Buy(0);
        Assert.True(GameScene.Current.goldNotice.activeSelf);
        Assert.True(Locked(shop, 0));
        Scene.Play("CancelPet");
        Assert.False(shop.buyPanel.activeSelf);
        Daily.UserManager.InitUserData();
        Daily.UserManager.InitPetData();
        Assert.Equal(999, Daily.UserManager.vo.money);
        Assert.Empty(Daily.UserManager.petList);
    }

    [Theory]
    [InlineData(5, 0.5f, "3")]
    [InlineData(1, 0f, "1")]
    public void PetPageSnapsADragToTheNearestPage(int pets, float snapped, string shown)
    {
        Scene.Fresh();
        // Inserts pet rows with IDs 0 to pets − 1 before the start, so PetPage has one page per
        // pet.
        Daily.Save(db => { for (int i = 0; i < pets; i++) db.InsertValues("pet", new[] { "ID" }, new[] { i.ToString() }); });
        PetScreen(0);
        PetPage page = SingleTonMono<PetPage>.Instance;
        Assert.Equal("1/" + pets, page.nowPage.text);
        // Dragged 3000 of its 5000 scrollable width, the list snaps to the nearest page (one pet: its only page).
        Scene.Play("drag PetPage -3000,0");
        // With five pets the stops are 0, 0.25, 0.5, 0.75 and 1. The drag reaches 0.6, which is
        // nearest to 0.5, the third page, so the text reads 3/5.
        Assert.Equal(snapped, page.GetComponent<ScrollRect>().horizontalNormalizedPosition);
        Assert.Equal(shown + "/" + pets, page.nowPage.text);
        Assert.Equal(shown, page.current.text);
    }

    [Fact]
    public void TestPetCountsAnEggDownEachSecondAndShowsAGrownPetsStats()
    {
        Scene.Fresh();
        PetScreen(0);
        Scene.Play("PetInfo");
        TestPet t = SingleTonMono<TestPet>.Instance;
        Assert.True(t.gameObject.activeInHierarchy);
        Text times = t.times.GetComponent<Text>();

        // Nothing in the game calls EggState or ShowPet yet. The egg's start stamp is in seconds
        // since 2017 (365-day years); one 1:02:05 ahead.
        System.DateTime now = System.DateTime.Now;
        int stamp = 31536000 * (now.Year - 2017) + 86400 * now.DayOfYear + 3600 * now.Hour + 60 * now.Minute + now.Second;
        // 3725 seconds ahead is 1 hour, 2 minutes and 5 seconds, so the countdown starts just
        // under 01:02:05.
        t.EggState(new UserPetData { id = 2, time = (stamp + 3725).ToString() });
        Assert.Equal(JsonDataManager.Instance.petData[2].name, t.petNameText.text);
        Assert.False(t.skillPanel.activeSelf);
        // The countdown text is still empty after 19 frames and is filled by frame 21, by which
        // time it reads 01:02:0 followed by a digit.
        Scene.Frames(19);
        Assert.Equal("", times.text);
        Scene.Frames(2);
        Assert.StartsWith("01:02:0", times.text);

        // A grown pet hides the countdown and the hatch button and shows its skill panel.
        t.ShowPet(new UserPetData { id = 2, level = 3, currentHP = 15 });
        Assert.False(t.times.activeSelf);
        Assert.False(t.hatchButton.activeSelf);
        Assert.True(t.skillPanel.activeSelf);
        Scene.Play("ClosePetInfo");
        Assert.False(t.gameObject.activeSelf);
    }
}
