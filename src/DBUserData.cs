//*******玩家角色表********
public class DBUserData
{
	/// <summary>
	/// Table name for player character records; every other constant here is a column name in that
	/// table, kept as string keys.
	/// </summary>
	public const string User_TABLE = "user";
	public const string User_ID = "id";
	public const string User_NAME = "name";
	public const string User_SEX = "sex";
	public const string User_LEVEL = "level";
	/// <summary>
	/// The money field maps to a column named gold, not money.
	/// </summary>
	public const string User_MONEY = "gold";
	public const string User_SKILL_ID = "skillID";
	public const string User_FIGHTPETS = "fightPets";
	public const string User_EQUIPMENT = "equipmentID";
	public const string User_STAMINA = "stamina";
	/// <summary>
	/// Column names mix casing, such as missionID and receiveSt, so each key must match its
	/// constant exactly.
	/// </summary>
	public const string User_MISSIONID = "missionID";
	public const string User_REWARDST = "rewardST";
	public const string User_STTIME = "stTime";
	public const string User_CURRENTEXP = "currentEXP";
	public const string User_RECEIVEST = "receiveSt";
	public const string User_SENDST = "sendSt";
}
