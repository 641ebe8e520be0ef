/*
 * Start-scene state. Construction shows the start scene. Each Enter call moves to MainState when R
 * is pressed, or when STATE_DEFINE.State equals the mission marker.
 */
using UnityEngine;
using Lanvifen;

public class StartState : StateMachine
{
    private BaseState _state;      //从BaseState 获得游戏状态

    public StartState(BaseState state)
    {
        _state = state;
        SingleTonMono<BasicScene>.Instance.startScene.SetActive(true);
        Debug.Log("------------------------ in StartState~!");
    }


    public void Update()
    {

    }


    public void Enter()
    {
        //从StartState切换到MainState
        if (Input.GetKeyDown(KeyCode.R))
        {
            _state.SetState(new MainState(_state));
        }

        //如果在场景中点击返回键
        if (STATE_DEFINE.State == STATE_DEFINE.STATE_MISSION)
        {
            // In the marker case the start scene is also hidden and the marker is cleared, so the
            // switch is not repeated.
            _state.SetState(new MainState(_state));
            STATE_DEFINE.State = string.Empty;
            SingleTonMono<BasicScene>.Instance.startScene.SetActive(false);
        }


    }


}
