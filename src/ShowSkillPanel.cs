/*
 * Shows skill rows in a scroll list and lets the player expand a row or buy a locked skill. On
 * enable it copies the user's skill ids. When they differ from the snapshot taken at the last
 * disable, it moves the owned rows to the top in list order and rebuilds skills from the
 * container's children. ButtonClick either toggles row height with HOTween or, for a row whose
 * child 1 is active, opens the buy panel with the price. BuySure spends gold, stores the skill and
 * re-runs OnEnable; it relies on price and skillID set by the preceding ButtonClick.
 */
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class ShowSkillPanel : SingleTonMono<ShowSkillPanel>
{
    public GameObject Grids;
    public GameObject GridsParents;
    /// <summary>
    /// Copy of the user's current skill ids, refilled on every enable.
    /// </summary>
    [HideInInspector]
    public List<int> totalSkill = new List<int>();
    /// <summary>
    /// Snapshot of totalSkill taken in OnDisable; the next enable compares against it to decide
    /// whether rows need reordering.
    /// </summary>
    private List<int> lastSkill = new List<int>();
    public GameObject buyPanel;
    public Text priceText;
    private int price;
    private int count;
    private int skillID;
    private string skillName;
    private string spriteName;
    /// <summary>
    /// Row transforms in sibling order, so an index from ButtonClick or lastIndex addresses the row
    /// at that position.
    /// </summary>
    [HideInInspector]
    public List<Transform> skills = new List<Transform>();
    /// <summary>
    /// Indexed by skill id, not by position; OnEnable uses the id to find the row to move.
    /// </summary>
    public GameObject[] childs;
    private int index;
    /// <summary>
    /// Position of the row last expanded or collapsed; -1 means no row has been touched since the
    /// panel was enabled.
    /// </summary>
    private int lastIndex = -1;
    /// <summary>
    /// True when the row at lastIndex is collapsed, so a second click on it expands it again.
    /// </summary>
    private bool isSmall;
    private RectTransform currentBgRectTransform;
    private RectTransform lastBgRectTransform;
    private RectTransform currentMask;
    private RectTransform lastMask;
    public ScrollRect rect;
    private float vertical;
    private Vector3 pos;
    private double upLength;

    void Start()
    {

    }

    void Update()
    {

    }
    public void OnEnable()
    {
        Yishimu.SingleTon<UserManager>.Instance.InitSkillData();
        count = Yishimu.SingleTon<UserManager>.Instance.skillList.Count;
        totalSkill.Clear();        
        for (int i = 0;i< Yishimu.SingleTon<UserManager>.Instance.skillList.Count;i++)
        {
            totalSkill.Add(Yishimu.SingleTon<UserManager>.Instance.skillList[i]);
        }
        // Rows are reordered only when the owned set or its size changed. Example: lastSkill {3,5}
        // and totalSkill {3,5} skip the loop; after buying 7, totalSkill {3,5,7} has a new count
        // and the loop runs.
        if (lastSkill == null || totalSkill.All(lastSkill.Contains) == false || totalSkill.Count != lastSkill.Count)
        {
            for (int i = 0; i < count; i++)
            {
                // Moving each owned id to sibling index i puts owned rows first, in skillList
                // order; for example, ids [5,2] move childs[5] to 0 and childs[2] to 1.
                childs[totalSkill[i]].transform.SetSiblingIndex(i);
                // Hiding child 1 on owned rows keeps ButtonClick from routing them to the buy
                // branch.
                childs[totalSkill[i]].transform.GetChild(1).gameObject.SetActive(false);
            }
            // Rebuilt after the moves so that skills matches the new sibling order.
            skills.Clear();
            for (int i = 0; i < GridsParents.transform.childCount; i++)
            {
                skills.Add(GridsParents.transform.GetChild(i));
            }
        }
    }

    public void ButtonClick(int currentIndex,int id)
    {
        skillID = id;
        // Child 1 active on the clicked row sends the click to the purchase branch; otherwise the
        // row resizes.
        if (!GridsParents.transform.GetChild(currentIndex).transform.GetChild(1).gameObject.activeSelf)
        {
            index = currentIndex;
            currentBgRectTransform = skills[currentIndex].GetComponent<RectTransform>();
            currentMask = skills[currentIndex].transform.GetChild(1).GetComponent<RectTransform>();
            // The first click after enable simply expands the row.
            if (lastIndex == -1)
            {
                StartCoroutine(Biger(currentIndex));
            }
            else if (lastIndex == currentIndex)
            {
                lastBgRectTransform = skills[lastIndex].GetComponent<RectTransform>();
                lastMask = skills[lastIndex].transform.GetChild(1).GetComponent<RectTransform>();
                // Clicking the same row again toggles it: a collapsed row expands and an expanded
                // one collapses.
                if (isSmall==true)
                {
                    isSmall = false;
                    StartCoroutine(Biger(currentIndex));
                }
                else if (isSmall == false)
                {
                    isSmall = true;
                    StartCoroutine(Smaller(currentIndex));
                }
                return;
            }
            else
            {
                lastBgRectTransform = skills[lastIndex].GetComponent<RectTransform>();
                lastMask = skills[lastIndex].transform.GetChild(1).GetComponent<RectTransform>();
                // With the previous row still expanded, it shrinks from 320 to 230 while the new
                // one grows from 230 to 320. Total height stays the same, so the container is not
                // shifted, and lastIndex is set here because neither coroutine runs.
                if (isSmall == false)
                {
                    HOTween.To(lastBgRectTransform, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 230)));
                    HOTween.To(lastMask, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 230)));
                    HOTween.To(lastBgRectTransform.GetChild(0), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
                    HOTween.To(currentBgRectTransform, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 320)));
                    HOTween.To(currentMask, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 320)));
                    HOTween.To(currentBgRectTransform.GetChild(0), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 45, 0)));
                    lastIndex = index;
                }
                else
                {
                    // The previous row is already collapsed, so only the new one grows, with the
                    // container shift done in Biger.
                    isSmall = false;
                    StartCoroutine(Biger(currentIndex));
                }
            }

        }
        else
        {
            // Price comes from the skill data by id; BuySure later compares it with the user's
            // gold.
            price = SingleTon<JsonDataManager>.Instance.skillList[id].price;
            buyPanel.SetActive(true);
            priceText.text = "是否花费" + price.ToString() + "金币解锁该技能？";
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[6], false);
        }
    }

    public void BuySure()
    {
        if (Yishimu.SingleTon<UserManager>.Instance.vo.money >= price)
        {
            // The label shows the balance after the purchase before it is deducted; the -= in the
            // next statement then changes vo.money once, so both agree. Example: 500 gold and
            // price 200 give the text "300", vo.money 300 and a stored gold of "300".
            SingleTonMono<MainControl>.Instance.goldText.text = (Yishimu.SingleTon<UserManager>.Instance.vo.money - price).ToString();
            Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" },
                new string[] { (Yishimu.SingleTon<UserManager>.Instance.vo.money -= price).ToString() }, "id", "=", "1");

            Yishimu.SingleTon<DBManager>.Instance.db.InsertValues("skill", new string[] { "id" },
                new string[] { skillID.ToString() });
            SingleTonMono<RefreshSkillPet>.Instance.AddSkill(skillID);       

            // Re-running OnEnable refreshes totalSkill; if the refreshed list has a new count,
            // rows are reordered and the new skill's child 1 is hidden.
            OnEnable();
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_GetItem);
            buyPanel.SetActive(false);
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[7], false);
        }
        else
        {
            // Without enough gold, nothing is charged and the buy panel stays open.
            SingleTonMono<DrawPanel>.Instance.goldNotice.SetActive(true);
        }
    }
    public void Close()
    {
        buyPanel.SetActive(false);
    }
    IEnumerator Smaller(int index)
    {
        // Collapsing moves the container up by 45, half of the 90-unit height change between 320
        // and 230. The tweens start at once; the 0.1 second wait is the last step, so nothing runs
        // after it.
        HOTween.To(currentBgRectTransform, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 230)));
        HOTween.To(currentMask, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 230)));
        HOTween.To(currentBgRectTransform.GetChild(0), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
        HOTween.To(GridsParents.transform.GetComponent<RectTransform>(), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, GridsParents.transform.GetComponent<RectTransform>().localPosition.y + 45, 0)));        
        lastIndex = index;
        yield return new WaitForSeconds(0.1f);
    }
    IEnumerator Biger(int index)
    {
        // Mirror of Smaller: grows to 320, raises child 0 to y 45 and moves the container down by
        // 45.
        HOTween.To(currentBgRectTransform, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 320)));
        HOTween.To(currentMask, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(958, 320)));
        HOTween.To(currentBgRectTransform.GetChild(0), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 45, 0)));
        HOTween.To(GridsParents.transform.GetComponent<RectTransform>(), 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, GridsParents.transform.GetComponent<RectTransform>().localPosition.y - 45, 0)));
        lastIndex = index;
        yield return new WaitForSeconds(0.1f);
    }
    private void OnDisable()
    {
        // The snapshot lets the next OnEnable skip reordering when ownership has not changed;
        // resetting lastIndex makes the first click after reopening expand.
        lastSkill.Clear();
        lastSkill.AddRange(totalSkill);
        lastIndex = -1;
    }
}
