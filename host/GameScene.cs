using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the Main scene: builds the objects that the game's scripts need and
/// wires their fields and listeners as the editor would (the scenes themselves can't be had). The
/// parts of the scene are built in the files beside this one. Everything is built under an inactive
/// root, which the scene load activates, so every Awake runs before any Start, GameControl's first.
/// </summary>
public partial class GameScene
{
    /// <summary>The Main scene once it is built.</summary>
    public static GameScene Current;
    public GameObject root;
    public GameControl gameControl;
    public BasicScene basicScene;
    public MainControl mainControl;
    public MainDataControl mainData;
    public FirstPanel firstPanel;
    public GuideManager guide;
    // Panels that more than one part of the scene opens or wires.
    public GameObject levelNotice, stPanel, shop, goldNotice;
    public GameObject userPanel, signPanel, setPanel, skillShopPanel, storePanel, activityPanel, robotPanel;
    /// <summary>Every panel the parts build, whose showing and closing the start reports.</summary>
    public readonly List<GameObject> panels = new List<GameObject>();
    GameObject prefabs;
    List<GameObject> levelButtons;

    public static GameScene Build()
    {
        GameScene s = new GameScene();
        s.root = new GameObject("Scene");
        s.root.SetActive(false);
        s.prefabs = s.Child("Prefabs", s.root);
        s.prefabs.SetActive(false);
        s.gameControl = s.Child("GameControl", s.root).AddComponent<GameControl>();
        s.Child("SignTimeManager", s.root).AddComponent<SignTimeManager>();
        s.Child("NetWorkManager", s.root).AddComponent<NetWorkManager>();
        s.Child("TestPools", s.root).AddComponent<TestPools>();
        s.basicScene = s.Child("BasicScene", s.root).AddComponent<BasicScene>();
        Transform screens = s.basicScene.transform;
        s.basicScene.startScene = s.Screen("StartScene", screens);
        s.basicScene.main = s.Screen("Main", screens);
        s.basicScene.mission = s.Screen("Mission", screens);
        s.basicScene.package = s.Screen("Package", screens);
        s.basicScene.store = s.Screen("Store", screens);
        s.basicScene.pet = s.Screen("Pet", screens);
        s.basicScene.interlude = s.Screen("Interlude", screens);
        // A press anywhere on the start screen enters the game, as R does.
        s.basicScene.startScene.AddComponent<MainGameCon>();
        s.levelNotice = s.Panel("LevelNotice", screens);
        s.stPanel = s.Panel("StPanel", screens);
        s.shop = s.Panel("Shop", screens);
        s.goldNotice = s.Panel("GoldNotice", screens);
        Transform main = s.basicScene.main.transform;
        s.userPanel = s.Panel("UserPanel", main);
        s.signPanel = s.Panel("SignPanel", main);
        s.setPanel = s.Panel("SetPanel", main);
        s.skillShopPanel = s.Panel("SkillShopPanel", main);
        s.storePanel = s.Panel("StorePanel", main);
        s.activityPanel = s.Panel("ActivityPanel", main);
        s.robotPanel = s.Panel("RobotPanel", main);
        s.BuildMain(s.basicScene.main);
        s.BuildMenu();
        s.BuildDaily();
        s.BuildPet();
        s.BuildMission();
        s.BuildGuide(s.basicScene.transform);
        return s;
    }

