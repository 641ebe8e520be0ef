using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using Yishimu;

public class UserStMedicine : SingleTonMono<UserStMedicine>
{
    private SqliteDataReader reader;
    private float times = 1;
  
	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        // Keeps fractional time by subtracting 1 instead of resetting to 0, so ShowMedicine runs
        // about once per second without drift.
        times += Time.deltaTime;
        if (times > 1)
        {
            times--;
            ShowMedicine();
        }
	}
    private void ShowMedicine()
    {
    }
}
