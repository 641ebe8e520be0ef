/*
 * Plain data records with public fields for bosses, eggs, bag items, levels and reward items,
 * holding the values each entity carries. They carry no logic; other code fills and reads them.
 */
using Yishimu;
using UnityEngine;

public class BossData
{
    public int id;
    public string name;
    public int blood;
    public string sprite;
    public int level;
    public string skill;
    public int p;
}
public class EggData
{
    public int id;
    public int price;
    public string eggSprite;
    public string clipsSprite;
    /// <summary>
    /// Eggs and bag items each carry three float values, p0 to p2, together with their integer
    /// ranges.
    /// </summary>
    public float p0;
    public float p1;
    public float p2;
    public int stMin;
    public int stMax;
}
public class ItemBackData
{
    public int id;
    public string name;
    public string description;
    public int buyPrice;
    public string sprite;
    public float p0;
    public float p1;
    public float p2;
    public int least0;
    public int most0;
    public int least1;
    public int most1;
    public int least2;
    public int most2;
}
public class LevelData
{
    public int id;
    public string name;
    /// <summary>
    /// bossID and gridData are kept as strings, not parsed values.
    /// </summary>
    public string bossID;
    public int chances;
    public string upSprite;
    public string downSprite;
    public string skillBg;
    public string BgLump1;
    public string BgLump2;
    public int gold;
    public int exp;
    public string gridData;
    public int defeatedGold;
    public int defeatedExp;
    public int cost;
    public int extraTarget;
    public int extraNumber;
}
/// <summary>
/// Pairs an item id with a float value p.
/// </summary>
public class RewardItem
{
    public int itemID;
    public float p;
}
