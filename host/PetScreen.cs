using UnityEngine;
using UnityEngine.UI;

/// <summary>The Main scene's part that holds the pet screen, wired as the editor would.</summary>
public partial class GameScene
{
    void BuildPet()
    {
        Transform pet = basicScene.pet.transform;
        int count = Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<PetData>("pet").Count;
        // The map's button to the pet screen: MainState switches to PetState on the next frame.
        Button("OpenPets", basicScene.main.transform).onClick.AddListener(mainControl.OpenPetPanel);

        // The owned pets as pages; Quit takes the player back to the map.
        GameObject page = Ui<Image>("PetPage", pet).gameObject;
        ScrollRect pages = page.AddComponent<ScrollRect>();
        // A page as wide as the view for each pet of the table, so that a drag moves the list.
        ((RectTransform)page.transform).sizeDelta = new Vector2(1000, 600);
        pages.content = Ui<RectTransform>("Pages", page.transform);
        pages.content.sizeDelta = new Vector2(1000 * count, 600);
        PetPage petPage = page.AddComponent<PetPage>();
        petPage.inputFiled = Ui<InputField>("PageInput", page.transform);
        petPage.inputFiled.textComponent = Ui<Text>("PageInputText", petPage.inputFiled.transform);
        petPage.nowPage = Ui<Text>("NowPage", page.transform);
        petPage.current = Ui<Text>("CurrentPage", page.transform);
        Button("QuitPets", page.transform).onClick.AddListener(petPage.Quit);

        BuildPetShop(pet, count);

        // One pet's details: an egg's countdown or a grown pet's stats.
        GameObject info = Panel("PetPanel", pet);
        Button("PetInfo", page.transform).onClick.AddListener(() => info.SetActive(true));
        PetPanel petPanel = info.AddComponent<PetPanel>();
        TestPet testPet = info.AddComponent<TestPet>();
        Transform t = info.transform;
        testPet.pet = Ui<Image>("PetImage", t);
        testPet.petNameText = Ui<Text>("PetName", t);
        testPet.levelText = Ui<Text>("PetLevel", t);
        testPet.expSlider = Ui<Slider>("ExpSlider", t);
        testPet.expText = Ui<Text>("ExpText", t);
        testPet.hpSlider = Ui<Slider>("HpSlider", t);
        testPet.hpText = Ui<Text>("HpText", t);
        testPet.skillPanel = Ui<Image>("SkillPanel", t).gameObject;
        testPet.skillText = Ui<Text>("SkillText", testPet.skillPanel.transform);
        testPet.times = Ui<Text>("HatchTime", t).gameObject;
        testPet.hatchButton = Button("Hatch", t).gameObject;
        testPet.hatchButton.GetComponent<Button>().onClick.AddListener(testPet.Hatch);
        Button("ClosePetInfo", t).onClick.AddListener(petPanel.Quit);
    }

    /// <summary>The pet shop: a pet per page, named by its id, with its icon (child 0, its image under it) and its lock
    /// (child 1), whose click asks to buy it; the buy prompt, the page buttons and the mask that holds input while a page turns.</summary>
    void BuildPetShop(Transform parent, int count)
    {
        GameObject go = Ui<Image>("PetShop", parent).gameObject;
        NewPetPanel petShop = go.AddComponent<NewPetPanel>();
        petShop.scroll = go.AddComponent<ScrollRect>();
        petShop.petParents = Ui<Image>("Pets", go.transform).transform;
        petShop.pets = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            petShop.pets[i] = Ui<Image>(i.ToString(), petShop.petParents).gameObject;
            Ui<Image>("Image", Ui<Image>("Icon", petShop.pets[i].transform).transform).color = Color.black;
            Button locked = Button("Lock" + i, petShop.pets[i].transform);
            locked.onClick.AddListener(locked.gameObject.AddComponent<PetButton>().Click);
        }
        petShop.buyPanel = Panel("BuyPet", go.transform);
        petShop.priceText = Ui<Text>("PetPrice", petShop.buyPanel.transform);
        Button("BuyPetSure", petShop.buyPanel.transform).onClick.AddListener(petShop.BuySure);
        Button("CancelPet", petShop.buyPanel.transform).onClick.AddListener(petShop.Close);
        petShop.lastButton = Ui<Image>("LastPage", go.transform).gameObject;
        petShop.lastButton.AddComponent<LastButton>();
        petShop.nextButton = Ui<Image>("NextPage", go.transform).gameObject;
        petShop.nextButton.AddComponent<NextButton>();
        petShop.mask = Panel("PageMask", go.transform);
    }
}
