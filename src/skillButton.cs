/*
 * Sends a click to SkillChangePanel with this object's name parsed as an integer, so the name must
 * be numeric.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class skillButton : MonoBehaviour
{
    public skillButton()
    {
    }

	void Start () {
	}

	void Update () {
	
	}

    public void Click()
    {
        SingleTonMono<SkillChangePanel>.Instance.OnClick(int.Parse(this.gameObject.name));
    }
}
