/*
 * Exercises the skill shop (ShowSkillPanel), the user panel and its skill and pet change panels,
 * the level-up equip path through refreshSkillPet, and the self-written skill list. Every test
 * starts from Map.Start, which can take a callback that seeds the database before the game runs.
 * Actions are typed lines given to Scene.Play. Results are checked on screen and in the saved
 * tables through Map.Saved. The expected values show the skill table's ids joined by ';' and the
 * skillID and fightPets columns as comma lists. Waits such as "wait 0.3" let a panel's slide
 * finish before the next button is pressed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkillTests
{
    static ShowSkillPanel Shop { get { return ShowSkillPanel.Instance; } }

    static UserPanel User { get { return UserPanel.Instance; } }

    /// <summary>
    /// A row tap selects the skill, then BuySkill pays for it, each as its own typed line.
    /// </summary>
    static void Buy(int id) { Scene.Play("SkillRows/" + id + "\nBuySkill"); }

    static Transform Cards { get { return Engine.Find("SkillCards").transform; } }

    /// <summary>
    /// The skill's name from the JSON data, compared with the text the panels display.
    /// </summary>
    static string SkillName(int id) { return JsonDataManager.Instance.skillList[id].MMname; }

    static void Own(SQLiteHelper db, string table, params int[] ids)
    {
        // The pet table keys its rows by "ID" and every other table by "id", so the key column
        // depends on the table.
        foreach (int id in ids) db.InsertValues(table, new[] { table == "pet" ? "ID" : "id" }, new[] { id.ToString() });
    }

    [Fact]
    public void BoughtSkillsArePaidSavedAndListedAndASwappedSkillIsSavedAndReadBack()
    {
        GameScene s = Map.Start();
        Scene.Play("OpenMenu\nOpenSkill\nSkillRows/0");
        // Skill 0's price shows 200. Buying skills 0, 1 and 5 below spends all the gold.
        Assert.Contains("200", Engine.Find("SkillPrice").GetComponent<Text>().text);
        Scene.Play("BuySkill");
        Buy(1);
        Buy(5);
        Assert.Equal("0", s.mainControl.goldText.text);
        Assert.Equal("0", Map.Saved("user", "gold"));
        Assert.Equal("0;1;5", Map.Saved("skill", "id"));
        // Level 1 has two skill slots: the first two bought are equipped, the third is spare.
        Assert.Equal("0,1", Map.Saved("user", "skillID"));
        // Owned rows move to the top in the order they were owned, so skill 5, bought third, is at
        // index 2. Child 1 is shown on unowned rows such as row 2 and hidden once the skill is
        // bought.
        Assert.Equal(2, Shop.childs[5].transform.GetSiblingIndex());
        Assert.False(Shop.childs[5].transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Shop.childs[2].transform.GetChild(1).gameObject.activeSelf);

        Scene.Play("CloseSkill\nwait 0.3\nOpenUser");
        Assert.Equal(SkillName(1), User.skillNameText[1].text);
        Assert.Null(Engine.Find("SkillLock1"));
        Assert.NotNull(Engine.Find("SkillLock2"));
        // Slot 1's change list holds only the spare skills. Skill 5 is the only spare one, and its
        // card is named by its id.
        Scene.Play("UserSkills/1");
        Transform card = Cards.GetChild(0);
        Assert.Equal("5", card.name);
        Assert.Equal(SkillName(5), card.GetChild(2).GetComponent<Text>().text);
        Scene.Play("SkillCards/5");
        Assert.Equal("30", Engine.Find("SkillDamage").GetComponent<Text>().text);
        // Skill 5's links are "345": three icons shown, the rest hidden.
        SkillChangePanel change = SkillChangePanel.Instance;
        // Icon slots follow the link digits in order, so the third digit '5' puts clips[5] in
        // movements[2]. The fourth slot has no digit and is hidden.
        Assert.Equal(change.clips[5], change.movements[2].sprite);
        Assert.False(change.movements[3].gameObject.activeSelf);

        // Skill 5 takes slot 1, and the card now holds the skill swapped out, skill 1.
        Scene.Play("SkillChangeSure");
        Assert.Equal("0,5", Map.Saved("user", "skillID"));
        Assert.Equal("1", card.name);
        Assert.Equal(SkillName(5), User.skillNameText[1].text);
        Assert.Null(Engine.Find("SkillChangePanel"));

        Map.Restart();
        // After a restart, MovementsForm loads the equipped skills in slot order.
        Assert.Equal(new[] { 0, 5 }, MovementsForm.Instance.moveList.Select(m => m.MMid));
    }

    [Fact]
    public void SkillBoughtAfterTheUserPanelOpenedIsOfferedAndOneBeyondTheGoldShowsTheGoldNotice()
    {
        Map.Start();
        Scene.Play("OpenMenu\nOpenSkill");
        Buy(0);
        Buy(1);
        // The user panel is opened once with nothing spare. Skill 5 is bought only after that, so
        // the check below shows the panel's list picks up later purchases.
        Scene.Play("CloseSkill\nwait 0.3\nOpenUser\nCloseUser\nwait 0.3\nOpenSkill");
        Buy(5);
        Scene.Play("CloseSkill\nwait 0.3\nOpenUser\nUserSkills/0");
        Assert.Equal("5", Cards.GetChild(0).name);
        // All the gold is spent: skill 2 is refused with the gold notice, nothing paid or saved.
        Scene.Play("CloseUser\nwait 0.3\nOpenSkill");
        Buy(2);
        Assert.True(GameScene.Current.goldNotice.activeSelf);
        Assert.NotNull(Engine.Find("SkillBuyPanel"));
        Assert.Equal("0", Map.Saved("user", "gold"));
        Assert.Equal("0;1;5", Map.Saved("skill", "id"));
    }

    [Fact]
    public void ShopRowsComeOwnedFirstAndATappedRowGrowsShrinksOrHandsOver()
    {
        // Skills 3 and 1 are owned in that order, so their rows come first as indices 0 and 1.
        Map.Start(db => Own(db, "skill", 3, 1));
        Scene.Play("OpenMenu\nOpenSkill");
        Assert.Equal(0, Shop.childs[3].transform.GetSiblingIndex());
        Assert.Equal(1, Shop.childs[1].transform.GetSiblingIndex());
        RectTransform row3 = (RectTransform)Shop.childs[3].transform, row1 = (RectTransform)Shop.childs[1].transform;
        Transform grids = Shop.GridsParents.transform;

        Scene.Play("SkillRows/3\nwait 0.5");
        Assert.Null(Engine.Find("SkillBuyPanel"));
        // An owned row opens no buy panel. It grows from 230 to 320, 90 taller. Its child 0 moves
        // up 45 and the list moves down 45, half the growth each.
        Assert.Equal(320, row3.sizeDelta.y);
        Assert.Equal(45, row3.GetChild(0).localPosition.y);
        Assert.Equal(-45, grids.localPosition.y);
        // Another row while one is open: they trade sizes and the list stays put.
        Scene.Play("SkillRows/1\nwait 0.5");
        Assert.Equal(230, row3.sizeDelta.y);
        Assert.Equal(320, row1.sizeDelta.y);
        Assert.Equal(-45, grids.localPosition.y);
        // The same row again shrinks it, and once more grows it.
        Scene.Play("SkillRows/1\nwait 0.5");
        Assert.Equal(230, row1.sizeDelta.y);
        // Shrinking the only grown row returns the list to y 0.
        Assert.Equal(0, grids.localPosition.y);
        Scene.Play("SkillRows/1\nwait 0.5");
        Assert.Equal(320, row1.sizeDelta.y);
        // A locked row asks to buy; cancelling buys nothing.
        Scene.Play("SkillRows/2\nCancelBuySkill");
        Assert.Null(Engine.Find("SkillBuyPanel"));
        // The owned skills are still 3 then 1, so the cancel wrote nothing.
        Assert.Equal("3;1", Map.Saved("skill", "id"));
    }

    /// <summary>The mission's level-up saves the new level, then equips the first spare pet and skill.</summary>
    static void LevelUp(GameScene s, int level)
    {
        // The saved level changes first. The -1 calls then equip as the mission's level-up does,
        // and one frame lets the panels refresh.
        Map.Set("user", "level", level);
        s.refreshSkillPet.AddtPet(-1);
        s.refreshSkillPet.AddSkill(-1);
        Scene.Frames(1);
    }

    [Fact]
    public void LevelUpEquipsTheFirstSpareSkillAndDropsItsCard()
    {
        // Four skills are owned and two are equipped, so the change list starts with two spare
        // cards, 5 and 7.
        GameScene s = Map.Start(db => { Own(db, "skill", 0, 1, 5, 7); Map.Set("user", "skillID", "0,1"); });
        Scene.Play("OpenMenu\nOpenUser\nUserSkills/0");
        Assert.Equal(2, Cards.childCount);

        LevelUp(s, 4);
        // The third slot takes the first spare skill, 5. Its card is removed, leaving only 7.
        Assert.Equal("0,1,5", Map.Saved("user", "skillID"));
        Assert.Equal("7", Cards.GetChild(0).name);
        Assert.Equal(1, Cards.childCount);
        // All three slots of level 4 are full now: another level-up changes nothing.
        LevelUp(s, 5);
        Assert.Equal("0,1,5", Map.Saved("user", "skillID"));
    }

    [Fact]
    public void LevelUpBeforeTheChangePanelWasOpenedTakesTheSkillOffItsList()
    {
        GameScene s = Map.Start(db => { Own(db, "skill", 0, 1, 5, 7); Map.Set("user", "skillID", "0,1"); });
        Scene.Play("OpenMenu\nOpenUser");
        // This level-up happens before the change list is ever built. Building it afterwards must
        // still leave out the newly equipped skill 5.
        LevelUp(s, 4);
        Assert.Equal("0,1,5", Map.Saved("user", "skillID"));
        Scene.Play("UserSkills/0");
        Assert.Equal("7", Cards.GetChild(0).name);
        Assert.Equal(1, Cards.childCount);
    }

    [Fact]
    public void LevelUpAfterTheChangePanelsOpenedWithNothingSpareEquipsWhatWasGainedSince()
    {
        GameScene s = Map.Start(db => { Own(db, "skill", 0, 1); Map.Set("user", "skillID", "0,1"); Own(db, "pet", 0); Map.Set("user", "fightPets", "0"); });
        // Both change panels are opened and closed while nothing is spare, so their lists already
        // exist before skill 5 is bought.
        Scene.Play("OpenMenu\nOpenUser\nUserSkills/0\nSkillChangeQuit\nUserPets/0\nPetChangeClose\nCloseUser\nwait 0.3\nOpenSkill");
        Buy(5);
        // A pet gained meanwhile, as an egg or a sign-in gives one.
        Own(DBManager.Instance.db, "pet", 3);

        // Level 6 equips what was gained after those lists were built: pet 3 in the second pet
        // slot and skill 5 in the third skill slot. The attack ratio follows the new pet line-up.
        LevelUp(s, 6);
        Assert.Equal("0,3", Map.Saved("user", "fightPets"));
        Assert.Equal("0,1,5", Map.Saved("user", "skillID"));
        Assert.Equal(0.02f, MovementsForm.Instance.petAttackRatio);
    }

    [Fact]
    public void UserPanelLocksSlotsAboveTheLevelTellsTheUnlockLevelSwapsAPetAndSlidesOut()
    {
        Map.Start(db => { Own(db, "pet", 1, 0); Map.Set("user", "fightPets", "1"); });
        Scene.Play("OpenMenu\nOpenUser");
        // The exp text keeps its two leading spaces: 0 of 30 at level 1.
        Assert.Equal("  0/30", Engine.Find("UserExp").GetComponent<Text>().text);
        Assert.Null(Engine.Find("SkillLock1"));
        Assert.NotNull(Engine.Find("SkillLock2"));
        Assert.Null(Engine.Find("PetLock0"));
        Assert.NotNull(Engine.Find("PetLock1"));

        // A locked pet slot shows the lock tip with its unlock level instead of the change panel.
        // After 0.3 seconds the tip has slid to y -147.
        Scene.Play("Pet2");
        Assert.Null(Engine.Find("PetChangePanel"));
        Transform tip = Engine.Find("LockTip").transform;
        Assert.Equal("在3级时解锁", tip.GetComponent<Text>().text);
        Scene.Play("wait 0.3");
        Assert.Equal(new Vector3(0, -147, 0), tip.localPosition);
        Scene.Play("LockTips\nwait 0.3");
        Assert.Null(Engine.Find("LockTips"));
        Scene.Play("SkillLock3");
        Assert.Equal("在4级时解锁", Engine.Find("LockTip").GetComponent<Text>().text);

        // The one pet slot of level 1 holds pet 1; its card swaps in pet 0 with its bonus.
        Assert.Equal(JsonDataManager.Instance.petData[1].name, User.petNameText[0].text);
        Scene.Play("UserPets/1");
        Transform card = Engine.Find("PetCards").transform.GetChild(0);
        Assert.Equal(JsonDataManager.Instance.petData[0].name, card.GetChild(2).GetComponent<Text>().text);
        Scene.Play("PetCards/0");
        Assert.Equal(JsonDataManager.Instance.petData[0].introduce, Engine.Find("PetIntro").GetComponent<Text>().text);
        Scene.Play("PetChangeSure");
        Assert.Equal("0", Map.Saved("user", "fightPets"));
        Assert.Equal("1", card.name);
        Assert.Equal(JsonDataManager.Instance.petData[0].name, User.petNameText[0].text);
        Assert.Null(Engine.Find("PetChangePanel"));
        // Pet 0 now fights, and its bonus gives 0.05 extra exp and no extra money.
        Assert.Equal(0.05f, MovementsForm.Instance.petExtraExp);
        Assert.Equal(0f, MovementsForm.Instance.petExtraMoney);

        // The backdrop slides the panel out. It is still active 0.1 seconds in and inactive by
        // 0.3, with its position put back to zero for the next open.
        Scene.Play("UserBackdrop\nwait 0.1");
        Assert.True(User.gameObject.activeSelf);
        Scene.Play("wait 0.2");
        Assert.False(User.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, User.transform.localPosition);
    }

    [Fact]
    public void SelfWrittenListBuildsThirtyRowsAndFollowsTheDragWithinItsBounds()
    {
        Map.Start(db => Own(db, "skill", 0));
        Scene.Play("OpenMenu\nOpenSkill\nwait 0.3");
        SelfWrittingPanel list = Engine.Find("SelfWrittenList").GetComponent<SelfWrittingPanel>();
        Transform grids = list.GridsParents.transform;
        // There are 30 rows. Row 0 sits at y 3625 and each row after it is 250 lower. The list
        // starts at -3119.
        Assert.Equal(30, grids.childCount);
        Assert.Equal(3625, list.skills[0].transform.localPosition.y);
        Assert.Equal("skill0", list.skills[7].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(-3119, grids.localPosition.y);

        // The list follows twice the drag, within its bounds, and stays once let go.
        Scene.Play("drag SelfWrittenList 0,100 0,100");
        // The list moves twice the drag and is clamped to ±3119: a 100 drag gives -3119 + 200 =
        // -2919.
        Assert.Equal(-2919, grids.localPosition.y);
        Scene.Play("drag SelfWrittenList 0,5000 0,5000");
        Assert.Equal(3119, grids.localPosition.y);
        Scene.Play("drag SelfWrittenList 0,-5000 0,-5000");
        Assert.Equal(-3119, grids.localPosition.y);
        // Moving the mouse with no button held leaves the list where it was.
        Input.MouseMove(new Vector3(0, 5000, 0));
        Scene.Play("wait 0.2");
        Assert.Equal(-3119, grids.localPosition.y);

        // Nothing in the start taps a row yet. A tapped row grows: the list, 90 taller, goes back to
        // its top and the rows above the grown one sit 45 higher; tapping another row passes the
        // growth on, tapping it again shrinks it.
        Tap(list, 2, 5);
        // After tapping 2 then 5, row 5 is the grown one. Rows 0–4 sit 45 higher, while rows 5 and
        // 6 keep their place. The list is 90 taller, 7480 + 90 = 7570, and sits at -3119 - 45 =
        // -3164.
        Assert.Equal(new[] { 45f, 45f, 45f, 45f, 45f, 0f, 0f }, Enumerable.Range(0, 7).Select(i => list.skills[i].transform.localPosition.y - 3625 + 250 * i));
        Assert.Equal(new[] { -3164f, 7570f }, new[] { grids.localPosition.y, ((RectTransform)grids).sizeDelta.y });
        // Closed, the list opens with no row grown, whether one was grown or just shrunk.
        Scene.Play("CloseSkill\nwait 1\nOpenMenu\nOpenSkill");
        Assert.DoesNotContain(320f, list.skills.Select(r => ((RectTransform)r.transform.GetChild(0)).sizeDelta.y));
        Tap(list, 4, 4);
        Scene.Play("CloseSkill\nwait 1\nOpenMenu\nOpenSkill");
        // Two taps on row 4 grow it and then shrink it, leaving the base height 7480 and the base
        // position -3119.
        Tap(list, 4, 4);
        Assert.Equal(new[] { -3119f, 7480f }, new[] { grids.localPosition.y, ((RectTransform)grids).sizeDelta.y });
    }

    static void Tap(SelfWrittingPanel list, params int[] rows)
    {
        // Each tap waits 0.5 seconds so the size change finishes before the next tap or check.
        foreach (int row in rows) { list.ButtonClick(row); Scene.Play("wait 0.5"); }
    }
}
