/*
 * Lists the pets from RefreshSkillPet.pets that are not in usingPets as cards, and swaps a chosen
 * one into the fight slot selected on UserPanel. RefreshSkillPet's petChangePanel list is the
 * model and the children of petParents are its view, kept in the same order, because Change finds
 * a card by the list index that OnClick records. OnEnable fills the list on first use, builds
 * cards once and appends cards for pets gained since. OnClick must run before Change, which swaps
 * the two IDs, saves the fight line-up and refreshes both panels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvifen;

public class PetChangePanel : SingleTonMono<PetChangePanel>
{
    public GameObject InformationPanel;
    public GameObject petInstance;
    public GameObject petParents;
    string petName;
    string spriteName;
    int count;
    int changeIndex;
    int changeID;
    int usingID;
    string userSpriteName;
    string userPetName;
    public Text introduceText;
    /// <summary>
    /// The last pet clicked, where -1 means none; this lets the next click open the information
    /// panel even for the same pet.
    /// </summary>
    int lastID = -1;
    /// <summary>
    /// Scratch list of every pet already in a slot or on a card, rebuilt before new cards are
    /// added.
    /// </summary>
    List<int> listedPets = new List<int>();
    void GetChangePet()
    {
    }

    // Use this for initialization
    void start()
    {
    }
    void OnEnable()
    {
        SingleTonMono<RefreshSkillPet>.Instance.GetPetList();

        // Only on the first opening is the card list seeded with pets minus usingPets; the flag is
        // cleared at the end of OnEnable.
        if(SingleTonMono<RefreshSkillPet>.Instance.petFrist)
        {
            for(int i = 0; i < SingleTonMono<RefreshSkillPet>.Instance.pets.Count;i++){
                if (!SingleTonMono<RefreshSkillPet>.Instance.usingPets.Contains(SingleTonMono<RefreshSkillPet>.Instance.pets[i])){
                    SingleTonMono<RefreshSkillPet>.Instance.petChangePanel.Add(SingleTonMono<RefreshSkillPet>.Instance.pets[i]);
                }
            }
        }

        count = SingleTonMono<RefreshSkillPet>.Instance.petChangePanel.Count;
        GetChangePet();
        // Cards are built only when the container is empty. Each card takes 160 units plus 40
        // between cards, so 3 cards give a width of 560 and an x position of -417 + 560 = 143.
        if (petParents.transform.childCount == 0 && count>0)
            {
                petParents.GetComponent<RectTransform>().sizeDelta = new Vector2(160 * count + 40 * (count - 1), 273);
                petParents.transform.localPosition = new Vector3(-417 + 160 * count + 40 * (count - 1), 0f, 0f);
                for (int i = 0; i < count; i++)
                {
                    GameObject card = Instantiate(petInstance, petParents.transform);
                    card.name = SingleTonMono<RefreshSkillPet>.Instance.petChangePanel[i].ToString();

                    petName = SingleTon<JsonDataManager>.Instance.petData[int.Parse(card.name)].name;
                    card.transform.GetChild(2).GetComponent<Text>().text = petName;
                    spriteName = SingleTon<JsonDataManager>.Instance.petData[int.Parse(card.name)].icorn;
                    card.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
                }
            }

        // Owned pets minus petgird for the player's level gives the expected card count; if it
        // exceeds the cards present, only pets not yet listed are appended. Example: 7 owned,
        // petgird 3 and 3 cards gives 4, so one card is added.
        if (SingleTon<UserManager>.Instance.petList.Count - SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].petgird > count)
        {

            listedPets.Clear();
            listedPets.AddRange(SingleTonMono<RefreshSkillPet>.Instance.usingPets);
            listedPets.AddRange(SingleTonMono<RefreshSkillPet>.Instance.petChangePanel);

            count = SingleTon<UserManager>.Instance.petList.Count - SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].petgird;

            petParents.GetComponent<RectTransform>().sizeDelta = new Vector2(160 * count + 40 * (count - 1), 273);
            petParents.transform.localPosition = new Vector3(-417 + 160 * count + 40 * (count - 1), 0f, 0f);

            for (int i = 0; i < SingleTonMono<RefreshSkillPet>.Instance.pets.Count; i++ )
            {
                if (!listedPets.Contains(SingleTonMono<RefreshSkillPet>.Instance.pets[i])){
                    SingleTonMono<RefreshSkillPet>.Instance.petChangePanel.Add(SingleTonMono<RefreshSkillPet>.Instance.pets[i]);

                    GameObject card = Instantiate(petInstance, petParents.transform);
                    card.name = SingleTonMono<RefreshSkillPet>.Instance.pets[i].ToString();

                    petName = SingleTon<JsonDataManager>.Instance.petData[int.Parse(card.name)].name;
                    card.transform.GetChild(2).GetComponent<Text>().text = petName;
                    spriteName = SingleTon<JsonDataManager>.Instance.petData[int.Parse(card.name)].icorn;
                    card.transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
                }
            }
        }
        SingleTonMono<RefreshSkillPet>.Instance.petFrist = false;
    }


    public void OnClick(int id)
    {
        // A repeated click on the same pet does nothing until Change or Close resets lastID.
        if (lastID != id)
        {
            // IndexOf gives the card's position, since cards were created in list order.
            changeIndex = SingleTonMono<RefreshSkillPet>.Instance.petChangePanel.IndexOf(id);
            changeID = id;
            introduceText.text =SingleTon<JsonDataManager>.Instance.petData[changeID].introduce.ToString();
            lastID = id;
            InformationPanel.gameObject.SetActive(true);
        }
    }



    public void Change()
    {
        string fightPetIds = null;
        // The swap: the pet in the UserPanel slot moves to the chosen card's position, and the
        // chosen pet takes the slot.
        int usingPetIndex = SingleTonMono<UserPanel>.Instance.petChangeIndex;
        usingID = SingleTonMono<RefreshSkillPet>.Instance.usingPets[usingPetIndex];
        SingleTonMono<RefreshSkillPet>.Instance.petChangePanel[changeIndex] = usingID;
        SingleTonMono<RefreshSkillPet>.Instance.usingPets[usingPetIndex] = changeID;
        // Builds the comma list of fight pets. It starts as null, and null plus a string yields
        // that string, so [2, 5, 7] gives "2,5,7".
        for (int i =0; i < SingleTonMono<RefreshSkillPet>.Instance.usingPets.Count; i++)
        {
            if (i == 0)
            {
                fightPetIds += SingleTonMono<RefreshSkillPet>.Instance.usingPets[i].ToString();
            }
            else
            {
                fightPetIds = fightPetIds + "," + SingleTonMono<RefreshSkillPet>.Instance.usingPets[i].ToString();
            }
        }
        SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "fightPets" },
                                                          new string[] { fightPetIds }, "id", "=", "1");
        
        // The card now shows the pet that left the slot. Its name is updated too, because
        // PetChangeButton parses the name as the ID.
        petParents.transform.GetChild(changeIndex).name = usingID.ToString();
        petName = SingleTon<JsonDataManager>.Instance.petData[usingID].name;
        petParents.transform.GetChild(changeIndex).transform.GetChild(2).GetComponent<Text>().text = petName;
        spriteName = SingleTon<JsonDataManager>.Instance.petData[usingID].icorn;
        petParents.transform.GetChild(changeIndex).transform.GetChild(1).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);

        lastID = -1;

        GetChangePet();

        // The UserPanel slot is renamed, given its name text and shown in full colour with the new
        // pet's icon.
        SingleTonMono<UserPanel>.Instance.pets[usingPetIndex].transform.name = changeID.ToString();
        userSpriteName = SingleTon<JsonDataManager>.Instance.petData[changeID].icorn;
        userPetName = SingleTon<JsonDataManager>.Instance.petData[changeID].name;
        SingleTonMono<UserPanel>.Instance.petNameText[usingPetIndex].gameObject.SetActive(true);
        SingleTonMono<UserPanel>.Instance.petNameText[usingPetIndex].text = userPetName;
        SingleTonMono<UserPanel>.Instance.pets[usingPetIndex].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        SingleTonMono<UserPanel>.Instance.pets[usingPetIndex].GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/"+ userSpriteName);
        this.gameObject.SetActive(false);
        InformationPanel.gameObject.SetActive(false);
        // RefreshSkillPet reloads its lists and pet information once the swap has been saved.
        SingleTonMono<RefreshSkillPet>.Instance.GetPetList();
        SingleTonMono<RefreshSkillPet>.Instance.PetInformation();

    }

    public void Close()
    {
        lastID = -1;
        InformationPanel.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
