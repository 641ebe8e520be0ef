/*
 * Runs one stage's setup and its result screens. LoadMissionData must come first: it sets
 * currentLevel, the grid, the stage's chances and rewards, and snapshots of the user's level and
 * needed exp, which Vectory, Defeated and Reward read later. Vectory or Defeated opens a result
 * panel and starts coroutines that count the gold and exp labels up from zero. Reward animates the
 * exp bar, then writes gold, exp, level, stamina and any stage unlock to UserManager's data and
 * the database user row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;
using Holoville.HOTween;
public class MissionControl : SingleTonMono<MissionControl>
{
    public List<PlayerData> playerData;


    public GameObject mask;
    [HideInInspector]
    public int currentLevel;
    /// <summary>
    /// Cleared on every LoadMissionData.
    /// </summary>
    public List<int> skillID = new List<int>();
    //第几关
    public Text MissionlevelText;

    //地图素材
    public Image bgUp;
    public Image bgDown;
    public Image skillBg;
    public Image elimateBg;
    /// <summary>
    /// Two block sprites for the stage, loaded in ShowSprite and handed to GridManager.SetBGLump.
    /// </summary>
    Sprite bgLump1;
    Sprite bgLump2;


    //行动力
    [HideInInspector]
    public int chances;
    [HideInInspector]
    public int cost;

    //奖励
    public Text rewardGoldText;
    public Text rewardExpText;
    public Text defeatedGoldText;
    public Text defeatedExpText;
    /// <summary>
    /// Win gold from the stage data. Vectory adds 5 per leftover chance to it, and it keeps that
    /// until the next LoadMissionData.
    /// </summary>
    int rewardGold;
    int rewardExp;
    /// <summary>
    /// Gold that leftover chances add after the pet bonus; ChancesReduce counts the win label up by
    /// this amount.
    /// </summary>
    int extraChancesGold;
    int baseWinGold;
    int defeatedGold;
    int defeatedExp;
    /// <summary>
    /// Set by Reward when the bar passes the threshold or the level is raised. When it is true at
    /// the end, the main label, pets and skills are refreshed.
    /// </summary>
    bool levelUp;
    public GameObject VectoryPanel;
    public GameObject DefeatedPanel;

    public bool isContinued;          //是否继续过游戏
    /// <summary>
    /// Exp needed to finish the level the user had when the stage was loaded, from
    /// playerList[level].exp.
    /// </summary>
    int totalExp;
    public Image level1;
    public Image level2;
    public Image level3;
    /// <summary>
    /// Level snapshot from load. Reward's bar and labels work from it, not from the live level.
    /// </summary>
    int userLevel;
    public Slider expSlider;    //所有关主角经验条
    public Text levelText;
    public GameObject continuePanel;
    public GameObject levelUpPanel;

    float time;


    /// <summary>
    /// Disabled while Reward runs its exp animation and enabled again afterward.
    /// </summary>
    public Button[] vectoryButtons;
    public Button[] defeatedButtons;




    public GameObject nextLevelButton;
    /// <summary>
    /// Loads the stage's top, bottom, skill and two block sprites from Resources under
    /// Textures/Mission, using the names in levelData[nowLevel]. A name with no matching sprite
    /// gives a null sprite.
    /// </summary>
    public void ShowSprite(int nowLevel)
    {
        string name =  SingleTon<JsonDataManager>.Instance.levelData[nowLevel].upSprite+"";
        bgUp.sprite = Resources.Load<Sprite>("Textures/Mission/" + name);
        name = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].downSprite+"";
        bgDown.sprite = Resources.Load<Sprite>("Textures/Mission/" + name);
        name = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].skillBg+"";
        skillBg.sprite = Resources.Load<Sprite>("Textures/Mission/" + name);

        name = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].BgLump1 + "";
        bgLump1= Resources.Load<Sprite>("Textures/Mission/" + name);
        name = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].BgLump2 + "";
        bgLump2 = Resources.Load<Sprite>("Textures/Mission/" + name);
        SingleTonMono<GridManager>.Instance.SetBGLump(bgLump1, bgLump2);

        // Only the snowUp top art turns the elimination background black; every other stage uses
        // white.
        if (SingleTon<JsonDataManager>.Instance.levelData[nowLevel].upSprite == "snowUp")
        {
            elimateBg.color = Color.black;
        }
        else
        {
            elimateBg.color = Color.white;
        }
    }
    public void LoadMissionData(int nowLevel)  //第nowLevel关的数据
    {
        SingleTonMono<BasicScene>.Instance.interlude.SetActive(true);
        playerData = SingleTon<JsonDataManager>.Instance.playerList;
        totalExp = playerData[SingleTon<UserManager>.Instance.vo.level].exp;
        userLevel = SingleTon<UserManager>.Instance.vo.level;

        isContinued = false;
        currentLevel = nowLevel;

        // Must follow the currentLevel assignment, since ShowLevel draws currentLevel + 1.
        ShowLevel();
        skillID.Clear();
        SingleTonMono<GridManager>.Instance.BombGrid();

        // The label is 1-based: nowLevel 0 shows stage 1.
        MissionlevelText.text = "第" + (nowLevel + 1) + "关";
        // LoadLevel returns its shared static array, so this is the same object on every load.
        SingleTonMono<GridManager>.Instance.gridData = LoadLevel.GetGridData(nowLevel);

        chances = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].chances;
        rewardGold = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].gold;            //通关给的奖励
        rewardExp = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].exp;            //通关给的奖励
        defeatedGold = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].defeatedGold;  //失败给的奖励
        defeatedExp = SingleTon<JsonDataManager>.Instance.levelData[nowLevel].defeatedExp;            //失败给的奖励
    }

    /// <summary>
    /// Win handler: plays the success sound, counts the base gold and exp, and starts Reward with
    /// gold that includes 5 per leftover chance.
    /// </summary>
    public void Vectory()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_Success);
        // The next button is hidden on the last stage; for example, with 20 stages, currentLevel
        // 19 hides it.
        if (currentLevel >= SingleTon<JsonDataManager>.Instance.levelData.Count-1)
        {
            nextLevelButton.SetActive(false);
        }
        else 
        {
            nextLevelButton.SetActive(true);
        }

        VectoryPanel.SetActive(true);
        // baseWinGold is the win gold after the pet bonus, without the bonus for leftover chances. For
        // example, gold 100 with petExtraMoney 0.2 gives 120.
        baseWinGold = (int)((float)rewardGold * (1 + SingleTon<MovementsForm>.Instance.petExtraMoney));
        // Example: rewardGold 100 with 3 chances and petExtraMoney 0.2 gives (int)(115 * 1.2) -
        // 120 = 18.
        extraChancesGold = (int)(((float)rewardGold + SingleTonMono<BossManager>.Instance.chances*5) * (SingleTon<MovementsForm>.Instance.petExtraMoney + 1)) - baseWinGold;
        rewardExpText.text = "x" + (int)((float)rewardExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp));

        StartCoroutine(ShowGold(rewardGoldText, (int)((float)rewardGold * (1 + SingleTon<MovementsForm>.Instance.petExtraMoney))));
        StartCoroutine(ShowExp(rewardExpText, (int)((float)rewardExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp))));
        // Adding the chance bonus has to come after baseWinGold and the displayed counts are computed,
        // because those show only the base reward.
        rewardGold += SingleTonMono<BossManager>.Instance.chances * 5;
        // Reward gets the full gold, 115 * 1.2 = 138 in the example above, which equals
        // baseWinGold plus extraChancesGold.
        StartCoroutine(Reward((int)((float)rewardGold * (SingleTon<MovementsForm>.Instance.petExtraMoney + 1)), (int)((float)rewardExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp)), vectoryButtons));
        mask.SetActive(false);

        //消星星引导判断
        if (!Utils.GetBool("GUIDEISFINISH"))
        {
            if (currentLevel == 0 && Utils.GetInt("GuideId") == 3)
            {
                SingleTonMono<GuideManager>.Instance.Init(-1);
            }
            else if (currentLevel == 1 && Utils.GetInt("GuideId") == 14)
            {
                SingleTonMono<GuideManager>.Instance.Init(-1);
            }
            else if (currentLevel == 2 && Utils.GetInt("GuideId") == 20)
            {
                SingleTonMono<GuideManager>.Instance.Init(-1);
            }
        }

    }
    /// <summary>
    /// Loss handler: like Vectory but with the defeat rewards and no chance bonus. It passes isWin
    /// false, so Reward neither unlocks a stage nor refunds stamina.
    /// </summary>
    public void Defeated()
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_GameOver);
        DefeatedPanel.SetActive(true);
        StartCoroutine(ShowGold(defeatedGoldText, (int)((float)defeatedGold * (1 + SingleTon<MovementsForm>.Instance.petExtraMoney))));
        StartCoroutine(ShowExp(defeatedExpText, (int)((float)defeatedExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp))));
        defeatedExpText.text = "x" + (int)((float)defeatedExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp));
        StartCoroutine(Reward((int)((float)defeatedGold * (SingleTon<MovementsForm>.Instance.petExtraMoney + 1)), (int)((float)defeatedExp * (1 + SingleTon<MovementsForm>.Instance.petExtraExp)), defeatedButtons, false));
    }

    /// <summary>
    /// Counts targetText from x0 up to the target, inclusive. For targets 1 to 19, each step waits
    /// 1/target seconds, about one second in all. From 20 up, it waits 0.05 s only on multiples of
    /// ceil(0.05 * target) after the first; target 100 gives 19 waits, at 10, 15, ..., 100. A
    /// target of 0 shows x0 without waiting.
    /// </summary>
    IEnumerator ShowGold(Text targetText, int target)
    {
        for (int i = 0; i <= target; i++)
        {
            targetText.text = "x" + i;
            if (target > 0 && 1.0f / target > 0.05f)
            {
                yield return new WaitForSeconds(1.0f / target);
            }
            else
            {
                if (i / System.Math.Ceiling(0.05f / (1.0f / target)) > 1 && i % System.Math.Ceiling(0.05f / (1.0f / target)) == 0)
                    yield return new WaitForSeconds(0.05f);

            }
        }
        // After the count finishes, the leftover-chance gold is counted on top of baseWinGold, and then
        // BossManager handles the chances.
        if (SingleTonMono<BossManager>.Instance.chances > 0) {
            StartCoroutine(ChancesReduce(extraChancesGold));
            SingleTonMono<BossManager>.Instance.Chances();
        }
    }

    /// <summary>
    /// Counts the label from baseWinGold to baseWinGold + add, using the same pacing as ShowGold.
    /// </summary>
    IEnumerator ChancesReduce(int add)
    {
        for (int i = 0; i <= add; i++)
        {
            rewardGoldText.text = "x" + (baseWinGold +i);
            if (1.0f / add > 0.05f)
            {
                yield return new WaitForSeconds(1.0f / add);
            }
            else
            {
                if (i / System.Math.Ceiling(0.05f / (1.0f / add)) > 1 && i % System.Math.Ceiling(0.05f / (1.0f / add)) == 0)
                    yield return new WaitForSeconds(0.05f);

            }
        }
    }

    /// <summary>
    /// Same counting and pacing as ShowGold, without the leftover-chance step.
    /// </summary>
    IEnumerator ShowExp(Text targetText, int target)
    {

        for (int i = 0; i <= target; i++)
        {
            targetText.text = "x" + i;
            if (target > 0 && 1.0f / target > 0.05f)
            {
                yield return new WaitForSeconds(1.0f / target);
            }
            else
            {
                if (i / System.Math.Ceiling(0.05f / (1.0f / target)) > 1 && i % System.Math.Ceiling(0.05f / (1.0f / target)) == 0)
                    yield return new WaitForSeconds(0.05f);

            }
        }

    }

    /// <summary>
    /// Animates the exp gain on the bar from the snapshot values, then commits gold, exp, level and
    /// stamina. Stored values change only after the animation and a half-second pause.
    /// </summary>
    IEnumerator Reward(int goldNum,int expNum,Button[] buttons,bool isWin=true)
    {
        levelUp = false;

        expSlider.gameObject.SetActive(true);
        levelText.text = "LV." + userLevel.ToString();

        // The bar starts at the stored fraction; 30 of 120 exp shows 0.25.
        expSlider.value = (float)SingleTon<UserManager>.Instance.vo.currentEXP / (float)totalExp;

        float nowExp = SingleTon<UserManager>.Instance.vo.currentEXP;
        int targetExp = SingleTon<UserManager>.Instance.vo.currentEXP + expNum;

        // Winning the furthest unlocked stage unlocks the next one. Unlocking stops once the
        // last stage is reached; the stamina refund below reads furthest as it stood before.
        bool furthest = currentLevel == SingleTon<UserManager>.Instance.vo.missionID - 1;
        if (furthest && isWin && currentLevel < SingleTon<JsonDataManager>.Instance.levelData.Count - 1)
        {
            SingleTon<UserManager>.Instance.vo.missionID++;
            // The unlock is saved to user row id 1 at once, before the exp animation starts.
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "missionID" },
                    new string[] { SingleTon<UserManager>.Instance.vo.missionID.ToString() }, "id", "=", "1");

            SingleTonMono<MainDataControl>.Instance.DestroyMask();
        }


        foreach (Button button in buttons)
        {
            button.enabled = false;
        }

        // One step per exp point. Once nowExp reaches totalExp and userLevel is below 10, the
        // level-up panel opens on the first such step. From then on the bar shows the overflow
        // against the next level's need: 130 of 120 with 200 next shows 10/200 = 0.05.
        for (float i = 0; i < expNum; i++)
        {
            nowExp = nowExp+1;
            if (nowExp<totalExp)
            {
                expSlider.value = nowExp / totalExp;
            }
            else if (userLevel < 10)
            {
                if (!levelUp)
                    levelUpPanel.SetActive(true);
                levelUp = true;
                // The stored level has not changed yet here, so the panel shows the current level
                // moving to the next.
                SingleTonMono<LevelUpPanel>.Instance.Show(SingleTon<UserManager>.Instance.vo.level);
                levelText.text = "LV." + (userLevel+1).ToString();
                expSlider.value = 0;
                expSlider.value = (nowExp - totalExp) / playerData[userLevel + 1].exp;
            }

            // Pacing matches ShowGold, keyed on expNum.
            if (1.0f / expNum > 0.05f)
            {
                yield return new WaitForSeconds(1.0f / expNum);
            }
            else
            {
                if (i / System.Math.Ceiling(0.05f / (1.0f / expNum)) > 1 && i % System.Math.Ceiling(0.05f / (1.0f / expNum)) == 0) 
                yield return new WaitForSeconds(0.05f);
                
            }
        }
        foreach (Button button in buttons)
        {
            button.enabled = true;
        }

        // Stored values change only from here, half a second after the animation ends.
        yield return new WaitForSeconds(0.5f);
        SingleTon<UserManager>.Instance.vo.currentEXP += expNum;

        // At most one level is gained per call, and the rest stays in currentEXP; 100 + 50 against
        // 120 leaves 30. The level never passes the last playerList index.
        if (SingleTon<UserManager>.Instance.vo.currentEXP >= totalExp && SingleTon<UserManager>.Instance.vo.level < SingleTon<JsonDataManager>.Instance.playerList.Count - 1)
        {
            levelUp = true;
            SingleTon<UserManager>.Instance.vo.currentEXP -= totalExp;
            SingleTon<UserManager>.Instance.vo.level++;
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_LevelUp);
        }

        //体力
        if (furthest && isWin&&SingleTon<UserManager>.Instance.vo.stamina<SingleTonMono<GameControl>.Instance.totalST)
        {
            SingleTon<UserManager>.Instance.vo.stamina += SingleTon<JsonDataManager>.Instance.levelData[currentLevel].cost;
            if (SingleTon<UserManager>.Instance.vo.stamina > SingleTonMono<GameControl>.Instance.totalST)
            {
                SingleTon<UserManager>.Instance.vo.stamina = SingleTonMono<GameControl>.Instance.totalST;
            }
           
        }
        SingleTon<UserManager>.Instance.vo.money += goldNum;
        // Gold, exp, level and stamina are written together to user row id 1, then the user data
        // is reloaded.
        SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold", "currentEXP", "level", "stamina" },
                         new string[] { SingleTon<UserManager>.Instance.vo.money.ToString(), SingleTon<UserManager>.Instance.vo.currentEXP.ToString(), SingleTon<UserManager>.Instance.vo.level.ToString(), SingleTon<UserManager>.Instance.vo.stamina.ToString() }, "id", "=", "1");
        SingleTon<UserManager>.Instance.InitUserData();
        if (levelUp)
        {
            SingleTonMono<MainDataControl>.Instance.levelText.text = SingleTon<UserManager>.Instance.vo.level.ToString();
            SingleTonMono<RefreshSkillPet>.Instance.AddtPet(-1);
            SingleTonMono<RefreshSkillPet>.Instance.AddSkill(-1);
        }
    }

    /// <summary>
    /// Returns true on the first skillList entry equal to i, and false for an empty list or no
    /// match.
    /// </summary>
    public bool IsExist(int i)
    {
        bool flag = false;
        foreach (int ownedSkillId in SingleTon<UserManager>.Instance.skillList)
        {
            if (i == ownedSkillId)
            {
                flag = true;
                break;
            }
        }
        return flag;
    }
    /// <summary>
    /// Draws the 1-based stage number with up to three digit sprites from numSprite, hiding unused
    /// places and repositioning the shown ones.
    /// </summary>
    public void ShowLevel()
    {
        int num = currentLevel + 1;
        // Stage 123 shows digits 1, 2 and 3.
        if (num >=100 )
        {
            level1.gameObject.SetActive(true);
            level2.gameObject.SetActive(true);
            level3.gameObject.SetActive(true);
            level1.transform.localPosition = new Vector3(-25.8f, 0, 0);
            level2.transform.localPosition = new Vector3(1.5f, 0, 0);
            level3.transform.localPosition = new Vector3(35.0f, 0, 0);
            level1.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num) / 100];
            level2.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num) % 100 / 10];
            level3.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num) % 100 % 10];
        }
        else if (num>= 10 && currentLevel < 100)
        {
            level1.gameObject.SetActive(false);
            level2.gameObject.SetActive(true);
            level3.gameObject.SetActive(true);
            level2.transform.localPosition = new Vector3(-5.0f, 0, 0);
            level3.transform.localPosition = new Vector3(31.0f, 0, 0);
            level2.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num) / 10];
            level3.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num) % 10];
        }
        else if (num< 10)
        {
            // A single digit uses only level3.
            level1.gameObject.SetActive(false);
            level2.gameObject.SetActive(false);
            level3.gameObject.SetActive(true);
            level3.transform.localPosition = new Vector3(14.0f, 0, 0);
            level3.sprite = SingleTonMono<MainDataControl>.Instance.numSprite[(num)];
        }
    }
}
