/*
 * Holds one reward entry: its kind, its id and how many to give.
 */
using UnityEngine;

public class SignItem
{
	public int type;          //类型:0=物品,1=装备
	public int id;            //ID(与服务器matchtable表中的备份ID一致）
	public int number;        //物品个数 
}
