/*
 * Loads all game data at startup and runs a stamina regeneration clock that ticks about once a
 * second. Awake initialises the database, JSON tables and UserManager data in order. Update calls
 * StTimeCon on each tick, handles Escape and keeps the music playing. StTimeCon and OnDisable
 * store a seconds stamp in PlayerPrefs "lastTimes", so time passed while the game was closed is
 * counted on the next tick. Stamina is saved to user row 1 on every tick.
 */
using UnityEngine;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using Mono.Data.Sqlite;
using System.Xml.Serialization;
using Yishimu;

public class GameControl : SingleTonMono<GameControl>
{
    int energy;
    float energyTime;   //体力恢复计时
    float dbTime;

    float times;
    public string energyRemindTime;//体力倒计时
    /// <summary>
    /// Seconds stamp written when the component is disabled.
    /// </summary>
    int lastTime;
    int elapsedSeconds;

    [HideInInspector]
    public int totalST;
    /// <summary>
    /// Seconds needed for one stamina point, set to 90 in the constructor.
    /// </summary>
    int waitTimes;
    /// <summary>
    /// Count of Escape presses in this session.
    /// </summary>
    int indexBye;
    public GameControl()
    {
        waitTimes = 90;
        indexBye = 0;
    }

	void Awake () 
    {
        SingleTon<DBManager>.Instance.init();
        SingleTon<JsonDataManager>.Instance.InitJsonData();
        SingleTon<UserManager>.Instance.InitUserData();
        SingleTon<UserManager>.Instance.InitPetData();
        SingleTon<UserManager>.Instance.InitItemData();
        SingleTon<UserManager>.Instance.InitSkillData();
        SingleTon<UserManager>.Instance.InitRobotData();
        SingleTon<UserManager>.Instance.InitUntreated();
        SingleTon<UserManager>.Instance.InitUnreceived();

        // Set after every data load above has run.
        SingleTonMono<BasicScene>.Instance.isCanState = true;
	}
	
	void Update () 
    {
        Back2Home();

        times += Time.deltaTime;

        // The threshold is 0.9 but 1.0 is subtracted, so times can dip slightly below zero. Ticks
        // average about one per second.
        if (times >= 0.9f)          //体力进度条更新 
        {
            times -= 1.0f;
            StTimeCon();
        }

        SingleTon<BGMControl>.Instance.BGMPlay(0.2f);
	}

    void Back2Home()    //返回键
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            indexBye++;
            // The count is never reset, so the second Escape press of the session quits.
            if (indexBye >= 2)
            {
                Application.Quit();
            }
        }
    }

    void DBTimeCon() //2RefreshData
    {
        SingleTon<UserManager>.Instance.InitUserData();
        SingleTon<UserManager>.Instance.InitItemData();
        SingleTon<UserManager>.Instance.InitPetData();
        SingleTon<UserManager>.Instance.InitSkillData();
    }
    void StTimeCon()  //ST_Update
    {
        // Read from vo on each tick, so stamina changes made elsewhere are picked up.
        energy = SingleTon<UserManager>.Instance.vo.stamina;

        // The cap is the base stamina for the current level from playerList plus rewardST.
        totalST =  SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].stamina
            + SingleTon<UserManager>.Instance.vo.rewardST;

        // A stored 0 means no stamp yet. Below the cap, every tick rewrites the stamp, so this
        // branch also handles online ticks, with elapsedSeconds about 1.
        if (PlayerPrefs.GetInt("lastTimes", 0) != 0 && energy < totalST)
        {
            // The stamp is a seconds count built from year, day of year, hour, minute and second.
            // Subtracting the stored stamp gives seconds since the last write.
            elapsedSeconds = 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear
                + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second - PlayerPrefs.GetInt("lastTimes", 0);
             
            energyTime += elapsedSeconds;

            if (energyTime > waitTimes)
            {
                // For example, energyTime 200 gives 2 points and leaves 20 seconds banked.
                int addNumber = (int)energyTime / waitTimes;
                energy += addNumber;
                if (energy >= totalST)
                {
                    energy = totalST;
                }

                SingleTon<UserManager>.Instance.vo.stamina = energy;
                
                // Leftover seconds carry toward the next point.
                energyTime = energyTime % (float)waitTimes;

                PlayerPrefs.SetInt("lastTimes", 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear
                    + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second);
            }
            else
            {

                PlayerPrefs.SetInt("lastTimes", 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear
                    + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second);
            }
        }
        else
        {
            // Reached with no stamp, or at the cap. At the cap, energyTime is zeroed and the time
            // stamped further down, so no time banks while full.
            if (energyTime >= waitTimes)
            {
                // One point per full wait, and only while below the cap.
                energyTime -= waitTimes;
                
                if (energy < totalST)//判断体力是否达上限
                {
                    energy++;
                    SingleTon<UserManager>.Instance.vo.stamina = energy;
                }
            }
            else if(energy < totalST )
            {         
                // Counts one second per tick and refreshes the stamp, so the next tick takes the
                // elapsed-time branch.
                energyTime += 1;
                PlayerPrefs.SetInt("lastTimes", 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second);
            }
        }

        // At or above the cap the timer is cleared, and the display shows 00:00.
        if (energy >= totalST )
        {
            energyRemindTime = "00:00";
            energyTime = 0;
            PlayerPrefs.SetInt("lastTimes", 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second);
        }
        else
        {
            // For example, energyTime 25 gives dTime 65, which is shown as "01:05". The "0" prefix
            // assumes minutes below 10, which holds while waitTimes is under 600.
            int dTime = waitTimes - (int)energyTime;
            int miu = dTime / 60;
            int sec = dTime % 60;
            string secS;
            if (sec < 10)
            {
                secS = "0" + sec.ToString();
            }
            else
            {
                secS = sec.ToString();
            }
            energyRemindTime = "0" + miu + ":" + secS;
        }
        //保存数据
        if (SingleTon<DBManager>.Instance.db != null && SingleTon<DBManager>.Instance.conn != null)
        {
            // Only saved once both the database object and the connection exist.
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "stamina" }, new string[] { SingleTon<UserManager>.Instance.vo.stamina.ToString() }, "id", "=", "1");
        }
    }

    void OnDisable()
    {
        // Same stamp formula as StTimeCon, so the next session measures the offline gap.
        lastTime = 31536000 * (DateTime.Now.Year - 2017) + 86400 * DateTime.Now.DayOfYear
            + 3600 * DateTime.Now.Hour + 60 * DateTime.Now.Minute + DateTime.Now.Second;
        PlayerPrefs.SetInt("lastTimes", lastTime);
    }
}
