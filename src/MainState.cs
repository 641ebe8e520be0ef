using UnityEngine;
using Yishimu;
public class MainState : StateMachine {
	private BaseState _state;
	public MainLevelNotice mln;
	/// <summary>
	/// Marks the shared state id as main and shows the main scene object; the given state is kept
	/// so Enter can switch away from main.
	/// </summary>
	public MainState(BaseState state)
	{
		_state=state;
		SingleTon<BaseState>.Instance.StateId=BaseState.stateId.main;
		SingleTonMono<BasicScene>.Instance.main.SetActive(true);
        Debug.Log("------------------------ in MainState~!");
	}
	public void Update()
	{
	}
	public  void Enter()
	{
        // The flag is cleared before switching, so one set flag opens the mission state once, with
        // data and sprite loaded for missionID.
        if (SingleTonMono<MainControl>.Instance.stEnough)
        {
			SingleTonMono<MainControl>.Instance.stEnough=false;
			_state.SetState(new MissionState(_state));
            SingleTonMono<BossManager>.Instance.LoadMissionData(SingleTonMono<MainControl>.Instance.missionID);
			SingleTonMono<MissionControl>.Instance.ShowSprite(SingleTonMono<MainControl>.Instance.missionID);
            SingleTonMono<MissionControl>.Instance.LoadMissionData(SingleTonMono<MainControl>.Instance.missionID);
			STATE_DEFINE.State=string.Empty;
			SingleTonMono<BasicScene>.Instance.main.SetActive(false);
        }
		// Reset to 0 before switching, so the pet state opens once per set flag; if both branches
		// run, the pet switch comes last.
		if(PlayerPrefs.GetInt("openPetState",0)==1)
		{
			PlayerPrefs.SetInt("openPetState",0);
			_state.SetState(new PetState(_state));
			STATE_DEFINE.State=string.Empty;
			SingleTonMono<BasicScene>.Instance.main.SetActive(false);
		}
	}
}
