/*
 * Keeps the current StateMachine for the game. The constructor starts it on a StartState bound to
 * this object, SetState swaps it for another, and each Update call runs the current state's Enter.
 */
using UnityEngine;
using Yishimu;

/// <summary>
/// 基础状态机
/// </summary>
public class BaseState : SingleTon<BaseState>
{
    public enum stateId
    {
        init,
        startScene,
        main,
        mission,
        packge,
        store,
        pet
    }

    StateMachine _state;
    private stateId _stateId;

    public stateId StateId
    {
        get { return _stateId; }
        set { _stateId = value; }
    }
    public BaseState()
    {
        _state = new StartState(this);
    }


    public void SetState(StateMachine newState)
    {
        _state = newState;
    }

    public void Enter()
    {
    }
    public void Update()
    {
        _state.Enter();
    }
}
