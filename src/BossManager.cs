/*
 * Runs the boss phase of a level: it loads the level's chain of bosses and its move count, shows
 * each boss in turn, and applies damage from eliminations and player skills to an HP bar that
 * fills up. currentHp counts damage dealt, from 0 up to totalHp. Reaching totalHp moves on to the
 * next boss in intID (tracked by j) or ends the fight with victory, while running out of chances
 * leads to the continue panel or to defeat. After a configured number of damaging eliminations the
 * boss casts a random skill, and skillFoots holds counters for those skills that tick down on
 * normal eliminations. Player skill slots charge through ShowSkill, are recorded in finishedIndex
 * when full, can be covered by the boss, and fire through UseSkill; LoadMissionData must run
 * before ShowBoss, because it fills intID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Yishimu;
using System.Text.RegularExpressions;

public class BossManager :SingleTonMono<BossManager>{
    /// <summary>
    /// Eliminations left before the boss casts a skill; Damage reloads it from the boss's p value
    /// each time it reaches zero.
    /// </summary>
    private int clearsToBossSkill;
    /// <summary>
    /// currentHp counts up from 0 toward totalHp; the boss is beaten when the two are equal, and
    /// Damage clamps currentHp so it never passes totalHp.
    /// </summary>
    private int totalHp;
    private int currentHp;
    public GameObject pausePanel;
    public Slider hpSlider, bgSlider;
    /// <summary>
    /// Index into intID of the boss now shown; Damage advances it before starting ChangeBoss.
    /// </summary>
    public int j;
    public GameObject boss;
    public Image bosses;
    public Text bossHP;
    /// <summary>
    /// Boss ids for the current level, parsed from the level's comma-separated bossID string.
    /// </summary>
    [HideInInspector]
    public List<int> intID = new List<int>();
    public GameObject effects;
    public GameObject nullImage;
    public GameObject half;
    /// <summary>
    /// Moves left; each normal damaging elimination costs one, EndChances drains the rest, and
    /// ShowChances draws the value as digit sprites.
    /// </summary>
    [HideInInspector]
    public int chances;

    public GameObject[] foodChips = new GameObject[6];
    public Transform[] SkillLights;
    [HideInInspector]
    public List<int> finishedSkills = new List<int>();
    /// <summary>
    /// Slot indexes whose charge became full on a released chain; FireDefeated only checks for
    /// defeat while this is empty, and UseBossSkill prefers to cover one of these.
    /// </summary>
    [HideInInspector]
    public List<int> finishedIndex=new List<int>();
    public GameObject[] skills;
    /// <summary>
    /// Skill ids of the current boss, handled by SkillManager cases 1 to 4; OpenBossTips treats a
    /// first entry of -1 as having no skill.
    /// </summary>
    private List<int> bossSkillID = new List<int>();
    public Image chaaces1;
    public Image chances2;
    public SpriteRenderer skillInstance;
    /// <summary>
    /// Per-slot overlay that is shown while the boss covers that slot.
    /// </summary>
    public GameObject[] nianYe;
    /// <summary>
    /// Slot indexes currently covered by the boss; ShowSkill leaves them uncharged, and
    /// CacheBossSkill empties the list.
    /// </summary>
    private List<int> bossSkillIndex = new List<int>();
    public GameObject boosCure;
    /// <summary>
    /// Counters indexed by boss skill id. Every positive entry drops by one on each normal Damage;
    /// index 2 reaching zero ends the water effect, index 3 reaching zero removes the covers, and
    /// index 1 must be zero for fire to evolve.
    /// </summary>
    [HideInInspector]
    public int[] skillFoots = new int[5];
    #region TWEEN
    /// <summary>
    /// Point that flying chips and skill icons travel to; ShowBoss sets it.
    /// </summary>
    Vector3 targetPos = new Vector3(0,0,0);
    #endregion

    public GameObject showLinkPanel;
    public Image[] movements;//技能连接面板上的六个图片
    public Sprite[] clips;//技能连接面板的精灵

    /// <summary>
    /// boss技能提示框
    /// </summary>
    public GameObject bossSkillTips;
    /// <summary>
    /// boss技能说明
    /// </summary>
    public Text tips;
    /// <summary>
    /// boss技能说明
    /// </summary>
    private string[] skillStrings = { "火：喷出可蔓延的火焰", "水：阻碍区域连接", "鼻涕：遮挡部分技能", "治疗：自我少量恢复", "无技能"};

    /// <summary>
    /// 新的技能血条
    /// </summary>
    private Dictionary<int, float> fillAmountNew = new Dictionary<int, float>();

    /// <summary>
    /// Hides the end-of-level panels, reloads user data and resets the boss counters. It then shows
    /// one slot per owned skill with its cover at fillAmount 1, meaning no charge yet.
    /// </summary>
    public void OnEnable() {
        MissionControl.Instance. VectoryPanel.gameObject.SetActive(false);
        MissionControl.Instance. DefeatedPanel.gameObject.SetActive(false);
        MissionControl.Instance.expSlider.gameObject.SetActive(false);
        UserManager.Instance.InitUserData();
        pausePanel.SetActive(false);
        skillFoots = new int[5];
        finishedIndex.Clear();
        bossSkillIndex.Clear();
        // Only the first four slots are reset and disabled here; the next loop re-shows as many
        // slots as the user owns skills.
        for (int i = 0; i < 4; i++)
        {
            skills[i].transform.GetChild(2).gameObject.SetActive(false);
            skills[i].SetActive(false);
            skills[i].GetComponent<Button>().enabled = false;
            SkillLights[i].eulerAngles = new Vector3(0,0,0);
        }
        
        for (int i = 0; i < UserManager.Instance.vo.skill.Count; i++)
        {
            skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
            // The slot's name holds the skill id as text. ShowSkill, UseSkill, UserSkillEffect and
            // Eat2 int.Parse it back to look up skill data.
            skills[i].name = UserManager.Instance.vo.skill[i].MMid.ToString();
            skills[i].SetActive(true);
            string spriteName = JsonDataManager.Instance.skillList[UserManager.Instance.vo.skill[i].MMid].sprite;
            skills[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
        }
    }

    /// <summary>
    /// Starts a level's boss fight. Moves are the level's chances plus any extra steps, which are
    /// then zeroed so they apply once. For example, a bossID of "3,7" gives intID [3,7], shows
    /// numSprite[2] as the boss count, and then shows boss 3.
    /// </summary>
    public void LoadMissionData(int nowLevel){
        ElimMouseMoveControl.Instance.SkillClear();
        OnEnable();
        j = 0;
        intID.Clear();
        chances = JsonDataManager.Instance.levelData[nowLevel].chances;
        chances += MovementsForm.Instance.ExtraStepNumber;
        MovementsForm.Instance.ExtraStepNumber = 0;
        ShowChances();
        string[] stringID = Regex.Split(JsonDataManager.Instance.levelData[nowLevel].bossID, ",", RegexOptions.IgnoreCase);
        foreach (var item in stringID)
        {
            intID.Add(int.Parse(item));
        }
	    bosses.sprite = MainDataControl.Instance.numSprite[intID.Count];
        StartCoroutine(ShowBoss(j));
    }
    /// <summary>
    /// Loads boss i's skill ids and skill interval, and resets the HP display to 0 over total. It
    /// then tweens the boss in from x 420 to x 0 while scaling it up from zero; nullImage stays
    /// active for 1.2 s.
    /// </summary>
    public IEnumerator ShowBoss(int i)
    {
        bossSkillID.Clear();
        int currentID = intID[i];
        string[] allSkill = Regex.Split(JsonDataManager.Instance.bossData[currentID].skill, ",", RegexOptions.IgnoreCase);
        clearsToBossSkill = JsonDataManager.Instance.bossData[currentID].p;
        foreach (var item in allSkill)
        {
            bossSkillID.Add(int.Parse(item));
        }
        // If the tips panel is open, it is rebuilt so it lists the new boss's skills.
        if (bossSkillTips.activeSelf)
        {
            OpenBossTips();
        }
        boss.transform.localScale = new Vector3(0, 0, 0);
        boss.transform.localPosition = new Vector3(420, -120, -1);
        nullImage.SetActive(true);
        targetPos = new Vector3(0, 1.444f, 3);
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(0.8f,0.8f,0.2f)));
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(0, -120, -1)));
        string spriteName = JsonDataManager.Instance.bossData[currentID].sprite;
        boss.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/new/store/" + spriteName);
        totalHp = JsonDataManager.Instance.bossData[currentID].blood;
        // HP starts at zero because it counts damage dealt, not health left.
        currentHp = 0;
        bossHP.text = 0 + " /" + totalHp;
        hpSlider.value = 0;
        bgSlider.value = 0;
        hpSlider.transform.GetChild(3).gameObject.SetActive(false);
        yield return new WaitForSeconds(1.2f);
        nullImage.SetActive(false);
    }
    /// <summary>
    /// Flies one chip to targetPos, staggered by its index. The base delay is 1 / (n(n-1)/2)
    /// seconds, so with n = 4 chip 3 waits 3/6 = 0.5 s. A single chip starts at once.
    /// </summary>
    IEnumerator OneByOne(GameObject o, int index, int n)
    {
        if (n > 1)
        {
            yield return new WaitForSeconds(1.0f / (n * (n - 1) / 2) * index);
        }
        HOTween.To(o.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.05f, 0.05f, 0.0f)));
        HOTween.To(o.transform, 0.5f, new TweenParms().Prop("position", targetPos));
        HOTween.To(o.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0f, 0f, 0.0f)).Delay(0.4f));
    }
    /// <summary>
    /// Applies damage and advances the fight. noBoom is true for normal eliminations, which cost a
    /// move and tick the skillFoots counters; Eat2 passes false for skill damage, which does
    /// neither. With a chipsList, HP changes only while moves remain; without one, the damage is
    /// always added.
    /// </summary>
    public void Damage(int damage, List<GameObject> chipsList = null,bool noBoom = true)
    {
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_BossHurt);
        ShadeControl.ActiveWithTween(half, 0.3f);
        if (noBoom)
        {
            // Fire evolves only after a fire cast has set skillFoots[1] to 0 and both grid checks
            // return true.
            if (skillFoots[1] <= 0)
            {
                if (GridManager.Instance.BossSkillFireIsOver())
                {
                    if (ElimMouseMoveControl.Instance.FireIsEvolve)
                    {
                        GridManager.Instance.BossSkillFireEvolve();
                        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_SKILL_FIRE);
                    }
                }
            }
        }
        if (chipsList != null)
        {
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_ELIMINATE);
            // Each chip prefab is picked by matching the food's name in COLOR_DEFINE.Color. The
            // clone is destroyed after 2 s, and k is passed on as its stagger index.
            for (int k = chipsList.Count - 1; k >= 0; k--)
            {
                int colorIndex = Array.IndexOf(COLOR_DEFINE.Color, chipsList[k].name);
                GameObject chip = Instantiate(foodChips[colorIndex], new Vector3(chipsList[k].transform.position.x, chipsList[k].transform.position.y, -3), Quaternion.identity);
                Destroy(chip, 2);
                chip.transform.localScale = new Vector3(0, 0, 0);
                StartCoroutine(OneByOne(chip, k, chipsList.Count));
            }

            // With no moves left, an elimination still spawns chips but deals no damage.
            if (chances > 0)
            {
                if (noBoom)
                {
                    chances--;
                }
                ShowChances();
                currentHp += damage;
                // The boss skill countdown only advances while the boss survives. With p = 3, the
                // third such elimination casts a random skill and resets the counter to 3.
                if (currentHp >= totalHp)
                {
                    currentHp = totalHp;
                }
                else
                {
                    clearsToBossSkill--;
                    if (clearsToBossSkill == 0)
                    {
                        clearsToBossSkill = JsonDataManager.Instance.bossData[intID[j]].p;
                        int num = UnityEngine.Random.Range(0, bossSkillID.Count);
                        StartCoroutine(SkillManager(bossSkillID[UnityEngine.Random.Range(0, bossSkillID.Count)]));
                    }
                }

                // bgSlider jumps to the new ratio at once, e.g. 30 of 120 gives 0.25, and
                // SliderLerp then steps hpSlider up to meet it.
                bgSlider.value = ((float)currentHp) / ((float)totalHp);
                if (damage != 0)
                {
                    hpSlider.transform.GetChild(3).gameObject.SetActive(true);
                    StartCoroutine(SliderLerp(damage, totalHp));
                }
            }
        }
        else
        {
            currentHp += damage;
            if (currentHp >= totalHp)
            {
                currentHp = totalHp;
            }
            bgSlider.value = ((float)currentHp) / ((float)totalHp);
            bossHP.text = currentHp + "/" + totalHp;
            hpSlider.transform.GetChild(3).gameObject.SetActive(true);
            StartCoroutine(SliderLerp(damage, totalHp));
        }



        // Beaten with moves left: the last boss ends the fight, and any other boss makes way for
        // the next one. A move that both beats the boss and uses up the last chance is handled by
        // the zero-moves block below instead.
        if (currentHp >=totalHp && chances!=0)
        {
            Invoke("HalfImage", 3f);
            currentHp = totalHp;           
            if (currentHp == totalHp && j == intID.Count - 1)
            {
                half.SetActive(false);
                StartCoroutine(EndBoss());
            }
            else if (j < intID.Count - 1)
            {
                j++;
                StartCoroutine(ChangeBoss());
            }
        }
        else
        {
            Invoke("HalfImage",1.5f);
        }
        // Out of moves: a boss beaten on the final move still advances or wins. Otherwise Wait
        // runs after 0.5 s to offer the continue panel or end in defeat.
        if (chances == 0)
        {
            if (currentHp == totalHp) {
                if (j == intID.Count - 1) {
                    half.SetActive(false);
                    StartCoroutine(EndBoss());
                } else {
                    j++;
                    StartCoroutine(ChangeBoss());
                }
            } else {
                half.SetActive(false);
                Invoke("Wait", 0.5f);
            }
           
        }
        // Counters tick only on normal eliminations, so skill damage does not shorten boss
        // effects.
        if (noBoom)
        {
            for (int i = 0; i < 5; i++)
            {
                if (skillFoots[i] > 0)
                {
                    skillFoots[i]--;
                    if (i == 2 && skillFoots[2] == 0)
                    {
                        GridManager.Instance.RefreshGridS2B();
                        GridManager.Instance.BossSkillWaterEffectOver();
                    }
                    if (i == 3 && skillFoots[3] == 0)
                    {
                        CacheBossSkill();
                    }
                }
            }
        }
        FireDefeated();
    }
    /// <summary>
    /// Runs only while no slot is fully charged and the fight is not won. A false result from
    /// FailCheck.FireFailCheck on the grid ends the level in defeat.
    /// </summary>
    public void FireDefeated()
    {
        if (finishedIndex.Count == 0)
        {
            if (currentHp != totalHp || j != intID.Count - 1)
            {
                if (!FailCheck.FireFailCheck(FailCheck.GridListToArray(GridManager.Instance.grids)))
                {
                    MissionControl.Instance.Defeated();
                }
            }
        }
    }
    public void Chances()
    {       
        StartCoroutine(EndChances());
    }
    /// <summary>
    /// OnComplete callback of the effects tween; it puts the effect back at its start point and
    /// hides it.
    /// </summary>
    void HideEffects()
    {
        effects.transform.localPosition = new Vector3(468, 705, -25);
        effects.SetActive(false);
    }
    /// <summary>
    /// Counts the remaining chances down to zero, updating the digits each step. With 10 or more
    /// moves, each step takes 1/chances s, so 20 moves take about 1 s in 0.05 s steps; with fewer,
    /// each step takes 0.1 s, so 5 moves take 0.5 s.
    /// </summary>
    private IEnumerator EndChances()
    {
        effects.SetActive(true);
        HOTween.To(effects.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(-67f, -37f, -25)).OnComplete(HideEffects));
        if (chances != 0)
        {
            WaitForSeconds wait;
            if (chances >= 10)
            {
                wait = new WaitForSeconds(1f / chances);
            }
            else
            {
                wait = new WaitForSeconds(0.1f);
            }
            for (int i = chances; i > 0; i--)
            {
                chances--;
                ShowChances();
                yield return wait;
            }
        }
    }
    /// <summary>
    /// Each case shows nullImage for 1 s, plays a sound and calls BossSkillManager. Fire sets
    /// skillFoots[1] to 0 and rechecks defeat; water and cover set their counter to 2 so the effect
    /// ends after two normal eliminations; heal sets no counter.
    /// </summary>
    private IEnumerator SkillManager(int id)
    {
        Debug.Log("boss使用了技能" + id);
        switch (id)
        {
            case 1:
                nullImage.gameObject.SetActive(true);
                yield return new WaitForSeconds(1);
                nullImage.gameObject.SetActive(false);
                skillFoots[1] = 0;
                AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_SKILL_FIRE);
                BossSkillManager.BossSkillFire(3);
                FireDefeated();
                break;
            case 2:
                nullImage.gameObject.SetActive(true);
                yield return new WaitForSeconds(1);
                nullImage.gameObject.SetActive(false);
                skillFoots[2] = 2;
                AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_SKILL_WATER);
                // Random.Range with int bounds excludes the upper bound, so num is 0, 1 or 2, and
                // each value picks one argument pair.
                int num = UnityEngine.Random.Range(0, 3);
                if (num == 0)
                {
                    BossSkillManager.BossSkillWater(0, 1);
                }
                else if (num == 1)
                {
                    BossSkillManager.BossSkillWater(1, 0);
                }
                else
                {
                    BossSkillManager.BossSkillWater(1, 1);
                }
                break;
            case 3:
                nullImage.gameObject.SetActive(true);
                yield return new WaitForSeconds(1);
                nullImage.gameObject.SetActive(false);
                skillFoots[3] = 2;
                AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_SKILL_Nose);
                BossSkillManager.BossSkillPlayer(1);
                break;
            case 4:
                nullImage.gameObject.SetActive(true);
                yield return new WaitForSeconds(1);
                nullImage.gameObject.SetActive(false);
                AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_SKILL_Eat);
                BossSkillManager.BossSkillAddBlood(1);
                break;
        }
    }
    /// <summary>
    /// Offers the continue panel once per level; if the player has already continued, the level
    /// ends in defeat.
    /// </summary>
    void Wait()
    {
        if (MissionControl.Instance.isContinued)
        {
            
            MissionControl.Instance.Defeated();
            
        }
        else
        {
            MissionControl.Instance.continuePanel.SetActive(true);
        }
    }
    /// <summary>
    /// Steps hpSlider up by 0.01 until it reaches bgSlider, moving the marker child to x = value ×
    /// 600 − 315 (−315 at 0 and 285 at 1). The wait per step is time divided by the number of 0.01
    /// steps the damage covers. For example, 30 damage of 120 is 25 steps of 0.02 s, so about 0.5 s
    /// in all.
    /// </summary>
    public IEnumerator SliderLerp(int damage, int hp, float time = 0.5f)
    {
        for (float i = 0; i <= 1; i += 0.01f)
        {
            if (bgSlider.value - hpSlider.value >= 0.001)
            {
                hpSlider.value += 0.01f;
                if (hpSlider.value * totalHp < currentHp)
                {
                    bossHP.text = (int)(hpSlider.value * totalHp) + "/" + totalHp;
                }
                hpSlider.transform.GetChild(3).transform.localPosition = new Vector3(hpSlider.value / 1.0f * 600 - 315, 0);
                yield return new WaitForSeconds(time / ((float)damage / (float)hp / 0.01f));                
            }
            else
            {
                bossHP.text= currentHp+"/"+totalHp;
                StopCoroutine("SliderLerp");
            }
        }
    }
    /// <summary>
    /// Called after j has been advanced, so numSprite[intID.Count − j] shows the bosses left; with
    /// 3 bosses and j = 1 it shows 2. The old boss shrinks away, the next one is shown after 2.5 s,
    /// and nullImage stays active for about 5 s.
    /// </summary>
    public IEnumerator ChangeBoss()
    {
        nullImage.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_BossDead);
        bosses.sprite = MainDataControl.Instance.numSprite[intID.Count - j];
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(-362, -220, 0)));
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
        yield return new WaitForSeconds(1.5f);
        boss.transform.localPosition = new Vector3(360,-100,0);
        yield return new WaitForSeconds(1f);
        StartCoroutine(ShowBoss(j));
        yield return new WaitForSeconds(2f);
        nullImage.SetActive(false);
    }

    /// <summary>
    /// Shows zero bosses left, tweens the last boss out and calls Vectory about 1.6 s later.
    /// </summary>
    public IEnumerator EndBoss()
    {
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_BossDead);
        nullImage.SetActive(true);
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(-362, -220, 0)));
        HOTween.To(boss.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
        bosses.sprite = MainDataControl.Instance.numSprite[0];
        yield return new WaitForSeconds(1.5f);
        boss.transform.localPosition = new Vector3(360, -100, 0);
        MissionControl.Instance.Vectory();
    }
    /// <summary>
    /// Invoked by name from Damage to fade out the half shade.
    /// </summary>
    public void HalfImage()
    {
        ShadeControl.UnActiveWithTween(half);
    }
    /// <summary>
    /// Spawns a chip for each food at its own position, colour-matched by name, which shrinks to
    /// nothing and is destroyed after 1 s.
    /// </summary>
    public void ShowEffects(List<GameObject> foods)
    {
        for (int k = foods.Count - 1; k >= 0; k--)
        {
            int colorIndex = Array.IndexOf(COLOR_DEFINE.Color, foods[k].name);
            GameObject chip = Instantiate(foodChips[colorIndex], foods[k].transform.position, Quaternion.identity);                
            HOTween.To(chip.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
            Destroy(chip, 1.0f);
        }        
    }
    /// <summary>
    /// Draws chances as one or two digit sprites. For example, 23 shows numSprite[2] and
    /// numSprite[3] side by side, while 7 shows a single centred digit.
    /// </summary>
    public void ShowChances()
    {
        if (chances >= 10)
        {
            chaaces1.gameObject.SetActive(true);
            chances2.gameObject.SetActive(true);
            chaaces1.transform.localPosition = new Vector3(-30f, 0, 0);
            chances2.transform.localPosition = new Vector3(20f, 0, 0);
            chaaces1.sprite = MainDataControl.Instance.numSprite[chances / 10];
            chances2.sprite = MainDataControl.Instance.numSprite[chances % 10];
        }
        else
        {
            chaaces1.gameObject.SetActive(true);
            chances2.gameObject.SetActive(false);
            chaaces1.transform.localPosition = new Vector3(0, 0, 0);
            chances2.transform.localPosition = new Vector3(20f, 0, 0);
            chaaces1.sprite = MainDataControl.Instance.numSprite[chances % 10];           
        }
    }
    /// <summary>
    /// 技能使用,技能减少
    /// </summary>
    /// <param name="dic">键：技能索引，值：染色次数</param>
    /// <param name="chainEnded">交互时减少的值为真</param>
    public void ShowSkill(Dictionary<int,int> dic, bool chainEnded=false)
    {
        // For each owned slot whose skill id is in dic and that is neither finished nor covered,
        // the cover fill becomes 1 − count / movement length. With a movement of 5 and a count of
        // 2 that gives 0.6, so 3 of 5 links are still to do.
        for (int i = 0; i < UserManager.Instance.vo.skill.Count; i++)
        {
            if (dic.ContainsKey(int.Parse(skills[i].name)) && !finishedIndex.Contains(i) && !bossSkillIndex.Contains(i))
            {
                float fillAmountOld = skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount;
                skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount =
                    1 - (float)dic[int.Parse(skills[i].name)] / (float)JsonDataManager.Instance.skillList[int.Parse(skills[i].name)].movement.Length;

                fillAmountNew[i] = skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount;
                // The light angle follows the fill. A fill of 0.6 gives (0.6 − 1) × 360 = −144,
                // and since the old fill was not 1 this becomes 216. A full charge gives −360 +
                // 360 = 0.
                int angle = (int)((fillAmountNew[i] - 1) * 360);
                if (angle <= 0 && fillAmountOld != 1)
                {
                    angle += 360;
                }
                if (skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount == 0 && chainEnded)
                {
                    SkillLights[i].gameObject.SetActive(false);
                }
                // HOTween.From animates the cover from the old fill to the new fill that was just
                // set.
                HOTween.From((skills[i].transform.GetChild(0).GetComponent<Image>()), 0.5f, new TweenParms().Prop("fillAmount", fillAmountOld));
                HOTween.To(SkillLights[i], 0.5f, new TweenParms().Prop("eulerAngles", new Vector3(0f, 0f, angle)));
            }
            else if (skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount != 0 && !skills[i].GetComponent<Button>().enabled)
            {
                HOTween.To(skills[i].transform.GetChild(0).GetComponent<Image>(), 0.5f, new TweenParms().Prop("fillAmount", 1));
                // The tween is not applied yet, so this reads the current fill. A partly charged
                // slot turns its light to 360, and an untouched slot turns it to 0.
                int angle = (int)((skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount - 1) * 360);
                if (angle != 0)
                {
                    HOTween.To(SkillLights[i], 0.5f, new TweenParms().Prop("eulerAngles", new Vector3(0, 0, 360)));
                }
                else
                {
                    HOTween.To(SkillLights[i], 0.5f, new TweenParms().Prop("eulerAngles", new Vector3(0, 0, 0)));
                }
            }
            // Only a released chain (chainEnded) marks a slot fully charged, and each slot is
            // added only once. A covered slot is left out, as fillAmountNew still holds its fill
            // from before the cover.
            if (chainEnded && dic.ContainsKey(int.Parse(skills[i].name)) && fillAmountNew.ContainsKey(i) && fillAmountNew[i] <= 0 && !finishedIndex.Contains(i) && !bossSkillIndex.Contains(i))
            {
                finishedIndex.Add(i);
            }
        }
    }
    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="i">按钮种类</param>
    public void UseSkill(int i)
    {
        // Ignored while a touch is in progress. A slot that is not fully charged opens the link
        // panel showing its progress; a fully charged slot fires while moves remain.
        if (ElimMouseMoveControl.Instance.isTouching)
            return;
        if (skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount>0)
        {
            foreach (Image im in movements)
            {
                im.color=new Color(1,1,1,0.5f);
            }
            // Links done = (1 − fill) × movement length, rounded by adding 0.5 and truncating. A
            // fill of 0.4 with 5 links gives 3 highlighted images. The local j in these loops
            // hides the field j.
            double linksDone = (1- skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount) *JsonDataManager.Instance.skillList[int.Parse(skills[i].transform.name)].movement.Length;
           
            for (int j = 0; j < (int)(linksDone+0.5)/1; j++)
            {
                movements[j].color = new Color(1, 1, 1, 1);
            }
           
            showLinkPanel.transform.GetChild(1).localScale = new Vector3(0f, 0f, 0f);
            showLinkPanel.transform.GetChild(1).position = skills[i].transform.position;
            HOTween.To(showLinkPanel.transform.GetChild(1), 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)));
            HOTween.To(showLinkPanel.transform.GetChild(1), 0.3f, new TweenParms().Prop("position", new Vector3(0f, 0.2f, 90f)));
            showLinkPanel.SetActive(true);
            for (int j = 0; j < 6; j++)
			{
                movements[j].gameObject.SetActive(false);
			}
            string skillMovement = JsonDataManager.Instance.skillList[int.Parse(skills[i].transform.name)].movement;

            // A five-link movement gets the 770-wide panel and other lengths get 900. Each
            // character of the movement is a digit that indexes clips.
            if (skillMovement.Length == 5)
            {
                showLinkPanel.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(770, 130);
            }
            else
            {
                showLinkPanel.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(900, 130);
            }

            for (int j = 0; j < skillMovement.Length; j++)
            {
                movements[j].gameObject.SetActive(true);
                movements[j].sprite = clips[int.Parse(skillMovement[j].ToString())];
            }
        }
        else if (chances > 0)
        {
            // Fires the skill: the slot leaves finishedIndex and the icon flies to the boss. Eat2
            // then applies the skill's damage after 1.6 s without costing a move.
            finishedIndex.Remove(i);
            skillInstance.gameObject.SetActive(true);
            skillInstance.transform.position = new Vector3(skills[i].transform.position.x, skills[i].transform.position.y, -3);
            string spriteName = JsonDataManager.Instance.skillList[int.Parse(skills[i].transform.name)].sprite;
            skillInstance.sprite = Resources.Load<Sprite>("Textures/Mission/" + spriteName);
            HOTween.To(skillInstance.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(0.11f, 0.11f, 1)));
            HOTween.To(skillInstance.transform, 0.6f, new TweenParms().Prop("position", new Vector3(0f, 1f, 3)));
            StartCoroutine(Eat2(i));
            HOTween.To(skillInstance.transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)).Delay(1f));
            HOTween.To(skillInstance.transform, 0.4f, new TweenParms().Prop("position", targetPos).Delay(1f));
            if (chances > 0)
            {
                // The skill's grid effect runs unless its damage (damage × AttackRatio, rounded by
                // Convert.ToInt32) would finish the final boss; in that case only the damage from
                // Eat2 applies.
                if (currentHp + Convert.ToInt32(JsonDataManager.Instance.skillList[int.Parse(skills[i].transform.name)].damage * MovementsForm.Instance.AttackRatio) < totalHp|| j < intID.Count - 1)
                {
                    UserSkillEffect(i);
                }
            }
            // The slot goes back to uncharged, and the used skill id and use count are passed to
            // ElimMouseMoveControl.
            skills[i].transform.GetChild(0).GetComponent<Image>().fillAmount = 1f;
            SkillLights[i].gameObject.SetActive(true);
            ElimMouseMoveControl.Instance.UseSkillId = int.Parse(skills[i].name);
            ElimMouseMoveControl.Instance.skillUsed++;
        }
    }
    /// <summary>
    /// Maps the slot's id through skillList to a skillData entry. Its type picks the
    /// PlayerSkillManager call, with n as the count and color as an index into COLOR_DEFINE.Color;
    /// a type outside 0 to 4 does nothing.
    /// </summary>
    public void UserSkillEffect(int index)
    {
        int skillId = JsonDataManager.Instance.skillList[int.Parse(skills[index].name)].skillId;

        int type = JsonDataManager.Instance.skillData[skillId].type;
        int oNumber = JsonDataManager.Instance.skillData[skillId].n;
        int oColor = JsonDataManager.Instance.skillData[skillId].color;
        switch (type)
        {
            case 0:
                PlayerSkillManager.PlayerSkillBlobBlast();
                break;
            case 1:
                PlayerSkillManager.PlayerSkillMultiPointBlast();
                break;
            case 2:
                PlayerSkillManager.PlayerSkillRandomBlast(oNumber);
                break;
            case 3:
                PlayerSkillManager.PlayerSkillColorBlast(oNumber, COLOR_DEFINE.Color[oColor]);
                break;
            case 4:
                PlayerSkillManager.PlayerSkillExchangeBlast(oNumber, COLOR_DEFINE.Color[oColor]);
                break;            
        }

    }
    /// <summary>
    /// 使用boss技能
    /// </summary>
    /// <param name="num">使用多少个技能，默认为1</param>
    public void UseBossSkill(int num = 1)
    {
        // Covers one slot. A random fully charged slot is preferred, and it loses its charge and
        // leaves finishedIndex. Otherwise any owned slot is picked at random, even one already
        // covered, so the same index can enter bossSkillIndex twice.
        if (finishedIndex.Count > 0)
        {
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, finishedIndex.Count);
            bossSkillIndex.Add(finishedIndex[RandKey]);
            skills[finishedIndex[RandKey]].transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
            nianYe[finishedIndex[RandKey]].gameObject.SetActive(true);
            skills[finishedIndex[RandKey]].GetComponent<Button>().enabled = false;
            finishedIndex.RemoveAt(RandKey);
        }
        else
        {
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, UserManager.Instance.vo.skill.Count);
            bossSkillIndex.Add(RandKey);
            skills[RandKey].transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
            nianYe[RandKey].gameObject.SetActive(true);
            skills[RandKey].GetComponent<Button>().enabled = false;
        }

    }
    /// <summary>
    /// Removes every cover when the cover counter runs out; the buttons stay disabled until the
    /// slots charge again.
    /// </summary>
    public void CacheBossSkill()
    {
        foreach (var item in bossSkillIndex)
        {
            nianYe[item].gameObject.SetActive(false);
            skills[item].GetComponent<Button>().enabled = false;
        }
        bossSkillIndex.Clear();
    }
    /// <summary>
    /// Heals 10 per num by lowering currentHp, so num = 1 takes 10 off the damage dealt, and spawns
    /// the cure effect.
    /// </summary>
    public void Cure(int num)
    {
        StartCoroutine(CureLerp(10 * num, totalHp));
        Instantiate(boosCure);
    }
    /// <summary>
    /// currentHp is floored at 0, then hpSlider steps down by 0.01 toward bgSlider while nullImage
    /// is active. For example, healing 10 of 100 takes 10 steps of 0.05 s. The text is set to the
    /// exact value at the end.
    /// </summary>
    public IEnumerator CureLerp(int cure, int hp, float time = 0.5f)
    {
        nullImage.gameObject.SetActive(true);
        currentHp = currentHp - cure > 0 ? currentHp - cure : 0;
        bgSlider.value = ((float)currentHp) / ((float)totalHp);
        for (float i = 0; i <= 1; i += 0.01f)
        {
            if (hpSlider.value - bgSlider.value >= 0.001)
            {
                hpSlider.value -= 0.01f;
                if (hpSlider.value * totalHp > currentHp)
                {
                    bossHP.text = (int)(hpSlider.value * totalHp) + "/" + totalHp;
                }
                hpSlider.transform.GetChild(3).transform.localPosition = new Vector3(hpSlider.value / 1.0f * 600 - 315, 0);
                yield return new WaitForSeconds(time / ((float)cure / (float)hp / 0.01f));                
            }
            else
            {
                StopCoroutine("CureLerp");
            }
        }
        bossHP.text = currentHp + "/" + totalHp;
        nullImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// Waits 1.6 s so the icon's fly-in and shrink tweens run first, then deals the skill damage
    /// with no chips and noBoom false.
    /// </summary>
    IEnumerator Eat2(int i)
    {
        half.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        yield return new WaitForSeconds(1f);
        skillInstance.gameObject.SetActive(false);
        Damage(Convert.ToInt32(JsonDataManager.Instance.skillList[int.Parse(skills[i].name)].damage * MovementsForm.Instance.AttackRatio), null, false);
    }
    public void CloseLink()
    {
        showLinkPanel.SetActive(false);
    }
    /// <summary>
    /// Leaves every slot uncharged and disabled and hides the flying skill icon, so the next
    /// OnEnable starts clean.
    /// </summary>
    void OnDisable()
    {       
        foreach (GameObject s in skills)
        {
            s.transform.GetChild(0).GetComponent<Image>().fillAmount = 1f;
            s.GetComponent<Button>().enabled = false;
        }
        skillInstance.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开boss技能提示框
    /// </summary>
    public void OpenBossTips()
    {
        // Lists one line per boss skill from skillStrings[id − 1], so id 1 uses the first entry; a
        // leading −1 shows the last entry instead. The box height is 127 + 50 per skill, so two
        // skills give 227.
        bossSkillTips.SetActive(true);
        if (bossSkillID[0] != -1)
        {
            string tpStr = string.Empty;
            for (int i = 0; i < bossSkillID.Count; i++)
            {
                tpStr += skillStrings[bossSkillID[i] - 1] + "\r\n";
            }
            tips.text = tpStr;
        }
        else
        {
            tips.text = skillStrings[4];
        }
        bossSkillTips.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(456, 127 + bossSkillID.Count * 50);
    }
    /// <summary>
    /// 关闭boss技能提示框
    /// </summary>
    public void CloseBossTips()
    {
        // Hides the boss skill tips panel.
        bossSkillTips.SetActive(false);
        var stageData = JsonDataManager.Instance.petData.Where(m => m.petID >= 0).OrderByDescending(m => m.price);
    }



}
