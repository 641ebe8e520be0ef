using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the skill and pet panels need around them: the save and tables loaded as GameControl.Awake
/// loads them, the scene singletons they call (asleep, only their fields read) and UserPanel with
/// its two change panels, wired as the editor would.
/// </summary>
static class SkillPetScene
{
    public static GameObject Root, Prefabs, Others;
    public static MainControl Main;
    public static DrawPanel Draw;
    public static RefreshSkillPet Refresh;

    public static void Boot(int gold)
    {
        Scene.Fresh();
        DBManager.Instance.init();
        DBManager.Instance.db.UpdateValues("user", new[] { "gold" }, new[] { gold.ToString() }, "id", "=", "1");
        Load();
    }

    /// <summary>As after a restart: the same save, nothing in memory.</summary>
    public static void Reload()
    {
        Scene.Restart();
        DBManager.Instance.init();
        Load();
    }

    static void Load()
    {
        JsonDataManager.Instance.InitJsonData();
        UserManager.Instance.InitUserData();
        UserManager.Instance.InitPetData();
        UserManager.Instance.InitSkillData();
        Root = new GameObject("Canvas");
        Root.SetActive(false);
        Prefabs = Obj("Prefabs", Root, false);
        Others = Obj("Others", Root, false);
        Main = Others.AddComponent<MainControl>();
        Main.goldText = Ui<Text>("Gold", Others);
        Draw = Others.AddComponent<DrawPanel>();
        Draw.goldNotice = Obj("GoldNotice", Others, false);
        Others.AddComponent<GuideManager>().UIArray = new GameObject[10];
        Refresh = Obj("RefreshSkillPet", Root).AddComponent<RefreshSkillPet>();
    }

    public static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        GameObject go = Scene.Ui<Image>(name, parent.transform).gameObject;
        go.SetActive(active);
        return go;
    }

    public static T Ui<T>(string name, GameObject parent) where T : Component { return Scene.Ui<T>(name, parent.transform); }

    public static T[] Many<T>(string name, GameObject parent, int n) where T : Component
    {
        return Enumerable.Range(0, n).Select(i => Ui<T>(name + i, parent)).ToArray();
    }

    public static GameObject[] Objs(string name, GameObject parent, int n)
    {
        return Many<Image>(name, parent, n).Select(i => i.gameObject).ToArray();
    }

    public static Button Button(GameObject go, UnityEngine.Events.UnityAction call)
    {
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(call);
        return b;
    }

    /// <summary>A change-panel card prefab: frame, icon, name; its button calls the card script.</summary>
    static GameObject Card<T>(string name, System.Func<T, UnityEngine.Events.UnityAction> click) where T : Component
    {
        GameObject card = Obj(name, Prefabs);
        Obj("Frame", card);
        Obj("Icon", card);
        Ui<Text>("Name", card);
        Button(card, click(card.AddComponent<T>()));
        return card;
    }

    public static UserPanel BuildUser()
    {
        GameObject go = Obj("UserPanel", Root, false);
        Obj("Backdrop", go);
        UserPanel u = go.AddComponent<UserPanel>();
        u.name = Ui<Text>("Name", go);
        u.level = Ui<Text>("Level", go);
        u.expText = Ui<Text>("Exp", go);
        u.distance = Ui<Text>("Distance", go);
        u.skills = Objs("Skill", go, 4);
        u.skillLocks = Objs("SkillLock", go, 4);
        u.skillNameText = Many<Text>("SkillName", go, 4);
        u.pets = Objs("Pet", go, 4);
        u.petLocks = Objs("PetLock", go, 4);
        u.petNameText = Many<Text>("PetName", go, 4);
        u.lockTips = Obj("LockTips", go, false);
        Ui<Text>("Tip", u.lockTips);

        u.skillChangePanel = Obj("SkillChangePanel", go, false);
        SkillChangePanel sc = u.skillChangePanel.AddComponent<SkillChangePanel>();
        sc.movements = Many<Image>("Move", u.skillChangePanel, 6);
        sc.clips = Enumerable.Range(0, 6).Select(i => Resources.Load<Sprite>("clip" + i)).ToArray();
        sc.InformationPanel = Obj("Info", u.skillChangePanel, false);
        sc.damageText = Ui<Text>("Damage", sc.InformationPanel);
        sc.introduceText = Ui<Text>("Intro", sc.InformationPanel);
        sc.skillInstance = Card<skillButton>("SkillCard", b => b.Click);
        sc.skillParents = Refresh.skillParents = Obj("SkillList", u.skillChangePanel);

        u.petChangePanel = Obj("PetChangePanel", go, false);
        PetChangePanel pc = u.petChangePanel.AddComponent<PetChangePanel>();
        pc.InformationPanel = Obj("Info", u.petChangePanel, false);
        pc.introduceText = Ui<Text>("Intro", pc.InformationPanel);
        pc.petInstance = Card<PetChangeButton>("PetCard", b => b.Click);
        pc.petParents = Refresh.petParents = Obj("PetList", u.petChangePanel);
        return u;
    }

    /// <summary>The saved values of one column, row by row.</summary>
    public static string Saved(string table, string column)
    {
        var reader = (System.Data.IDataReader)typeof(SQLiteHelper).GetMethod("ReadFullTable").Invoke(DBManager.Instance.db, new object[] { table });
        List<string> values = new List<string>();
        while (reader.Read()) values.Add(reader.GetValue(reader.GetOrdinal(column)).ToString());
        reader.Close();
        return string.Join(";", values);
    }
}

