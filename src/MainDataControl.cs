/*
 * Fills the main screen's data widgets: level text, mission lock overlays, a weekly sign-in reward
 * strip, a stamina counter refreshed once per second, and three robot-friend lists (incoming
 * requests, stamina received, stamina to send). RobotInit builds the robot lists from UserManager
 * and the local database. When SignTimeManager's timeNow differs from the stored 'lastRobot'
 * preference, it resets the daily counters in the database and rolls fresh random requests and
 * gifts; otherwise it reloads the stored state. Each list is then instantiated as grid rows under
 * its parent, whose height is sized to the row count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class MainDataControl : SingleTonMono<MainDataControl> {

    public Text stText;
    public List<GameObject> locks;
    public Text StNoticeText;
    public Sprite[] numSprite;
    public Text levelText;
    /// <summary>
    /// Accumulates seconds; it starts at 1 so the first Update refreshes right away.
    /// </summary>
    private float times = 1;
    string spriteName;
    public Image[] signImage;
    public Text[] SignImageNum;
    /// <summary>
    /// Robot ids for the request rows, received-gift rows and send-gift rows, in that order.
    /// </summary>
    private List<int> instantiateList = new List<int>();
    private List<int> panel1List = new List<int>();
    private List<int> panel2List = new List<int>();
    public Transform robotRequestParents;
    public GameObject robotRequestGrids;
    public GameObject requestTips;
    public Transform panel1Parents;
    public GameObject panel1Grids;
    public Transform panel2Parents;
    public GameObject panel2Grids;

    // Use this for initialization
    void Start() {
        levelText.text = SingleTon<UserManager>.Instance.vo.level.ToString();
        DestroyMask();
        SignPanelRefresh();
        RobotInit();
    }

    // Update is called once per frame
    void Update() {
        times += Time.deltaTime;
        if (times >= 1) {
            // Subtracting 1 rather than zeroing keeps the leftover fraction: a total of 1.25
            // becomes 0.25, so the next refresh comes 0.75 s later.
            times--;
            // Maximum stamina is the per-level table value plus rewardST; for example, a table
            // value of 30 with rewardST 5 and stamina 12 shows "12/35".
            stText.text = SingleTon<UserManager>.Instance.vo.stamina + "/" + (SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].stamina + SingleTon<UserManager>.Instance.vo.rewardST);
            // Below the maximum, GameControl's refill countdown is shown; at or above the maximum
            // it is hidden.
            if (SingleTon<UserManager>.Instance.vo.stamina < SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].stamina + SingleTon<UserManager>.Instance.vo.rewardST) {
                StNoticeText.gameObject.SetActive(true);
                StNoticeText.text = SingleTonMono<GameControl>.Instance.energyRemindTime;
            } else {
                StNoticeText.gameObject.SetActive(false);
            }
        }
    }

    public void DestroyMask() {
        // Each mission below missionID has its lock hidden. For example, missionID 3 hides locks
        // 0–2 and the second child under the parents of locks 0–1. Indices past locks.Count are
        // skipped.
        for (int i = 0; i < SingleTon<UserManager>.Instance.vo.missionID; i++) {
            if (i < locks.Count) {
                locks[i].SetActive(false);
            }
        }
        if (SingleTon<UserManager>.Instance.vo.missionID > 1) {
            for (int i = 0; i < SingleTon<UserManager>.Instance.vo.missionID - 1; i++) {
                if (i < locks.Count) {
                    locks[i].transform.parent.transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }
    void SignPanelRefresh() {
        // The seven slots are filled only when WEEKID is 1, using signData entries 8–14.
        if (Utils.GetInt("WEEKID") == 1) {
            for (int i = 0; i < 7; i++) {
                // Only the first reward of each day sets that slot's icon and count.
                int rewardId = SingleTon<JsonDataManager>.Instance.signData[i + 8].reward[0].id;
                switch (SingleTon<JsonDataManager>.Instance.signData[i + 8].reward[0].type) {
                    case 0:
                        // Type 0 with more than one reward uses the shared "list0" icon instead of
                        // the item's own icon.
                        if (SingleTon<JsonDataManager>.Instance.signData[i + 8].reward.Count > 1) {
                            spriteName = "list0";
                        } else {
                            spriteName = SingleTon<JsonDataManager>.Instance.itemList[rewardId].sprite;
                        }
                        break;
                    case 1:
                        spriteName = SingleTon<JsonDataManager>.Instance.skillList[rewardId].sprite;
                        // Sizes are set only for types 1–3, so other types keep the image's
                        // current size; an unknown type reuses spriteName from the previous slot.
                        signImage[i].rectTransform.sizeDelta = new Vector2(155, 155);
                        break;
                    case 2:
                        spriteName = SingleTon<JsonDataManager>.Instance.petData[rewardId].icorn;
                        signImage[i].rectTransform.sizeDelta = new Vector2(185, 155);
                        break;
                    case 3:
                        spriteName = "st";
                        signImage[i].rectTransform.sizeDelta = new Vector2(86, 122);
                        break;
                    case 4:
                        spriteName = "gold";
                        break;
                    default:
                        break;
                }
                signImage[i].sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
                SignImageNum[i].text = "x" + SingleTon<JsonDataManager>.Instance.signData[i + 8].reward[0].number.ToString();
            }
        }
    }

    public void RobotInit() {
        GetRequestList();
        // Without a timeNow, only the stored unreceived list is shown, and panel2List stays empty.
        if (SingleTonMono<SignTimeManager>.Instance.timeNow != null) {
            // A timeNow that differs from the saved "lastRobot" starts a new period: the user and
            // per-robot received/sent counters are zeroed and every robot becomes a send target.
            if (PlayerPrefs.GetString("lastRobot", "0") != SingleTonMono<SignTimeManager>.Instance.timeNow) {
                SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "receiveSt", "sendSt" }, new string[] { 0.ToString(), 0.ToString() }, "id","=","1");
                for (int i = 0; i < SingleTon<UserManager>.Instance.robotList.Count; i++) {
                    SingleTon<DBManager>.Instance.db.UpdateValues("robot", new string[]{ "recieved", "sent" }, new string[] { 0.ToString() ,0.ToString()},"id","=",SingleTon<UserManager>.Instance.robotList[i].id.ToString());
                    panel2List.Add(SingleTon<UserManager>.Instance.robotList[i].id);
                    
                }
                // Stored so the reset runs only once per timeNow value.
                PlayerPrefs.SetString("lastRobot", SingleTonMono<SignTimeManager>.Instance.timeNow);
                AddRequestList();
                AddPanel1List();
                SingleTon<UserManager>.Instance.InitRobotData();
                SingleTon<UserManager>.Instance.InitUserData();
            } else {
                GetPanel2List();
            }
        }
        GetPanel1List();
        Panel0Instantiate();
        Panel1Instantiate();
        Panel2Instantiate();
    }
    public void GetRequestList() {
        instantiateList.Clear();
        // Pending requests are shown only while the player has fewer than 10 robot friends.
        if (SingleTon<UserManager>.Instance.robotList.Count < 10 && SingleTon<UserManager>.Instance.UntreateddList != null) {
            instantiateList.AddRange(SingleTon<UserManager>.Instance.UntreateddList);
        }
    }
    public void AddRequestList() {
        for (int i = 0; i < SingleTon<JsonDataManager>.Instance.robotData.Count; i++) {
            // Each robot template that is not already a friend or a pending request has about a
            // one-in-three chance of becoming a new request.
            if (!SingleTon<UserManager>.Instance.robotIdList.Contains(i) && !instantiateList.Contains(i) && UnityEngine.Random.Range(0f, 1f) < 0.33f) {
                instantiateList.Add(i);
            }
        }
    }
    public void Panel0Instantiate() {
        // Each row takes 218 units of height, minus 10 overall; for example, 3 rows give 644, and
        // an empty list gives -10.
        robotRequestParents.GetComponent<RectTransform>().sizeDelta = new Vector2(769, (218 * instantiateList.Count) - 10);
        for (int i = 0; i < instantiateList.Count; i++) {
            // Newly rolled requests are written to the untreated table; ids already in
            // UntreateddList are not inserted again.
            if (!SingleTon<UserManager>.Instance.UntreateddList.Contains(instantiateList[i])) {
                SingleTon<DBManager>.Instance.db.InsertValues("untreated", new string[] { "id" }, new string[] { instantiateList[i].ToString() });
            }

            GameObject insobject = Instantiate(robotRequestGrids, robotRequestParents);
            insobject.name = instantiateList[i].ToString();
            string spriteName = SingleTon<JsonDataManager>.Instance.robotData[instantiateList[i]].sprite.ToString();
            insobject.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Main/" + spriteName);
            insobject.transform.GetChild(1).GetComponent<Text>().text = SingleTon<JsonDataManager>.Instance.robotData[instantiateList[i]].name+ "请求添加你为好友";
        }
        RobotTips();
    }
    public void RobotTips() {
        // The empty-list tip shows only when the parent has no rows.
        if (robotRequestParents.childCount > 0) {
            requestTips.SetActive(false);
        } else {
            requestTips.SetActive(true);
        }
    }
    public void AddPanel1List() {
        panel1List.Clear();
        SingleTon<UserManager>.Instance.InitRobotData();
        for (int i = 0; i < SingleTon<UserManager>.Instance.robotList.Count; i++) {
            // A friend who has not yet gifted this period gifts with about a one-in-three chance.
            // The flag is then set both in memory and in the robot table, and the id is queued in
            // the unreceived table.
            if (SingleTon<UserManager>.Instance.robotList[i].recieved == 0 && UnityEngine.Random.Range(0f, 1f) < 0.33) {
                panel1List.Add(SingleTon<UserManager>.Instance.robotList[i].id);
                SingleTon<UserManager>.Instance.robotList[i].recieved = 1;
                SingleTon<DBManager>.Instance.db.UpdateValues("robot", new string[] { "recieved" }, new string[] { 1.ToString() }, "id", "= ", SingleTon<UserManager>.Instance.robotList[i].id.ToString());
                SingleTon<DBManager>.Instance.db.InsertValues("unreceived", new string[] { "id" }, new string[] { SingleTon<UserManager>.Instance.robotList[i].id.ToString() });
            }
        }
    }
    public void GetPanel1List() {
        // Appends to whatever AddPanel1List left in the list, without clearing it.
        panel1List.AddRange(SingleTon<UserManager>.Instance.UnreceivedList);
    }
    public void Panel1Instantiate() {
        panel1Parents.GetComponent<RectTransform>().sizeDelta = new Vector2(769, (218 * panel1List.Count) - 10);
        for (int i = 0; i < panel1List.Count; i++) {
            GameObject insobject = Instantiate(panel1Grids, panel1Parents);
            insobject.name = panel1List[i].ToString();
            string spriteName = SingleTon<JsonDataManager>.Instance.robotData[panel1List[i]].sprite.ToString();
            insobject.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Main/" + spriteName);
            insobject.transform.GetChild(1).GetComponent<Text>().text = SingleTon<JsonDataManager>.Instance.robotData[panel1List[i]].name + "赠送了你一个体力";
        }
    }
    public void GetPanel2List() {
        SingleTon<UserManager>.Instance.InitRobotData();
        for (int i = 0; i < SingleTon<UserManager>.Instance.robotList.Count; i++) {
            // Friends whose sent flag is 0 are listed as send targets.
            if (SingleTon<UserManager>.Instance.robotList[i].sent == 0) {
                panel2List.Add(SingleTon<UserManager>.Instance.robotList[i].id);
            }
        }
    }
    public void Panel2Instantiate() {
        panel2Parents.GetComponent<RectTransform>().sizeDelta = new Vector2(769, (218 * panel2List.Count) - 10);
        for (int i = 0; i < panel2List.Count; i++) {
            GameObject insobject = Instantiate(panel2Grids, panel2Parents);
            insobject.name = panel2List[i].ToString();
            string spriteName = SingleTon<JsonDataManager>.Instance.robotData[panel2List[i]].sprite.ToString();
            insobject.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Main/" + spriteName);
            insobject.transform.GetChild(1).GetComponent<Text>().text = "赠送" + SingleTon<JsonDataManager>.Instance.robotData[panel2List[i]].name + "一个体力";
        }
    }
}
