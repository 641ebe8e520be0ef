/*
 * Holds the game's data tables as public lists, one per record type, and fills them all in one
 * call to InitJsonData. Each table is loaded by asking the JsonManager singleton to turn a named
 * JSON source into a typed list, so other code reads the tables from this singleton after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Yishimu;

/// <summary>
/// 游戏数据表管理(获取，赋值)
/// </summary>
public class JsonDataManager : SingleTon<JsonDataManager>
{
    /// <summary>
    /// 物品表
    /// </summary>
    public List<ItemBackData> itemList = new List<ItemBackData>();

    /// <summary>
    /// Until InitJsonData runs, this and every other table is an empty list rather than null, so
    /// early reads find no records instead of failing.
    /// </summary>
    public List<PlayerData> playerList = new List<PlayerData>();

    public List<MovementsCon> skillList = new List<MovementsCon>();

    public List<LevelData> levelData = new List<LevelData>();

    public List<PetData> petData = new List<PetData>();

    public List<BossData> bossData = new List<BossData>();

    public List<StoreData> storeData = new List<StoreData>();

    public List<EggData> eggData = new List<EggData>();

    public List<SkillEffect> skillData = new List<SkillEffect>();

    public List<SignData> signData = new List<SignData>();

    public List<RobotData> robotData = new List<RobotData>();

    public List<NameData> nameData = new List<NameData>();

    /// <summary>
    /// Must be called before the tables are read; each call replaces every list with a fresh result
    /// rather than adding to it.
    /// </summary>
    public void InitJsonData()
    {
        storeData = SingleTon<JsonManager>.Instance.Json2List<StoreData>("store");
        itemList = SingleTon<JsonManager>.Instance.Json2List<ItemBackData>("Item");
        playerList = SingleTon<JsonManager>.Instance.Json2List<PlayerData>("Player");
        skillList = SingleTon<JsonManager>.Instance.Json2List<MovementsCon>("skill");
        levelData = SingleTon<JsonManager>.Instance.Json2List<LevelData>("levelData");
        petData = SingleTon<JsonManager>.Instance.Json2List<PetData>("pet");
        bossData = SingleTon<JsonManager>.Instance.Json2List<BossData>("bossData");
        eggData = SingleTon<JsonManager>.Instance.Json2List<EggData>("egg");
        skillData = SingleTon<JsonManager>.Instance.Json2List<SkillEffect>("playerSkill");
        signData = SingleTon<JsonManager>.Instance.Json2List<SignData>("signData");
        robotData = SingleTon<JsonManager>.Instance.Json2List<RobotData>("robot");
        nameData = SingleTon<JsonManager>.Instance.Json2List<NameData>("name");
    }
}
