/*
 * Drives the store's egg panel and checks what it keeps in PlayerPrefs and in the save. Each test
 * starts a fresh save and seeds PlayerPrefs or the user row before the game starts. When server
 * time is needed, it starts the local server with Daily.Online. It then reaches the map and opens
 * the store by activating its panel. Clicks go through Scene.Play, and saved values are read only
 * after UserManager's Init methods reload them, so each check sees what was written, not only what
 * is on screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Eggs refreshed by server time, bought, opened, rewards saved (DrawPanel).</summary>
public class EggsTests
{
    /// <summary>
    /// Price per egg type, indexed by the type id stored under eggId0-2; a slot holding id 2 shows
    /// and charges 1500.
    /// </summary>
    static readonly int[] Cost = { 300, 800, 1500 };

    /// <summary>
    /// The same arithmetic the panel is expected to store under lastDay, taken from the local
    /// clock: year times 365, plus month times 30, plus day.
    /// </summary>
    static int TodayKey { get { DateTime n = DateTime.Now; return n.Year * 365 + n.Month * 30 + n.Day; } }

    static void Gold(SQLiteHelper db, int gold)
    {
        db.UpdateValues("user", new string[] { "gold" }, new string[] { gold.ToString() }, "id", "=", "1");
    }

    /// <summary>
    /// Reloads the item, skill and pet lists, then counts every item unit plus each skill and pet;
    /// a fresh save counts 0.
    /// </summary>
    static int Owned()
    {
        Daily.UserManager.InitItemData();
        Daily.UserManager.InitSkillData();
        Daily.UserManager.InitPetData();
        return Daily.UserManager.itemList.Sum(i => i.quantity) + Daily.UserManager.skillList.Count + Daily.UserManager.petList.Count;
    }

    // Until the menu bar is built, the store is opened as its button opens it.
    static DrawPanel Store(GameScene s)
    {
        s.storePanel.SetActive(true);
        return s.storePanel.GetComponent<DrawPanel>();
    }

    [Fact]
    public void FirstServerTimeRerollsEggsThenBuyingOneOpensItAndSavesWhatItShows()
    {
        Scene.Fresh();
        Daily.Save(db => Gold(db, 5000));
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            int stamina = Daily.UserManager.vo.stamina;
            DrawPanel d = Store(s);
            // eggId2 is the last slot key, so its presence means the first server time has rolled
            // all three slots.
            Daily.Wait(() => PlayerPrefs.HasKey("eggId2"));
            Assert.Equal(TodayKey, PlayerPrefs.GetInt("lastDay"));
            int type = PlayerPrefs.GetInt("eggId0");
            Assert.Equal(type.ToString(), d.eggs[0].name);
            Assert.Equal(Cost[type].ToString(), d.price[0].text);
            // The slot's parent holds five children while the egg is shut; buying drops it to
            // four.
            Assert.Equal(5, d.eggs[0].transform.parent.childCount);

            Scene.Play("Slot0/" + type);
            Assert.True(Engine.Find("EggPreview" + type) != null);
            Scene.Play("BuyEgg");
            Assert.Equal(2, PlayerPrefs.GetInt("open0"));
            Assert.False(d.eggs[0].GetComponent<Button>().enabled);
            Assert.Equal(4, d.eggs[0].transform.parent.childCount);
            Assert.True(Engine.Find("ShowReward") != null);
            string[] shown = d.rewards.Where(r => r.activeSelf).Select(r => r.transform.GetChild(0).GetComponent<Text>().text).ToArray();
            // Type 2 draws twice and the others once; one more shown row, the last, holds the
            // stamina gained, read from its text after the first two characters.
            int draws = type == 2 ? 2 : 1;
            Assert.Equal(draws + 1, shown.Length);
            int duplicates = shown.Take(draws).Count(t => t.Contains("已拥有"));
            Daily.UserManager.InitUserData();
            // Each duplicate refunds 80% of the price, truncated: for type 1, one duplicate leaves
            // 5000 - 800 + 640 = 4840.
            Assert.Equal(5000 - Cost[type] + duplicates * (int)(0.8f * Cost[type]), Daily.UserManager.vo.money);
            Assert.Equal(Daily.UserManager.vo.money.ToString(), s.mainControl.goldText.text);
            Assert.Equal(stamina + int.Parse(shown[draws].Substring(2)), Daily.UserManager.vo.stamina);
            Assert.True(Owned() >= draws - duplicates);
            Scene.Play("CloseReward");
            Assert.Null(Engine.Find("ShowReward"));
        }
    }

    [Fact]
    public void OfflineSavedEggsComeBackOpenedOneStaysShutAndBuyingNeedsTheTypesPrice()
    {
        Scene.Fresh();
        int[] ids = { 0, 2, 1 };
        for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("eggId" + i, ids[i]);
        PlayerPrefs.SetInt("open2", 2);
        // No server runs, so the saved slot ids are kept as they are, and open2 = 2 shows slot 2
        // already opened with clipsSprite[1].
        GameScene s = Daily.Map();
        int stamina = Daily.UserManager.vo.stamina;
        DrawPanel d = Store(s);
        Scene.Frames(2);
        Assert.Equal("0,2,1", string.Join(",", d.eggs.Select(e => e.name)));
        Assert.Equal("1500", d.price[1].text);
        Assert.False(d.eggs[2].GetComponent<Button>().enabled);
        Assert.Same(d.clipsSprite[1], d.eggs[2].GetComponent<Image>().sprite);
        Assert.Equal(4, d.eggs[2].transform.parent.childCount);

        // Slot 1 holds type 2 at 1500, more than a fresh save's gold, so the gold notice shows and
        // nothing is bought or opened.
        Scene.Play("Slot1/2");
        Scene.Play("BuyEgg");
        Assert.True(s.goldNotice.activeSelf);
        Assert.NotEqual(2, PlayerPrefs.GetInt("open1"));
        Assert.Equal(0, Owned());

        Scene.Play("Slot0/0");
        Scene.Play("BuyEgg");
        Daily.UserManager.InitUserData();
        // 700 is a fresh save's 1000 gold minus type 0's 300.
        Assert.Equal(700, Daily.UserManager.vo.money);
        Assert.InRange(Daily.UserManager.vo.stamina, stamina + 1, stamina + 2);
        Assert.Equal(1, Owned());
        Assert.Equal(2, PlayerPrefs.GetInt("open0"));
    }

    [Fact]
    public void PaidRefreshShowsTheGoldLeftOnTheMap()
    {
        MissionHelp.Map();
        MissionHelp.Type("OpenMenu\nOpenStore\nRefreshEggs\nSureRefresh");
        Assert.Equal("2", MissionHelp.Game.mainControl.goldText.text);
    }

    [Fact]
    public void SameDayPollKeepsEggsPaidRefreshCosts998AndOlderStoredDayRerolls()
    {
        Scene.Fresh();
        for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("eggId" + i, 0);
        PlayerPrefs.SetInt("open0", 2);
        PlayerPrefs.SetInt("refreash1", 2);
        PlayerPrefs.SetInt("refreash2", 2);
        PlayerPrefs.SetInt("lastDay", TodayKey);
        Daily.Save(db => Gold(db, 997));
        using (Daily.Online())
        {
            GameScene s = Daily.Map();
            DrawPanel d = Store(s);
            // storeTime is private; it turns nonzero once server time reaches the panel, and the
            // 60 frames give a poll time to run against the stored lastDay.
            Daily.Wait(() => Daily.Get<int>(d, "storeTime") != 0);
            Scene.Frames(60);
            Assert.Equal(2, PlayerPrefs.GetInt("open0"));

            Scene.Play("RefreshEggs");
            Scene.Play("SureRefresh");
            // 997 gold is one short of the 998 refresh price.
            Assert.True(s.goldNotice.activeSelf);
            Daily.UserManager.vo.money = 1000;
            Scene.Play("SureRefresh");
            // The refresh shuts slot 0 again (open0 back to 1), hides the button and records
            // refreshButton = 2; 1000 - 998 leaves 2 saved.
            Assert.Equal(1, PlayerPrefs.GetInt("open0"));
            Assert.False(d.refreshButton.activeSelf);
            Assert.Null(Engine.Find("RefreshSure"));
            Assert.Equal(2, PlayerPrefs.GetInt("refreshButton"));
            Daily.UserManager.InitUserData();
            Assert.Equal(2, Daily.UserManager.vo.money);

            // A stored day of 0 differs from today, so the next poll rerolls, shows the refresh
            // button again and stores today's key.
            PlayerPrefs.SetInt("lastDay", 0);
            Daily.Wait(() => d.refreshButton.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("refreshButton"));
            Assert.Equal(TodayKey, PlayerPrefs.GetInt("lastDay"));
        }
    }
}
