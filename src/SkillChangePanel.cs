/*
 * Lets the player swap an equipped skill for a spare one. On enable it fills a horizontal strip
 * with one cell per id in RefreshSkillPet.skillChangePanel and appends cells for owned skills that
 * are neither equipped nor listed yet, keeping cell order and list order the same. OnClick shows a
 * skill's damage, description and movement icons and records its position in the spare list.
 * Change then swaps that id with the equipped slot chosen by UserPanel.changeIndex, stores the
 * equipped ids, and updates both this strip and UserPanel. Quit closes without changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class SkillChangePanel : SingleTonMono<SkillChangePanel>
{
    public Image[] movements;
    private string strMovement;
    public Sprite[] clips;
    public GameObject InformationPanel;
    public GameObject skillInstance;
    public GameObject skillParents;
    [HideInInspector]
    public bool isFrist = true;
    /// <summary>
    /// Equipped ids plus already listed ids, used only to filter which owned skills still need a
    /// cell.
    /// </summary>
    private List<int> listedSkills = new List<int>();
    public Text damageText;
    public Text introduceText;
    private string skillName;
    private string spriteName;
    /// <summary>
    /// Number of spare skills the strip is sized for.
    /// </summary>
    private int count;
    /// <summary>
    /// Position of the chosen skill in skillChangePanel and among the strip's children, set by
    /// OnClick.
    /// </summary>
    private int changeIndex;
    /// <summary>
    /// Id whose details are shown; -1 lets the next click refill the panel.
    /// </summary>
    private int lastID = -1;
    /// <summary>
    /// The chosen spare id; usingID below is the equipped id it replaces.
    /// </summary>
    private int changeID;
    private int usingID;
    private string userSpriteName;
    private string userSkillName;

    void Start()
    {

    }

    void Update()
    {

    }
    public void OnEnable()
    {
        SingleTonMono<RefreshSkillPet>.Instance.skillFrist = false;
        isFrist = false;
        SingleTonMono<UserPanel>.Instance.ShowList();
        count = SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.Count;
        // The strip is built from the list only on the first enable that has spare skills; later
        // enables reuse the cells.
        if (skillParents.transform.childCount == 0 && count>0)
        {
            // Cells are 160 wide with 40 between them, so the width is 160*count + 40*(count-1);
            // for 3 cells this is 560, and the x position is -417 + 560 = 143.
            skillParents.GetComponent<RectTransform>().sizeDelta = new Vector2(160 * count + 40 * (count-1), 273);
            skillParents.transform.localPosition = new Vector3(-417 + 160 * count + 40 * (count-1), 0, 0);
            for (int i = 0; i < SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.Count; i++)
            {
                GameObject skillCell = Instantiate(skillInstance, skillParents.transform);
                // The cell name holds the skill id and is parsed back to index the skill data for
                // the label (child 2) and the icon (child 1).
                skillCell.name = SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel[i].ToString();
                skillName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[int.Parse(skillCell.name)].MMname;
                skillCell.transform.GetChild(2).GetComponent<Text>().text = skillName;
                spriteName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[int.Parse(skillCell.name)].sprite;
                skillCell.transform.GetChild(1).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("Textures/new/store/" + spriteName);
            }
        }
        // The spare count is owned minus equipped. Skills that are neither equipped nor already
        // listed are added here, so newly bought skills show up.
        if (Yishimu.SingleTon<UserManager>.Instance.skillList.Count - SingleTonMono<UserPanel>._instance.usingSkill.Count > count)
        {
            listedSkills.Clear();
            listedSkills.AddRange(SingleTonMono<UserPanel>._instance.usingSkill);
            listedSkills.AddRange(SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel);
            // count is raised to the new spare total before resizing, so the strip fits the cells
            // about to be appended.
            count = Yishimu.SingleTon<UserManager>.Instance.skillList.Count - SingleTonMono<UserPanel>._instance.usingSkill.Count;
            skillParents.GetComponent<RectTransform>().sizeDelta = new Vector2(160 * count + 40 * (count - 1), 273);
            skillParents.transform.localPosition = new Vector3(-417 + 160 * count + 40 * (count - 1), 0, 0);
            for (int i = 0; i < Yishimu.SingleTon<UserManager>.Instance.skillList.Count; i++)
            {
                // The filter list listedSkills is built before this loop and is not updated inside it, so a
                // duplicate id in skillList would be added twice.
                if (!listedSkills.Contains(Yishimu.SingleTon<UserManager>.Instance.skillList[i]))
                {
                    // Each new id is added to skillChangePanel and gets a cell at the end, keeping
                    // both in the same order; Change relies on this when it uses changeIndex for
                    // both.
                    SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.Add(Yishimu.SingleTon<UserManager>.Instance.skillList[i]);
                    GameObject skillCell = Instantiate(skillInstance, skillParents.transform);
                    skillCell.name = Yishimu.SingleTon<UserManager>.Instance.skillList[i].ToString();
                    skillName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[int.Parse(skillCell.name)].MMname;
                    skillCell.transform.GetChild(2).GetComponent<Text>().text = skillName;
                    spriteName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[int.Parse(skillCell.name)].sprite;
                    skillCell.transform.GetChild(1).GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Textures/new/store/" + spriteName);
                }
            }
            // After the loop, the list size should equal the computed spare count; a difference
            // only prints a message.
            if (count != SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.Count)
            {
                print("wrong");
            }
        }
    }
    public void OnClick(int id)
    {        
        // A repeat click on the shown skill does nothing until Change or Quit resets lastID.
        if (lastID != id)
        {
            // IndexOf gives -1 if the id is not in the spare list.
            changeIndex = SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.IndexOf(id);
            changeID = id;
            // Clears all six icon slots first so that a shorter movement string leaves no old
            // icons; movements needs at least six entries.
            for (int i = 0; i < 6; i++)
            {
                movements[i].gameObject.SetActive(false);
            }
            damageText.text = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[changeID].damage.ToString();
            introduceText.text = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[changeID].description.ToString();
            lastID = id;
            InformationPanel.gameObject.SetActive(true);
            strMovement = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[changeID].movement;
            // Each character of movement is a digit indexing clips, with one icon per character;
            // for example, "031" shows clips 0, 3 and 1 in the first three slots. The string must
            // have no more characters than movements has images.
            for (int i = 0; i < strMovement.Length; i++)
            {
                movements[i].gameObject.SetActive(true);
                movements[i].sprite = clips[int.Parse(strMovement[i].ToString())];
            }
        }
    }

    public void Change()
    {        
        string skillIDString=null;
        // Relies on changeIndex and changeID from the last OnClick and on UserPanel.changeIndex
        // for the equipped slot.
        int index = SingleTonMono<UserPanel>.Instance.changeIndex;
        usingID=SingleTonMono<UserPanel>.Instance.usingSkill[index];        
        // Swap: the equipped id takes the chosen skill's place in the spare list, and the chosen
        // id fills the equipped slot.
        SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel[changeIndex] = usingID;
        SingleTonMono<UserPanel>.Instance.usingSkill[index] = changeID;
        // Joins the equipped ids with commas, e.g. [4,9,2] gives "4,9,2". The string starts null,
        // and C# concatenation treats null as empty, so the first += yields just "4".
        for (int i = 0; i < SingleTonMono<UserPanel>.Instance.usingSkill.Count; i++)
        {
            if (i == 0)
            {
                skillIDString += SingleTonMono<UserPanel>.Instance.usingSkill[i].ToString();
            }
            else
            {
                skillIDString = skillIDString + "," + SingleTonMono<UserPanel>.Instance.usingSkill[i].ToString();
            }
        }
        Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "skillID" },
            new string[] { skillIDString }, "id", "=","1");
        // The spare cell at changeIndex is relabelled with the previously equipped skill, matching
        // the swapped list entry.
        skillParents.transform.GetChild(changeIndex).name = usingID.ToString();
        skillName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[usingID].MMname;
        skillParents.transform.GetChild(changeIndex).transform.GetChild(2).GetComponent<Text>().text = skillName;
        spriteName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[usingID].sprite;
        skillParents.transform.GetChild(changeIndex).transform.GetChild(1).GetComponent<Image>().sprite =
            Resources.Load<Sprite>("Textures/new/store/" + spriteName);
        // Reset so that the next click on any skill, including the same id, refills the details.
        lastID = -1;
        // After user data is reloaded and ShowList runs, the slot at index gets the new skill's
        // name, visible label, opaque white colour and icon.
        Yishimu.SingleTon<UserManager>.Instance.InitUserData();
        SingleTonMono<UserPanel>.Instance.ShowList();
        SingleTonMono<UserPanel>.Instance.skills[index].transform.name = changeID.ToString();
        userSpriteName = Yishimu.SingleTon<JsonDataManager>.Instance.skillList[changeID].sprite;
        userSkillName= Yishimu.SingleTon<JsonDataManager>.Instance.skillList[changeID].MMname;
        SingleTonMono<UserPanel>.Instance.skillNameText[index].gameObject.SetActive(true);
        SingleTonMono<UserPanel>.Instance.skillNameText[index].text = userSkillName;
        SingleTonMono<UserPanel>.Instance.skills[index].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        SingleTonMono<UserPanel>.Instance.skills[index].GetComponent<Image>().sprite =Resources.Load<Sprite>("Textures/new/store/" + userSpriteName);
        gameObject.SetActive(false);

        InformationPanel.gameObject.SetActive(false);
    }
    public void Quit()
    {
        gameObject.SetActive(false);
        InformationPanel.gameObject.SetActive(false);
        // Resetting lastID means that reopening and clicking the same skill shows its details
        // again.
        lastID = -1;
    }
}
