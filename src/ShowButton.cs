using UnityEngine;
using Yishimu;

public class ShowButton : MonoBehaviour 
{
	private int index;
	private int id;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// The object's name must parse as an int id; the sibling index gives its place in the list.
	/// </summary>
	public void Click()
	{
		id = int.Parse (transform.name);
		index = transform.GetSiblingIndex ();
		SingleTonMono<ShowSkillPanel>.Instance.ButtonClick(index,id);
	}
}
