/*
 * Shows one pet, either as a hatched pet with experience, HP and skill readouts or as an egg with
 * a countdown. ShowPet and EggState look up the pet's name by id in JsonDataManager and choose
 * which panels are visible; level 0 marks an egg. While level is 0, Update refreshes the countdown
 * once per second until it runs out.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using Yishimu;
using System.Collections.Generic;


public class TestPet : SingleTonMono<TestPet>
{
    private SqliteDataReader reader;
    float FixedTime;

   

    int id;
    string sprite;
    int totalHP;
    int totalTime;
    string skill;
    int exp;
    int startTime;
    /// <summary>
    /// A value of -1 keeps the countdown from running, and 0 marks an egg. ShowPet shows the
    /// hatched view for any other value.
    /// </summary>
    int level=-1;
    int currentHP = 20;
    int currentExp = 40;
    public Image pet;
    public Slider expSlider;
    public Text expText;
    public Slider hpSlider;
    public Text hpText;
    public Text skillText;
    public Text petNameText;
    public Text levelText;
    public GameObject skillPanel;
    public GameObject times;
    public GameObject hatchButton;

    public List<PetData> petData = new List<PetData>();


    public void ShowPet(UserPetData userPet)
    {
        id = userPet.id;
        level = userPet.level;
        // name here is the inherited Object.name, so this line also renames the GameObject.
        name = SingleTon<JsonDataManager>.Instance.petData[id].name;
        petNameText.text = name;
        pet.sprite = Resources.Load<Sprite>(CATALOGUE_DEFINE.TEXTURE_PATH + sprite);
        if (level == 0)
        {
            skillPanel.SetActive(false);
            times.SetActive(true);
            hatchButton.SetActive(true);
        }
        else
        {
            currentExp = userPet.currentExp;
            currentHP = userPet.currentHP;
            times.SetActive(false);
            hatchButton.SetActive(false);
            skillPanel.SetActive(true);
            // Casting both sides to float keeps integer division from truncating the ratio to 0.
            // For example, 40 out of 100 gives 0.4.
            expSlider.value = (float)currentExp / (float)exp;
            hpSlider.value = (float)currentHP / (float)totalHP;
            hpText.text = currentHP + "/" + totalHP;
            expText.text = currentExp + "/" + exp;
            skillText.text = skill;
        }
    }
    int nowTimes;
    int laveTime;
    int hours;
    int mins;
    int seconds;
    string hoursText;
    string minsText;
    string secondsText;
    float time;
    // Use this for initialization
    void Start ()
    {

	}
    void Update()
    {
        if (level == 0)
        {
            time += Time.deltaTime;
            if (time >= 1)
            {
                time--;
                ChangeTimeText();
            }
        }
    }


    public void EggState(UserPetData userPet)
    {
        id = userPet.id;
        level = 0;
        // userPet.time must be an integer string, measured in the same seconds count that
        // ChangeTimeText builds.
        startTime = int.Parse(userPet.time);
        name = SingleTon<JsonDataManager>.Instance.petData[id].name;
        petNameText.text = name;
        pet.sprite = Resources.Load<Sprite>(CATALOGUE_DEFINE.TEXTURE_PATH + sprite);
        skillPanel.SetActive(false);
        times.SetActive(true);
    }


    void ChangeTimeText()
    {
        // Builds a seconds count from the year offset, day of year, hour, minute and second, so it
        // can be compared with startTime.
        nowTimes = 31536000 * (DateTime.Now.Year-2017) + 86400 * DateTime.Now.DayOfYear + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second;
        // Remaining time is the hatch hours in seconds minus the elapsed seconds. For example,
        // totalTime 2 with 3475 seconds elapsed leaves 7200 - 3475 = 3725.
        laveTime = totalTime * 3600 - (nowTimes - startTime);
        if (laveTime <= 0)
        {
            laveTime = 0;
            // Once time runs out, the count is held at 0, and level -1 stops Update from ticking
            // again.
            level = -1;
        }
        // 3725 seconds formats as 01:02:05: 3725/3600 gives 1 hour, 125/60 gives 2 minutes, and
        // 3725 % 60 gives 5 seconds, each padded to two digits.
        hours = laveTime / 3600;
        hoursText = hours < 10 ? "0" + hours.ToString() : hours.ToString();
        mins = laveTime %3600/ 60;
        minsText = mins < 10 ? "0" + mins.ToString() : mins.ToString();
        seconds = laveTime % 60;
        secondsText = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
        times.GetComponent<Text>().text = hoursText + ":" + minsText + ":" + secondsText;
    }

    public void Hatch()
    {
    }
}
