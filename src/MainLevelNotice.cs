/*
 * Runs the pre-level dialog. It shows a level's number, stamina cost and boss count, and lets the
 * player toggle three consumable boosts whose effects are written into MovementsForm. It also
 * sells refills of each boost for gold, and on confirmation it spends stamina and saves stamina
 * and item counts to the database. OnEnable clears the boosts and copies item quantities into a
 * working array, and the toggle methods change only that array and MovementsForm. Sure writes the
 * whole array back to UserManager and the item table, while a refill bought through MakeSure is
 * saved at once. The type field selects which level Sure charges for and what it loads afterwards.
 */
using UnityEngine;
using System.Collections;
using Mono.Data.Sqlite;
using UnityEngine.UI;
using Lanvifen;
using System.Text.RegularExpressions;


public class MainLevelNotice : SingleTonMono<MainLevelNotice>
{
    SqliteDataReader reader;
    public Text missionText;
    public Text stText;
    public Text bossText;
    [HideInInspector]
    public bool stEnough;
    public GameObject stPanel;

    /// <summary>
    /// Gold price of one refill for each of the three items, indexed like num, buttons and panel;
    /// MakeSure and ColorChange compare money against it.
    /// </summary>
    int[] cost = new int[]{ 900,900,900 };
    /// <summary>
    /// Working copy of the three item quantities: loaded in OnEnable, decremented and restored by
    /// the toggle methods, set to 3 by MakeSure, and saved by Sure.
    /// </summary>
    int[] num = new int[3];
    /// <summary>
    /// Set when a toggle has taken one unit out of num, so that switching the toggle off gives that
    /// unit back.
    /// </summary>
    bool[] have = new bool[3];
    /// <summary>
    /// Toggle state of each boost button; false means unselected.
    /// </summary>
    bool[] ButtonDown = new bool[3];
    /// <summary>
    /// bg[0] is the unselected and bg[1] the selected button sprite.
    /// </summary>
    public Sprite[] bg;
    bool[] bought = new bool[3];
    /// <summary>
    /// Chooses the level Sure charges for and what follows: 0 uses MainControl.missionID, 1 uses
    /// MissionControl.currentLevel, and 2 uses the level after it.
    /// </summary>
    public int type;
    /// <summary>
    /// Count digit sprites: index n-1 shows a count of n for 1 to 8, and index 8 is used for 9 or
    /// more.
    /// </summary>
    public Sprite[] numSprite;
    public Image[] buttons;
    public GameObject[] count;
    public GameObject[] panel;
    /// <summary>
    /// Item quantities as they were when the dialog opened; ColorChange reads these, not num.
    /// </summary>
    int[] realyCount = new int[3];
    int levelCost;
    public GameObject[] Check;
    public GameObject goldNotice;
    bool lack;
    public Text[] price;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Clears any boost left from an earlier opening, because toggles only set these values and
        // the panel can close through Quit without turning them off.
        SingleTon<MovementsForm>.Instance.ExtraElimLength = 0;
        SingleTon<MovementsForm>.Instance.ExtraStepNumber = 0;
        SingleTon<MovementsForm>.Instance.AttackRatio = 1f;

        // Items 0, 1 and 2 are the boosts handled by BuyChances, BuyFoot and BuyDamage
        // respectively.
        num[0] = SingleTon<UserManager>.Instance.itemList[0].quantity;
        num[1] = SingleTon<UserManager>.Instance.itemList[1].quantity;
        num[2] = SingleTon<UserManager>.Instance.itemList[2].quantity;

        // Every toggle starts unselected with its count badge shown and its check mark hidden;
        // OnDisable has already reset the button sprites.
        for (int i = 0; i < 3; i++){
            realyCount[i] = num[i];
            ShowCount(count[i], num[i]);
            bought[i] = false;
            ButtonDown[i] = false;
            Check[i].SetActive(false);
        }

