using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yishimu;

/// <summary>A returning player (first panel seen, guide done) on the map of the game as the start builds it.</summary>
public static class Map
{
    /// <summary>Starts the game, the save set up first if asked, and enters the map with R.</summary>
    public static GameScene Start(System.Action<SQLiteHelper> save = null)
    {
        Scene.Fresh();
        Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        if (save != null)
        {
            SingleTon<DBManager>.Instance.init();
            save(SingleTon<DBManager>.Instance.db);
        }
        return Enter();
    }

    /// <summary>As after a restart: the same save, nothing in memory.</summary>
    public static GameScene Restart()
    {
        Scene.Restart();
        return Enter();
    }

    static GameScene Enter()
    {
        GameScene s = Scene.Start();
        Scene.Play("R");
        return s;
    }

    public static void Set(string table, string column, object value)
    {
        SingleTon<DBManager>.Instance.db.UpdateValues(table, new[] { column }, new[] { value.ToString() }, "id", "=", "1");
    }

    /// <summary>The saved values of one column, row by row.</summary>
    public static string Saved(string table, string column)
    {
        System.Data.IDataReader reader = SingleTon<DBManager>.Instance.db.ReadFullTable(table);
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
        while (reader.Read()) values.Add(reader.GetValue(reader.GetOrdinal(column)).ToString());
        reader.Close();
        return string.Join(";", values);
    }
}

public class MenuTests
{
    static float Alpha(GameObject panel) { return panel.transform.GetChild(0).GetComponent<Image>().color.a; }

    [Fact]
    public void BarAndPanelsSlideInAndOutAndClosingOneHidesAllOpenPanels()
    {
        GameScene s = Map.Start();
        ButtonManager m = s.menu;
        Scene.Play("OpenMenu\nwait 0.5");
        Assert.True(m.isOpen && Engine.Find("CloseMenu") != null && Engine.Find("OpenMenu") == null);
        Assert.Equal(11f, m.buttonPanel.localPosition.x, 2);
        // A drag of the button list ends on the nearest of its eight stops.
        Scene.Play("drag MenuList -180,0");
        Assert.Equal(2f / 7, m.scrollRect.horizontalNormalizedPosition, 5);
        Scene.Play("drag MenuList -400,0");
        Assert.Equal(6f / 7, m.scrollRect.horizontalNormalizedPosition, 5);
        Scene.Play("CloseMenu");
        Assert.Equal(0f, m.scrollRect.horizontalNormalizedPosition);
        Scene.Play("wait 0.3");
        Assert.True(!m.isOpen && Engine.Find("OpenMenu") != null && Engine.Find("CloseMenu") == null);
        Assert.Equal(929f, m.buttonPanel.localPosition.x, 2);

        // A panel comes in from the left while its backdrop darkens from clear to 150/255.
        Scene.Play("OpenSet");
        Assert.True(s.setPanel.transform.localPosition.x < -600 && Alpha(s.setPanel) < 0.3f);
        Scene.Play("wait 0.3");
        Assert.Equal(0f, s.setPanel.transform.localPosition.x, 2);
        Assert.Equal(150f / 255, Alpha(s.setPanel), 3);

        Scene.Play("OpenMakerList");
        Assert.True(Engine.Find("MakerList") != null && Engine.Find("Settings") == null);
        Scene.Play("wait 0.3\nCloseMakerList\nwait 0.3");
        Assert.True(Engine.Find("Settings") != null);
        Assert.Equal(-1200f, s.setPanel.transform.GetChild(2).localPosition.x, 2);

        Scene.Play("OpenUser\nwait 0.3\nCloseSet\nwait 0.1");
        Assert.True(s.setPanel.activeSelf && s.userPanel.activeSelf);
        Scene.Play("wait 0.15");
        Assert.Equal(-1200f, s.setPanel.transform.localPosition.x, 2);
        Assert.False(s.setPanel.activeSelf || s.userPanel.activeSelf || s.setPanel.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(0f, Alpha(s.setPanel), 3);

        // The activity card rises under its button and sinks again; the pet panel slides as the others.
        Scene.Play("OpenActivity\nwait 0.3");
        Assert.Equal(0.3f, m.activitySprite.position.y, 3);
        Assert.Equal(m.activityButton.position.x, m.activitySprite.position.x, 3);
        Scene.Play("CloseActivity\nwait 0.3");
        Assert.False(s.activityPanel.activeSelf);
        Scene.Play("OpenPet\nwait 0.3");
        Assert.Equal(150f / 255, Alpha(m.petPanel), 3);
        Scene.Play("ClosePet\nwait 0.3");
        Assert.False(m.petPanel.activeSelf);
    }
}
