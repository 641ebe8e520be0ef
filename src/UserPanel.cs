/*
 * Fills the player's profile panel with name, level, experience against the level's requirement,
 * distance, and the skill and pet slots. The number of unlocked slots for each level comes from
 * JsonDataManager's playerList. ShowList rebuilds the ids of equipped skills from UserManager, and
 * on its first call it also hands every unequipped skill id to RefreshSkillPet's list. OnEnable
 * redraws the panel on each opening, but skips the skill slots when the equipped set matches the
 * snapshot that Close saved in LastSkill. Close slides the panel out, and a coroutine then
 * deactivates and resets it.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class UserPanel : SingleTonMono<UserPanel>
{
    [HideInInspector]
    public List<int> usingSkill = new List<int>();
    [HideInInspector]
    public List<int> LastSkill = new List<int>();
    [HideInInspector]
    public int changeIndex = -1;

    public Text name;
    public Text level;
    public Text expText;
    public Text distance;
    public GameObject skillChangePanel;
    public GameObject[] skills, skillLocks;
    public Text[] skillNameText, petNameText;
    public GameObject[] pets, petLocks;
    /// <summary>
    /// Pet slot picked by ChangePets, set only when that slot's lock overlay is hidden.
    /// </summary>
    public int petChangeIndex;
    public GameObject petChangePanel;
    public GameObject lockTips;
    [HideInInspector]
    private bool isFrist = true;

    void Awake()
    {
        // Runs before the first OnEnable, whose text fields read UserManager's data before that
        // method makes its own refresh call.
        this.ShowList();
    }

    void Start()
    {        
       
	}

    public void ShowList()
    {
        // Cleared first so repeated calls don't duplicate ids.
        this.usingSkill.Clear();
        SingleTon<UserManager>.Instance.InitSkillData(); //初始化本地化数据  
        SingleTon<UserManager>.Instance.InitUserData(); //初始化个人信息  

        for (int i = 0; i < SingleTon<UserManager>.Instance.vo.skill.Count; i++)
        {
            this.usingSkill.Add(SingleTon<UserManager>.Instance.vo.skill[i].MMid);//当前使用的技能         
        }

        if (this.isFrist)
        {
            this.isFrist = false;
            for (int i = 0; i < SingleTon<UserManager>.Instance.skillList.Count; i++)
            {  
                if (!this.usingSkill.Contains(SingleTon<UserManager>.Instance.skillList[i]))//存放Panel05的技能集合
                {
                    SingleTonMono<RefreshSkillPet>.Instance.skillChangePanel.Add(SingleTon<UserManager>.Instance.skillList[i]);
                }
            }
        }
    }

    public void OnEnable()
    {
        name.text = SingleTon<UserManager>.Instance.vo.name + "";
        level.text = SingleTon<UserManager>.Instance.vo.level + "";
        // Required experience and distance come from the playerList entry indexed by the player's
        // current level.
        expText.text = "  " + SingleTon<UserManager>.Instance.vo.currentEXP + "/" + SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].exp + "";
        distance.text = "  " + SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].distance + "";
        // The refresh comes after the texts are set, so the texts show data loaded earlier, by
        // Awake or a previous opening.
        SingleTon<UserManager>.Instance.InitUserData(); //初始化个人信息 
        SingleTonMono<UserPanel>.Instance.ShowList();


        #region 技能
        // Redraws when any equipped id is missing from the snapshot, when the counts differ, or
        // when RefreshSkillPet flags a first draw; a snapshot of {1,2} against {2,1} now skips the
        // redraw, while {1,3} redraws.
        if (this.usingSkill.All(this.LastSkill.Contains) != true || this.usingSkill.Count != this.LastSkill.Count || SingleTonMono<RefreshSkillPet>.Instance.userFrist)
        {
            SingleTonMono<RefreshSkillPet>.Instance.userFrist = false;

            // Makes all four skill and pet images transparent and hides the skill names; the pet
            // loop below repaints the unlocked pet slots afterwards.
            for (int j = 0; j < 4; j++)//全部隐藏
            {
                this.skills[j].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                this.pets[j].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                this.skillNameText[j].gameObject.SetActive(false);
            }

            // Only the first skillgrid slots, the number unlocked at this level, lose their lock
            // overlay; equipped skills fill them from slot 0 in order, and empty unlocked slots
            // stay transparent.
            for (int j = 0; j < SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].skillgrid; j++)
            {
                this.skillLocks[j].SetActive(false);//可用
                if (SingleTon<UserManager>.Instance.vo.skill.Count > j)
                {
                    // The slot object's name is set to the skill's id.
                    this.skills[j].transform.name = SingleTon<UserManager>.Instance.vo.skill[j].MMid + "";
                    string sprite = SingleTon<JsonDataManager>.Instance.skillList[SingleTon<UserManager>.Instance.vo.skill[j].MMid].sprite;
                    string name = SingleTon<JsonDataManager>.Instance.skillList[SingleTon<UserManager>.Instance.vo.skill[j].MMid].MMname;
                    this.skillNameText[j].gameObject.SetActive(true);
                    this.skillNameText[j].text = name ;

                    this.skills[j].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    // The icon is loaded from Resources under Textures/new/store/ using the sprite
                    // name in the skill's entry.
                    this.skills[j].GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("Textures/new/store/" + sprite);
                }
            }           
        }
        #endregion

        #region 宠物
        // Runs on every opening, apart from the skill check: each unlocked pet slot shows an
        // equipped pet or is cleared.
        for (int j = 0; j < SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].petgird; j++)
        {
            this.petLocks[j].SetActive(false);
            if (SingleTon<UserManager>.Instance.vo.fightPets.Count > j)
            {
                this.petNameText[j].gameObject.SetActive(true);
                this.pets[j].transform.name = SingleTon<UserManager>.Instance.vo.fightPets[j] + "";
                // petData is indexed by the equipped pet's id for its name, but the icon is looked
                // up through that entry's petID.
                int petID = SingleTon<JsonDataManager>.Instance.petData[SingleTon<UserManager>.Instance.vo.fightPets[j]].petID;
                string name = SingleTon<JsonDataManager>.Instance.petData[SingleTon<UserManager>.Instance.vo.fightPets[j]].name;
                this.petNameText[j].text = name;
                string icorn = SingleTon<JsonDataManager>.Instance.petData[petID].icorn;
                this.pets[j].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                this.pets[j].GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("Textures/new/store/" + icorn); //显示已经选择的宠物
            }
            else
            {
                this.petNameText[j].gameObject.SetActive(false);
                this.pets[j].GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
        }
        #endregion
    }
    
    public void ChangeSkill(int i)
    {
        // Records the chosen slot and opens the skill picker; unlike ChangePets, this does not
        // check the lock overlay.
        this.changeIndex = i;
        this.skillChangePanel.SetActive(true);
    }

    public void ChangePets(int i)
    {
        // A visible lock overlay means the slot isn't unlocked at the current level, so a tip is
        // shown instead of the picker.
        if (!this.petLocks[i].activeSelf)
        {
            this.petChangeIndex = i;
            this.petChangePanel.SetActive(true);
        }
        else
        {
            this.LockTips(i);
        }
    }

    void AddSkill()  //添加技能
    {

    }

    public void Close()
    {
        // Slides the panel to x = -1200 and fades child 0's image over 0.3 s; the coroutine waits
        // the same time before deactivating it.
        HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(-1200f, 0, 0)));
        HOTween.To(this.gameObject.transform.GetChild(0).GetComponent<Image>(), 0.3f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));

        StartCoroutine(Delay2Set());
        this.LastSkill.Clear();
        // Snapshot for the skill-change check in the next OnEnable.
        this.LastSkill.AddRange(this.usingSkill);
    }

    IEnumerator Delay2Set()
    {
        yield return new WaitForSeconds(0.3f);
        this.gameObject.SetActive(false);
        // Puts the position back so the panel is in place when it is next activated.
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        this.gameObject.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }

    public void LockTips(int index)//锁定提示
    {
        lockTips.SetActive(true);
        // The tip starts under the slot at x = -356 + 235 * index, so slot 2 starts at 114. It
        // then grows from zero size to 471 by 83 while moving to (0, -147).
        lockTips.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(-356 + 235 * index, -298, 0);
        lockTips.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        HOTween.To(lockTips.transform.GetChild(0).GetComponent<RectTransform>(), 0.3f, new TweenParms().Prop("sizeDelta", new Vector2(471, 83)));
        HOTween.To(lockTips.transform.GetChild(0).transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, -147, 0)));
        // The text says the slot unlocks at level index + 1.
        lockTips.transform.GetChild(0).GetComponent<Text>().text = "在" + (index + 1) + "级时解锁";
    }

    public void CloseTips()//收回锁定提示
    {
        // Shrinks the tip back to zero over 0.3 s, and Hide deactivates it when the tween
        // completes.
        HOTween.To(lockTips.transform.GetChild(0).GetComponent<RectTransform>(), 0.3f, new TweenParms().Prop("sizeDelta", new Vector2(0, 0)).OnComplete(Hide));
    }

    void Hide()
    {
        lockTips.SetActive(false);
    }
}