public class SkillJobTests
{
    /// <summary>The skill shop: one row per skill id, its child 1 the lock cover; a row's button calls ShowButton.</summary>
    static ShowSkillPanel BuildShop()
    {
        GameObject go = SkillPetScene.Obj("ShowSkillPanel", SkillPetScene.Root, false);
        ShowSkillPanel p = go.AddComponent<ShowSkillPanel>();
        p.GridsParents = SkillPetScene.Obj("Grids", go);
        p.childs = SkillPetScene.Objs("", p.GridsParents, 8);
        foreach (GameObject row in p.childs)
        {
            SkillPetScene.Obj("Content", row);
            SkillPetScene.Obj("Lock", row);
            SkillPetScene.Button(row, row.AddComponent<ShowButton>().Click);
        }
        p.buyPanel = SkillPetScene.Obj("BuyPanel", go, false);
        p.priceText = SkillPetScene.Ui<Text>("Price", p.buyPanel);
        return p;
    }

    static void Buy(ShowSkillPanel shop, int id)
    {
        Engine.Click(shop.childs[id]);
        shop.BuySure();
    }

    static string SkillName(int id) { return JsonDataManager.Instance.skillList[id].MMname; }

    [Fact]
    public void BoughtSkillsArePaidSavedAndListedAndASwappedSkillIsSavedAndReadBack()
    {
        SkillPetScene.Boot(1000);
        UserPanel user = SkillPetScene.BuildUser();
        ShowSkillPanel shop = BuildShop();
        SkillPetScene.Root.SetActive(true);
        Scene.Frames(1);
        shop.gameObject.SetActive(true);

        Engine.Click(shop.childs[0]);
        Assert.True(shop.buyPanel.activeSelf);
        Assert.Contains("200", shop.priceText.text);
        shop.BuySure();
        Buy(shop, 1);
        Buy(shop, 5);
        Assert.Equal("0", SkillPetScene.Main.goldText.text);
        Assert.Equal("0", SkillPetScene.Saved("user", "gold"));
        Assert.Equal("0;1;5", SkillPetScene.Saved("skill", "id"));
        // Level 1 has two skill slots: the first two bought are equipped, the third is spare.
        Assert.Equal("0,1", SkillPetScene.Saved("user", "skillID"));
        Assert.Equal(2, shop.childs[5].transform.GetSiblingIndex());
        Assert.False(shop.childs[5].transform.GetChild(1).gameObject.activeSelf);
        Assert.True(shop.childs[2].transform.GetChild(1).gameObject.activeSelf);
        shop.gameObject.SetActive(false);

        user.gameObject.SetActive(true);
        Assert.Equal(SkillName(1), user.skillNameText[1].text);
        Assert.False(user.skillLocks[1].activeSelf);
        Assert.True(user.skillLocks[2].activeSelf);
        user.ChangeSkill(1);
        SkillChangePanel change = user.skillChangePanel.GetComponent<SkillChangePanel>();
        Transform card = change.skillParents.transform.GetChild(0);
        Assert.Equal("5", card.name);
        Assert.Equal(SkillName(5), card.GetChild(2).GetComponent<Text>().text);
        Engine.Click(card.gameObject);
        Assert.True(change.InformationPanel.activeSelf);
        Assert.Equal("30", change.damageText.text);
        // Skill 5's links are "345": three icons shown, the rest hidden.
        Assert.Equal(change.clips[5], change.movements[2].sprite);
        Assert.False(change.movements[3].gameObject.activeSelf);

        change.Change();
        Assert.Equal("0,5", SkillPetScene.Saved("user", "skillID"));
        Assert.Equal("1", card.name);
        Assert.Equal(SkillName(5), user.skillNameText[1].text);
        Assert.False(change.gameObject.activeSelf);

        SkillPetScene.Reload();
        Assert.Equal(new[] { 0, 5 }, MovementsForm.Instance.moveList.Select(m => m.MMid));
    }

