/*
 * Turns a stage's comma-separated gridData into a 7x7 integer grid, filled row by row.
 */
using Yishimu;  
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class LoadLevel
{
	private static int[,] levelSet = new int[7,7];
	private static string[] arry = new string[49];
    private static List<LevelData> levelList;

    public static int[,] GetGridData(int level)
	{
        levelList = SingleTon<JsonManager>.Instance.Json2List<LevelData>("levelData");
		arry =Regex.Split(levelList[level].gridData,",",RegexOptions.IgnoreCase);
		for(int i=0;i<7;i++)
		for(int j=0;j<7;j++)
			levelSet[i,j]=int.Parse(arry[i*7+j]);
		return levelSet;
	}
}
