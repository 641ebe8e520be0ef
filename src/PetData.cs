/*
 * Pet record holding ids, text, sprites, three float values and a price.
 */
using Yishimu;
using UnityEngine;

public class PetData
{
    public int petID;
    public string name;
    public string sprite;
    public string icorn;
    public string introduce;
    public float p0;
    public float p1;
    public float p2;
    public int price;
    public string describe;
}
