/*
 * Builds the mission screen and the level notice in code, adding each component and filling its
 * fields as the editor would. BuildMission is the entry point. It builds the level notice first,
 * then the MissionControl images, then the board, the boss and the result panels. The steps share
 * state through the fields they set: BuildResults reads missionControl, which BuildMission sets,
 * and bossManager, which BuildBoss sets. It also takes the notice's Quit button that
 * BuildLevelNotice returns. Fields that GridManager keeps private are filled by name through
 * reflection in SetField.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the mission screen and the level notice, wired as the editor would.</summary>
public partial class GameScene
{
    /// <summary>
    /// These stay null until BuildMission has run. missionPause is set only in BuildResults, and
    /// levelNoticeControl only in BuildLevelNotice.
    /// </summary>
    public MainLevelNotice levelNoticeControl;
    public MissionControl missionControl;
    public BossManager bossManager;
    public ElimMouseMoveControl elimControl;
    public GridManager gridManager;
    public PausePanel missionPause;

    /// <summary>
    /// The call order matters. BuildResults assigns bossManager.pausePanel and adds listeners to
    /// missionControl's panels, so it needs BuildBoss and the MissionControl setup above to have
    /// run first. It also needs the Quit button that BuildLevelNotice returns.
    /// </summary>
    void BuildMission()
    {
        Button noticeQuit = BuildLevelNotice();
        Transform m = basicScene.mission.transform;
        basicScene.interlude.AddComponent<InterludeManager>();

        missionControl = Child("MissionControl", basicScene.mission).AddComponent<MissionControl>();
        missionControl.bgUp = Ui<Image>("BgUp", m);
        missionControl.bgDown = Ui<Image>("BgDown", m);
        missionControl.skillBg = Ui<Image>("SkillBg", m);
        missionControl.elimateBg = Ui<Image>("ElimateBg", m);
        missionControl.MissionlevelText = Ui<Text>("MissionTitle", m);
        // The three digit images are children of LevelNumber, not of the mission root, so they
        // move with it.
        Transform number = Ui<Image>("LevelNumber", m).transform;
        missionControl.level1 = Ui<Image>("Digit1", number);
        missionControl.level2 = Ui<Image>("Digit2", number);
        missionControl.level3 = Ui<Image>("Digit3", number);
        BuildBoard(m);
        BuildBoss(m);
        BuildResults(m, noticeQuit);
    }

    /// <summary>The level notice on the pre-made panel; gives its Quit button.</summary>
    Button BuildLevelNotice()
    {
        // Child 0, the background that MainControl fades in, is made with the map.
        levelNoticeControl = levelNotice.AddComponent<MainLevelNotice>();
        Transform t = levelNotice.transform;
        levelNoticeControl.missionText = Ui<Text>("NoticeMission", t);
        levelNoticeControl.stText = Ui<Text>("NoticeCost", t);
        levelNoticeControl.bossText = Ui<Text>("NoticeBosses", t);
        levelNoticeControl.stPanel = stPanel;
        levelNoticeControl.goldNotice = goldNotice;
        // Index 0 is the booster's off picture and index 1 its on picture.
        levelNoticeControl.bg = new Sprite[] { Resources.Load<Sprite>("Textures/Main/boosterOff"), Resources.Load<Sprite>("Textures/Main/boosterOn") };
        levelNoticeControl.numSprite = new Sprite[9];
        // The sprites are one-based by name: numSprite[0] is count1 and numSprite[8] is count9.
        for (int i = 0; i < 9; i++) levelNoticeControl.numSprite[i] = Resources.Load<Sprite>("Textures/Main/count" + (i + 1));
        levelNoticeControl.buttons = new Image[3];
        levelNoticeControl.count = new GameObject[3];
        levelNoticeControl.Check = new GameObject[3];
        levelNoticeControl.price = new Text[3];
        levelNoticeControl.panel = new GameObject[3];
        // The booster index is shared by every array filled below. Slot 0 buys chances, slot 1
        // foot and slot 2 damage, so buttons[i], count[i], Check[i], price[i] and panel[i] all
        // belong to the same booster.
        Button[] boosters = { Button("Booster0", t), Button("Booster1", t), Button("Booster2", t) };
        boosters[0].onClick.AddListener(levelNoticeControl.BuyChances);
        boosters[1].onClick.AddListener(levelNoticeControl.BuyFoot);
        boosters[2].onClick.AddListener(levelNoticeControl.BuyDamage);
        for (int i = 0; i < 3; i++)
        {
            // The lambdas below need a copy of the loop index. A C# for loop has one variable
            // shared by all its closures, so capturing i would pass 3 to every MakeSure and Close
            // call.
            int k = i;
            Transform b = boosters[i].transform;
            levelNoticeControl.buttons[i] = b.GetComponent<Image>();
            // The count shows the stock as a digit (child 0) or as none (child 1).
            levelNoticeControl.count[i] = Ui<Image>("Count" + i, b).gameObject;
            Ui<Image>("CountNum", levelNoticeControl.count[i].transform);
            Ui<Image>("CountNone", levelNoticeControl.count[i].transform);
            levelNoticeControl.Check[i] = Panel("Check" + i, b);
            levelNoticeControl.price[i] = Ui<Text>("Price" + i, b);
            // The price shown on each booster and in its buy prompt is set here as the fixed text
            // "900".
            levelNoticeControl.price[i].text = "900";
            levelNoticeControl.panel[i] = Panel("BuyBooster" + i, t);
            Ui<Text>("BuyBoosterText" + i, levelNoticeControl.panel[i].transform).text = "900";
            // Each buy prompt's OK and Close buttons pass their booster's index, for example 1 for
            // the foot booster's prompt.
            Button("BuyBoosterOk" + i, levelNoticeControl.panel[i].transform).onClick.AddListener(() => levelNoticeControl.MakeSure(k));
            Button("BuyBoosterClose" + i, levelNoticeControl.panel[i].transform).onClick.AddListener(() => levelNoticeControl.Close(k));
        }
        Button("Start", t).onClick.AddListener(levelNoticeControl.Sure);
        // The Quit button is returned, not only wired, because BuildResults adds a second listener
        // to it.
        Button quit = Button("NoticeQuit", t);
        quit.onClick.AddListener(levelNoticeControl.Quit);
        return quit;
    }

    /// <summary>
    /// The board: rows "Row1".."Row7" of cells "Column1".."Column7" (the names ElimMouseMoveControl
    /// reads), 0.16 apart as the water strips are; colour blocks on layer 9 with colliders that
    /// don't overlap, so a press at a cell's position hits its block.
    /// </summary>
    void BuildBoard(Transform m)
    {
        // The Layout, Board and Ropes holders are siblings under the mission root. Cell positions
        // are set in world space, so the holders add no offset.
        gridManager = Child("GridManager", m.gameObject).AddComponent<GridManager>();
        GameObject layout = Child("Layout", m.gameObject), board = Child("Board", m.gameObject), ropes = Child("Ropes", m.gameObject);
        // Row i and column j sit at (0.16j, -0.16i). For example, Row3/Column5 has i=2 and j=4,
        // which gives (0.64, -0.32). The layout cell at the same row and column shares that
        // position.
        for (int i = 0; i < 7; i++)
        {
            GameObject row = Child("Row" + (i + 1), board), loRow = Child("LayoutRow" + (i + 1), layout);
            GameObject[] cells = new GameObject[7], lo = new GameObject[7];
            for (int j = 0; j < 7; j++)
            {
                (cells[j] = Child("Column" + (j + 1), row)).transform.position = new Vector3(0.16f * j, -0.16f * i, 0);
                (lo[j] = Child("LayoutCell" + (j + 1), loRow)).transform.position = cells[j].transform.position;
            }
            // The field names are built from the one-based row number: row index 0 fills gridsRow1
            // and gridsLO1, and row index 6 fills gridsRow7 and gridsLO7. A misspelled name would
            // fail only at run time, in SetField.
            SetField(gridManager, "gridsRow" + (i + 1), cells);
            SetField(gridManager, "gridsLO" + (i + 1), lo);
        }
        // Slots 1-7 hold the ropes between a cell and the one to its right, 8-13 those between two rows.
        for (int k = 0; k < 13; k++)
        {
            GameObject[] slots = new GameObject[7];
            for (int j = 0; j < 7; j++)
                (slots[j] = Child("Rope" + (k + 1) + "_" + (j + 1), ropes)).transform.position = k < 7 ? new Vector3(0.16f * j + 0.08f, -0.16f * k, 0) : new Vector3(0.16f * j, -0.16f * (k - 7) - 0.08f, 0);
            SetField(gridManager, "gridsRope" + (k + 1), slots);
        }
        SetField(gridManager, "BGLump", new GameObject[] { MissionPrefab("lumpRed"), MissionPrefab("lumpWhite") });
        // Only entries 8 to 15 are filled, with names[k-8]: entry 8 is stone and entry 15 is
        // snow2. Entries 0 to 7 stay null.
        GameObject[] los = new GameObject[16];
        string[] names = { "stone", "wood", "ice", "fire", "fire2", "box", "snow", "snow2" };
        for (int k = 8; k < 16; k++) los[k] = MissionPrefab(names[k - 8]);
        SetField(gridManager, "LOLump", los);
        // The row strip stands over row 0 and the column strip over column 0; each is moved by 0.16 a line.
        GameObject waterCol = MissionPrefab("waterCol"), waterRow = MissionPrefab("waterRow");
        // 0.48 is three steps of 0.16, the middle of the seven lines. So the column strip is
        // centred on the board's height, and the row strip on its width.
        waterCol.transform.position = new Vector3(0, -0.48f, 0);
        waterRow.transform.position = new Vector3(0.48f, 0, 0);
        SetField(gridManager, "waterEffect", new GameObject[] { waterCol, waterRow });
        SetField(gridManager, "ropeLump", new GameObject[] { MissionPrefab("ropeRight"), MissionPrefab("ropeDown") });
        GameObject[] colors = new GameObject[6];
        for (int k = 0; k < 6; k++)
        {
            // A colour entry with "(Clone)" in it names its prefab without that suffix. The same
            // cleaned name picks the sprite and the food chip further on.
            colors[k] = MissionPrefab(COLOR_DEFINE.Color[k].Replace("(Clone)", ""));
            colors[k].layer = 9;
            // 0.14 is less than the 0.16 spacing, so neighbouring tiles leave a 0.02 gap. A press
            // at a cell's centre therefore lands inside one tile's collider only.
            colors[k].AddComponent<Collider>().size = new Vector3(0.14f, 0.14f, 1);
        }
        SetField(gridManager, "colorLump", colors);

        elimControl = Child("ElimMouseMoveControl", m.gameObject).AddComponent<ElimMouseMoveControl>();
        elimControl.lightLump = new Sprite[6];
        elimControl.colorLump = new Sprite[6];
        for (int k = 0; k < 6; k++)
        {
            // The texture names are lower-case, and the light version adds "Light". The same
            // sprite is put both on the prefab's Image and in colorLump, so the two always match.
            string colour = COLOR_DEFINE.Color[k].Replace("(Clone)", "").ToLower();
            elimControl.colorLump[k] = colors[k].GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Mission/" + colour);
            elimControl.lightLump[k] = Resources.Load<Sprite>("Textures/Mission/" + colour + "Light");
        }
        // The link drawn between two linked blocks, its light running through three frames.
        elimControl.lightLink = MissionPrefab("LightLink");
        LightLinkCon link = elimControl.lightLink.AddComponent<LightLinkCon>();
        // The three frames go into the list in order, link0 to link2.
        for (int k = 0; k < 3; k++) link.lights.Add(Resources.Load<Sprite>("Textures/Mission/link" + k));
        elimControl.lightParent = Child("Links", m.gameObject);
    }

    void BuildBoss(Transform m)
    {
        bossManager = Child("BossManager", m.gameObject).AddComponent<BossManager>();
        bossManager.boss = Button("Boss", m).gameObject;
        bossManager.boss.GetComponent<Button>().onClick.AddListener(bossManager.OpenBossTips);
        bossManager.bosses = Ui<Image>("BossesLeft", m);
        // The damage bar: its fourth child is the marker that runs along its edge.
        bossManager.hpSlider = Ui<Slider>("HpSlider", m);
        // The bar's parts are created under the slider in this order, which puts the marker
        // fourth.
        foreach (string part in new[] { "HpBackground", "HpFill", "HpFrame", "HpMarker" }) Ui<Image>(part, bossManager.hpSlider.transform);
        bossManager.bgSlider = Ui<Slider>("HpBgSlider", m);
        bossManager.bossHP = Ui<Text>("BossHP", m);
        bossManager.effects = Ui<Image>("ChancesEffect", m).gameObject;
        bossManager.effects.SetActive(false);
        bossManager.nullImage = Panel("BossBusy", m);
        // Shown while the boss enters, acts or falls, it takes the presses meant for the board: it
        // covers the board in front of the tiles.
        bossManager.nullImage.transform.position = new Vector3(0.48f, -0.48f, -1);
        // The cover is centred on the board, like the water strips, and sits at z=-1 so it is in
        // front of the tiles. Its 1.2 square runs from -0.12 to 1.08 on each axis. That spans the
        // tiles' outer edges, from -0.07 to 1.03.
        bossManager.nullImage.AddComponent<Collider>().size = new Vector3(1.2f, 1.2f, 1);
        bossManager.half = Panel("HalfCover", m);
        bossManager.chaaces1 = Ui<Image>("Chances1", m);
        bossManager.chances2 = Ui<Image>("Chances2", m);
        bossManager.skillInstance = Child("SkillInstance", m.gameObject).AddComponent<SpriteRenderer>();
        bossManager.skillInstance.gameObject.AddComponent<SkillInstanceRotate>();
        bossManager.skillInstance.gameObject.SetActive(false);
        bossManager.boosCure = MissionPrefab("Cure");
        bossManager.boosCure.AddComponent<DestroySelf>();
        bossManager.foodChips = new GameObject[6];
        // There is one chip per colour, in the same index order as the colour tiles and their
        // sprites.
        for (int k = 0; k < 6; k++) bossManager.foodChips[k] = MissionPrefab("Chip" + COLOR_DEFINE.Color[k].Replace("(Clone)", ""));

        bossManager.bossSkillTips = Panel("BossTips", m);
        Ui<Image>("BossTipsFrame", bossManager.bossSkillTips.transform);
        bossManager.tips = Ui<Text>("BossTipsText", bossManager.bossSkillTips.transform);
        Button("CloseBossTips", bossManager.bossSkillTips.transform).onClick.AddListener(bossManager.CloseBossTips);

        // Four skill slots: the fill (child 0), the frame, the tip, the light and the boss's cover.
        bossManager.skills = new GameObject[4];
        bossManager.SkillLights = new Transform[4];
        bossManager.nianYe = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = bossManager.skills[i] = Button("Skill" + i, m).gameObject;
            // Each slot knows its own index, 0 to 3, which matches its position in skills,
            // SkillLights and nianYe.
            slot.AddComponent<SkillButtonClick>().i = i;
            Ui<Image>("SkillFill", slot.transform);
            Ui<Image>("SkillFrame", slot.transform);
            Panel("SkillTip", slot.transform);
            bossManager.SkillLights[i] = Ui<Image>("SkillLight", slot.transform).transform;
            bossManager.nianYe[i] = Panel("SkillCover", slot.transform);
            NianYe cover = bossManager.nianYe[i].AddComponent<NianYe>();
            cover.nianye0 = Panel("CoverDrop", bossManager.nianYe[i].transform);
            cover.nianye1 = Panel("CoverStain", bossManager.nianYe[i].transform);
        }
        // The links a skill needs, shown while its slot is held: the mask, then the frame with the links.
        bossManager.showLinkPanel = Panel("ShowLinkPanel", m);
        Transform links = bossManager.showLinkPanel.transform;
        Button("CloseLink", links).onClick.AddListener(bossManager.CloseLink);
        Transform frame = Ui<Image>("LinkBox", links).transform;
        Ui<Image>("LinkFrame", frame);
        bossManager.movements = new Image[6];
        // The six link images and the six clip sprites share indices 0 to 5.
        for (int k = 0; k < 6; k++) bossManager.movements[k] = Ui<Image>("Link" + k, frame);
        bossManager.clips = new Sprite[6];
        for (int k = 0; k < 6; k++) bossManager.clips[k] = Resources.Load<Sprite>("Textures/Mission/clip" + k);

        MissionPanelCon panel = Child("MissionPanelCon", m.gameObject).AddComponent<MissionPanelCon>();
        panel.skillShade = Panel("SkillShade", m);
        Ui<Image>("ShadeTop", panel.skillShade.transform);
        Ui<Image>("ShadeBottom", panel.skillShade.transform);
    }

    void BuildResults(Transform m, Button noticeQuit)
    {
        // The victory, defeat, continue and level-up panels all hang off MissionControl. The pause
        // panel below belongs to bossManager instead.
        MissionControl mc = missionControl;
        mc.mask = Panel("MissionMask", m);
        mc.expSlider = Ui<Slider>("ExpSlider", m);
        mc.levelText = Ui<Text>("ExpLevel", mc.expSlider.transform);
        mc.expSlider.gameObject.SetActive(false);

        mc.VectoryPanel = Panel("VictoryPanel", m);
        Transform v = mc.VectoryPanel.transform;
        VectoryPanel victory = mc.VectoryPanel.AddComponent<VectoryPanel>();
        victory.stPanel = stPanel;
        victory.mask2 = Panel("VictoryMask", v);
        mc.rewardGoldText = Ui<Text>("VictoryGold", v);
        mc.rewardExpText = Ui<Text>("VictoryExp", v);
        // The same array is held by both MissionControl and the victory panel. Index 1 is the Next
        // button, which nextLevelButton also points at.
        mc.vectoryButtons = victory.buttons = new Button[] { Button("VictoryRestart", v), Button("VictoryNext", v), Button("VictoryQuit", v) };
        mc.vectoryButtons[0].onClick.AddListener(victory.Restart);
        mc.vectoryButtons[1].onClick.AddListener(victory.Next);
        mc.vectoryButtons[2].onClick.AddListener(victory.Quit);
        mc.nextLevelButton = mc.vectoryButtons[1].gameObject;
        // The level notice opened over the victory covers its buttons until it is left.
        mc.vectoryButtons[0].onClick.AddListener(victory.Mask);
        // Listeners run in the order they were added. So Restart or Next runs before Mask on the
        // same click.
        mc.vectoryButtons[1].onClick.AddListener(victory.Mask);
        // The notice's Quit button now runs both the notice's own Quit and the victory's ReMask.
        noticeQuit.onClick.AddListener(victory.ReMask);

        mc.DefeatedPanel = Panel("DefeatPanel", m);
        Transform d = mc.DefeatedPanel.transform;
        DefeatedPanel defeat = mc.DefeatedPanel.AddComponent<DefeatedPanel>();
        defeat.stPanel = stPanel;
        mc.defeatedGoldText = Ui<Text>("DefeatGold", d);
        mc.defeatedExpText = Ui<Text>("DefeatExp", d);
        mc.defeatedButtons = new Button[] { Button("DefeatRestart", d), Button("DefeatQuit", d) };
        mc.defeatedButtons[0].onClick.AddListener(defeat.Restart);
        mc.defeatedButtons[1].onClick.AddListener(defeat.Quit);

        mc.continuePanel = Panel("ContinuePanel", m);
        ContinuePanel cont = mc.continuePanel.AddComponent<ContinuePanel>();
        cont.gold = Ui<Text>("ContinueGold", mc.continuePanel.transform);
        Button("Continue", mc.continuePanel.transform).onClick.AddListener(cont.Continue);
        Button("Abandon", mc.continuePanel.transform).onClick.AddListener(cont.Abandon);

        mc.levelUpPanel = Panel("LevelUpPanel", m);
        LevelUpPanel up = mc.levelUpPanel.AddComponent<LevelUpPanel>();
        up.BG = Ui<Image>("LevelUpRays", mc.levelUpPanel.transform).transform;
        up.speed = 30;
        up.levelText = Ui<Text>("LevelUpLevel", mc.levelUpPanel.transform);
        up.stText = Ui<Text>("LevelUpStamina", mc.levelUpPanel.transform);
        up.footText = Ui<Text>("LevelUpLinks", mc.levelUpPanel.transform);

        // The pause panel: its background (child 0) fades in; it asks before a restart or leaving.
        bossManager.pausePanel = Panel("PausePanel", m);
        Transform p = bossManager.pausePanel.transform;
        missionPause = bossManager.pausePanel.AddComponent<PausePanel>();
        // The PausePanel component keeps a reference to its own object, and also to the notice and
        // stamina panels it is given.
        missionPause.pausePanel = bossManager.pausePanel;
        missionPause.stPanel = stPanel;
        missionPause.levelNotice = levelNotice;
        Ui<Image>("PauseBackground", p);
        missionPause.makeSurePanel = Panel("MakeSure", p);
        missionPause.noticeImage = Ui<Image>("MakeSureText", missionPause.makeSurePanel.transform);
        // Index 0 is the restart prompt and index 1 the leave prompt.
        missionPause.Notice = new Sprite[] { Resources.Load<Sprite>("Textures/Mission/sureRestart"), Resources.Load<Sprite>("Textures/Mission/sureQuit") };
        Button("Pause", m).onClick.AddListener(missionPause.ShowPausePanel);
        Button("PauseContinue", p).onClick.AddListener(missionPause.Continue);
        Button restart = Button("PauseRestart", p);
        restart.onClick.AddListener(() => missionPause.MakeSure(1));
        // One click on Restart runs MakeSure(1) and then Restart, in that order.
        restart.onClick.AddListener(missionPause.Restart);
        Button("PauseHome", p).onClick.AddListener(() => missionPause.MakeSure(2));
        Button("PauseSure", missionPause.makeSurePanel.transform).onClick.AddListener(missionPause.Sure);
        Button("PauseNo", missionPause.makeSurePanel.transform).onClick.AddListener(missionPause.No);
    }

    /// <summary>A prefab under the scene's prefab holder.</summary>
    GameObject MissionPrefab(string name)
    {
        // The object's name also names its texture, so "lumpRed" gets Textures/Mission/lumpRed. If
        // no such texture exists, Resources.Load returns null and the Image has no sprite.
        GameObject go = Ui<Image>(name, prefabs.transform).gameObject;
        go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Mission/" + name);
        return go;
    }

    /// <summary>Sets a field the editor serializes, private ones included.</summary>
    static void SetField(object target, string field, object value)
    {
        // The lookup uses the target's runtime type. If no field of that exact name is found,
        // GetField returns null and SetValue throws a NullReferenceException. The value must be
        // assignable to the field's type, or SetValue throws an ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
