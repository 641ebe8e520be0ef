using Mono.Data.Sqlite;

/// <summary>
/// The database calls the scripts make through DBManager.db. Table, column and operator words are
/// written into the SQL as the callers give them; every value is bound as a parameter, as text, and
/// the INTEGER columns turn numeric text into integers.
/// </summary>
public class SQLiteHelper{

	SqliteConnection conn;

	public SQLiteHelper(SqliteConnection conn){
		this.conn = conn;
	}

	public SqliteDataReader ReadFullTable(string tableName){
		return Command("SELECT * FROM " + tableName, new string[0]).ExecuteReader();
	}

	/// <summary>
	/// SELECT items FROM tableName WHERE colNames[i] operations[i] colValues[i], joined by AND.
	/// </summary>
	public SqliteDataReader ReadTable(string tableName, string[] items, string[] colNames, string[] operations, string[] colValues){
		return Command("SELECT " + string.Join(", ", items) + " FROM " + tableName + " WHERE " + Conditions(colNames, operations, " AND "), colValues).ExecuteReader();
	}

	/// <summary>
	/// Sets colNames to colValues in the rows where key operation value holds.
	/// </summary>
	public void UpdateValues(string tableName, string[] colNames, string[] colValues, string key, string operation, string value){
		string[] values = new string[colValues.Length + 1];
		string sets = "";
		for(int i = 0; i < colNames.Length; i++)
		{
			sets += (i == 0 ? "" : ", ") + colNames[i] + " = @p" + i;
			values[i] = colValues[i];
		}
		values[colValues.Length] = value;
		Command("UPDATE " + tableName + " SET " + sets + " WHERE " + key + " " + operation + " @p" + colValues.Length, values).ExecuteNonQuery();
	}

	public void InsertValues(string tableName, string[] colNames, string[] colValues){
		string parameters = "";
		for(int i = 0; i < colNames.Length; i++)
		{
			parameters += (i == 0 ? "@p" : ", @p") + i;
		}
		Command("INSERT INTO " + tableName + " (" + string.Join(", ", colNames) + ") VALUES (" + parameters + ")", colValues).ExecuteNonQuery();
	}

	/// <summary>
	/// Deletes the rows where any of colNames[i] operations[i] colValues[i] holds.
	/// </summary>
	public void DeleteValuesOR(string tableName, string[] colNames, string[] operations, string[] colValues){
		Command("DELETE FROM " + tableName + " WHERE " + Conditions(colNames, operations, " OR "), colValues).ExecuteNonQuery();
	}

	string Conditions(string[] colNames, string[] operations, string join){
		string where = "";
		for(int i = 0; i < colNames.Length; i++)
		{
			where += (i == 0 ? "" : join) + colNames[i] + " " + operations[i] + " @p" + i;
		}
		return where;
	}

	SqliteCommand Command(string sql, string[] values){
		SqliteCommand cmd = conn.CreateCommand();
		cmd.CommandText = sql;
		for(int i = 0; i < values.Length; i++)
		{
			cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
		}
		return cmd;
	}
};
