/*
 * SignData is one sign-in day with its name, sprite and a list of DrawData rewards. SkillEffect
 * and StoreData are plain records.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignData
{
    public int day;
    public string name;
    public List<DrawData> reward;
    public string sprite;
}
public class SkillEffect
{
    public int id;
    public int type;
    public int n;
    public int color;
}
//商店表格
public class StoreData
{
    public int id;
    public string name;
    public int type;
    public int buyprice;
    public string description;
    public string sprite;
}
