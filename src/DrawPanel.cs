/*
 * Runs a three-slot capsule-egg shop: each slot holds an egg type from 0 to 2, and Awake restores
 * each slot's type and opened state from PlayerPrefs keys "eggId"+slot and "open"+slot. Start
 * builds the probability tables from JsonDataManager data. Update polls a server clock every 10
 * seconds through GetTime, which starts RefreshEgg to reroll all slots when a daily time window
 * opens. Opening an egg goes Click, then SureClick, which charges gold, then ButtonClick, which
 * calls Draw once or twice to fill the shared reward list. UpDB then applies that list to
 * UserManager and the database, and ShowReward displays it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using Yishimu;
using Yishimu.Utlis;
using UnityEngine.Networking;

public class DrawPanel : SingleTonMono<DrawPanel>
{

    SqliteDataReader reader;
    UnityEngine.Random ran = new UnityEngine.Random();

    public Text[] price;
    public Sprite[] eggSprite;
    public Sprite[] clipsSprite;
    public GameObject refreshButton;
    public GameObject maskeSure;
    public GameObject goldNotice;
    /// <summary>
    /// Indexed by egg type 0 to 2, not by slot, so a slot's price is always cost[eggId[slot]].
    /// </summary>
    private int[] cost;//扭蛋价格

    bool[] opend = new bool[3];
    public GameObject[] showReward;
    public GameObject eggSurePanel;
    public GameObject showRewardPanel;

    public GameObject[] rewards;

    public GameObject[] effects;

    public Sprite[] tipssSprites;

    public Text rewardStText;

    public Text tips;
    public Image rangeTips;
    int i = 0;
    int tipsIndex = 0;
    /// <summary>
    /// Seconds since the last server time poll; Start sets it to 10 so the first Update already
    /// reaches the threshold and polls at once.
    /// </summary>
    float time;
    /// <summary>
    /// Filled by Draw, cleared at the start of each ButtonClick, and read by UpDB, which appends a
    /// stamina entry, and then by ShowReward.
    /// </summary>
    List<DrawData> reward = new List<DrawData>();//奖品


    float[] p0, p1, p2;
    /// <summary>
    /// Row is the egg type and columns are the chances of drawing an item, a skill or a pet, in
    /// that order.
    /// </summary>
    float[,] eggP = null;
    /// <summary>
    /// Unlike eggP, the row here is the reward entry and the column is the egg type. skillP and
    /// petP use the same layout.
    /// </summary>
    float[,] itemP = null;
    float[,] skillP = null;
    float[,] petP = null;
    public GameObject[] eggs;
    //0.物品  1.技能  2.宠物
    int hadNum;//已拥有的道具数量
    int rewardMoney;//奖励重复获取的宠物和技能，得待的金币
    /// <summary>
    /// Overwritten by every Draw call, so after a two-draw egg it holds only the second roll.
    /// </summary>
    int rewardST;//获取的体力
    /// <summary>
    /// Set by Click and read by SureClick: the slot that was tapped and the egg type in that slot.
    /// </summary>
    int selectedIndex = 0;
    int selectedId = 0;



    float randomFloat;//扭蛋概率
    /// <summary>
    /// Seconds since midnight from the last parsed server time; 0 means no time has been parsed
    /// yet, and GetTime and OnDisable skip their work while it stays 0.
    /// </summary>
    int storeTime;
    /// <summary>
    /// Egg type in each of the three slots. It starts as all zeros, so with nothing saved every
    /// slot shows type 0.
    /// </summary>
    int[] eggId = new int[3];
    /// <summary>
    /// Running total of entry chances while Draw scans a table; reset to 0 at the start of each
    /// Draw.
    /// </summary>
    float cumulativeP;
    string dateTime;
    string spriteName;
    public GameObject store;
    /// <summary>
    /// Parts of the last server time; GetTime and OnDisable combine them into the day key
    /// year*365+month*30+day.
    /// </summary>
    int year;
    int month;
    int day;
    int hour;
    int min;
    int sec;
    /// <summary>
    /// http请求的网址
    /// </summary>
    string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    List<int> totals = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
    List<string> randomTips = new List<string>() { "qwe", "刷新了", "买买买", "快买", "d" };
    int least, most;//最小最大数量.
    private void Awake()
    {
        // Reads the price of the first three egg types; the code assumes eggData has at least
        // three entries.
        cost = new int[] { JsonDataManager.Instance.eggData[0].price, JsonDataManager.Instance.eggData[1].price, JsonDataManager.Instance.eggData[2].price };


        // Only the key for slot 1 is checked, and its presence is taken to mean that all three
        // slots were saved.
        if (PlayerPrefs.HasKey("eggId1"))
        {
            for (int i = 0; i <= 2; i++)
            {
                eggId[i] = PlayerPrefs.GetInt("eggId" + i);
                eggs[i].name = eggId[i].ToString();
                // An "open" value of 2 marks a slot already opened, so it shows the broken shell
                // at the smaller size and its button stays off; any other value shows a whole egg.
                if (PlayerPrefs.GetInt("open" + i) == 2)
                {
                    eggs[i].GetComponent<Image>().sprite = clipsSprite[eggId[i]];
                    eggs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(175, 124);
                    eggs[i].GetComponent<RectTransform>().localPosition = new Vector3(0, -43, 0);
                    eggs[i].GetComponent<Button>().enabled = false;
                }
                else
                {
                    // Adds the egg-type effect as a new child of the slot's parent; RefreshEgg and
                    // SureClick later remove it by child index 4.
                    Instantiate(effects[eggId[i]], eggs[i].transform.parent);
                    eggs[i].GetComponent<Image>().sprite = eggSprite[eggId[i]];
                    eggs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(175, 228);
                    eggs[i].GetComponent<RectTransform>().localPosition = new Vector3(0, 8, 0);
                    price[i].text = cost[eggId[i]] + "";
                }
            }
        }
        else
        {
            // First run: eggId is still all zeros here, so every slot shows a type 0 egg with its
            // effect and price.
            for (int i = 0; i <= 2; i++)
            {
                Instantiate(effects[eggId[i]], eggs[i].transform.parent);
                eggs[i].GetComponent<Image>().sprite = eggSprite[eggId[i]];
                eggs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(175, 228);
                eggs[i].GetComponent<RectTransform>().localPosition = new Vector3(0, 8, 0);
                price[i].text = cost[eggId[i]] + "";
            }
        }
        // PlayerPrefs value 2 is written by Sure after a paid refresh and hides the button;
        // GetTime writes 1 on a timed refresh to show it again.
        if (PlayerPrefs.GetInt("refreshButton", 0) != 2)
        {
            refreshButton.SetActive(true);
        }
        else
        {
            refreshButton.SetActive(false);
        }
    }
    void Start()
    {


        // One value per egg type for each of the three fields, read from the first three eggData
        // entries.
        p0 = new float[] { JsonDataManager.Instance.eggData[0].p0, JsonDataManager.Instance.eggData[1].p0, JsonDataManager.Instance.eggData[2].p0 };
        p1 = new float[] { JsonDataManager.Instance.eggData[0].p1, JsonDataManager.Instance.eggData[1].p1, JsonDataManager.Instance.eggData[2].p1 };
        p2 = new float[] { JsonDataManager.Instance.eggData[0].p2, JsonDataManager.Instance.eggData[1].p2, JsonDataManager.Instance.eggData[2].p2 };


        //二维数组初始化
        eggP = new float[JsonDataManager.Instance.eggData.Count, 3];
        // Copies p0, p1 and p2 of each entry into columns 0 to 2, which Draw reads as the chance
        // for egg types 0, 1 and 2.
        itemP = new float[JsonDataManager.Instance.itemList.Count, 3];
        skillP = new float[JsonDataManager.Instance.skillList.Count, 3];
        petP = new float[JsonDataManager.Instance.petData.Count, 3];
        //给二维数组赋值
        for (int i = 0; i < JsonDataManager.Instance.eggData.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (j)
                {
                    case 0:
                        eggP[i, j] = JsonDataManager.Instance.eggData[i].p0;
                        break;
                    case 1:
                        eggP[i, j] = JsonDataManager.Instance.eggData[i].p1;
                        break;
                    case 2:
                        eggP[i, j] = JsonDataManager.Instance.eggData[i].p2;
                        break;
                    default:
                        break;
                }
            }
        }

        for (int i = 0; i < JsonDataManager.Instance.itemList.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (j)
                {
                    case 0:
                        itemP[i, j] = JsonDataManager.Instance.itemList[i].p0;
                        break;
                    case 1:
                        itemP[i, j] = JsonDataManager.Instance.itemList[i].p1;
                        break;
                    case 2:
                        itemP[i, j] = JsonDataManager.Instance.itemList[i].p2;
                        break;
                    default:
                        break;
                }
            }
        }

        for (int i = 0; i < JsonDataManager.Instance.skillList.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (j)
                {
                    case 0:
                        skillP[i, j] = JsonDataManager.Instance.skillList[i].p0;
                        break;
                    case 1:
                        skillP[i, j] = JsonDataManager.Instance.skillList[i].p1;
                        break;
                    case 2:
                        skillP[i, j] = JsonDataManager.Instance.skillList[i].p2;
                        break;
                    default:
                        break;
                }
            }
        }

        for (int i = 0; i < JsonDataManager.Instance.petData.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (j)
                {
                    case 0:
                        petP[i, j] = JsonDataManager.Instance.petData[i].p0;
                        break;
                    case 1:
                        petP[i, j] = JsonDataManager.Instance.petData[i].p1;
                        break;
                    case 2:
                        petP[i, j] = JsonDataManager.Instance.petData[i].p2;
                        break;
                    default:
                        break;
                }
            }
        }

        time = 10;
        // 0 means the key has never been written; both flags start at 1, the armed state, and
        // GetTime sets a flag to 2 once its window has fired.
        if (PlayerPrefs.GetInt("refreash1") == 0)
        {
            PlayerPrefs.SetInt("refreash1", 1);
            PlayerPrefs.SetInt("refreash2", 1);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Polls the server clock about every 10 seconds; each poll is a separate coroutine.
        time += Time.deltaTime;
        if (time >= 10.0f)
        {
            time = 0;
            StartCoroutine(GetTime());
        }
    }

    public void RangeTips()
    {
        // Draws random indices until one differs from the current tip, so consecutive tips never
        // repeat.
        int newTipIndex = UnityEngine.Random.Range(0, tipssSprites.Length);
        while (tipsIndex == newTipIndex)
        {
            newTipIndex = UnityEngine.Random.Range(0, tipssSprites.Length);
        }
        tipsIndex = newTipIndex;
        // Tip sprite 1 uses a taller frame than the others.
        if (newTipIndex == 1)
        {
            rangeTips.rectTransform.sizeDelta = new Vector2(398, 208);

        }
        else
        {
            rangeTips.rectTransform.sizeDelta = new Vector2(428, 157);
        }
        rangeTips.sprite = tipssSprites[newTipIndex];
    }

    private void OnEnable()
    {
        // Picks any tip when the panel is shown, with no check against the previous one.
        tipsIndex = UnityEngine.Random.Range(0, tipssSprites.Length);
        rangeTips.sprite = tipssSprites[tipsIndex];
        if (tipsIndex == 1)
        {
            rangeTips.rectTransform.sizeDelta = new Vector2(398, 208);

        }
        else
        {
            rangeTips.rectTransform.sizeDelta = new Vector2(428, 157);
        }
    }

    IEnumerator GetTime()
    {
        // The request is created before the connection check, so both branches dispose of it.
        WWW www = new WWW(timeURL);
        if (Yishimu.SingleTonMono<SignTimeManager>.Instance.IsNetConnect() > 0)
        {
            while (!www.isDone)
            {
                yield return www;
            }
            // The server text is used only if it contains "-"; otherwise the fields from the
            // previous poll stay in place, storeTime included.
            dateTime = www.text;
            www.Dispose();
            // Replacing "-", " " and ":" with "|" turns date and time into six fields: year,
            // month, day, hour, minute and second.
            if (dateTime.Contains("-"))
            {
                dateTime = dateTime.Replace("-", "|");
                dateTime = dateTime.Replace(" ", "|");
                dateTime = dateTime.Replace(":", "|");
                string[] times = dateTime.Split('|');
                year = int.Parse(times[0]);
                month = int.Parse(times[1]);
                day = int.Parse(times[2]);
                hour = int.Parse(times[3]);
                min = int.Parse(times[4]);
                sec = int.Parse(times[5]);
                // For example, hour 12, minute 30 and second 15 give 12*3600+30*60+15 = 45015
                // seconds since midnight.
                storeTime = hour * 3600 + min * 60 + sec;
            }
            // Skips all refresh logic until a server time has been parsed at least once.
            if (storeTime != 0)
            {
                // Window 1 runs from 43200 seconds, noon, to 68400, 19:00, both ends included. It
                // fires once while refreash1 is armed, or on any poll where the saved day key
                // differs from today's.
                if (storeTime >= 43200 && storeTime <= 68400)
                {
                    //刷新第1
                    if (PlayerPrefs.GetInt("refreash1") == 1 || PlayerPrefs.GetInt("lastDay") != (year * 365 + month * 30 + day))
                    {

                        PlayerPrefs.SetInt("lastDay", (year * 365 + month * 30 + day));
                        print("第一次刷新");
                        refreshButton.gameObject.SetActive(true);
                        PlayerPrefs.SetInt("refreshButton", 1);
                        StartCoroutine(RefreshEgg(0.4f, 0.4f));
                        PlayerPrefs.SetInt("refreash1", 2);
                    }
                }
                else
                {
                    // Outside window 1 the flag goes back from 2 to 1, arming the next window 1.
                    if (PlayerPrefs.GetInt("refreash1") == 2)
                    {
                        PlayerPrefs.SetInt("refreash1", 1);                  
                    }
                }

                // Window 2 runs from 68400 to 86400; at exactly 68400 both this check and window
                // 1's pass. Since window 1 has just saved today's day key, only the armed flag can
                // fire here in that case.
                if (storeTime >= 68400 && storeTime <= 86400)
                {
                    //刷新时间2
                    if (PlayerPrefs.GetInt("refreash2", 0) == 1 || PlayerPrefs.GetInt("lastDay", 0) != (year * 365 + month * 30 + day))
                    {

                        PlayerPrefs.SetInt("lastDay", (year * 365 + month * 30 + day));
                        StartCoroutine(RefreshEgg(0.4f, 0.4f));
                        refreshButton.gameObject.SetActive(true);
                        PlayerPrefs.SetInt("refreshButton", 1);
                        PlayerPrefs.SetInt("refreash2", 2);
                    }
                }
                else if(storeTime >= 0 && storeTime < 43200)
                {
                    // From midnight to before noon, a refresh fires if the evening refresh has not
                    // run (refreash2 is not 2) or if the day key has moved on by more than one
                    // since the last refresh.
                    if (PlayerPrefs.GetInt("refreash2") != 2 || ((year * 365 + month * 30 + day) - PlayerPrefs.GetInt("lastDay")) > 1)
                    {

                        PlayerPrefs.SetInt("lastDay", (year * 365 + month * 30 + day));
                        StartCoroutine(RefreshEgg(0.4f, 0.4f));
                        refreshButton.gameObject.SetActive(true);
                        PlayerPrefs.SetInt("refreshButton", 1);
                        PlayerPrefs.SetInt("refreash2", 2);
                    }
                }
                else
                {
                    // Reached from 43200 to 68399, the part of the day outside the
                    // midnight-to-noon span and window 2, where refreash2 is re-armed.
                    if (PlayerPrefs.GetInt("refreash2") == 2)
                    {
                        PlayerPrefs.SetInt("refreash2", 1);
                        
                    }
                }


            }
            yield return new WaitForSeconds(0.1f);

        }
        else
        {
            print("失去互联网连接");
            www.Dispose();
        }

    }

    /// <summary>
    /// Rerolls all three slots after waitTime seconds. The timed refresh uses the 0.4/0.4 weights
    /// with a 2 second delay, and Sure uses 0.3/0.45 with no delay. The egg buttons stay off during
    /// the wait.
    /// </summary>
    IEnumerator RefreshEgg(float p0 = 0.4f, float p1 = 0.4f, float waitTime = 2)
    {
        eggSurePanel.gameObject.SetActive(false);
        foreach (GameObject egg in eggs)
        {
            egg.GetComponent<Button>().enabled = false;
        }
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i <= 2; i++)
        {
            // Every slot is marked unopened again, so Awake shows whole eggs after a restart.
            PlayerPrefs.SetInt("open" + i, 1);
            // Type is picked by ranges: below p0 gives 0, below p0+p1 gives 1, anything else gives
            // 2. With 0.4/0.4 that is 40%, 40% and 20%; with 0.3/0.45 it is 30%, 45% and 25%.
            float roll = UnityEngine.Random.Range(0, 1f);
            if (roll < p0 && roll >= 0)
            {
                eggId[i] = 0;

            }
            else if (roll < (p0 + p1) && roll >= p0)
            {
                eggId[i] = 1;

            }
            else
            {
                eggId[i] = 2;

            }
            eggs[i].name = eggId[i] + "";
            eggs[i].GetComponent<Image>().sprite = eggSprite[eggId[i]];
            // The slot's existing effect is taken to be child index 4 of the parent; it is removed
            // only when that child exists, so an opened slot without an effect does not lose a
            // sibling.
            if (eggs[i].transform.parent.childCount >= 5)
            {
                Destroy(eggs[i].transform.parent.GetChild(4).gameObject);
            }
            Instantiate(effects[eggId[i]], eggs[i].transform.parent);
            eggs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(175, 228);
            eggs[i].GetComponent<RectTransform>().localPosition = new Vector3(0, 8, 0);
            eggs[i].GetComponent<Button>().enabled = true;
            price[i].text = cost[eggId[i]] + "";

            // The new type is saved per slot so Awake can restore it.
            PlayerPrefs.SetInt("eggId" + i, eggId[i]);
        }
    }


    public void Click(int index)
    {
        // Records which slot was tapped and its egg type, then shows the confirm panel with only
        // the preview that matches that type.
        selectedIndex = index;
        selectedId = eggId[index];
        eggSurePanel.gameObject.SetActive(true);
        foreach (GameObject go in showReward)
        {
            go.SetActive(false);
        }
        showReward[selectedId].SetActive(true);
        
    }

    public void CloseClick()
    {
        eggSurePanel.gameObject.SetActive(false);
    }
    public void SureClick()
    {
        // Charges the price of the egg type and writes the new gold to the user row with id 1. The
        // gold label is updated later, in UpDB.
        if(Yishimu.SingleTon<UserManager>.Instance.vo.money >= cost[selectedId])
        {
            Yishimu.SingleTon<UserManager>.Instance.vo.money -= cost[selectedId];
            Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" }, new string[] { Yishimu.SingleTon<UserManager>.Instance.vo.money.ToString() }, "id", "=", "1");
            eggSurePanel.SetActive(false);
            // Removes the whole-egg effect, which the code expects at child index 4.
            Destroy(eggs[selectedIndex].transform.parent.GetChild(4).gameObject);
            ButtonClick(selectedIndex);
        }
        else
        {
            goldNotice.SetActive(true);
        }
        
    }

    public void ButtonClick(int index)
    {
        // Clears the previous results so that reward holds only this egg's draws.
        reward.Clear();

        eggs[index].GetComponent<Image>().sprite = clipsSprite[eggId[index]];
        eggs[index].GetComponent<RectTransform>().sizeDelta = new Vector2(175, 124);
        eggs[index].GetComponent<RectTransform>().localPosition = new Vector3(0, -43, 0);
        // Saves the slot as opened (2) before drawing, so a restart shows it as a shell.
        PlayerPrefs.SetInt("open" + index, 2);
        eggs[index].GetComponent<Button>().enabled = false;
        // Type 2 eggs draw twice and play an extra sound; ShowReward then plays the same sound
        // again.
        if (eggId[index] == 2)
        {
            Draw(2);
            Draw(2);
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_GetItem);
        }
        else
        {
            Draw(eggId[index]);
        }
        UpDB(eggId[index]);
    }

    public void Draw(int eggsType)
    {
        cumulativeP = 0;
        // Starts with id -1; the chosen branch below sets the id, type and count.
        DrawData data = new DrawData(-1, 0, 0, false);
        //随机物品 技能 宠物
        randomFloat = UnityEngine.Random.Range(0, 1f);
        // Stamina comes from the egg type's stMin to stMax, both included, because the integer
        // Random.Range excludes its upper bound.
        rewardST = UnityEngine.Random.Range(JsonDataManager.Instance.eggData[eggsType].stMin, JsonDataManager.Instance.eggData[eggsType].stMax + 1);
        //选物品
        if ((0 <= randomFloat) && (randomFloat < eggP[eggsType, 0]))
        {
            // Item branch: the first roll fell below the egg's item chance. For example, with
            // category chances 0.6 and 0.3, a roll of 0.7 picks skills and 0.95 picks pets. A
            // second roll then picks the entry.
            randomFloat = UnityEngine.Random.Range(0, 1f);

            for (int i = 0; i < JsonDataManager.Instance.itemList.Count; i++)
            {
                // The count range depends on the egg type; for example least 2 and most 4 give a
                // count of 2, 3 or 4.
                if (eggsType == 0)
                {
                    least = JsonDataManager.Instance.itemList[i].least0;
                    most = JsonDataManager.Instance.itemList[i].most0;
                }
                else if (eggsType == 1)
                {
                    least = JsonDataManager.Instance.itemList[i].least1;
                    most = JsonDataManager.Instance.itemList[i].most1;
                }
                else if (eggsType == 2)
                {
                    least = JsonDataManager.Instance.itemList[i].least2;
                    most = JsonDataManager.Instance.itemList[i].most2;
                }

                // cumulativeP is the running total up to and including entry i. Entry i owns the range from
                // cumulativeP minus its own chance up to cumulativeP. For example, chances of 0.5, 0.3 and 0.2 give
                // [0, 0.5), [0.5, 0.8) and [0.8, 1).
                cumulativeP += itemP[i, eggsType];
                //初始概率
                if (i == 0)
                {
                    // The first entry's range starts at 0.
                    if ((0 <= randomFloat) && (randomFloat < cumulativeP))
                    {
                        data.id = i;
                        data.type = 0;//物品
                        data.number = UnityEngine.Random.Range(least, most + 1);
                        break;

                    }
                }
                else if (i == JsonDataManager.Instance.itemList.Count - 1)
                {
                    // The last entry accepts every roll from its start up to 1, so any shortfall
                    // in the column's sum goes to it. With non-negative chances the ranges touch
                    // end to end, so a roll below 1 lands in some entry.
                    if (((cumulativeP - itemP[i, eggsType]) <= randomFloat) && (randomFloat < 1))
                    {
                        data.id = i;
                        data.type = 0;//物品
                        data.number = UnityEngine.Random.Range(least, most + 1);
                        break;
                    }

                }
                else
                {
                    if (((cumulativeP - itemP[i, eggsType]) <= randomFloat) && (randomFloat < cumulativeP))
                    {
                        data.id = i;
                        data.type = 0;//物品
                        data.number = UnityEngine.Random.Range(least, most + 1);
                        break;
                    }
                }

            }
            // Adds the result to the shared list; Draw is called twice for type 2 eggs, so the
            // list then holds two entries.
            reward.Add(data);
            print(eggsType + "蛋抽中物品" + data.id + " 概率是:" + itemP[data.id, eggsType]);
        }

        else if ((eggP[eggsType, 0] <= randomFloat) && (randomFloat < (eggP[eggsType, 0] + eggP[eggsType, 1])))
        {
            // Skill branch: the roll was within the item chance plus the skill chance. The scan
            // matches the item scan, but the count is always 1.
            randomFloat = UnityEngine.Random.Range(0, 1f);

            for (int i = 0; i < JsonDataManager.Instance.skillList.Count; i++)
            {
                cumulativeP += skillP[i, eggsType];
                //初始概率
                if (i == 0)
                {
                    if ((0 <= randomFloat) && (randomFloat < cumulativeP))
                    {

                        data.id = i;
                        data.type = 1;//技能
                        data.number = 1;
                        break;

                    }
                }
                else if (i == JsonDataManager.Instance.skillList.Count - 1)
                {
                    if (((cumulativeP - skillP[i, eggsType]) <= randomFloat) && (randomFloat < 1))
                    {

                        data.id = i;
                        data.type = 1;//技能
                        data.number = 1;
                        break;
                    }

                }
                else
                {
                    if (((cumulativeP - skillP[i, eggsType]) <= randomFloat) && (randomFloat < cumulativeP))
                    {
                        data.id = i;
                        data.type = 1;//技能
                        data.number = 1;
                        break;
                    }
                }

            }
            reward.Add(data);
            print(eggsType + "蛋抽中技能" + data.id + " 概率是:" + skillP[data.id, eggsType]);
        }
        else
        {
            // Pet branch: every roll not taken by items or skills. The scan matches the item scan,
            // with a count of 1.
            randomFloat = UnityEngine.Random.Range(0, 1f);

            for (int i = 0; i < JsonDataManager.Instance.petData.Count; i++)
            {
                cumulativeP += petP[i, eggsType];
                //初始概率
                if (i == 0)
                {
                    if ((0 <= randomFloat) && (randomFloat < cumulativeP))
                    {

                        data.id = i;
                        data.type = 2;//宠物
                        data.number = 1;
                        break;

                    }
                }
                else if (i == JsonDataManager.Instance.petData.Count - 1)
                {
                    if (((cumulativeP - petP[i, eggsType]) <= randomFloat) && (randomFloat < 1))
                    {
                        data.id = i;
                        data.type = 2;//宠物
                        data.number = 1;
                        break;
                    }

                }
                else
                {
                    if (((cumulativeP - petP[i, eggsType]) <= randomFloat) && (randomFloat < cumulativeP))
                    {
                        data.id = i;
                        data.type = 2;//宠物
                        data.number = 1;
                        break;
                    }
                }

            }

            reward.Add(data);
            print(eggsType + "蛋抽中宠物" + data.id + " 概率是:" + petP[data.id, eggsType]);
        }

    }

    private void UpDB(int eggId)
    {
        // Runs the four UserManager init calls before the lists and the user record below are read
        // and changed.
        Yishimu.SingleTon<UserManager>.Instance.InitItemData();
        Yishimu.SingleTon<UserManager>.Instance.InitPetData();
        Yishimu.SingleTon<UserManager>.Instance.InitSkillData();
        Yishimu.SingleTon<UserManager>.Instance.InitUserData();

        // Duplicate refunds are summed per egg and then added to the gold once.
        rewardMoney = 0;//每计算+新
        for (int i = 0; i < reward.Count; i++)
        {
            switch (reward[i].type)
            {
                case 0:
                    // UserManager's itemList is indexed directly by the drawn item id, so both
                    // lists must keep the same order.
                    hadNum = Yishimu.SingleTon<UserManager>.Instance.itemList[reward[i].id].quantity;
                    Yishimu.SingleTon<UserManager>.Instance.itemList[reward[i].id].quantity = hadNum + reward[i].number;
                    Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[] { "quantity" }, new string[] { (hadNum + reward[i].number) + "" }, "id", "=", reward[i].id + "");
                    break;
                case 1:
                    for (int j = 0; j < Yishimu.SingleTon<UserManager>.Instance.skillList.Count; j++)
                    {
                        // A skill is a duplicate if its id is already in skillList. New skills are
                        // appended to it, so a second draw of the same skill in one egg is
                        // refunded.
                        if (reward[i].id == Yishimu.SingleTon<UserManager>.Instance.skillList[j])
                        {
                            reward[i].had = true;
                            break;
                        }
                    }
                    if (reward[i].had == true)
                    {
                        // A duplicate pays back 80% of the egg's price, truncated to an integer;
                        // for example a price of 250 gives 200 gold.
                        rewardMoney += (int)(0.8f * cost[eggId]);
                        print("已拥有");
                    }
                    else
                    {
                        Yishimu.SingleTon<UserManager>.Instance.skillList.Add(reward[i].id);
                        Yishimu.SingleTon<DBManager>.Instance.db.InsertValues("skill", new string[] { "id" }, new string[] { reward[i].id + "" });
                        Yishimu.SingleTonMono<RefreshSkillPet>.Instance.AddSkill(reward[i].id);
                    }
                    break;
                case 2:
                    // petList holds the ids of pets that are already owned. A new pet is added both
                    // to it and to the "pet" table, so a second draw of that pet in the same egg
                    // counts as a duplicate.
                    for (int j = 0; j < Yishimu.SingleTon<UserManager>.Instance.petList.Count; j++)
                    {
                        if (reward[i].id == Yishimu.SingleTon<UserManager>.Instance.petList[j])
                        {
                            reward[i].had = true;
                            break;
                        }
                    }
                    if (reward[i].had == true)
                    {
                        rewardMoney += (int)(0.8f * cost[eggId]);
                        print("已拥有");
                    }
                    else
                    {
                        Yishimu.SingleTon<UserManager>.Instance.petList.Add(reward[i].id);
                        Yishimu.SingleTon<DBManager>.Instance.db.InsertValues("pet", new string[] { "ID" }, new string[] { reward[i].id + "" });
                        Yishimu.SingleTonMono<RefreshSkillPet>.Instance.AddtPet(reward[i].id);
                    }
                    break;

                default: break;
            }


        }



        Yishimu.SingleTon<UserManager>.Instance.vo.money += rewardMoney;
        // Adds only the stamina from the last Draw call, since rewardST holds just that roll.
        Yishimu.SingleTon<UserManager>.Instance.vo.stamina += rewardST;
        Yishimu.SingleTonMono<MainControl>.Instance.goldText.text = Yishimu.SingleTon<UserManager>.Instance.vo.money + "";

        // Saves gold and stamina together to the user row with id 1, after the gold label has been
        // updated.
        Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold", "stamina" }, new string[] { Yishimu.SingleTon<UserManager>.Instance.vo.money + "", Yishimu.SingleTon<UserManager>.Instance.vo.stamina + "" }, "id", "=", "1");
        Debug.Log("获得了" + rewardMoney + "金币," + rewardST + "体力");
        // Stamina is shown as a reward entry of type 3, but only when it is not zero.
        if (rewardST != 0)
        {
            reward.Add(new DrawData(3, 0, rewardST, false));
        }


        ShowReward(reward);
    }

    public void ShowReward(List<DrawData> items)
    {
        // Shows the panel and hides all three slots, then turns on only as many as there are
        // entries.
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_GetItem);
        showRewardPanel.SetActive(true);
        rewards[0].SetActive(false);
        rewards[1].SetActive(false);
        rewards[2].SetActive(false);

        // Lays out one entry in the center, two at -280 and 280, or three at -280, 0 and 280. The
        // most an egg can give is three entries, two draws plus stamina, which matches the three
        // slots.
        if (items.Count == 1)
        {
            rewards[0].transform.localPosition = new Vector3(0, 51, 0);
        }
        else if (items.Count == 2)
        {
            rewards[0].transform.localPosition = new Vector3(-280, 51, 0);
            rewards[1].transform.localPosition = new Vector3(280, 51, 0);
        }
        else if (items.Count == 3)
        {
            rewards[0].transform.localPosition = new Vector3(-280, 51, 0);
            rewards[1].transform.localPosition = new Vector3(0, 51, 0);
            rewards[2].transform.localPosition = new Vector3(280, 51, 0);

        }

        // Each type picks a sprite name and frame size: 0 item, 1 skill, 2 pet, 3 stamina and 4
        // gold.
        for (int i = 0; i < items.Count; i++)
        {
            rewards[i].SetActive(true);
            switch (items[i].type)
            {
                case 0:
                    spriteName = JsonDataManager.Instance.itemList[items[i].id].sprite;
                    rewards[i].GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
                    break;
                case 1:
                    spriteName = JsonDataManager.Instance.skillList[items[i].id].sprite;
                    rewards[i].GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
                    break;
                case 2:
                    spriteName = JsonDataManager.Instance.petData[items[i].id].icorn;
                    rewards[i].GetComponent<RectTransform>().sizeDelta = new Vector2(214, 182);
                    break;
                case 3:
                    spriteName = "st";
                    rewards[i].GetComponent<RectTransform>().sizeDelta = new Vector2(86, 122);
                    break;
                case 4:
                    spriteName = "gold";
                    rewards[i].GetComponent<RectTransform>().sizeDelta = new Vector2(145, 145);
                    break;

                default: break;
            }

            // Sprites are loaded from Resources by name under one store folder, so each name must
            // match an asset there.
            rewards[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
            // The owned note is shown only for skills and pets; UpDB never sets had for items.
            if (items[i].had == true && items[i].type != 0)
            {
                rewards[i].transform.GetChild(0).GetComponent<Text>().text = "X " + items[i].number + Environment.NewLine + "（已拥有）";
                rewards[i].transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            }
            else
            {
                rewards[i].transform.GetChild(0).GetComponent<Text>().text = "X " + items[i].number;
                rewards[i].transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.UpperCenter;
            }
        }


    }


    public void CloseShowRewardPanel()
    {
        showRewardPanel.SetActive(false);
    }



    private void OnDisable()
    {
        
        // Saves today's day key when the panel is disabled, but only after a server time has been
        // parsed.
        if (storeTime != 0)
        {
   
            PlayerPrefs.SetInt("lastDay", (year * 365 + month * 30 + day));
        }
    }

    public void OpenMakeSure()
    {
        maskeSure.SetActive(true);
    }

    public void CloseMakeSure()
    {
        maskeSure.SetActive(false);
    }

    public void Sure()
    {
        // Paid refresh: 998 gold, deducted in memory, shown on the label and saved to the user row
        // before the reroll.
        if (Yishimu.SingleTon<UserManager>.Instance.vo.money >= 998)
        {
            Yishimu.SingleTon<UserManager>.Instance.vo.money -= 998;
            Yishimu.SingleTonMono<MainControl>.Instance.goldText.text = Yishimu.SingleTon<UserManager>.Instance.vo.money + "";
            //刷新数据库
            Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" }, new string[] { Yishimu.SingleTon<UserManager>.Instance.vo.money+"" }, "id", "=", "1");
            // Uses weights that favor the rarer types, 30%, 45% and 25%, and no delay.
            StartCoroutine(RefreshEgg(0.3f, 0.45f, 0f));
            refreshButton.SetActive(false);
            // Writing 2 keeps the button hidden after a restart until a timed refresh writes 1
            // again.
            PlayerPrefs.SetInt("refreshButton", 2);
            maskeSure.SetActive(false);
        }
        else
        {
            goldNotice.SetActive(true);
        }


    }
}
