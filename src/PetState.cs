/*
 * Pet-scene state. Construction shows the pet object. Each Enter call checks the stored
 * "closePetState" flag. When it is 1, Enter resets it, returns to MainState, clears
 * STATE_DEFINE.State and hides the pet object.
 */
using UnityEngine;
using Lanvifen;

/// <summary>
/// 游戏电子宠物场景
/// </summary>
public class PetState : StateMachine
{
    private BaseState _state;

    #region Construct
    /// <summary>
    /// 界面内容机制的初始化
    /// </summary>
    public PetState(BaseState state)
    {
        _state = state;
       
        SingleTonMono<BasicScene>.Instance.pet.SetActive(true);
        Debug.Log("------------------------ in PetState~!");
    }

    #endregion

    public void Update()
    {
       
    }

    /// <summary>
    /// 状态机
    /// </summary>
    public void Enter()
    {
        if (PlayerPrefs.GetInt("closePetState", 0) == 1)
        {
            // Reset to 0 so the close request is handled only once.
            PlayerPrefs.SetInt("closePetState", 0);
            _state.SetState(new MainState(_state));
            STATE_DEFINE.State = string.Empty;
            SingleTonMono<BasicScene>.Instance.pet.SetActive(false);
        }

    }

}
