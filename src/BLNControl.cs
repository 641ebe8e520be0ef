using UnityEngine;
using Holoville.HOTween;

public class BLNControl : MonoBehaviour {

	float heading;

public BLNControl()
	{
	}
	
	void Update () {
		// Alpha between 0.35 and 0.65 starts no new tween. At or past either bound, a one-second
		// tween heads to the other bound, e.g. 0.35 rises to 0.65, while rgb is kept; heading keeps
		// a bound from starting its tween again before the other bound has started one.
		if( this.GetComponent<UnityEngine.UI.Image>().color.a <=0.35f && heading != 0.65f ){
			heading = 0.65f;
			HOTween.To(
					this.GetComponent<UnityEngine.UI.Image>(), 
					1, 
					new TweenParms().Prop("color" , new Color(this.GetComponent<UnityEngine.UI.Image>().color.r , this.GetComponent<UnityEngine.UI.Image>().color.g , this.GetComponent<UnityEngine.UI.Image>().color.b , 0.65f))
					);
		}else if (this.GetComponent<UnityEngine.UI.Image>().color.a >=0.65f && heading != 0.35f){
			heading = 0.35f;
			HOTween.To(
					this.GetComponent<UnityEngine.UI.Image>(), 
					1, 
					new TweenParms().Prop("color" , new Color(this.GetComponent<UnityEngine.UI.Image>().color.r , this.GetComponent<UnityEngine.UI.Image>().color.g , this.GetComponent<UnityEngine.UI.Image>().color.b , 0.35f))
					);
			}
	}
}
