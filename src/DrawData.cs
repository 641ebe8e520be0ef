/*
 * Reward entry with type, id, count and an owned flag. type defaults to -1.
 */
using UnityEngine;

public class DrawData
{
    public int id;
    public int type;
    public int number;
    public bool had;

    public DrawData(int type = -1,int id = 0, int number = 0, bool had = false)
    {
        this.id = id;
        this.type = type;
        this.number = number;
        this.had = had;
    }
}
