/*
 * Record of level, sprite, total HP, skill, exp and stage.
 */
using Yishimu;


public class Others
{
    public int level;
    public string sprite;
    public int totalHP;
    public string skill;
    public int exp;
    public int stage;

}
