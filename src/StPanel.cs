/*
 * Shows the player's stamina as current/total and the counts of three stamina items, and refreshes
 * the stamina label about every 0.9 seconds while the panel is active. Each UseST method spends
 * one item from itemList slot 3, 4 or 5, adds 5, 15 or 30 stamina, saves the item count and the
 * user's stamina to the database, and then redraws its labels. With no item left, it opens the
 * purchase panel instead. Quit sets the counts to "0" and hides the panel, and OnEnable reloads
 * them the next time it is shown.
 */
using UnityEngine;
using Yishimu;
using UnityEngine.UI;


public class StPanel : SingleTonMono<StPanel>
{
	public Text st;
	public Text st1Text;
	public Text st2Text;
	public Text st3Text;

	/// <summary>
	/// Holds the frame time added up since the last stamina label refresh.
	/// </summary>
	float times;
	int id;
	int number;
	int add;
	Text varText;

	public GameObject buyStPanel;

	void OnEnable()
	{
		st.text = UserManager.Instance.vo.stamina + "/" + GameControl.Instance.totalST;
		st1Text.text = UserManager.Instance.itemList [3].quantity.ToString ();
		st2Text.text = UserManager.Instance.itemList [4].quantity.ToString ();
		st3Text.text = UserManager.Instance.itemList [5].quantity.ToString ();
	}

	void Update ()
	{
		times = times + Time.deltaTime;
		// Polling keeps the label current when stamina changes elsewhere. At 60 fps the label is
		// redrawn about every 54 frames, and any time past 0.9 seconds is dropped when times
		// resets.
		if (times >= 0.9)
		{
			times = 0f;
			ShowST ();
		}
	}

	//st信息
	void ShowST()
	{
		st.text = UserManager.Instance.vo.stamina + "/" + GameControl.Instance.totalST;
	}

	public void Quit()
	{
		st1Text.text = "0";
		st2Text.text = "0";
		st3Text.text = "0";
		gameObject.SetActive(false);
	}

	public void UseST1()
	{
		if (UserManager.Instance.itemList [3].quantity > 0)
		{
			UserManager.Instance.itemList [3].quantity--;
			// List index 3 is saved to the item row whose id is "3". Slots 4 and 5 follow the same
			// pairing.
			DBManager.Instance.db.UpdateValues ("item", new string[] {"quantity"}, new string[] { UserManager.Instance.itemList[3].quantity.ToString() }, "id", "=", "3");
			UserManager.Instance.vo.stamina += 5;
			// Stamina is written to the user row with id 1 after the item row, so every use
			// updates both tables.
			DBManager.Instance.db.UpdateValues("user",new string[]{"stamina"},new string[]{UserManager.Instance.vo.stamina.ToString()},"id","=","1");
			st.text = UserManager.Instance.vo.stamina + "/" + GameControl.Instance.totalST;
			st1Text.text = UserManager.Instance.itemList [3].quantity + "";
		}else{
			// Shows the purchase panel's second child and sets BuyPanelCon's isActive to 0.
			buyStPanel.SetActive(true);
			buyStPanel.transform.GetChild (1).gameObject.SetActive (true);
			BuyPanelCon.Instance.isActive = 0;
		}
	}

	public void UseST2()
	{
		if (UserManager.Instance.itemList [4].quantity > 0)
		{
			UserManager.Instance.itemList [4].quantity--;
			DBManager.Instance.db.UpdateValues ("item", new string[] {"quantity"}, new string[] { UserManager.Instance.itemList[4].quantity.ToString() }, "id", "=", "4");
			UserManager.Instance.vo.stamina += 15;
			DBManager.Instance.db.UpdateValues("user",new string[]{"stamina"},new string[]{UserManager.Instance.vo.stamina.ToString()},"id","=","1");
			st.text = UserManager.Instance.vo.stamina + "/" + GameControl.Instance.totalST;
			st2Text.text = UserManager.Instance.itemList [4].quantity + "";
		}else{
			buyStPanel.SetActive(true);
			buyStPanel.transform.GetChild (1).gameObject.SetActive (true);
			BuyPanelCon.Instance.isActive = 0;
		}
	}

	public void UseST3()
	{
		if (UserManager.Instance.itemList [5].quantity > 0)
		{
			UserManager.Instance.itemList [5].quantity--;
			DBManager.Instance.db.UpdateValues ("item", new string[] {"quantity"}, new string[] { UserManager.Instance.itemList[5].quantity.ToString() }, "id", "=", "5");
			UserManager.Instance.vo.stamina += 30;
			DBManager.Instance.db.UpdateValues("user",new string[]{"stamina"},new string[]{UserManager.Instance.vo.stamina.ToString()},"id","=","1");
			st.text = UserManager.Instance.vo.stamina + "/" + GameControl.Instance.totalST;
			st3Text.text = UserManager.Instance.itemList [5].quantity + "";
		}else{
			buyStPanel.SetActive(true);
			buyStPanel.transform.GetChild (1).gameObject.SetActive (true);
			BuyPanelCon.Instance.isActive = 0;
		}
	}
}
