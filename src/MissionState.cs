/*
 * Game-scene state. Constructing it marks BaseState as mission, which BGMControl reads to pick the
 * fight track, and shows the mission object. Each Enter call checks for the T key, which switches
 * to StartState, and for the stored "missionState" flag, which returns to MainState.
 */
using UnityEngine;
using Lanvifen;

/// <summary>
/// 游戏主场景状态
/// </summary>
public class MissionState : StateMachine
{
    private BaseState _state; 	


    #region Construct
    public MissionState(BaseState state)
    {
        _state = state;
        SingleTon<BaseState>.Instance.StateId = BaseState.stateId.mission; 
        SingleTonMono<BasicScene>.Instance.mission.SetActive(true);
        Debug.Log("------------------------ in MissionState~!");
    }

    #endregion

    public void Update()
    {
       
    }


    public void Enter()
    {
        // The mission object is hidden before the switch because StartState only shows its own
        // scene object.
        if (Input.GetKeyDown(KeyCode.T))
        {
            SingleTonMono<BasicScene>.Instance.mission.SetActive(false);
            _state.SetState(new StartState(_state));
        }

        //如果在场景中点击返回键
        if (PlayerPrefs.GetInt("missionState", 0) == 1)
        {
            // The flag is cleared first so later Enter calls do not switch again.
            PlayerPrefs.SetInt("missionState", 0);
            _state.SetState(new MainState(_state));
            STATE_DEFINE.State = string.Empty;
            SingleTonMono<BasicScene>.Instance.mission.SetActive(false);
        }


    }

}
