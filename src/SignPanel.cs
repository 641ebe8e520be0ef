/*
 * Runs a seven-day sign-in calendar that grants rewards once per time string. On enable it reads
 * the stored week and last signed day and checks whether the current time string matches the one
 * saved at the last sign-in. If not signed, it shows the next day in a 1..7 cycle; if signed, it
 * shows the saved day. panelCon sets each day cell's child objects for past, current and future
 * days, and signBtnCon wires today's button to Sign. Sign grants the day's rewards, saves the day
 * and time string, and advances the week after day 7.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class SignPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject[] day;
    /// <summary>
    /// Read once in Awake, so later enables reuse the same time string; null stands for no time
    /// being available.
    /// </summary>
    private string strTodayTime = string.Empty;
    private int todayNow;
    private bool isOver;
    /// <summary>
    /// Number of reward weeks; WEEKID cycles 0, 1, 0, … and selects which block of seven signData
    /// entries is used.
    /// </summary>
    private static int WEEK = 2;
    private int weekID;
    /// <summary>
    /// Rewards from the latest sign-in, cleared each time and passed to DrawPanel for display.
    /// </summary>
    private List<DrawData> signReward = new List<DrawData>();   

    void Awake()
    {
        strTodayTime = SingleTonMono<SignTimeManager>.Instance.timeNow;    
    }
    
    private void Start()
    {
        
    }

    private void OnEnable()
    {
        OnEnableCover();
    }

    private void OnEnableCover()
    {
        weekID = Utils.GetInt("WEEKID");
        CheckSign();
        if (!isOver)
        {
            // The next day wraps after 7: a saved DATA of 0 gives 1, 6 gives 7, and 7 gives 8 % 7
            // = 1. The ternary turns a result of 0 into 7 so the value stays in 1..7.
            todayNow = (Utils.GetInt("DATA") + 1) % 7 == 0 ? 7 : (Utils.GetInt("DATA") + 1) % 7;
        }
        else
        {
            // Already signed, so the day signed last is shown as today.
            todayNow = Utils.GetInt("DATA");
        }

        SignCon();
    }

    private void SignCon()
    {
        panelCon(todayNow);
        signBtnCon(todayNow);
    }

    /// <summary>
    /// today must be in 1..7 and day must hold seven cells, or the indexing below goes out of
    /// range.
    /// </summary>
    private void panelCon(int today)
    {
        // Days after today get child 6 on and children 1 and 3 off.
        for (int i = today + 1; i <= 7; i++)
        {
            day[i - 1].transform.GetChild(1).gameObject.SetActive(false);
            day[i - 1].transform.GetChild(3).gameObject.SetActive(false);
            day[i - 1].transform.GetChild(6).gameObject.SetActive(true);
        }
        day[today - 1].transform.GetChild(1).gameObject.SetActive(true);
        day[today - 1].transform.GetChild(3).gameObject.SetActive(false);
        day[today - 1].transform.GetChild(6).gameObject.SetActive(false);

        // A signed today keeps child 1 on and also turns children 3 and 6 on, matching the past
        // days plus child 1.
        if (isOver)
        {
            day[today - 1].transform.GetChild(3).gameObject.SetActive(true);
            day[today - 1].transform.GetChild(6).gameObject.SetActive(true);
        }

        // i runs from today-1 down to 1 and touches day[i-1], so every cell before today is set;
        // the break fires at i = 0. Example: for today 3, cells 1 and 0 are set, then it stops.
        for (int i = today - 1; i >= 0; i--)
        {
            if (i - 1 < 0)
            {
                break;
            }
            day[i - 1].transform.GetChild(1).gameObject.SetActive(false);
            day[i - 1].transform.GetChild(3).gameObject.SetActive(true);
            day[i - 1].transform.GetChild(6).gameObject.SetActive(true);
        }
    }
    //签到按钮内容
    private void signBtnCon(int today)
    {
        // Child 5 holds the button; clearing listeners first keeps repeated enables from stacking
        // handlers, and the lambda captures this enable's today.
        Button btnTemp = day[today - 1].transform.GetChild(5).GetComponent<Button>();
        btnTemp.onClick.RemoveAllListeners();
        btnTemp.onClick.AddListener(() =>
        {
            this.OnClick(0, today);
        });
    }

    /// <summary>
    /// Only sender 0 does anything; 1 is accepted with no action and other values only log.
    /// </summary>
    public void OnClick(int sender, int today)
    {
        switch (sender)
        {
            case 0:
                Sign(today);
                break;
            case 1:
                break;
            default:
                Debug.Log("none");
                break;
        }
    }

    /// <summary>
    /// The player counts as signed when the current time string equals the saved stTime, the time
    /// string from the last sign-in; offline (null) the next day shows and Sign refuses it.
    /// </summary>
    private void CheckSign()
    {
        if (strTodayTime == null)
        {
            Debug.Log("网络不佳不可以签到");
        }
        //检查是否签过到
        if (strTodayTime == null || strTodayTime != SingleTon<UserManager>.Instance.vo.stTime)
        {
            isOver = false;
        }
        else
        {
            isOver = true;
        }
    }

    private void Sign(int today)
    {
        // Signs only when a time string exists and differs from stTime; a null time or an equal
        // one only logs.
        string todayTime = strTodayTime;

        if (todayTime == null)
        {
            Debug.Log("网络不佳不可以签到");
        }

        //检查是否签过到
        if (todayTime != null && todayTime != SingleTon<UserManager>.Instance.vo.stTime)
        {
            // Marks today's cell as signed before the rewards are granted.
            day[today - 1].transform.GetChild(1).gameObject.SetActive(false);
            day[today - 1].transform.GetChild(3).gameObject.SetActive(true);
            day[today - 1].transform.GetChild(6).gameObject.SetActive(true);            
            SignReward();
            // The day is saved before the week check, so the next enable computes the following
            // day from it.
            Utils.SetInt("DATA", todayNow);
            if (todayNow == 7)
            {
                // After day 7 the stored week flips, e.g. weekID 1 with WEEK 2 gives 0; the weekID
                // field keeps its old value until the next enable reads it, and SignReward has
                // already used it.
                Utils.SetInt("WEEKID", (weekID + 1) % WEEK);
            }
            isOver = true;
            // Saving the time string in memory and in the user table makes CheckSign report signed
            // for as long as the time string stays the same.
            SingleTon<UserManager>.Instance.vo.stTime = todayTime;
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "stTime" }, new string[] { todayTime }, "id", "=", "1");
        }
        else
        {
            Debug.Log("明天可以再签到");
        }
    }
        
    private void SignReward()
    {
        // Week 0 maps days 1..7 to signData 1..7 and week 1 to 8..14; for example, week 1 and day
        // 3 give 10.
        int dayID = weekID * 7 + todayNow;
        signReward.Clear();
        for (int i = 0; i < SingleTon<JsonDataManager>.Instance.signData[dayID].reward.Count; i++)
        {
            int id = SingleTon<JsonDataManager>.Instance.signData[dayID].reward[i].id;
            int type = SingleTon<JsonDataManager>.Instance.signData[dayID].reward[i].type;
            int number = SingleTon<JsonDataManager>.Instance.signData[dayID].reward[i].number;
            // Type 0 adds to an item, 1 grants a skill, 2 a pet, 3 stamina and 4 gold; any other
            // type gives nothing and is left out of the display list.
            switch (type)
            {
                case 0:
                    SingleTon<UserManager>.Instance.itemList[id].quantity = SingleTon<UserManager>.Instance.itemList[id].quantity + number;
                    SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[] { "quantity" },
                new string[] { SingleTon<UserManager>.Instance.itemList[id].quantity.ToString() }, "id", "=", id.ToString());
                    signReward.Add(new DrawData(type, id, number, false));
                    break;
                case 1:
                    // The owned list is refreshed before the check, and an owned skill is not
                    // inserted again. Its DrawData gets true as the last argument, which happens
                    // only for already owned skills and pets; number is passed only for display.
                    SingleTonMono<RefreshSkillPet>.Instance.GetSkillList();
                    if (!SingleTonMono<RefreshSkillPet>.Instance.skills.Contains(id))
                    {
                        SingleTon<DBManager>.Instance.db.InsertValues("skill", new string[] { "id" },
                            new string[] { id.ToString() });
                        SingleTonMono<RefreshSkillPet>.Instance.AddSkill(id);
                        signReward.Add(new DrawData(type, id, number, false));
                    }
                    else
                    {
                        signReward.Add(new DrawData(type, id, number, true));
                    }
                    break;
                case 2:
                    // Same ownership check as for skills, made against the pet list.
                    SingleTonMono<RefreshSkillPet>.Instance.GetPetList();
                    if (!SingleTonMono<RefreshSkillPet>.Instance.pets.Contains(id))
                    {
                        SingleTon<DBManager>.Instance.db.InsertValues("pet", new string[] { "id" },
                            new string[] { id.ToString() });
                        SingleTonMono<RefreshSkillPet>.Instance.AddtPet(id);
                        signReward.Add(new DrawData(type, id, number, false));
                    }
                    else
                    {
                        signReward.Add(new DrawData(type, id, number, true));
                    }
                    break;
                case 3:
                    // Stamina and gold both update the user row with id 1 and refresh their
                    // on-screen labels.
                    SingleTon<UserManager>.Instance.vo.stamina += number;                    
                    SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "stamina" },
                        new string[] { SingleTon<UserManager>.Instance.vo.stamina.ToString() }, "id", "=", "1");
                    SingleTonMono<MainDataControl>.Instance.stText.text = SingleTon<UserManager>.Instance.vo.stamina.ToString();
                    signReward.Add(new DrawData(type, id, number, false));
                    break;
                case 4:
                    SingleTon<UserManager>.Instance.vo.money += number;                    
                    SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" },
                        new string[] { SingleTon<UserManager>.Instance.vo.money.ToString() }, "id", "=", "1");
                    SingleTonMono<MainControl>.Instance.goldText.text = SingleTon<UserManager>.Instance.vo.money.ToString();
                    signReward.Add(new DrawData(type, id, number, false));
                    break;
                default:
                    break;
            }
        }
        SingleTonMono<DrawPanel>.Instance.ShowReward(signReward);
    }
}
