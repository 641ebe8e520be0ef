/*
 * Decides whether the 7×7 board holds three occupied cells linked through the eight neighbour
 * directions. GridListToArray turns the board's slot objects into a 0/1 array, counting empty
 * slots and fire pieces as 0. FireFailCheck then scans that array and starts a depth-first walk in
 * CheckEight from each occupied cell. The walks share the static CheckOver visited map, which
 * FireFailCheck clears at the start of every call, so calls must not overlap.
 */
using UnityEngine;
using Yishimu;
using System.Collections.Generic;

public class FailCheck
{
    /// <summary>
    /// Visited flags keyed by CellKey; they persist between calls until FireFailCheck resets all 49
    /// entries.
    /// </summary>
    private static Dictionary<int,bool> CheckOver = new Dictionary<int,bool>();
    private static int CellKey(int i,int j)
    {
        // Row-major key, unique for i and j in 0..6. For example, (2,3) gives 17, and the keys
        // cover 0..48.
        return i*7+j;
    }


    //将GameObject[]转化为数组
    public static int[,] GridListToArray(List<GameObject[]> grids)
    {
        // The array size is fixed at 7×7, so grids may have at most 7 rows of at most 7 slots;
        // cells it doesn't cover stay 0.
        int [,]array=new int[7,7];
        for (int i = 0; i < grids.Count; i++)
        {
            for (int j = 0; j < grids[i].Length; j++)
            {
                if (grids[i][j].transform.childCount > 0)
                {
                    // Only the first child's name is checked, and a fire piece counts as empty, so
                    // fire never forms part of a chain.
                    if (grids[i][j].transform.GetChild(0).name == "fire(Clone)" || grids[i][j].transform.GetChild(0).name == "fire2(Clone)")
                    {
                        array[i, j] = 0;
                    }
                    else
                    {
                        array[i, j] = 1;
                    }                    
                }
                else
                {
                    array[i, j] = 0;
                }
            }
        }
        return array;
    }

    //打印array数组
    public static void PrintArray(int[,] checkArray)
    {
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                Debug.Log("i:  "+i+"  j:  " +j+"   value:  "+ checkArray[i, j]);
            }
        }
    }

    public static bool FireFailCheck(int[,] checkArray)
    {
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                // Clearing every cell first keeps marks left by an earlier call from hiding cells
                // now.
                CheckOver[CellKey(i,j)] = false;
            }
        }
        // Marks are not cleared between starting cells, so a cell reached by an earlier walk is
        // skipped by later walks. A start cell that is already marked is still walked again from
        // num 1, the start itself.
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                if (checkArray[i, j] == 1)
                {
                    CheckOver[CellKey(i,j)] = true;
                    if (CheckEight(i, j, checkArray, 1, CheckOver))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }
    
    /// <summary>
    /// Takes the first unvisited occupied neighbour in the fixed order upper-left, up, upper-right,
    /// left, right, lower-left, down, lower-right; when the walk from it dead-ends, the walk goes on
    /// from this cell to the next such neighbour. A chain of 3 counts num 1→2→3 and stops as soon
    /// as num reaches 3.
    /// </summary>
    private static bool CheckEight(int r, int c, int[,] checkArray,int num,Dictionary<int,bool> co)
    {        
        //左上
        if (r-1 >=0 && c-1 >=0&&checkArray[r - 1, c - 1] == 1&&!CheckOver[CellKey(r-1,c-1)])
        {
            // The body reads and writes the static CheckOver directly; co is only passed along,
            // and FireFailCheck passes that same dictionary.
            num++;
            CheckOver[CellKey(r - 1, c - 1)] = true;
            if (num >= 3)
            {
                return true;
            }
            // The retry from this cell keeps this level's num, so the branches of a fork add up
            // rather than only a straight path counting.
            return CheckEight(r - 1, c - 1, checkArray, num, co) || CheckEight(r, c, checkArray, num, co);            
        }
        //上
        if (r-1 >=0&&checkArray[r - 1, c] == 1 && !CheckOver[CellKey(r - 1, c)])
        {
            num++;
            CheckOver[CellKey(r - 1, c)] = true;
            if (num >=3)
            {
                return true;
            }
            return CheckEight(r - 1, c, checkArray, num,co) || CheckEight(r, c, checkArray, num, co);
        }
        //右上
        if (r-1 >=0 && c + 1 <= 6 && checkArray[r - 1, c + 1] == 1 && !CheckOver[CellKey(r - 1, c + 1)])
        {
            num++;
            CheckOver[CellKey(r - 1, c + 1)] = true;
            if (num >=3)
            {
                return true;
            }
            return CheckEight(r - 1, c + 1, checkArray, num, co) || CheckEight(r, c, checkArray, num, co);
        }
        //左
        if (c - 1 >= 0 && checkArray[r, c - 1]==1 && !CheckOver[CellKey(r, c - 1)])
        {
            num++;
            CheckOver[CellKey(r, c - 1)] = true;
            if (num >=3)
            {
                return true;
            }
            return CheckEight(r, c - 1, checkArray, num,co) || CheckEight(r, c, checkArray, num, co);
        }
        //右
        if (c + 1 <= 6 && checkArray[r, c + 1] == 1 && !CheckOver[CellKey(r, c + 1)])
        {
            num++;
            CheckOver[CellKey(r, c + 1)] = true;
            if (num >=3)
            {
                return true;
            }
            return CheckEight(r, c + 1, checkArray, num,co) || CheckEight(r, c, checkArray, num, co);
        }
        //左下
        if (r + 1 <= 6 && c - 1 >= 0 && checkArray[r + 1, c - 1]==1 && !CheckOver[CellKey(r + 1, c - 1)])
        {
            num++;
            CheckOver[CellKey(r + 1, c - 1)] = true;
            if (num >=3)
            {
                return true;
            }
            // Example with (0,1), (1,0) and (1,2) occupied: the walk from (0,1) reaches (1,0) here
            // for num 2 and dead-ends there. The retry from (0,1) then skips the visited
            // lower-left and reaches (1,2) for num 3.
            return CheckEight(r + 1, c - 1, checkArray, num,co) || CheckEight(r, c, checkArray, num, co);
        }
        //下
        if (r + 1 <= 6 && checkArray[r + 1,c]==1&&!CheckOver[CellKey(r + 1, c)])
        {
            num++;
            CheckOver[CellKey(r + 1, c)] = true;
            if (num >=3)
            {
                return true;
            }
            return CheckEight(r+1,c,checkArray,num,co) || CheckEight(r, c, checkArray, num, co);
        }
        //右下
        if (r + 1 <= 6 && c + 1 <= 6 && checkArray[r + 1, c + 1]==1 && !CheckOver[CellKey(r + 1, c + 1)])
        {
            num++;
            CheckOver[CellKey(r + 1, c + 1)] = true;
            if (num >=3)
            {
                return true;
            }
            // Lower-right is the last direction, so the other seven are already visited, empty or
            // off the board, and a retry from this cell would find nothing.
            return CheckEight(r+1,c+1,checkArray,num,co);
        }
        
        
        
        // No unvisited occupied neighbour in any direction, so this branch ends below 3.
        return false;
        
    }
    
    
}
