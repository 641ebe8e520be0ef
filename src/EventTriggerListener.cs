/*
 * Passes a clicked GameObject and its broken flag to every handler subscribed to onBtnClick, and
 * does nothing when none are.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class EventTriggerListener : SingleTon<EventTriggerListener>
{
    public event UIDelegate onBtnClick;

    public void OnClick(GameObject go,bool isBroken)
    {
        if (onBtnClick!=null)
        {
            this.onBtnClick(go,isBroken);
        }
    }
}
