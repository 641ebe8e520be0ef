/*
 * Row classes for the robot, untreated and unreceived tables. Each one sits beside a class of
 * table and column name constants, so a row type and its database names are kept together.
 */
using Yishimu;
using UnityEngine;

public class RobotData
{
    public int id;
    public string name;
    public string sprite;
}



public class DBRobotData
{
    public const string Robot_TABNAME = "robot";

    public const string Robot_ID = "id";

    public const string Robot_Sent = "sent";

    public const string Robot_Recieved = "recieved";
}

/// <summary>
/// Holds the sent and received counts for one robot id.
/// </summary>
public class DBRobot
{
    public int id;
    public int sent;
    public int recieved;
}

public class UntreatedLetter
{
    public int id;
}



public class DBUntreatedData
{
    public const string Untreated_TABNAME = "untreated";

    public const string Untreated_ID = "id";
}

public class Unreceived
{
    public int id;
}



public class DBUnreceived
{
    public const string Unreceived_TABNAME = "unreceived";

    public const string Unreceived_ID = "id";
}