        ColorChange();
    }

    //动画演示
    public int i;
    float testStartTime;
    void Update()
    {
        // Space starts the timing test, using the Inspector value i as the step count.
        if(Input.GetKeyDown(KeyCode.Space)){
            StartCoroutine(Test(i));
        }
    }

    /// <summary>
    /// Timing check for the pacing ShowNum uses: it waits addNum steps of 1/addNum seconds and
    /// prints the real elapsed time, to compare against the nominal one second.
    /// </summary>
    IEnumerator Test(int addNum)
    {
        testStartTime = Time.time;
        for (int i = 0; i < addNum; i++) {
            yield return new WaitForSeconds(1f / addNum);
        }
        print(Time.time - testStartTime);
    }

    /// <summary>
    /// Fills the dialog for a zero-based level index: level 0 is shown as mission 1, and the boss
    /// count is the number of comma-separated entries in bossID, so "4,9" gives 2.
    /// </summary>
    public void ShowNotice(int level){
        int staminaCost = SingleTon<JsonDataManager>.Instance.levelData[level].cost;
        string[] bossIds = Regex.Split(SingleTon<JsonDataManager>.Instance.levelData[level].bossID,",", RegexOptions.IgnoreCase);
        int bossNum = bossIds.Length;
        missionText.text = (level + 1).ToString();
        stText.text = "-" + staminaCost.ToString();
        bossText.text = bossNum.ToString();
    }
        
    /// <summary>
    /// Writes the stored gold into the main gold label, which also replaces any ShowNum countdown
    /// that stopped when this object was deactivated.
    /// </summary>
    public void Quit(){
        this.gameObject.SetActive(false);
        SingleTonMono<MainControl>.Instance.goldText.text = SingleTon<UserManager>.Instance.vo.money.ToString();
    }

    public void Sure(){

        // Reads the stamina cost of the level picked by type; any other type value leaves the
        // previous levelCost in place.
        switch (type)
        {
            case 0:
                levelCost = SingleTon<JsonDataManager>.Instance.levelData[SingleTonMono<MainControl>.Instance.missionID].cost;
                break;
            case 1:
                levelCost = SingleTon<JsonDataManager>.Instance.levelData[SingleTonMono<MissionControl>.Instance.currentLevel].cost;
                break;
            case 2:
                levelCost = SingleTon<JsonDataManager>.Instance.levelData[SingleTonMono<MissionControl>.Instance.currentLevel + 1].cost;
                break;
        }
        // Example: stamina 10 with a cost of 6 passes and saves 4, while stamina 5 fails and opens
        // stPanel instead.
        if (SingleTon<UserManager>.Instance.vo.stamina >= levelCost)
        {
            SingleTon<UserManager>.Instance.vo.stamina -= levelCost;
            // Committing num here is what actually consumes the toggled items; leaving through
            // Quit discards the local decrements because OnEnable reloads quantities from
            // UserManager.
            SingleTon<UserManager>.Instance.itemList[0].quantity = num[0];
            SingleTon<UserManager>.Instance.itemList[1].quantity = num[1];
            SingleTon<UserManager>.Instance.itemList[2].quantity = num[2];

            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[]{"stamina"}, 
                                                          new string[]{SingleTon<UserManager>.Instance.vo.stamina.ToString()}, "id", "=", "1");



            SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[]{"quantity"}, 
                                                          new string[]{num[0].ToString()}, "id", "=", "0");
            SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[]{"quantity"}, 
                                                          new string[]{num[1].ToString()}, "id", "=", "1");
            SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[]{"quantity"}, 
                                                          new string[]{num[2].ToString()}, "id", "=", "2");
            this.gameObject.SetActive(false);

            // Type 0 only sets a flag on MainControl. Types 1 and 2 reset BossManager and reload
            // mission and boss data, and type 2 has MissionControl load level currentLevel + 1.
            if (type == 0)
            {
                SingleTonMono<MainControl>.Instance.stEnough = true;
            }
            else if (type == 1)
            {
                this.gameObject.SetActive(false);
                SingleTonMono<BossManager>.Instance.OnEnable();
                SingleTonMono<MissionControl>.Instance.LoadMissionData(SingleTonMono<MissionControl>.Instance.currentLevel);
                SingleTonMono<MissionControl>.Instance.ShowSprite(SingleTonMono<MissionControl>.Instance.currentLevel);
                SingleTonMono<BossManager>.Instance.LoadMissionData(SingleTonMono<MissionControl>.Instance.currentLevel);
            }
            else 
            {
                this.gameObject.SetActive(false);
                SingleTonMono<BossManager>.Instance.OnEnable();
                SingleTonMono<MissionControl>.Instance.LoadMissionData(SingleTonMono<MissionControl>.Instance.currentLevel + 1);
                SingleTonMono<MissionControl>.Instance.ShowSprite(SingleTonMono<MissionControl>.Instance.currentLevel);
                SingleTonMono<BossManager>.Instance.LoadMissionData(SingleTonMono<MissionControl>.Instance.currentLevel);
            }


            // While the tutorial is unfinished, the guide is advanced: guide step 19 goes to
            // UIArray[19] with true, and every other step goes to UIArray[1] with false.
            if (!Utils.GetBool("GUIDEISFINISH"))
            {
                if (Utils.GetInt("GuideId") != 19)
                {
                    SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[1], false);
                }
                else
                {
                    SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[19], true);
                }
            }
        }
        else
        {
            stPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles the extra-step boost. Selecting it takes one item from num, marks the button and
    /// sets ExtraStepNumber to 3, and deselecting returns the item and sets the value back to 0.
    /// With no items left, selecting opens the refill panel instead.
    /// </summary>
    public void BuyChances(){
        if (!ButtonDown[0])
        {
            if (num[0] > 0)
            {
                SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[16], false);
                ButtonDown[0] = true;
                num[0]--;
                have[0] = true;
                buttons[0].sprite = bg[1];
                Check[0].SetActive(true);
                SingleTon<MovementsForm>.Instance.ExtraStepNumber = 3;
                count[0].gameObject.SetActive(false);
            }
            else
            {
                panel[0].SetActive(true);
            }
        }
        else
        {
            if (have[0])
            {
                num[0]++;
            }
            buttons[0].sprite = bg[0];
            ButtonDown[0] = false;
            count[0].gameObject.SetActive(true);
            Check[0].SetActive(false);
            SingleTon<MovementsForm>.Instance.ExtraStepNumber = 0;
        }
    }

    /// <summary>
    /// The same toggle for item 1; ExtraElimLength is 1 while it is selected and 0 otherwise.
    /// </summary>
    public void BuyFoot(){
        if (!ButtonDown[1])
        {
            if (num[1] > 0)
            {
                SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[17], false);
                ButtonDown[1] = true;
                num[1]--;
                have[1] = true;
                Check[1].SetActive(true);
                buttons[1].sprite = bg[1];
                SingleTon<MovementsForm>.Instance.ExtraElimLength = 1;
                count[1].gameObject.SetActive(false);
            }
            else
            {
                panel[1].SetActive(true);
            }
        }
        else
        {
            if (have[1]){
                num[1]++;
                count[1].gameObject.SetActive(true);
            }
            buttons[1].sprite = bg[0];
            ButtonDown[1] = false;
            Check[1].SetActive(false);
            count[1].gameObject.SetActive(true);
            SingleTon<MovementsForm>.Instance.ExtraElimLength = 0;
        }
    }

    /// <summary>
    /// The same toggle for item 2; AttackRatio is raised from 1 to 1.05 while it is selected.
    /// </summary>
    public void BuyDamage(){
        if (!ButtonDown[2])
        {
            if (num[2] > 0)
            {
                SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[18], false);
                ButtonDown[2] = true;
                num[2]--;
                have[2] = true;
                buttons[2].sprite = bg[1];
                Check[2].SetActive(true);
                SingleTon<MovementsForm>.Instance.AttackRatio = 1.05f;
                count[2].gameObject.SetActive(false);
            }
            else
            {
                panel[2].SetActive(true);
            }
        }
        else
        {
            if (have[2]){
                num[2]++;
            }
            buttons[2].sprite = bg[0];
            ButtonDown[2] = false;
            count[2].gameObject.SetActive(true);
            Check[2].SetActive(false);
            SingleTon<MovementsForm>.Instance.AttackRatio = 1f;
        }
    }

