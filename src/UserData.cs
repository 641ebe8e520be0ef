/*
 * Records for the user, pet and skill tables, plus skill table names. UserData is the user row:
 * GameControl reads stamina, level and rewardST from it for the stamina cap, and FirstPanel writes
 * name and sex.
 */
using System.Collections.Generic;
using Yishimu;

//存储user表
public class UserData
{
    public long id;

    public string name;

    /// <summary>
    /// 0 or 1 as chosen in FirstPanel.
    /// </summary>
    public int sex;

    public int level;

    public long money;

    /// <summary>
    /// Current stamina, capped by the level value plus rewardST.
    /// </summary>
    public int stamina;

    public int missionID;

    public int rewardST;

    public string stTime;
    public int currentEXP;

    /// <summary>
    /// The lists start empty rather than null.
    /// </summary>
    public List<MovementsCon> skill = new List<MovementsCon>();

    public List<int> fightPets = new List<int>();

    public List<ItemBackData> equipmentID = new List<ItemBackData>();

    public int receiveSt; //接受结晶数

    public int sendSt;     //发送结晶数
}

public class MovementsCon
{
    public int MMid;

    public string MMname;

    public int damage;

    public string movement;

    public string sprite;

    public string description;

    public int price;

    public float p0;

    public float p1;

    public float p2;

    public int skillId;
}

/// <summary>
/// One MMid per skill slot.
/// </summary>
public class SkillData                                                  //skill界面三个按钮显示
{
    public int MMid;
}

/// <summary>
/// Table and column names for the skill table.
/// </summary>
public class DBSkillData
{
    public const string Skill_TABLE = "skill";

    public const string Skill_ID = "id";

    public const string SKill_NAME = "name";

    public const string Skill_Damage = "damage";

    public const string Skill_Movement = "movement";

    public const string Skill_Sprite = "sprite";
}

//存储UserPet表
public class UserPetData
{
    public int id;

    public int level;

    public string name;

    public int currentExp;

    public int currentHP;

    public string time;

    public string sprite;

    public int stage;

    public string skill;
}
