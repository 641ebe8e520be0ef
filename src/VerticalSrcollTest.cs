/*
 * Animates a vertical list of UI items with HOTween. Key presses, checked every frame, grow or
 * shrink one of three items between 230 and 320 units tall while sliding a shared content
 * container by 45 units at the same time. Each target is read from the current values when the key
 * goes down, and every tween runs for 0.5 seconds from wherever the item and container are at that
 * moment.
 */
using Holoville.HOTween;
using UnityEngine;

public delegate void UIDelegate(GameObject go, bool isBroken);

public class VerticalSrcollTest : MonoBehaviour {

	/// <summary>
	/// The key handlers index this as 0, 1 and 2, so it needs at least three entries, each with a
	/// RectTransform; with fewer, the matching key raises an index error.
	/// </summary>
	public GameObject[] objs;
	/// <summary>
	/// The RectTransform local position of this container is shifted by all three item handlers, so
	/// their 45-unit offsets add up.
	/// </summary>
	public GameObject content;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A grows item 1 from 230 to 320 and lowers content by 45, half of the 90-unit change; S
		// reverses both. Only one key of the pair fires per frame, and A wins if both are pressed.
		if (Input.GetKeyDown (KeyCode.A)) {
			HOTween.To (objs [1].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 320)));
			// The target y is read now, so if an earlier tween is still running, the 45 is applied
			// to its in-between position rather than its end.
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y - 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		} else if (Input.GetKeyDown (KeyCode.S)) {
			HOTween.To (objs [1].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 230)));
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y + 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		} 
		// This is a separate if chain, so Q or W can fire in the same frame as A or S.
		if (Input.GetKeyDown (KeyCode.Q)) {
			HOTween.To (objs [0].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 320)));
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y - 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		} else if (Input.GetKeyDown (KeyCode.W)) {
			HOTween.To (objs [0].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 230)));
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y + 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		}
		// Z and X do the same for item 2.
		if (Input.GetKeyDown (KeyCode.Z)) {
			HOTween.To (objs [2].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 320)));
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y - 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		} else if (Input.GetKeyDown (KeyCode.X)) {
			HOTween.To (objs [2].transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("sizeDelta", new Vector2 (800, 230)));
			HOTween.To (content.transform.GetComponent<RectTransform> (), 0.5f, new TweenParms ().Prop ("localPosition", new Vector3 (content.transform.GetComponent<RectTransform> ().localPosition.x, content.transform.GetComponent<RectTransform> ().localPosition.y + 45, content.transform.GetComponent<RectTransform> ().localPosition.z)));
		} 
	}
}
