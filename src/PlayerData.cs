/*
 * Per-level player values. GameControl reads stamina from playerList[level].
 */
using Yishimu;


public class PlayerData
{
    public int level;
    public int exp;
    public int distance;
    public int stamina;
    public int skillgrid;
    public int equipment;
    public int petgird;
}