    [Fact]
    public void SkillBoughtAfterTheUserPanelOpenedIsOfferedAndTooLittleGoldBuysNothing()
    {
        SkillPetScene.Boot(1000);
        UserPanel user = SkillPetScene.BuildUser();
        ShowSkillPanel shop = BuildShop();
        SkillPetScene.Root.SetActive(true);
        Scene.Frames(1);
        shop.gameObject.SetActive(true);
        Buy(shop, 0);
        Buy(shop, 1);
        user.gameObject.SetActive(true);
        user.gameObject.SetActive(false);
        Buy(shop, 5);

        user.gameObject.SetActive(true);
        user.ChangeSkill(0);
        Assert.Equal("5", user.skillChangePanel.GetComponent<SkillChangePanel>().skillParents.transform.GetChild(0).name);

        Buy(shop, 2);
        Assert.True(SkillPetScene.Draw.goldNotice.activeSelf);
        Assert.True(shop.buyPanel.activeSelf);
        Assert.Equal("0", SkillPetScene.Saved("user", "gold"));
        Assert.Equal("0;1;5", SkillPetScene.Saved("skill", "id"));
    }

    static void Own(params int[] ids)
    {
        foreach (int id in ids) DBManager.Instance.db.InsertValues("skill", new[] { "id" }, new[] { id.ToString() });
    }

    static readonly UnityEngine.EventSystems.PointerEventData Pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

    [Fact]
    public void ShopRowsComeOwnedFirstAndATappedRowGrowsShrinksOrHandsOver()
    {
        SkillPetScene.Boot(0);
        Own(3, 1);
        ShowSkillPanel shop = BuildShop();
        SkillPetScene.Root.SetActive(true);
        shop.gameObject.SetActive(true);
        Assert.Equal(0, shop.childs[3].transform.GetSiblingIndex());
        Assert.Equal(1, shop.childs[1].transform.GetSiblingIndex());
        RectTransform row3 = (RectTransform)shop.childs[3].transform, row1 = (RectTransform)shop.childs[1].transform;
        Transform grids = shop.GridsParents.transform;

        Engine.Click(row3.gameObject);
        Scene.Frames(11);
        Assert.False(shop.buyPanel.activeSelf);
        Assert.Equal(320, row3.sizeDelta.y);
        Assert.Equal(45, row3.GetChild(0).localPosition.y);
        Assert.Equal(-45, grids.localPosition.y);
        // Another row while one is open: they trade sizes and the list stays put.
        Engine.Click(row1.gameObject);
        Scene.Frames(11);
        Assert.Equal(230, row3.sizeDelta.y);
        Assert.Equal(320, row1.sizeDelta.y);
        Assert.Equal(-45, grids.localPosition.y);
        // The same row again shrinks it, and once more grows it.
        Engine.Click(row1.gameObject);
        Scene.Frames(11);
        Assert.Equal(230, row1.sizeDelta.y);
        Assert.Equal(0, grids.localPosition.y);
        Engine.Click(row1.gameObject);
        Scene.Frames(11);
        Assert.Equal(320, row1.sizeDelta.y);
    }

    [Fact]
    public void LevelUpEquipsTheFirstSpareSkillAndDropsItsCard()
    {
        SkillPetScene.Boot(0);
        Own(0, 1, 5, 7);
        DBManager.Instance.db.UpdateValues("user", new[] { "skillID" }, new[] { "0,1" }, "id", "=", "1");
        UserPanel user = SkillPetScene.BuildUser();
        SkillPetScene.Root.SetActive(true);
        Scene.Frames(1);
        user.gameObject.SetActive(true);
        user.ChangeSkill(0);
        Transform cards = user.skillChangePanel.GetComponent<SkillChangePanel>().skillParents.transform;
        Assert.Equal(2, cards.childCount);

        DBManager.Instance.db.UpdateValues("user", new[] { "level" }, new[] { "4" }, "id", "=", "1");
        SkillPetScene.Refresh.AddSkill();
        Scene.Frames(1);
        Assert.Equal("0,1,5", SkillPetScene.Saved("user", "skillID"));
        Assert.Equal("7", cards.GetChild(0).name);
        Assert.Equal(1, cards.childCount);
        // All three slots of level 4 are full now: another call changes nothing.
        SkillPetScene.Refresh.AddSkill();
        Assert.Equal("0,1,5", SkillPetScene.Saved("user", "skillID"));
    }