    void BuildMain(GameObject main)
    {
        mainControl = main.AddComponent<MainControl>();
        mainData = main.AddComponent<MainDataControl>();
        Transform t = main.transform;
        mainControl.goldText = Ui<Text>("GoldText", t);
        mainControl.headImage = Ui<Image>("HeadImage", t);
        mainControl.userHeadImage = Ui<Image>("UserHeadImage", t);
        mainControl.mainLevelNotice = levelNotice;
        Ui<Image>("NoticeBackground", mainControl.mainLevelNotice.transform);
        mainControl.waittingPanel = Panel("WaittingPanel", t);
        Button("WaittingClose", mainControl.waittingPanel.transform).onClick.AddListener(mainControl.CloseWaitting);
        // The plus buttons beside stamina and gold on the map, and the stamina icon that opens the potions.
        Button("StaminaIcon", t).onClick.AddListener(() => stPanel.SetActive(true));
        Button("StaminaPlus", t).onClick.AddListener(mainControl.OpenSTBuyPanel);
        Button("GoldPlus", t).onClick.AddListener(mainControl.OpenGoldBuyPanel);

        mainData.stText = Ui<Text>("StaminaText", t);
        mainData.StNoticeText = Ui<Text>("StaminaTimeText", t);
        mainData.levelText = Ui<Text>("LevelText", t);
        mainData.levelText.gameObject.AddComponent<UITextGradient>();
        mainData.numSprite = new Sprite[10];
        for (int i = 0; i < 10; i++) mainData.numSprite[i] = Resources.Load<Sprite>("Textures/Mission/num" + i);
        // Each level button holds its lock (child 0) and its arrow (child 1), which blinks; a level
        // button's name is its mission id. The first three, which the tutorial walks through, are
        // buttons calling Mission1.LoadMission; the others are on layer 8 with a collider, as
        // MainControl's raycast reads them. The last one, past the level table, is the next
        // chapter's, which shows the waiting panel; it holds its arrow alone.
        mainData.locks = new List<GameObject>();
        levelButtons = new List<GameObject>();
        GameObject levels = Child("Levels", main);
        int levelCount = Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<LevelData>("levelData").Count;
        for (int i = 0; i <= levelCount; i++)
        {
            GameObject button = Ui<Image>(i.ToString(), levels.transform).gameObject;
            button.transform.localPosition = new Vector3(i * 150, 0, 0);
            if (i < 3)
            {
                int k = i;
                Mission1 m = button.AddComponent<Mission1>();
                m.mainLevelNotice = levelNotice;
                button.AddComponent<Button>().onClick.AddListener(() => m.LoadMission(k));
            }
            else
            {
                button.layer = 8;
                button.AddComponent<Collider>().size = new Vector3(100, 100, 1);
            }
            // The lock catches a press while it shows, in front of the button, on another layer.
            // The next chapter's button is no level, so it has none.
            if (i < levelCount)
            {
                GameObject locked = Ui<Image>("Lock", button.transform).gameObject;
                locked.transform.localPosition = new Vector3(0, 0, -1);
                locked.AddComponent<Collider>().size = new Vector3(100, 100, 1);
                mainData.locks.Add(locked);
            }
            Ui<Image>("Arrow", button.transform).gameObject.AddComponent<BLNControl>();
            levelButtons.Add(button);
        }
        mainData.signImage = new Image[7];
        mainData.SignImageNum = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            mainData.signImage[i] = Ui<Image>("SignImage" + i, t);
            mainData.SignImageNum[i] = Ui<Text>("SignImageNum" + i, t);
        }
        mainData.robotRequestParents = Ui<RectTransform>("RequestList", t);
        mainData.robotRequestGrids = RobotRow("RequestRow");
        mainData.requestTips = Panel("RequestTips", t);
        mainData.requestTips.SetActive(true);
        mainData.panel1Parents = Ui<RectTransform>("GiftList", t);
        mainData.panel1Grids = RobotRow("GiftRow");
        mainData.panel2Parents = Ui<RectTransform>("SendList", t);
        mainData.panel2Grids = RobotRow("SendRow");

