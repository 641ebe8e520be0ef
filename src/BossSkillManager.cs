/*
 * Static entry points for the boss's skills, each passing its work on to the GridManager or
 * BossManager singleton. The water skill picks random rows and columns here, and the heal skill
 * picks a random color, before the grid acts on them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossSkillManager
{
    public static Dictionary<int[,], int> fireOld = new Dictionary<int[,], int>(
        );

    public static void BossSkillFire(int n = 1)
    {
        Yishimu.SingleTonMono<GridManager>.Instance.BossSkillFire(n);
    }

    public static void BossSkillWater(int r = 1, int c = 1)
    {
        List<int> l_row = new List<int>();
        List<int> l_col = new List<int>();


        // Each index is drawn on its own, so repeats can occur; for example, r = 2 may give rows
        // [3, 3]. Unity's integer Random.Range leaves out the max, so indices run from 0 to 6.
        for (int i = 0; i < r; i++)
        {
            l_row.Add(Random.Range(0, 7));
        }
        for (int i = 0; i < c; i++)
        {
            l_col.Add(Random.Range(0, 7));
        }
        // The grid change and its effect receive the same two lists, with the change applied
        // first.
        Yishimu.SingleTonMono<GridManager>.Instance.BossSkillWater(l_row, l_col);
        Yishimu.SingleTonMono<GridManager>.Instance.BossSkillWaterEffect(l_row, l_col);
    }

    public static void BossSkillPlayer(int n = 1)
    {
        Yishimu.SingleTonMono<BossManager>.Instance.UseBossSkill(n);
    }

    public static void BossSkillAddBlood(int n = 1)
    {
        int removedCount = 0;
        // The index runs from 0 to 5, because the integer Random.Range leaves out 6.
        string color = COLOR_DEFINE.Color[Random.Range(0, 6)];
        // The grid reports a value through removedCount, which is then passed to Cure to heal the boss.
        Yishimu.SingleTonMono<GridManager>.Instance.BossSkillAddBlood(color, out removedCount);
        Yishimu.SingleTonMono<BossManager>.Instance.Cure(removedCount);
    }

    public static void BossSkillIce(int n = 1)
    {
        Yishimu.SingleTonMono<GridManager>.Instance.BossSkillIce(n);
    }
}
