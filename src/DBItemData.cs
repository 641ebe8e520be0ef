/*
 * Table and column names for the item table in the database.
 */
using Yishimu;

public class DBItemData
{
    public const string Item_TABNAME = "item";

    public const string Item_ID = "id";

    public const string Item_NAME = "name";

    public const string Item_QUANTITY = "quantity";
}