        BuildStamina();
        BuildShop();
        BuildFirstPanel(t);
        BuildOthers(t);
    }

    /// <summary>The stamina potions: child texts, a button per potion and Quit; short of potions it opens the shop.</summary>
    void BuildStamina()
    {
        StPanel st = stPanel.AddComponent<StPanel>();
        stPanel.AddComponent<UserStMedicine>();
        Transform t = stPanel.transform;
        st.st = Ui<Text>("StPanelStamina", t);
        st.st1Text = Ui<Text>("Potion1Count", t);
        st.st2Text = Ui<Text>("Potion2Count", t);
        st.st3Text = Ui<Text>("Potion3Count", t);
        st.buyStPanel = shop;
        Button("UseST1", t).onClick.AddListener(st.UseST1);
        Button("UseST2", t).onClick.AddListener(st.UseST2);
        Button("UseST3", t).onClick.AddListener(st.UseST3);
        Button("StQuit", t).onClick.AddListener(st.Quit);
    }

    /// <summary>
    /// The shop: its backdrop (child 0, which closes it), the stamina page (child 1, as StPanel and
    /// BuyStPanel.Quit read it), the gold page and the diamond page, swiped between by BuyPanelCon;
    /// and the gold notice that a purchase short of gold shows.
    /// </summary>
    void BuildShop()
    {
        Transform t = shop.transform;
        BuyStPanel buy = shop.AddComponent<BuyStPanel>();
        buy.stPanel = stPanel;
        Button("ShopBackdrop", t).onClick.AddListener(buy.Quit);
        mainControl.bPanel = shop;
        mainControl.stbPanel = Panel("StaminaShop", t);
        mainControl.gobPanel = Panel("GoldShop", t);
        mainControl.dibPanel = Panel("DiamondShop", t);
        BuyPanelCon pages = shop.AddComponent<BuyPanelCon>();
        pages.b_panel = new GameObject[] { mainControl.stbPanel, mainControl.gobPanel };
        Transform st = mainControl.stbPanel.transform;
        Button("BuySt1", st).onClick.AddListener(buy.BuySt1);
        Button("BuySt2", st).onClick.AddListener(buy.BuySt2);
        Button("BuySt3", st).onClick.AddListener(buy.BuySt3);
        Button("StaminaShopClose", st).onClick.AddListener(mainControl.CloseSTBuyPanel);
        Button("GoldShopClose", mainControl.gobPanel.transform).onClick.AddListener(mainControl.CloseGoldBuyPanel);
        Button("DiamondShopClose", mainControl.dibPanel.transform).onClick.AddListener(mainControl.ClosediaBuyPanel);
        Button("ShopClose", t).onClick.AddListener(mainControl.CloseBuyPanel);

        // The gold notice closes itself, or with its OK goes back to the stamina potions.
        CloseNotice notice = goldNotice.AddComponent<CloseNotice>();
        goldNotice.AddComponent<Button>().onClick.AddListener(notice.ShowNotice);
        Button("GoldNoticeClose", goldNotice.transform).onClick.AddListener(notice.Close);
        Button("GoldNoticeOk", goldNotice.transform).onClick.AddListener(buy.CloseNotice);
    }

    void BuildFirstPanel(Transform parent)
    {
        GameObject panel = Panel("FirstPanel", parent);
        mainControl.firstPanel = panel;
        firstPanel = panel.AddComponent<FirstPanel>();
        Transform t = panel.transform;
        firstPanel.boyImage = Ui<Image>("BoyImage", t);
        firstPanel.girlImage = Ui<Image>("GirlImage", t);
        InputField input = Ui<InputField>("NameInput", t);
        firstPanel.nameText = Ui<Text>("NameText", input.transform);
        input.textComponent = firstPanel.nameText;
        input.onEndEdit.AddListener(text => firstPanel.Change());
        firstPanel.errorPanel = Panel("ErrorPanel", t);
        firstPanel.errorText = Ui<Text>("ErrorText", firstPanel.errorPanel.transform);
        Button("Boy", t).onClick.AddListener(firstPanel.BoyButton);
        Button("Girl", t).onClick.AddListener(firstPanel.GirlButton);
        Button("RandomName", t).onClick.AddListener(firstPanel.RangeName);
        Button("Complete", t).onClick.AddListener(firstPanel.OnComplete);
        Button("CloseError", firstPanel.errorPanel.transform).onClick.AddListener(firstPanel.CloseError);
    }

    /// <summary>
    /// The tutorial, over every screen: its mask, pointer and text, and for each step the element
    /// it lifts above the mask (the button pressed next, built by the other parts) and the hint beside it.
    /// </summary>
    void BuildGuide(Transform parent)
    {
        GameObject go = Child("GuideManager", parent.gameObject);
        guide = go.AddComponent<GuideManager>();
        guide.maskTra = Panel("GuideMask", go.transform).transform;
        guide.Guide = Panel("Guide", go.transform);
        guide.GuideSprite = Panel("GuideSprite", go.transform);
        // The guide's pointer and text, which MainControl opens and closes and the guide hides when done.
        mainControl.guideObject = new GameObject[] { guide.Guide, guide.GuideSprite };
        guide.guideArray = new GameObject[21];
        // The hints are the guide's, so they go when it closes.
        for (int i = 0; i < 21; i++) guide.guideArray[i] = Panel("GuideHint" + i, guide.Guide.transform);
        // The first fights' pictures, shown with their hints; a click on one lets the player play.
        Mission1 pictures = go.AddComponent<Mission1>();
        pictures.mainLevelNotice = levelNotice;
        Button("Sprite1", guide.guideArray[2].transform).onClick.AddListener(pictures.Sprite1);
        Button("Sprite2", guide.guideArray[13].transform).onClick.AddListener(pictures.Sprite2);
        Button("Sprite3", guide.guideArray[20].transform).onClick.AddListener(pictures.Sprite3);
        // Each step's element is the one the player presses next.
        GameObject[] steps =
        {
            levelButtons[0], Named("Start"), guide.guideArray[2].transform.GetChild(0).gameObject, Named("VictoryQuit"), Named("OpenMenu"),
            Named("OpenSkill"), skillShopPanel, Named("BuySkill"), Named("CloseSkill"), Named("OpenUser"), Named("CloseUser"),
            levelButtons[1], Named("Start"), guide.guideArray[13].transform.GetChild(0).gameObject, Named("VictoryQuit"), levelButtons[2],
            Named("Booster0"), Named("Booster1"), Named("Booster2"), Named("Start"), guide.guideArray[20].transform.GetChild(0).gameObject,
        };
        guide.UIArray = steps;
    }

    /// <summary>
    /// The interlude's picture, and the test scripts of the map that no other code
    /// reaches: the list that grows its entries on keys and the liquid effect's test on P.
    /// </summary>
    void BuildOthers(Transform t)
    {
        Ui<Image>("InterludeImage", basicScene.interlude.transform);

        VerticalSrcollTest list = Ui<ScrollRect>("ScrollTest", t).gameObject.AddComponent<VerticalSrcollTest>();
        list.content = Ui<RectTransform>("ScrollTestContent", list.transform).gameObject;
        list.objs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            list.objs[i] = Ui<Image>("ScrollTestEntry" + i, list.content.transform).gameObject;
            list.objs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(800, 230);
        }

        TESTNIANYE test = Child("NianYeTest", t.gameObject).AddComponent<TESTNIANYE>();
        test.niaye0 = Panel("NianYeTest0", test.transform);
        test.niaye1 = Panel("NianYeTest1", test.transform);
    }

    GameObject RobotRow(string name)
    {
        GameObject row = Ui<Image>(name, prefabs.transform).gameObject;
        Ui<Image>("Head", row.transform);
        Ui<Text>("Message", row.transform);
        return row;
    }

    /// <summary>The scene's first object of that name.</summary>
    GameObject Named(string name)
    {
        foreach (Transform t in root.GetComponentsInChildren<Transform>())
            if (t.name == name) return t.gameObject;
        return null;
    }

    GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    GameObject Screen(string name, Transform parent)
    {
        GameObject go = Child(name, parent.gameObject);
        go.SetActive(false);
        return go;
    }

    /// <summary>An inactive UI panel.</summary>
    GameObject Panel(string name, Transform parent)
    {
        GameObject go = Ui<Image>(name, parent).gameObject;
        go.SetActive(false);
        panels.Add(go);
        return go;
    }

    Button Button(string name, Transform parent)
    {
        Button b = Ui<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        return b;
    }

    /// <summary>A UI object (RectTransform) carrying T.</summary>
    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() != null ? go.GetComponent<T>() : go.AddComponent<T>();
    }
}
