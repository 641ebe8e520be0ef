/*
 * A vertically dragged list of 30 skill rows, where tapping a row expands it. OnEnable builds the
 * rows once from the Grids prefab, with icons cycling through the first seven skill sprites in
 * JsonDataManager. A pointer press records a baseline, and while it is held Update moves
 * GridsParents by the scaled pointer travel, clamped to the content bounds. ButtonClick uses
 * lastIndex and isSmall to expand a row (Biger), collapse it (Smaller), or move the expansion from
 * one row to another with HOTween tweens. OnDisable collapses any expanded row so the list reopens
 * flat.
 */
using UnityEngine;
using System.Collections;
using Yishimu;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SelfWrittingPanel : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler,IPointerExitHandler,IPointerClickHandler
{
    public GameObject Grids;
    public GameObject GridsParents;

    private int count;
    private string skillName;
    private string spriteName;
    private int index;
    /// <summary>
    /// -1 means no row has been tapped since the last disable. Otherwise it holds the last tapped
    /// row. isSmall is true when that row is collapsed.
    /// </summary>
    private int lastIndex = -1;

    /*whether last skill is small*/
    private bool isSmall;
    
    private RectTransform currentBgRectTransform;
    private RectTransform lastBgRectTransform;
    private Vector3 currentLocalPosition;
    private Vector3 lastLocalPosition;
    private float vertical;
    private Vector3 pos;
    private double upLength;
    private Vector3 mousePos;
    private bool isDown;
    private float lastInvokeTime;
    private Vector3 lastPos;

    /*拖動時刷新列表位置的間隔時長*/
    private float interval = 0.05f;
    /*拖動滑鼠時的速度*/
    private float speed = 2.0f;
    public double disTime = 0.01;

    /// <summary>
    /// Copy of UserManager.skillList, refilled on every enable.
    /// </summary>
    public List<int> totalSkill = new List<int>();

    /// <summary>
    /// Row objects in creation order, so a list index is a row position, with row 0 at the top.
    /// </summary>
    public List<GameObject> skills = new List<GameObject>();

    private void Start()
    {

    }

    private void Update()
    {
        // Moves the list at most once per interval (0.05s) while the pointer is held. Pointer up
        // and click clear isDown; pointer exit does not.
        if (isDown && Time.time - lastInvokeTime > interval)
        {
            lastInvokeTime = Time.time;
            // New y is the press-time position plus speed times the pointer's vertical travel
            // since the press. For example, 100 px upward gives +200. With the base height 7480, y
            // is clamped to between -3119 and 3119.
            if (lastPos.y + speed * (Input.mousePosition.y - mousePos.y) < (621 - 0.5 * GridsParents.GetComponent<RectTransform>().sizeDelta.y))
            {
                GridsParents.transform.localPosition = new Vector3(0f, 621 - 0.5f * GridsParents.GetComponent<RectTransform>().sizeDelta.y, 0f);
            }
            else if (lastPos.y + speed * (Input.mousePosition.y - mousePos.y) > 0.5 * GridsParents.GetComponent<RectTransform>().sizeDelta.y - 621)
            {
                GridsParents.transform.localPosition = new Vector3(0f, 0.5f * GridsParents.GetComponent<RectTransform>().sizeDelta.y - 621f, 0f);
            }
            else
            {
                GridsParents.transform.localPosition = new Vector3(0f, lastPos.y + speed * (Input.mousePosition.y - mousePos.y), 0f);
            }
        }
    }

    /// <summary>
    /// Computes a drag target from the same pointer travel as Update, without the speed factor.
    /// </summary>
    private Vector3 TargetPos()
    {
        if (lastPos.y + Input.mousePosition.y - mousePos.y < 0.5 * GridsParents.GetComponent<RectTransform>().sizeDelta.y - 621)
        {
            return new Vector3(0f, 0.5f * GridsParents.GetComponent<RectTransform>().sizeDelta.y - 621f, 0f);
        }
        else if (lastPos.y + Input.mousePosition.y - mousePos.y > 621 - 0.5 * GridsParents.GetComponent<RectTransform>().sizeDelta.y)
        {
            return new Vector3(0f, 621 - 0.5f * GridsParents.GetComponent<RectTransform>().sizeDelta.y, 0f);
        }
        else
        {
            return new Vector3(0f, lastPos.y + Input.mousePosition.y - mousePos.y, 0f);
        }
    }

    /// <summary>
    /// get mouse down position to calcule movement of the skills in the list
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isDown)
        {
            isDown = true;
        }
        // Baselines for Update. Travel is measured from the press, not frame to frame, so the
        // movement does not accumulate error.
        mousePos = Input.mousePosition;
        lastPos = GridsParents.transform.localPosition;
        lastInvokeTime = Time.time;
        Debug.Log("鼠标按下");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("鼠标抬起");
        isDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("鼠标退出");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        isDown = false;
        Debug.Log("鼠标点击");
    }

    /// <summary>
    /// 初始化技能列表
    /// </summary>
    public void OnEnable()
    {

        SingleTon<UserManager>.Instance.InitSkillData();

        count = SingleTon<UserManager>.Instance.skillList.Count;

        totalSkill.Clear();


        for (int i = 0; i < SingleTon<UserManager>.Instance.skillList.Count; i++)
        {
            totalSkill.Add(SingleTon<UserManager>.Instance.skillList[i]);
        }

        // Builds the rows only on the first enable that finds no children and at least one owned
        // skill. Later enables reuse them. The count is always 30, whatever the number of owned
        // skills.
        if (GridsParents.transform.childCount == 0 && count > 0)
        {

            // Content height is 30 rows of 250 minus 20, which is 7480. Position y is -3119, the
            // lower clamp from Update, which puts row 0 at the top.
            GridsParents.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 30 * 250 - 20);
            GridsParents.transform.localPosition = new Vector3(0, 10 - 125 * 30 + 621, 0f);

            for (int i = 0; i < 30; i++)
            {
                GameObject newButton = Instantiate(Grids, GridsParents.transform);

                skills.Add(newButton);

                // Row i is centred at 3625 - 250i. For example, row 0 is at 3625, row 1 at 3375
                // and row 29 at -3625.
                newButton.transform.localPosition = new Vector3(0f, 125 * 30 - 250 * i - 125, 0f);
                // Icons come from JsonDataManager's skill table with index i % 7, so rows 0, 7, 14
                // and so on share a sprite.
                spriteName = SingleTon<JsonDataManager>.Instance.skillList[i % 7].sprite;
                newButton.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/TextureTrial/Skill/" + spriteName);
            }
        }
    }

    public void Change()
    {
        
    }

    /// <summary>
    /// Calculate the animation and index of the skill 
    /// </summary>
    /// <param name="currentIndex"></param>
    public void ButtonClick(int currentIndex)
    {
        /*当前技能*/
        index = currentIndex;

        /*当前技能背景 动画使用*/
        currentBgRectTransform = skills[currentIndex].transform.GetChild(0).GetComponent<RectTransform>();
        /*当前技能本地坐标 动画使用*/
        currentLocalPosition = skills[currentIndex].transform.localPosition;

        /*计算上方与中心点的长度*/
        upLength = 621f - GridsParents.transform.localPosition.y + 0.5 * GridsParents.GetComponent<RectTransform>().sizeDelta.y;

        /*当前为未选择技能状态*/
        if (lastIndex == -1)
        {
            // No row is expanded yet, so this only expands the tapped one.
            StartCoroutine(Biger(currentIndex));
        }
        /*当前为再次点击上一个技能*/
        else if (lastIndex == currentIndex)
        {

            /*上一个技能动画使用*/
            lastLocalPosition = skills[lastIndex].transform.localPosition;
            /*上一个技能背景 动画使用*/
            lastBgRectTransform = skills[lastIndex].transform.GetChild(0).GetComponent<RectTransform>();

            /*在后 变大*/
            if (isSmall)
            {
                // A second tap toggles the same row. isSmall records the state after the tap.
                isSmall = false;
                StartCoroutine(Biger(currentIndex));
            }
            /*在前 变小*/
            else if (!isSmall)
            {
                isSmall = true;
                StartCoroutine(Smaller(currentIndex));
            }
        }
        /*当前选择技能为非首次选择技能*/
        else
        {

            /*上一个技能动画使用*/
            lastLocalPosition = skills[lastIndex].transform.localPosition;
            /*上一个技能背景 动画使用*/
            lastBgRectTransform = skills[lastIndex].transform.GetChild(0).GetComponent<RectTransform>();

            /*上一个技能在后  变小*/
            if (!isSmall)
            {
                #region 基础动画
                /*上一个技能变小*/
                HOTween.To(skills[lastIndex].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(lastLocalPosition.x, lastLocalPosition.y, lastLocalPosition.z)));
                // The previous row's background returns from 320 to 230 and its child 1 drops from
                // 45 back to 0, reversing Biger.
                HOTween.To(lastBgRectTransform, 0.2f, new TweenParms().Prop("sizeDelta", new Vector2(958f, 230f)));
                HOTween.To(skills[lastIndex].transform.GetChild(1), 0.35f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f)));

                /*当前技能变大*/
                HOTween.To(currentBgRectTransform, 0.4f, new TweenParms().Prop("sizeDelta", new Vector2(958f, 320f)));
                HOTween.To(skills[index].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(currentLocalPosition.x, currentLocalPosition.y, currentLocalPosition.z)));
                HOTween.To(skills[index].transform.GetChild(1), 0.35f, new TweenParms().Prop("localPosition", new Vector3(0f, 45f, 0f)));

                // The old item shrinks and the new one grows. Items above the expanded one sit 45
                // higher (see Biger), so the upper of the two and the items between move 45, and
                // the lower one keeps its slot.
                if (lastIndex < currentIndex)
                {
                    /*先上移*/
                    HOTween.To(skills[lastIndex].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(lastLocalPosition.x, lastLocalPosition.y + 45f, lastLocalPosition.z)));
                    for (int i = lastIndex + 1; i < currentIndex; i++)
                    {
                        pos = skills[i].transform.localPosition;
                        HOTween.To(skills[i].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(pos.x, pos.y + 45f, pos.z)));
                    }

                    HOTween.To(skills[currentIndex].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(currentLocalPosition.x, currentLocalPosition.y, currentLocalPosition.z)));
                }
                else
                {
                    // The new row is above the old one, so it and the rows between were 45 up and
                    // go back 45, while the old row keeps its base slot. For example, last 5 and
                    // current 2: row 2 goes from 3170 to 3125, and rows 3 and 4 drop 45.
                    HOTween.To(skills[currentIndex].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(currentLocalPosition.x, currentLocalPosition.y - 45f, currentLocalPosition.z)));
                    for (int i = currentIndex + 1; i < lastIndex; i++)
                    {
                        pos = skills[i].transform.localPosition;
                        HOTween.To(skills[i].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(pos.x, pos.y - 45f, pos.z)));
                    }

                    HOTween.To(skills[lastIndex].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(lastLocalPosition.x, lastLocalPosition.y, lastLocalPosition.z)));
                }
                #endregion 基础动画
                // The content height stays at its expanded value here, since exactly one row is
                // still expanded.
                lastIndex = index;
            }
            /*上一个技能在前  变大*/
            else
            {
                // The previous row is already collapsed and no rows are offset, so a plain expand
                // is enough.
                isSmall = false;
                StartCoroutine(Biger(currentIndex));
            }
        }
    }

    private IEnumerator Smaller(int index)
    {
        // Collapses the list back to its 30 rows, at the top as OnEnable places it, and resets the
        // items above to their base slots.
        GridsParents.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 250 * 30 - 20);
        // Returns the content to the base height and to the top position. This also resets any
        // scroll, so the list jumps to its top.
        GridsParents.transform.localPosition = new Vector3(0, 10 - 125 * 30 + 621, 0f);

        for (int i = 0; i < index; i++)
        {
            // Rows above the target are tweened back down the 45 that Biger added.
            HOTween.To(skills[i].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(0f, 125 * 30 - 250 * i - 125, 0f)));
        }
 
        #region 基础动画
        HOTween.To(skills[index].transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(currentLocalPosition.x, currentLocalPosition.y, currentLocalPosition.z)));
        HOTween.To(currentBgRectTransform, 0.2f, new TweenParms().Prop("sizeDelta", new Vector2(958f, 230f)));
        HOTween.To(skills[index].transform.GetChild(1), 0.35f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f)));
        #endregion 基础动画

        // The work above runs when the coroutine starts, before its first yield. The trailing wait
        // runs nothing afterwards.
        lastIndex = index;

        yield return new WaitForSeconds(0.1f);
    }

    private IEnumerator Biger(int index)
    {
        // The extra 90 makes room for the background growing from 230 to 320.
        GridsParents.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 250 * 30 - 20 + 90);

        // -3164 equals 621 minus half the new height 7570, so the list again shows its top.
        GridsParents.transform.localPosition = new Vector3(0, 10 - 125 * 30 - 45 + 621, 0f);

        for (int i = 0; i < index; i++)
        {
            // Rows above the expanded one jump up 45 at once, without a tween.
            skills[i].transform.localPosition = new Vector3(0f, 125 * 30 - 250 * i - 125 + 45, 0f);
        }

        #region 基础动画
        HOTween.To(currentBgRectTransform, 0.4f, new TweenParms().Prop("sizeDelta", new Vector2(958f, 320f)));
        HOTween.To(skills[index].transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(currentLocalPosition.x, currentLocalPosition.y, currentLocalPosition.z)));
        HOTween.To(skills[index].transform.GetChild(1), 0.35f, new TweenParms().Prop("localPosition", new Vector3(0f, 45f, 0f)));
        #endregion 基础动画

        lastIndex = index;
        yield return new WaitForSeconds(0.1f);
    }

    void OnDisable()
    {
        // An expanded item is collapsed by Smaller's first step, which needs no frame, so the list
        // opens with nothing expanded and the next tap expands.
        if (lastIndex != -1 && !isSmall)
        {
            // Smaller tweens the row to currentLocalPosition, so this is set to that row's base
            // slot. For example, lastIndex 2 gives 3125.
            currentLocalPosition = new Vector3(0f, 125 * 30 - 250 * lastIndex - 125, 0f);
            Smaller(lastIndex).MoveNext();
        }
        // Resetting here makes the next ButtonClick after re-enable take the first-tap path.
        lastIndex = -1;
        isSmall = false;
    }
}
