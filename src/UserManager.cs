/*
 * Loads game data from SQLite tables through DBManager into the lists and the UserData object held
 * by this singleton. Each list-loading method first checks that DBManager has both a connection
 * and a database, then clears its list, reads the whole table row by row, and closes the reader.
 * InitUserData copies user rows into vo. For each row it splits the comma-separated skill, pet and
 * equipment strings and looks their indexes up in lists from JsonManager, then passes vo to
 * MovementsForm. All of these methods share one reader field.
 */
using UnityEngine;
using System.Collections.Generic;
using Yishimu;
using Mono.Data.Sqlite;

public class UserManager : SingleTon<UserManager>{
	
	/// <summary>
	/// Every loading method assigns this one field, drains it and closes it before returning, so a
	/// nested read would replace a reader still in use.
	/// </summary>
	SqliteDataReader reader;
	/// <summary>
	/// Filled only by InitUserData. When the user table has several rows, each row overwrites the
	/// same fields, so the last row's values are what remain.
	/// </summary>
	public UserData vo = new UserData();
	public List<int> petList = new List<int>();
	public List<ItemData> itemList = new List<ItemData>();

	//技能表 列表
	public List<int> skillList = new List<int>();
	
	//载入技能表的列表
	public void InitSkillData(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			// Clearing first makes a repeat call replace the contents instead of appending a
			// second copy of every id.
			skillList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("skill");
			while (reader.Read())
			{
				// GetOrdinal turns the column name into its position, and it is looked up again
				// for every row.
				int id = reader.GetInt32(reader.GetOrdinal("id"));
				
				skillList.Add(id);
			}
			reader.Close();
		}
		
	}
	
	//未处理邀请列表
	public List<int> UntreateddList = new List<int>();
	public void InitUntreated(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			UntreateddList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("untreated");
			while (reader.Read())
			{
				int id = reader.GetInt32(reader.GetOrdinal("id"));
				
				UntreateddList.Add(id);
			}
			reader.Close();
		}
		
	}
	
	//已接收的的邀请列表
	public List<int> UnreceivedList = new List<int>();
	public void InitUnreceived(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			UnreceivedList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("unreceived");
			while (reader.Read())
			{
				int id = reader.GetInt32(reader.GetOrdinal("id"));
				
				UnreceivedList.Add(id);
			}
			reader.Close();
		}
		
	}
	
	
	//好友列表
	public List<DBRobot> robotList = new List<DBRobot>();
	//好友列表的ID列表
	public List<int> robotIdList = new List<int>();
	//载入好友表的列表
	public void InitRobotData(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			robotList.Clear();
			robotIdList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("robot");
			while(reader.Read())
			{
				DBRobot robot = new DBRobot();
				robot.id = reader.GetInt32(reader.GetOrdinal("id"));
				
				// Ids and robot objects are added in the same row order, so index i in robotIdList
				// and robotList describes the same row.
				robotIdList.Add(robot.id);
				
				robot.sent = reader.GetInt32(reader.GetOrdinal("sent"));
				robot.recieved = reader.GetInt32(reader.GetOrdinal("recieved"));
				
				robotList.Add(robot);
			}
			reader.Close();
		}
		
	}
	
	//道具表 列表
	public void InitItemData(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			itemList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("item");
			while (reader.Read())
			{
				ItemData item = new ItemData();
				item.id = reader.GetInt32(reader.GetOrdinal("id"));
				item.name = reader.GetString(reader.GetOrdinal("name"));
				item.quantity = reader.GetInt32(reader.GetOrdinal("quantity"));
				
				itemList.Add(item);
			}
			reader.Close();
		}
		
	}
	
	//载入精灵表的ID
	public void InitPetData(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			petList.Clear();
			reader = DBManager.Instance.db.ReadFullTable("pet");
			while (reader.Read())
			{
				int id = reader.GetInt32(reader.GetOrdinal("ID"));
				
				petList.Add(id);
			}
			reader.Close();
		}
	}

	

	//先载入玩家的表 然后再根据技能字符串 读取精灵的信息
	public void InitUserData(){
		
		//数据库有数据 连接也存在
		if(DBManager.Instance.conn != null && DBManager.Instance.db != null)
		{
			//载入玩家的表
			reader = DBManager.Instance.db.ReadFullTable("user");
			
			//逐条读取数据库数据
			while (reader.Read())
			{
				// Every row writes into the same vo instance rather than a new object.
				vo.id = reader.GetInt32(reader.GetOrdinal("id"));
				vo.name = reader.GetString(reader.GetOrdinal("name"));
				vo.sex = reader.GetInt32(reader.GetOrdinal("sex"));
				vo.level = reader.GetInt32(reader.GetOrdinal("level"));
				vo.money = reader.GetInt32(reader.GetOrdinal("gold"));
				
				//读取技能
				ReadJSONSkillID(reader.GetString(reader.GetOrdinal("skillID")) , vo);
				
				// Each of these strings is a comma-separated list of indexes. A whole string equal
				// to "-1" makes the helper return at once, leaving that part of vo as it was.
				ReadJSONFightPetsID(reader.GetString(reader.GetOrdinal("fightPets")) , vo);
				ReadJSONEquipmentID(reader.GetString(reader.GetOrdinal("equipmentID")) , vo);

				vo.missionID = reader.GetInt32( reader.GetOrdinal ("missionID"));
				vo.stamina = reader.GetInt32( reader.GetOrdinal ("stamina"));
				vo.rewardST = reader.GetInt32( reader.GetOrdinal ("rewardST"));
				vo.stTime = reader.GetString( reader.GetOrdinal ("stTime"));
				vo.currentEXP = reader.GetInt32( reader.GetOrdinal ("currentEXP"));
				vo.receiveSt = reader.GetInt32( reader.GetOrdinal ("receiveSt"));
				vo.sendSt = reader.GetInt32( reader.GetOrdinal ("sendSt"));
				
				// Called once per user row, after vo.skill has been rebuilt for that row.
				MovementsForm.Instance.UpdateUserSkill( vo );
				

				
			}
			reader.Close();
		}	
	}
	
	//读取技能
	private void ReadSkillID(string skill , UserData vo){
		string[] skills = skill.Split(',');
		
		foreach ( string idText in skills ){
			// Each id in the split string triggers its own query on the skill table.
			reader = DBManager.Instance.db.ReadTable("skill" , new string[]{"*"} , new string[]{"id"} , new string[]{"="} ,new string[]{idText});
			
			while (reader.Read())
			{
				int id = reader.GetInt32(reader.GetOrdinal("id"));
				int damage = reader.GetInt32(reader.GetOrdinal("damage"));
				string name = reader.GetString(reader.GetOrdinal("name"));
				string movement = reader.GetString(reader.GetOrdinal("movement"));
				
				//添加技能
				if( movement != null ){
					// A row is added to vo.skill only when its movement value is not null.
					MovementsForm.Instance.ReadMovement( vo.skill , id , name , damage , movement );				
				}
				
			}
			reader.Close();
		}
	}
	
	//读取
	public void ReadJSONSkillID(string skill , UserData vo){
		// Returning here happens before vo.skill is replaced, so the previous skill list stays on
		// vo.
		if(skill == "-1"){
			return;
		}
		string[] skills = skill.Split(',');
		
		List<MovementsCon> skillJson = new List<MovementsCon>();
		
		// Entries are fetched by list position, not by MMid. For "3,5" the code uses skillJson[3]
		// and skillJson[5]. An index past the end of the list throws, and a non-numeric part makes
		// int.Parse throw.
		skillJson =Yishimu.JsonManager.Instance.Json2List<MovementsCon> ("skill");;
		
		vo.skill = new List<MovementsCon>();
		

		foreach ( string idText in skills ){

			// A -1 inside the list is skipped with a log line, so "2,-1" reads only index 2.
			if( int.Parse(idText) == -1 ){
				Debug.Log("No  Skill");
			}else{
				if( skillJson[int.Parse(idText)]!=null){
					MovementsForm.Instance.ReadMovement( vo.skill , skillJson[int.Parse (idText)].MMid , skillJson[int.Parse (idText)].MMname , skillJson[int.Parse (idText)].damage , skillJson[int.Parse (idText)].movement );
				}	
			}
		}
	}
	
	public void ReadJSONFightPetsID(string fightPets , UserData vo){
		if(fightPets == "-1"){
			return;
		}
		
		// The list is emptied only after the "-1" check. For example, "4,-1,7" leaves fightPets as
		// [4, 7].
		vo.fightPets.Clear();
		
		string[] fightPetsList = fightPets.Split(',');

		

		
		foreach ( string idText in fightPetsList ){
			if( int.Parse(idText) == -1 ){
				Debug.Log("No  Skill");
			}else{
				vo.fightPets.Add( int.Parse(idText) );
			}
		}
	}
	
	public void ReadJSONEquipmentID(string equipmentID , UserData vo){
		if(equipmentID == "-1"){
			return;
		}
		
		string[] equipmentIDList = equipmentID.Split(',');
		
		List<ItemBackData> equipmentIDJson = new List<ItemBackData>();
		// A new list replaces the old equipment entries unless the whole string was "-1".
		vo.equipmentID = new List<ItemBackData>();
		
		foreach ( string idText in equipmentIDList ){

			// The Item list is fetched again on every pass of the loop, once for each entry in the
			// string.
			equipmentIDJson = Yishimu.SingleTon<Yishimu.JsonManager>.Instance.Json2List<ItemBackData> ("Item");
			
			if( int.Parse(idText) == -1 ){
				Debug.Log("No  Skill");
			}
			else
			{
				// Uses the same position lookup as the skill list: "0,2" takes entries 0 and 2 of
				// the Item list.
				if( equipmentIDJson[int.Parse(idText)]!=null){
					// Each listed index adds its own entry of the Item table.
					vo.equipmentID.Add(equipmentIDJson[int.Parse(idText)]);
				}
			}
			
		}
	}
};