    [Fact]
    public void UserPanelLocksSlotsAboveTheLevelTellsTheUnlockLevelAndSlidesOut()
    {
        SkillPetScene.Boot(0);
        UserPanel user = SkillPetScene.BuildUser();
        SkillPetScene.Root.SetActive(true);
        user.gameObject.SetActive(true);
        Assert.Equal("  0/30", user.expText.text);
        Assert.False(user.skillLocks[1].activeSelf);
        Assert.True(user.skillLocks[2].activeSelf);
        Assert.False(user.petLocks[0].activeSelf);
        Assert.True(user.petLocks[1].activeSelf);

        user.ChangePets(2);
        Assert.False(user.petChangePanel.activeSelf);
        Transform tip = user.lockTips.transform.GetChild(0);
        Assert.Equal("在3级时解锁", tip.GetComponent<Text>().text);
        Scene.Frames(7);
        Assert.Equal(new Vector3(0, -147, 0), tip.localPosition);
        user.CloseTips();
        Scene.Frames(7);
        Assert.False(user.lockTips.activeSelf);

        user.Close();
        Scene.Frames(3);
        Assert.True(user.gameObject.activeSelf);
        Scene.Frames(5);
        Assert.False(user.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, user.transform.localPosition);
    }

    [Fact]
    public void SelfWrittenListBuildsThirtyRowsAndFollowsTheDragWithinItsBounds()
    {
        SkillPetScene.Boot(0);
        Own(0);
        GameObject go = SkillPetScene.Obj("SelfWrittingPanel", SkillPetScene.Root, false);
        SelfWrittingPanel list = go.AddComponent<SelfWrittingPanel>();
        list.GridsParents = SkillPetScene.Obj("Grids", go);
        list.Grids = SkillPetScene.Obj("Row", SkillPetScene.Prefabs);
        SkillPetScene.Obj("Bg", list.Grids);
        SkillPetScene.Obj("Image", SkillPetScene.Obj("Icon", list.Grids));
        SkillPetScene.Root.SetActive(true);
        go.SetActive(true);
        Transform grids = list.GridsParents.transform;
        Assert.Equal(30, grids.childCount);
        Assert.Equal(3625, list.skills[0].transform.localPosition.y);
        Assert.Equal("skill0", list.skills[7].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(-3119, grids.localPosition.y);

        Input.MouseMove(Vector3.zero);
        list.OnPointerDown(Pointer);
        Input.MouseMove(new Vector3(0, 100, 0));
        Scene.Frames(3);
        Assert.Equal(-2919, grids.localPosition.y);
        Input.MouseMove(new Vector3(0, 5000, 0));
        Scene.Frames(3);
        Assert.Equal(3119, grids.localPosition.y);
        Input.MouseMove(new Vector3(0, -5000, 0));
        Scene.Frames(3);
        Assert.Equal(-3119, grids.localPosition.y);
        list.OnPointerUp(Pointer);
        Input.MouseMove(new Vector3(0, 100, 0));
        Scene.Frames(3);
        Assert.Equal(-3119, grids.localPosition.y);
    }

    [Fact]
    public void HoldingAChargingSkillShowsItsLinksAndReleasingHidesThemButAClickDoesNot()
    {
        SkillPetScene.Boot(0);
        BossManager boss = SkillPetScene.Others.AddComponent<BossManager>();
        SkillPetScene.Others.AddComponent<ElimMouseMoveControl>();
        GameObject slot = SkillPetScene.Obj("2", SkillPetScene.Root);
        SkillPetScene.Ui<Image>("Fill", slot).fillAmount = 0.5f;
        boss.skills = new[] { slot };
        GameObject link = boss.showLinkPanel = SkillPetScene.Obj("LinkPanel", SkillPetScene.Root, false);
        SkillPetScene.Obj("Back", link);
        SkillPetScene.Obj("Bar", SkillPetScene.Obj("Frame", link));
        boss.movements = SkillPetScene.Many<Image>("Move", link, 6);
        boss.clips = new Sprite[6];
        SkillButtonClick button = slot.AddComponent<SkillButtonClick>();
        button.i = 0;
        SkillPetScene.Root.SetActive(true);
        Scene.Frames(1);

        button.OnPointerClick(Pointer);
        Assert.False(link.activeSelf);
        button.OnPointerDown(Pointer);
        Scene.Frames(3);
        Assert.False(link.activeSelf);
        Scene.Frames(2);
        Assert.True(link.activeSelf);
        // Skill 2 has five links and is half charged: three of them lit.
        Assert.Equal(1f, boss.movements[2].color.a);
        Assert.Equal(0.5f, boss.movements[3].color.a);
        Assert.False(boss.movements[5].gameObject.activeSelf);
        button.OnPointerUp(Pointer);
        Scene.Frames(8);
        Assert.False(link.activeSelf);
    }
}
