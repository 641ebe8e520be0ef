using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the map's menu bar and the panels it opens: the user panel, settings, the skills shop and the activity panel, wired as the editor would.</summary>
public partial class GameScene
{
    public ButtonManager menu;
    public RefreshSkillPet refreshSkillPet;

    /// <summary>
    /// The menu: the bar (closed at x 929) with its button list, one button per panel it opens;
    /// each panel it opens holds its backdrop Image as child 0, as ButtonManager reads it.
    /// </summary>
    void BuildMenu()
    {
        Transform main = basicScene.main.transform;
        menu = Ui<ButtonManager>("Menu", main);
        Transform t = menu.transform;
        Button open = Button("OpenMenu", t), close = Button("CloseMenu", t);
        open.onClick.AddListener(menu.Open);
        close.onClick.AddListener(menu.Close);
        menu.open = open.gameObject;
        menu.close = close.gameObject;
        menu.close.SetActive(false);
        menu.buttonPanel = Ui<Image>("MenuBar", t).transform;
        menu.buttonPanel.localPosition = new Vector3(929, 0, 0);
        // The list shows part of its eight buttons; a drag scrolls it and ButtonPanel snaps it to a button.
        menu.scrollRect = Ui<ScrollRect>("MenuList", menu.buttonPanel);
        menu.scrollRect.gameObject.AddComponent<ButtonPanel>();
        ((RectTransform)menu.scrollRect.transform).sizeDelta = new Vector2(918, 200);
        menu.scrollRect.content = Ui<RectTransform>("MenuButtons", menu.scrollRect.transform);
        menu.scrollRect.content.sizeDelta = new Vector2(1600, 200);
        Transform list = menu.scrollRect.content;
        Button("OpenUser", list).onClick.AddListener(menu.OpenUser);
        Button("OpenSign", list).onClick.AddListener(menu.OpenSign);
        Button("OpenSet", list).onClick.AddListener(menu.OpenSet);
        Button("OpenSkill", list).onClick.AddListener(menu.OpenSkill);
        Button("OpenPet", list).onClick.AddListener(menu.OpenPet);
        Button("OpenStore", list).onClick.AddListener(menu.OpenStore);
        Button activity = Button("OpenActivity", list);
        activity.onClick.AddListener(menu.OpenActivity);
        Button("OpenRobot", list).onClick.AddListener(menu.OpenRobot);
        menu.activityButton = activity.transform;

        menu.userPanel = userPanel;
        menu.signPanel = signPanel;
        menu.setPanel = setPanel;
        menu.ShowSkillPanel = skillShopPanel;
        menu.petPanel = Panel("MenuPetPanel", main);
        menu.storePanel = storePanel;
        menu.activityPanel = activityPanel;
        menu.robotPanel = robotPanel;

        // The equipped and spare skill and pet lists, which the user panel, the shops, sign-in and
        // the mission's level-up read from the start on.
        refreshSkillPet = Child("RefreshSkillPet", root).AddComponent<RefreshSkillPet>();
        BuildUserPanel();
        BuildSettings();
        BuildSkillShop();
        Backdrop("ActivityBackdrop", activityPanel.transform);
        menu.activitySprite = Ui<Image>("ActivitySprite", activityPanel.transform).transform;
        Button("CloseActivity", menu.activitySprite).onClick.AddListener(menu.CloseActivity);
        Backdrop("PetMenuBackdrop", menu.petPanel.transform);
        Button("ClosePet", menu.petPanel.transform).onClick.AddListener(menu.ClosePet);
    }

    Image Backdrop(string name, Transform panel)
    {
        Image backdrop = Ui<Image>(name, panel);
        backdrop.color = new Color(0, 0, 0, 0);
        return backdrop;
    }

    /// <summary>
    /// The user panel: four skill slots (a slot's lock over it tells the level that unlocks it),
    /// four pet slots (the slot itself tells it while locked), and the two change panels whose
    /// cards list the spare skills and pets. The script renames a filled slot to its id, so the
    /// slots sit in lists of their own ("UserSkills/5").
    /// </summary>
    void BuildUserPanel()
    {
        Transform t = userPanel.transform;
        UserPanel user = userPanel.AddComponent<UserPanel>();
        Backdrop("UserBackdrop", t).gameObject.AddComponent<Button>().onClick.AddListener(user.Close);
        Button("CloseUser", t).onClick.AddListener(menu.CloseUser);
        user.name = Ui<Text>("UserName", t);
        user.level = Ui<Text>("UserLevel", t);
        user.expText = Ui<Text>("UserExp", t);
        user.distance = Ui<Text>("UserDistance", t);
        Transform skills = Ui<Image>("UserSkills", t).transform, pets = Ui<Image>("UserPets", t).transform;
        user.skills = new GameObject[4];
        user.skillLocks = new GameObject[4];
        user.skillNameText = new Text[4];
        user.pets = new GameObject[4];
        user.petLocks = new GameObject[4];
        user.petNameText = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            int k = i;
            Button skill = Button("Skill" + i, skills);
            skill.onClick.AddListener(() => user.ChangeSkill(k));
            user.skills[i] = skill.gameObject;
            Button skillLock = Button("SkillLock" + i, skill.transform);
            skillLock.onClick.AddListener(() => user.LockTips(k));
            user.skillLocks[i] = skillLock.gameObject;
            user.skillNameText[i] = Ui<Text>("SkillName" + i, t);
            Button pet = Button("Pet" + i, pets);
            pet.onClick.AddListener(() => user.ChangePets(k));
            user.pets[i] = pet.gameObject;
            user.petLocks[i] = Ui<Image>("PetLock" + i, pet.transform).gameObject;
            user.petNameText[i] = Ui<Text>("PetName" + i, t);
        }
        user.lockTips = Panel("LockTips", t);
        user.lockTips.AddComponent<Button>().onClick.AddListener(user.CloseTips);
        Ui<Text>("LockTip", user.lockTips.transform);

