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
    GameObject prefabs;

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
        mainControl.bPanel = shop;
        mainControl.stbPanel = Panel("StaminaShop", mainControl.bPanel.transform);
        mainControl.dibPanel = Panel("DiamondShop", mainControl.bPanel.transform);
        mainControl.gobPanel = Panel("GoldShop", mainControl.bPanel.transform);
        mainControl.waittingPanel = Panel("WaittingPanel", t);

        mainData.stText = Ui<Text>("StaminaText", t);
        mainData.StNoticeText = Ui<Text>("StaminaTimeText", t);
        mainData.levelText = Ui<Text>("LevelText", t);
        mainData.numSprite = new Sprite[10];
        for (int i = 0; i < 10; i++) mainData.numSprite[i] = Resources.Load<Sprite>("Textures/Mission/num" + i);
        // Each level button holds its lock (child 0) and its arrow (child 1); a level button's
        // name is its mission id, on layer 8 with a collider, as MainControl's raycast reads it.
        mainData.locks = new List<GameObject>();
        GameObject levels = Child("Levels", main);
        for (int i = 0; i < Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<LevelData>("levelData").Count; i++)
        {
            GameObject button = Ui<Image>(i.ToString(), levels.transform).gameObject;
            button.layer = 8;
            button.AddComponent<Collider>().size = new Vector3(100, 100, 1);
            button.transform.localPosition = new Vector3(i * 150, 0, 0);
            mainData.locks.Add(Ui<Image>("Lock", button.transform).gameObject);
            Ui<Image>("Arrow", button.transform);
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

        BuildFirstPanel(t);
        BuildGuide(t);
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
        firstPanel.errorPanel = Panel("ErrorPanel", t);
        firstPanel.errorText = Ui<Text>("ErrorText", firstPanel.errorPanel.transform);
        Button("Boy", t).onClick.AddListener(firstPanel.BoyButton);
        Button("Girl", t).onClick.AddListener(firstPanel.GirlButton);
        Button("RandomName", t).onClick.AddListener(firstPanel.RangeName);
        Button("Complete", t).onClick.AddListener(firstPanel.OnComplete);
        Button("CloseError", firstPanel.errorPanel.transform).onClick.AddListener(firstPanel.CloseError);
    }

    void BuildGuide(Transform parent)
    {
        GameObject go = Child("GuideManager", parent.gameObject);
        guide = go.AddComponent<GuideManager>();
        guide.maskTra = Panel("GuideMask", go.transform).transform;
        guide.Guide = Panel("Guide", go.transform);
        guide.GuideSprite = Panel("GuideSprite", go.transform);
        // The guide's pointer and text, which MainControl opens and closes and the guide hides when done.
        mainControl.guideObject = new GameObject[] { guide.Guide, guide.GuideSprite };
        // One highlighted element and one hint per step of the tutorial.
        guide.UIArray = new GameObject[21];
        guide.guideArray = new GameObject[21];
        for (int i = 0; i < 21; i++)
        {
            guide.UIArray[i] = Ui<Image>("GuideStep" + i, go.transform).gameObject;
            guide.guideArray[i] = Panel("GuideHint" + i, go.transform);
        }
    }

    GameObject RobotRow(string name)
    {
        GameObject row = Ui<Image>(name, prefabs.transform).gameObject;
        Ui<Image>("Head", row.transform);
        Ui<Text>("Message", row.transform);
        return row;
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
