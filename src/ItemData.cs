/*
 * Inventory record: id, name, count, type, use flag, area and sprite.
 */
using UnityEngine;

public class ItemData
{
    public int id;
    public string name;
    public int quantity;
    public int type;
    public int isuse;
    public int area;
    public string itemSprite;
}