        user.skillChangePanel = Panel("SkillChangePanel", t);
        Transform sp = user.skillChangePanel.transform;
        SkillChangePanel skillChange = user.skillChangePanel.AddComponent<SkillChangePanel>();
        skillChange.InformationPanel = Panel("SkillChangeInfo", sp);
        Transform info = skillChange.InformationPanel.transform;
        skillChange.damageText = Ui<Text>("SkillDamage", info);
        skillChange.introduceText = Ui<Text>("SkillIntro", info);
        skillChange.movements = new Image[6];
        skillChange.clips = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            skillChange.movements[i] = Ui<Image>("SkillMove" + i, info);
            skillChange.clips[i] = Resources.Load<Sprite>("Textures/Mission/clip" + i);
        }
        Button("SkillChangeSure", info).onClick.AddListener(skillChange.Change);
        Button("SkillChangeQuit", sp).onClick.AddListener(skillChange.Quit);
        skillChange.skillInstance = Card<skillButton>("SkillCard", c => c.Click);
        skillChange.skillParents = refreshSkillPet.skillParents = Ui<Image>("SkillCards", sp).gameObject;

        user.petChangePanel = Panel("PetChangePanel", t);
        Transform pp = user.petChangePanel.transform;
        PetChangePanel petChange = user.petChangePanel.AddComponent<PetChangePanel>();
        petChange.InformationPanel = Panel("PetChangeInfo", pp);
        petChange.introduceText = Ui<Text>("PetIntro", petChange.InformationPanel.transform);
        Button("PetChangeSure", petChange.InformationPanel.transform).onClick.AddListener(petChange.Change);
        Button("PetChangeClose", pp).onClick.AddListener(petChange.Close);
        petChange.petInstance = Card<PetChangeButton>("PetCard", c => c.Click);
        petChange.petParents = refreshSkillPet.petParents = Ui<Image>("PetCards", pp).gameObject;
    }

    /// <summary>A change panel's card: frame, icon (child 1), name (child 2); a click calls its script.</summary>
    GameObject Card<T>(string name, System.Func<T, UnityAction> click) where T : Component
    {
        Button card = Button(name, prefabs.transform);
        Ui<Image>("CardFrame", card.transform);
        Ui<Image>("CardIcon", card.transform);
        Ui<Text>("CardName", card.transform);
        card.onClick.AddListener(click(card.gameObject.AddComponent<T>()));
        return card.gameObject;
    }

    /// <summary>Settings: child 1 the music and effects sliders, child 2 the makers' list, as ButtonManager reads them.</summary>
    void BuildSettings()
    {
        Transform t = setPanel.transform;
        Backdrop("SetBackdrop", t);
        Transform settings = Ui<Image>("Settings", t).transform;
        Ui<Slider>("MusicSlider", settings).gameObject.AddComponent<BGMVolumeControl>();
        Ui<Slider>("SoundSlider", settings).gameObject.AddComponent<AudiosVolumeControl>();
        Button("OpenMakerList", settings).onClick.AddListener(menu.OpenMakerList);
        Button("CloseSet", settings).onClick.AddListener(menu.CloseSet);
        GameObject makers = Panel("MakerList", t);
        Button("CloseMakerList", makers.transform).onClick.AddListener(menu.CloseMakerList);
    }

    /// <summary>
    /// The skills shop: one row per skill of the table, named by its id, its content child 0 and
    /// its lock cover child 1; the buy prompt; and the hand-dragged list of thirty rows.
    /// </summary>
    void BuildSkillShop()
    {
        Transform t = skillShopPanel.transform;
        Backdrop("SkillShopBackdrop", t);
        ShowSkillPanel shop = skillShopPanel.AddComponent<ShowSkillPanel>();
        shop.rect = Ui<ScrollRect>("SkillScroll", t);
        shop.GridsParents = Ui<Image>("SkillRows", shop.rect.transform).gameObject;
        shop.childs = new GameObject[Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<MovementsCon>("skill").Count];
        for (int i = 0; i < shop.childs.Length; i++)
        {
            Button row = Button(i.ToString(), shop.GridsParents.transform);
            Ui<Image>("RowContent", row.transform);
            Ui<Image>("RowLock", row.transform);
            row.onClick.AddListener(row.gameObject.AddComponent<ShowButton>().Click);
            shop.childs[i] = row.gameObject;
        }
        shop.buyPanel = Panel("SkillBuyPanel", t);
        shop.priceText = Ui<Text>("SkillPrice", shop.buyPanel.transform);
        Button("BuySkill", shop.buyPanel.transform).onClick.AddListener(shop.BuySure);
        Button("CancelBuySkill", shop.buyPanel.transform).onClick.AddListener(shop.Close);
        Button("CloseSkill", t).onClick.AddListener(menu.CloseSkill);

        SelfWrittingPanel written = Ui<SelfWrittingPanel>("SelfWrittenList", t);
        written.GridsParents = Ui<Image>("SelfWrittenRows", written.transform).gameObject;
        written.Grids = Ui<Image>("SelfWrittenRow", prefabs.transform).gameObject;
        Ui<Image>("RowBg", written.Grids.transform);
        Ui<Image>("RowIcon", Ui<Image>("RowSkill", written.Grids.transform).transform);
        Button("SelfWrittenChange", written.transform).onClick.AddListener(written.Change);
    }
}
