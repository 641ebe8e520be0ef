/*
 * Handles three lists of robot entries under parents0, parents1 and parents2, where each child
 * object's name is its database id. Agree and DisAgree resolve a pending entry in "untreated";
 * Agree also inserts it into "robot" with sent and recieved set to zero. RecievedSt claims stamina
 * from an "unreceived" entry, and SendSt marks a robot as sent. Each action removes the child and
 * shrinks its container to the remaining child count. Daily counters on UserManager's vo cap
 * receiving at 5 and sending at 8. At the cap, a tip panel shows a message instead.
 */
using UnityEngine;
using Yishimu;
using UnityEngine.UI;

public class RobotPanel : SingleTonMono<RobotPanel> 
{
	public GameObject parents0;
	public GameObject parents1;
	public GameObject parents2;
	public GameObject panel1Tips;
	public GameObject[] panels;
	public Toggle[] group;



	// Use this for initialization
	private void Start () 
	{


	}

	// Update is called once per frame
	private void Update () 
	{


	}


	/// <summary>
	/// index is the child's position under parents0. The child's name is read for both database
	/// calls before the child is destroyed.
	/// </summary>
	public void Agree(int index)
	{
		SingleTon<DBManager> .Instance.db.InsertValues
			(
				"robot",
				new string[]{"id","sent","recieved"},
				new string[]{parents0.transform.GetChild(index).gameObject.name,0.ToString(),0.ToString()}
			);

		SingleTon<DBManager> .Instance.db.DeleteValuesOR
		(
			"untreated",
			new string[]{"id"},
			new string[]{"="},
			new string[]{parents0.transform.GetChild(index).gameObject.name}
		);

		// DestroyImmediate removes the child now, so childCount on the next line already excludes
		// it.
		DestroyImmediate (parents0.transform.GetChild (index).gameObject);

		// Height is 218 per remaining child minus 10. For example, 2 children remaining give 426.
		parents0.GetComponent<RectTransform> ().sizeDelta = new Vector2 (769f,218 * parents0.transform.childCount-10);

		// Refreshes MainDataControl's robot tip after the pending list changes.
		SingleTonMono<MainDataControl>.Instance.RobotTips();
	}

	public void DisAgree(int index)
	{
		SingleTon<DBManager> .Instance.db.DeleteValuesOR
		(
			"untreated",
			new string[]{"id"},
			new string[]{"="},
			new string[]{parents0.transform.GetChild(index).gameObject.name}
		);

		DestroyImmediate (parents0.transform.GetChild (index).gameObject);

		parents0.GetComponent<RectTransform> ().sizeDelta = new Vector2 (769f,218 * parents0.transform.childCount-10);

		SingleTonMono<MainDataControl>.Instance.RobotTips();
	}

	/// <summary>
	/// Shows or hides panels[index] to match the state of toggle group[index].
	/// </summary>
	public void ChangePanel(int index)
	{
		if(group[index].isOn)
		{
			panels [index].SetActive (true);
		}
		else
		{
			panels [index].SetActive (false);
		}
	}

	public void RecievedSt(int index)
	{
		// Allows a claim only while fewer than 5 have been received. Each claim raises receiveSt
		// and stamina by 1, and the text shows stamina against the level's stamina from
		// playerList.
		if(SingleTon<UserManager>.Instance.vo.receiveSt < 5)
		{
			SingleTon<UserManager>.Instance.vo.receiveSt ++;
			SingleTon<UserManager> .Instance.vo.stamina ++;
			SingleTonMono<MainDataControl>.Instance.stText.text = SingleTon<UserManager>.Instance.vo.stamina.ToString() + "/ " +SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].stamina;

			// Stamina and receiveSt are saved in two separate updates of user row 1.
			SingleTon<DBManager> .Instance.db.UpdateValues
			(
				"user",
				new string[]{"stamina"},
				new string[]{SingleTon<UserManager>.Instance.vo.stamina.ToString()},
				"id",
				"=",
				"1"
			);

			SingleTon<DBManager> .Instance.db.UpdateValues
			(
				"user",
				new string[]{"receiveSt"},
				new string[]{SingleTon<UserManager>.Instance.vo.receiveSt.ToString()},
				"id",
				"=",
				"1"
			);

			SingleTon<DBManager> .Instance.db.DeleteValuesOR
			(
				"unreceived",
				new string[]{"id"},
				new string[]{"="},
				new string[]{parents1.transform.GetChild(index).gameObject.name}
			);

			DestroyImmediate (parents1.transform.GetChild (index).gameObject);

			parents1.GetComponent<RectTransform> ().sizeDelta = new Vector2 (769f,218 * parents1.transform.childCount-10);
		}
		else
		{
			panel1Tips.transform.GetChild (0).GetComponent<Text> ().text = "您今日获赠体力数已达上限，\r\n明天再来领取吧";
            panel1Tips.SetActive(true);
		}
	}

    public void ClosePanel1Tips()
    {
        panel1Tips.SetActive(false);
    }

	public void SendSt(int index)
	{
		// Allows a send only while fewer than 8 have been sent. Sending also raises the player's
		// own stamina by 1.
		if(SingleTon<UserManager>.Instance.vo.sendSt < 8)
		{
			SingleTon<UserManager>.Instance.vo.sendSt ++;
			SingleTon<UserManager> .Instance.vo.stamina ++;
			SingleTonMono<MainDataControl>.Instance.stText.text = SingleTon<UserManager>.Instance.vo.stamina.ToString() + "/ " +SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].stamina;

			// One update saves both sendSt and stamina.
			SingleTon<DBManager> .Instance.db.UpdateValues
			(
				"user",
				new string[]{"sendSt","stamina"},
				new string[]{SingleTon<UserManager>.Instance.vo.sendSt.ToString(),SingleTon<UserManager>.Instance.vo.stamina.ToString()},
				"id",
				"=",
				"1"
			);


			// Sets sent to 1 on the robot row whose id is the child's name. The row stays, and
			// only its list entry is destroyed.
			SingleTon<DBManager> .Instance.db.UpdateValues
			(
				"robot",
				new string[]{"sent"},
				new string[]{1.ToString()},
				"id",
				"=",
				parents2.transform.GetChild(index).gameObject.name
			);
				
			DestroyImmediate (parents2.transform.GetChild (index).gameObject);

			parents2.GetComponent<RectTransform> ().sizeDelta = new Vector2 (769f,218 * parents2.transform.childCount-10);
		}
		else
		{
			panel1Tips.transform.GetChild (0).GetComponent<Text> ().text = "您今日赠送体力数已达上限，\r\n明天再来赠送吧";
            panel1Tips.SetActive(true);
        }
	}
}
