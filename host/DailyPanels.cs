using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds sign-in, the store with its eggs and the friends' panel, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildDaily()
    {
        BuildSign();
        BuildStore();
        BuildFriends();
    }

    /// <summary>The seven day cards; each holds (as SignPanel and MainDataControl read them) 0 its frame, 1 today's mark,
    /// 2 the reward's image, 3 the signed mark, 4 the reward's count, 5 its sign button, 6 the mask.</summary>
    void BuildSign()
    {
        Transform t = signPanel.transform;
        // Child 0 of each panel that the menu opens is its backdrop.
        Ui<Image>("SignBackdrop", t);
        SignPanel sign = signPanel.AddComponent<SignPanel>();
        GameObject[] day = new GameObject[7];
        // Week 0's pictures and counts, set as the inspector sets them (MainDataControl sets week 1's).
        System.Collections.Generic.List<SignData> week = Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<SignData>("signData");
        for (int i = 0; i < 7; i++)
        {
            mainData.signImage[i].sprite = Resources.Load<Sprite>("Textures/new/store/" + week[i + 1].sprite);
            mainData.SignImageNum[i].text = "x" + week[i + 1].reward[0].number;
            Transform card = Ui<Image>("Day" + (i + 1), t).transform;
            day[i] = card.gameObject;
            Ui<Image>("Frame", card);
            Ui<Image>("Today", card);
            mainData.signImage[i].transform.SetParent(card, false);
            Ui<Image>("Signed", card);
            mainData.SignImageNum[i].transform.SetParent(card, false);
            Button("Sign" + (i + 1), card);
            Ui<Image>("Mask", card);
        }
        typeof(SignPanel).GetField("day", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sign, day);
        Button("CloseSign", t).onClick.AddListener(menu.CloseSign);
    }

    /// <summary>The egg store: each egg sits first in its slot with three more children, so that the glow
    /// DrawPanel adds becomes child 4. The rewards panel is on the map, as sign-in shows its rewards there too.</summary>
    void BuildStore()
    {
        Transform t = storePanel.transform;
        Ui<Image>("StoreBackdrop", t);
        DrawPanel d = storePanel.AddComponent<DrawPanel>();
        d.goldNotice = goldNotice;
        d.eggs = new GameObject[3];
        d.price = new Text[3];
        d.effects = new GameObject[3];
        d.eggSprite = new Sprite[3];
        d.clipsSprite = new Sprite[3];
        d.showReward = new GameObject[3];
        d.rewards = new GameObject[3];
        d.eggSurePanel = Panel("EggSure", t);
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            Transform parent = Ui<Image>("Slot" + i, t).transform;
            Button egg = Button("Egg" + i, parent);
            egg.onClick.AddListener(() => d.Click(slot));
            egg.onClick.AddListener(egg.gameObject.AddComponent<DrawButton>().ButtonClick);
            d.eggs[i] = egg.gameObject;
            d.price[i] = Ui<Text>("Price", parent);
            Ui<Image>("Shadow", parent);
            Ui<Image>("Frame", parent);
            d.effects[i] = Ui<Image>("EggEffect" + i, prefabs.transform).gameObject;
            d.eggSprite[i] = Resources.Load<Sprite>("Textures/new/store/egg" + i);
            d.clipsSprite[i] = Resources.Load<Sprite>("Textures/new/store/eggClip" + i);
            d.showReward[i] = Panel("EggPreview" + i, d.eggSurePanel.transform);
        }
        // The prompt to buy an egg shows over the eggs.
        d.eggSurePanel.transform.SetAsLastSibling();
        Button("BuyEgg", d.eggSurePanel.transform).onClick.AddListener(d.SureClick);
        Button("CancelEgg", d.eggSurePanel.transform).onClick.AddListener(d.CloseClick);
        d.tipssSprites = new Sprite[] { Resources.Load<Sprite>("Textures/new/store/tips0"), Resources.Load<Sprite>("Textures/new/store/tips1") };
        d.rangeTips = Button("RangeTips", t).GetComponent<Image>();
        d.rangeTips.GetComponent<Button>().onClick.AddListener(d.RangeTips);
        d.refreshButton = Button("RefreshEggs", t).gameObject;
        d.refreshButton.GetComponent<Button>().onClick.AddListener(d.OpenMakeSure);
        d.maskeSure = Panel("RefreshSure", t);
        Button("SureRefresh", d.maskeSure.transform).onClick.AddListener(d.Sure);
        Button("CancelRefresh", d.maskeSure.transform).onClick.AddListener(d.CloseMakeSure);
        Button("CloseStore", t).onClick.AddListener(menu.CloseStore);

        d.showRewardPanel = Panel("ShowReward", basicScene.main.transform);
        for (int i = 0; i < 3; i++)
        {
            // Each reward shows its count in its child 0.
            d.rewards[i] = Panel("Reward" + i, d.showRewardPanel.transform);
            Ui<Text>("Count", d.rewards[i].transform);
        }
        Button("CloseReward", d.showRewardPanel.transform).onClick.AddListener(d.CloseShowRewardPanel);
    }

    /// <summary>The friends' panel: a tab each for the requests, the gifts received and the friends to send to,
    /// holding the lists that MainDataControl fills; each row's buttons call the row's PetButton.</summary>
    void BuildFriends()
    {
        Transform t = robotPanel.transform;
        Ui<Image>("RobotBackdrop", t);
        RobotPanel r = robotPanel.AddComponent<RobotPanel>();
        string[] tabs = { "Requests", "Gifts", "SendGifts" };
        Transform[] lists = { mainData.robotRequestParents, mainData.panel1Parents, mainData.panel2Parents };
        ToggleGroup group = Ui<ToggleGroup>("Tabs", t);
        r.panels = new GameObject[3];
        r.group = new Toggle[3];
        for (int i = 0; i < 3; i++)
        {
            int tab = i;
            r.panels[i] = Ui<Image>(tabs[i] + "Panel", t).gameObject;
            r.panels[i].SetActive(i == 0);
            lists[i].SetParent(r.panels[i].transform, false);
            r.group[i] = Ui<Toggle>(tabs[i] + "Tab", group.transform);
            r.group[i].group = group;
            r.group[i].isOn = i == 0;
            r.group[i].onValueChanged.AddListener(on => r.ChangePanel(tab));
        }
        mainData.requestTips.transform.SetParent(r.panels[0].transform, false);
        r.parents0 = lists[0].gameObject;
        r.parents1 = lists[1].gameObject;
        r.parents2 = lists[2].gameObject;
        r.panel1Tips = Panel("RobotTips", t);
        Ui<Text>("TipText", r.panel1Tips.transform);
        Button("CloseRobotTips", r.panel1Tips.transform).onClick.AddListener(r.ClosePanel1Tips);
        Button("CloseRobot", t).onClick.AddListener(menu.CloseRobot);

        RowButtons(mainData.robotRequestGrids, new[] { "Agree", "Disagree" }, b => new UnityAction[] { b.RobotRequestAgree, b.RobotRequestDisagree });
        RowButtons(mainData.panel1Grids, new[] { "Receive" }, b => new UnityAction[] { b.RecievedSTButton });
        RowButtons(mainData.panel2Grids, new[] { "Send" }, b => new UnityAction[] { b.SendSTButton });
    }

    /// <summary>Adds to a row after its head and message the named buttons, which call the row's PetButton.</summary>
    void RowButtons(GameObject row, string[] names, System.Func<PetButton, UnityAction[]> calls)
    {
        UnityAction[] call = calls(row.AddComponent<PetButton>());
        for (int i = 0; i < names.Length; i++) Button(names[i], row.transform).onClick.AddListener(call[i]);
    }
}
