/*
 * Holds the player's combat modifiers and movement list. ReadMovement builds a MovementsCon and
 * appends it to moveList or to the list passed in. UpdateUserSkill replaces moveList with the
 * user's skills and sets ElimLength to the distance for the user's level in playerList.
 */
using UnityEngine;
using System.Collections.Generic;
using Yishimu;

public class MovementsForm : SingleTon<MovementsForm>
{
    public int ElimLength;  //消除长度
    public int ExtraElimLength; //技能增强长度
    public int petExtraElimLength; //宠物技能增强长度

    /// <summary>
    /// Fractional bonuses: MissionControl multiplies rewards by 1 plus these, so 0.2 adds 20%.
    /// </summary>
    public float petExtraMoney;
    public float petExtraExp;
    public float petAttackRatio;

    public int ExtraStepNumber;
    public int SkillLength = 3;
    public int damage;

    public float AttackRatio = 1;

    public List<MovementsCon> moveList = new List<MovementsCon>();

    public void ReadMovement(int damage, string movement)
    {
        MovementsCon m = new MovementsCon();
        m.damage = damage;
        m.movement = movement;
        moveList.Add(m);
    }
    public void ReadMovement(List<MovementsCon> list, int id, string name, int damage, string movement)
    {
        MovementsCon m = new MovementsCon();
        m.MMid = id;
        m.MMname = name;
        m.damage = damage;
        m.movement = movement;
        list.Add(m);
    }

    public void UpdateUserSkill(UserData vo)
    {
        moveList = vo.skill;
        ElimLength = SingleTon<JsonDataManager>.Instance.playerList[vo.level].distance;
    }
}
