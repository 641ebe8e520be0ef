using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Yishimu;
using Mono.Data.Sqlite;

/// <summary>
/// The saved game: a SQLite file in persistentDataPath. init() opens it and creates the missing
/// tables; while the user table is empty (first run) it writes user row 1 for a new player and one
/// item row, quantity 0, per row of the Item table.
/// </summary>
public class DBManager : SingleTon<DBManager>{

	public SqliteConnection conn;
	public SQLiteHelper db;

	/// <summary>
	/// New player: level 1 (vo.level indexes the Player table), full stamina for that level,
	/// missionID 1 (only level 0 unlocked), no skill, pet or equipment ("-1"), sex -1 and an empty
	/// name until FirstPanel saves them, an empty stTime (never signed in), and gold enough for the
	/// skill that the guide has the player buy (ShowSkillPanel.BuySure) or one 900-gold booster.
	/// </summary>
	const int NEW_LEVEL = 1;
	const int NEW_GOLD = 1000;

	public void init(){
		conn = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "game.db") + ";Version=3");
		conn.Open();
		db = new SQLiteHelper(conn);

		SqliteCommand cmd = conn.CreateCommand();
		cmd.CommandText =
			"CREATE TABLE IF NOT EXISTS user (id INTEGER, name TEXT, sex INTEGER, level INTEGER, gold INTEGER, skillID TEXT, fightPets TEXT, equipmentID TEXT," +
			" missionID INTEGER, stamina INTEGER, rewardST INTEGER, stTime TEXT, currentEXP INTEGER, receiveSt INTEGER, sendSt INTEGER);" +
			"CREATE TABLE IF NOT EXISTS item (id INTEGER, name TEXT, quantity INTEGER);" +
			"CREATE TABLE IF NOT EXISTS pet (ID INTEGER);" +
			"CREATE TABLE IF NOT EXISTS skill (id INTEGER);" +
			"CREATE TABLE IF NOT EXISTS robot (id INTEGER, sent INTEGER, recieved INTEGER);" +
			"CREATE TABLE IF NOT EXISTS untreated (id INTEGER);" +
			"CREATE TABLE IF NOT EXISTS unreceived (id INTEGER);";
		cmd.ExecuteNonQuery();

		cmd.CommandText = "SELECT COUNT(*) FROM user";
		if(System.Convert.ToInt32(cmd.ExecuteScalar()) == 0)
		{
			// GameControl calls init() before JsonDataManager.InitJsonData, so the tables are read
			// here directly.
			int stamina = SingleTon<JsonManager>.Instance.Json2List<PlayerData>("Player")[NEW_LEVEL].stamina;
			db.InsertValues("user",
				new string[]{"id", "name", "sex", "level", "gold", "skillID", "fightPets", "equipmentID", "missionID", "stamina", "rewardST", "stTime", "currentEXP", "receiveSt", "sendSt"},
				new string[]{"1", "", "-1", NEW_LEVEL.ToString(), NEW_GOLD.ToString(), "-1", "-1", "-1", "1", stamina.ToString(), "0", "", "0", "0", "0"});
			// The scripts use an item's position in itemList as its id (StPanel: itemList[3], id 3).
			List<ItemBackData> items = SingleTon<JsonManager>.Instance.Json2List<ItemBackData>("Item");
			for(int i = 0; i < items.Count; i++)
			{
				db.InsertValues("item", new string[]{"id", "name", "quantity"}, new string[]{i.ToString(), items[i].name, "0"});
			}
		}
	}
};