//金币数字动画
    IEnumerator ShowNum(Text Target, int startNum, int addNum, int step){

        // Moves the label from startNum by step, addNum times, one step per 1/addNum seconds.
        // Example: startNum 1500, addNum 900 and step -1 end on 600.
        for (int i = 0; i < addNum; i++){
            startNum += step;
            Target.text = startNum.ToString();
            yield return new WaitForSeconds(1f / addNum);
        }
    }

    //购买道具确认
    public void MakeSure(int index)
    {
        // Buys a refill of item index. The label countdown starts from the old balance and runs
        // cost steps of -1, ending on the new balance. The quantity is set to 3 rather than
        // increased, gold and the item row are saved, and the count badge is refreshed. Too little
        // gold only shows goldNotice.
        if (SingleTon<UserManager>.Instance.vo.money >= cost[index])
        {
            StartCoroutine(ShowNum(SingleTonMono<MainControl>.Instance.goldText, (int)SingleTon<UserManager>.Instance.vo.money, cost[index], -1));
            SingleTon<UserManager>.Instance.vo.money -= cost[index];
            num[index] = 3;
            SingleTon<UserManager>.Instance.itemList[index].quantity = 3;
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" },
                                               new string[] { SingleTon<UserManager>.Instance.vo.money.ToString() }, "id", "=", "1");
            SingleTon<DBManager>.Instance.db.UpdateValues("item", new string[] { "quantity" },
                                                  new string[] { num[index].ToString() }, "id", "=", index.ToString());
            panel[index].SetActive(false);
            ShowCount(count[index], num[index]);
        }
        else
        {
            goldNotice.SetActive(true);
        }
    }

    public void Close(int i)
    {
        panel[i].SetActive(false);
    }

    //ShowCount
    void ShowCount(GameObject count, int num){
        // Zero shows the second child and hides the digit. Counts 1 to 8 show numSprite[num - 1],
        // so 3 uses numSprite[2]. Any other value shows numSprite[8].
        if (num == 0)
        {
            count.transform.GetChild(0).gameObject.SetActive(false);
            count.transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (num > 0 && num < 9)
        {
            count.transform.GetChild(0).gameObject.SetActive(true);
            count.transform.GetChild(1).gameObject.SetActive(false);
            count.transform.GetChild(0).GetComponent<Image>().sprite = numSprite[num - 1];
        }
        else
        {
            count.transform.GetChild(0).gameObject.SetActive(true);
            count.transform.GetChild(0).GetComponent<Image>().sprite = numSprite[8];
            count.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts every button back on the unselected sprite and shows every count badge, so the next
    /// opening starts plain; toggle state itself is reset in OnEnable.
    /// </summary>
    void OnDisable(){
        foreach (Image bt in buttons){
            bt.sprite = bg[0];
        }
        foreach(GameObject c in count){
            c.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// For an item whose opening count was zero or less and not bought, paints its price black when
    /// the gold covers the cost and red when it does not. It runs only from OnEnable, so the
    /// colours reflect the gold at opening.
    /// </summary>
    void ColorChange()
    {
        if (realyCount[0] <= 0 && !bought[0])
        {
            price[0].color = SingleTon<UserManager>.Instance.vo.money >= cost[0] ? Color.black : Color.red;
        }
        if (realyCount[1] <= 0 && !bought[1])
        {
            price[1].color = SingleTon<UserManager>.Instance.vo.money >= cost[1] ? Color.black : Color.red;
        }
        if (realyCount[2] <= 0 && !bought[2])
        {
            price[2].color = SingleTon<UserManager>.Instance.vo.money >= cost[2] ? Color.black : Color.red;
        }
    }
}
