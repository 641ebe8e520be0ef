/*
 * Table and id column names for the pet table.
 */
using Yishimu;
public class DBPetData
{
    public const string Pet_TABEL = "pet";

    public const string Pet_ID = "ID";
}
