using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PetJobTests
{
    /// <summary>The pet shop: six pets under a scroll view, each with its icon (child 0) and its
    /// lock (child 1, whose button calls PetButton); Last, Next, the mask and the buy prompt.</summary>
    static NewPetPanel BuildShop()
    {
        GameObject go = SkillPetScene.Obj("NewPetPanel", SkillPetScene.Root, false);
        NewPetPanel p = go.AddComponent<NewPetPanel>();
        p.scroll = go.AddComponent<ScrollRect>();
        GameObject list = SkillPetScene.Obj("Pets", go);
        p.petParents = list.transform;
        p.pets = SkillPetScene.Objs("", list, 6);
        foreach (GameObject pet in p.pets)
        {
            SkillPetScene.Ui<Image>("Image", SkillPetScene.Obj("Icon", pet)).color = Color.black;
            GameObject cover = SkillPetScene.Obj("Lock", pet);
            SkillPetScene.Button(cover, cover.AddComponent<PetButton>().Click);
        }
        p.buyPanel = SkillPetScene.Obj("BuyPanel", go, false);
        p.priceText = SkillPetScene.Ui<Text>("Price", p.buyPanel);
        p.lastButton = SkillPetScene.Obj("Last", go);
        p.lastButton.AddComponent<LastButton>();
        p.nextButton = SkillPetScene.Obj("Next", go);
        p.nextButton.AddComponent<NextButton>();
        p.mask = SkillPetScene.Obj("Mask", go, false);
        SkillPetScene.Root.SetActive(true);
        Scene.Frames(1);
        go.SetActive(true);
        Scene.Frames(1);
        return p;
    }

    static void Buy(NewPetPanel shop, int id)
    {
        Engine.Click(shop.pets[id].transform.GetChild(1).gameObject);
        shop.BuySure();
    }

    static bool Locked(NewPetPanel shop, int id) { return shop.pets[id].transform.GetChild(1).gameObject.activeSelf; }

    static string PetName(int id) { return JsonDataManager.Instance.petData[id].name; }

    [Fact]
    public void BoughtPetsArePaidSavedAndShownAndASwappedPetIsSavedWithItsBonus()
    {
        SkillPetScene.Boot(2000);
        UserPanel user = SkillPetScene.BuildUser();
        NewPetPanel shop = BuildShop();
        Engine.Click(shop.nextButton);
        Scene.Frames(17);
        Assert.Equal(0.2f, shop.scroll.horizontalNormalizedPosition, 4);

        Engine.Click(shop.pets[1].transform.GetChild(1).gameObject);
        Assert.Contains("1000", shop.priceText.text);
        shop.BuySure();
        Assert.Equal("1000", SkillPetScene.Main.goldText.text);
        Assert.False(Locked(shop, 1));
        Assert.Equal(Color.white, shop.pets[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().color);
        Assert.Equal(0.05f, MovementsForm.Instance.petExtraMoney);
        Buy(shop, 0);
        Assert.Equal("0", SkillPetScene.Saved("user", "gold"));
        Assert.Equal("1;0", SkillPetScene.Saved("pet", "ID"));
        // Level 1 has one pet slot: the first pet bought fights, the second waits.
        Assert.Equal("1", SkillPetScene.Saved("user", "fightPets"));
        shop.gameObject.SetActive(false);

        user.gameObject.SetActive(true);
        Assert.Equal(PetName(1), user.petNameText[0].text);
        user.ChangePets(0);
        PetChangePanel change = user.petChangePanel.GetComponent<PetChangePanel>();
        Transform card = change.petParents.transform.GetChild(0);
        Assert.Equal(PetName(0), card.GetChild(2).GetComponent<Text>().text);
        Engine.Click(card.gameObject);
        Assert.True(change.InformationPanel.activeSelf);
        Assert.Equal(JsonDataManager.Instance.petData[0].introduce, change.introduceText.text);
        change.Change();
        Assert.Equal("0", SkillPetScene.Saved("user", "fightPets"));
        Assert.Equal("1", card.name);
        Assert.Equal(PetName(0), user.petNameText[0].text);
        Assert.False(change.gameObject.activeSelf);
        Assert.Equal(0.05f, MovementsForm.Instance.petExtraExp);
        Assert.Equal(0f, MovementsForm.Instance.petExtraMoney);

        // After a restart the shop shows the owned pets first, in the order bought, unlocked.
        SkillPetScene.Reload();
        shop = BuildShop();
        Assert.Equal(0, shop.pets[1].transform.GetSiblingIndex());
        Assert.Equal(1, shop.pets[0].transform.GetSiblingIndex());
        Assert.False(Locked(shop, 0));
        Assert.True(Locked(shop, 2));
    }

    static void Swipe(float from, float to)
    {
        Input.MouseDown(new Vector3(from, 0, 0));
        Scene.Frames(1);
        Input.MouseUp(new Vector3(to, 0, 0));
        Scene.Frames(1);
    }

    [Fact]
    public void PagesTurnByButtonsAndSwipesWithinBoundsOneTurnAtATime()
    {
        SkillPetScene.Boot(0);
        NewPetPanel shop = BuildShop();
        Assert.False(shop.lastButton.activeSelf);
        Swipe(100, 300);
        Swipe(300, 250);
        Assert.Equal(0, shop.currentIndex);
        Swipe(300, 100);
        Assert.Equal(1, shop.currentIndex);
        Assert.True(shop.mask.activeSelf);
        Assert.True(shop.lastButton.activeSelf);
        // While the page moves, swipes are ignored.
        Swipe(300, 100);
        Assert.Equal(1, shop.currentIndex);
        Scene.Frames(16);
        Assert.False(shop.mask.activeSelf);
        Assert.Equal(0.2f, shop.scroll.horizontalNormalizedPosition, 4);

        for (int i = 0; i < 5; i++)
        {
            Engine.Click(shop.nextButton);
            Scene.Frames(17);
        }
        Assert.Equal(5, shop.currentIndex);
        Assert.False(shop.nextButton.activeSelf);
        Swipe(300, 100);
        Assert.Equal(5, shop.currentIndex);
        Engine.Click(shop.lastButton);
        Scene.Frames(17);
        Swipe(100, 300);
        Scene.Frames(17);
        Assert.Equal(3, shop.currentIndex);
        Assert.True(shop.nextButton.activeSelf);
        Assert.Equal(0.6f, shop.scroll.horizontalNormalizedPosition, 4);

        shop.gameObject.SetActive(false);
        shop.gameObject.SetActive(true);
        Assert.Equal(0, shop.currentIndex);
        Assert.Equal(0f, shop.scroll.horizontalNormalizedPosition);
    }

    [Fact]
    public void TooLittleGoldBuysNoPet()
    {
        SkillPetScene.Boot(999);
        NewPetPanel shop = BuildShop();
        Buy(shop, 0);
        Assert.True(SkillPetScene.Draw.goldNotice.activeSelf);
        Assert.True(Locked(shop, 0));
        Assert.Equal("999", SkillPetScene.Saved("user", "gold"));
        Assert.Equal("", SkillPetScene.Saved("pet", "ID"));
    }

    [Fact]
    public void PetPageSnapsToTheNearestPageAndQuitAsksToLeave()
    {
        SkillPetScene.Boot(0);
        for (int i = 0; i < 5; i++) DBManager.Instance.db.InsertValues("pet", new[] { "ID" }, new[] { i.ToString() });
        UserManager.Instance.InitPetData();
        GameObject go = SkillPetScene.Obj("PetPage", SkillPetScene.Root, false);
        PetPage page = go.AddComponent<PetPage>();
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        page.inputFiled = SkillPetScene.Ui<InputField>("Input", go);
        page.nowPage = SkillPetScene.Ui<Text>("NowPage", go);
        page.current = SkillPetScene.Ui<Text>("Current", go);
        SkillPetScene.Root.SetActive(true);
        go.SetActive(true);
        Scene.Frames(1);
        Assert.Equal("1/5", page.nowPage.text);
        scroll.horizontalNormalizedPosition = 0.6f;
        page.OnEndDrag(null);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition);
        Assert.Equal("3/5", page.nowPage.text);
        Assert.Equal("3", page.current.text);
        page.Quit();
        Assert.Equal(1, PlayerPrefs.GetInt("closePetState", 0));
    }

    [Fact]
    public void TestPetCountsAnEggDownEachSecondAndShowsAGrownPetsStats()
    {
        SkillPetScene.Boot(0);
        GameObject go = SkillPetScene.Obj("TestPet", SkillPetScene.Root);
        TestPet t = go.AddComponent<TestPet>();
        t.pet = SkillPetScene.Ui<Image>("Pet", go);
        t.expSlider = SkillPetScene.Ui<Slider>("Exp", go);
        t.hpSlider = SkillPetScene.Ui<Slider>("Hp", go);
        t.expText = SkillPetScene.Ui<Text>("ExpText", go);
        t.hpText = SkillPetScene.Ui<Text>("HpText", go);
        t.skillText = SkillPetScene.Ui<Text>("Skill", go);
        t.petNameText = SkillPetScene.Ui<Text>("Name", go);
        Text times = SkillPetScene.Ui<Text>("Times", go);
        t.times = times.gameObject;
        t.skillPanel = SkillPetScene.Obj("SkillPanel", go);
        t.hatchButton = SkillPetScene.Obj("Hatch", go);
        SkillPetScene.Root.SetActive(true);

        // The egg's start stamp is in seconds since 2017 (365-day years); one 1:02:05 ahead.
        System.DateTime now = System.DateTime.Now;
        int stamp = 31536000 * (now.Year - 2017) + 86400 * now.DayOfYear + 3600 * now.Hour + 60 * now.Minute + now.Second;
        t.EggState(new UserPetData { id = 2, time = (stamp + 3725).ToString() });
        Assert.Equal(PetName(2), t.petNameText.text);
        Assert.False(t.skillPanel.activeSelf);
        Scene.Frames(19);
        Assert.Equal("", times.text);
        Scene.Frames(2);
        Assert.StartsWith("01:02:0", times.text);

        t.ShowPet(new UserPetData { id = 2, level = 3, currentHP = 15 });
        Assert.False(t.times.activeSelf);
        Assert.False(t.hatchButton.activeSelf);
        Assert.True(t.skillPanel.activeSelf);
    }
}
