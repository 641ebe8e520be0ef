/*
 * Scene component that, when isCanState is set, creates a BaseState of its own in Start and drives
 * it by calling its Update every frame.
 */
using UnityEngine;
using Yishimu;

/// <summary>
/// 基础状态机
/// </summary>
public class BasicScene:SingleTonMono<BasicScene>
{
    BaseState _state;

    public GameObject startScene;
    public GameObject main;
    public GameObject mission;
    public GameObject package;
    public GameObject store;
    public GameObject pet;
    public GameObject interlude;

    [HideInInspector]
    public bool isCanState=false;
    // Use this for initialization
    void Start ()
    {
        if(isCanState)
        {
            _state = new BaseState();
            _state.StateId = BaseState.stateId.init;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Relies on _state having been created in Start, so isCanState must already be true when
        // Start runs.
        if(isCanState)
        {
            _state.Update();
        }
	    
	}
}
