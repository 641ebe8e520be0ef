/*
 * Offers a paid continue after a failed boss fight, or a way to give up. Each time the panel
 * opens, it shows the player's current gold.
 */
using Yishimu;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : MonoBehaviour
{
    public Text gold;
    private int cost = 500;

    private void OnEnable()
    {
        gold.text = SingleTon<UserManager>.Instance.vo.money.ToString();
    }


    // Update is called once per frame
    private void Update()
    {
    }

    public void Continue()
    {
        // On success, gold is spent and saved for user id 1, the boss gets 5 chances shown again,
        // the mission is marked as continued, and the panel closes. If gold is short, the gold
        // notice opens and this panel stays open.
        if (SingleTon<UserManager>.Instance.vo.money >= cost)
        {
            // spend gold
            SingleTonMono<BossManager>.Instance.boss.SetActive(true);
            SingleTon<UserManager>.Instance.vo.money -= cost;
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" },
                                                          new string[] { SingleTon<UserManager>.Instance.vo.money.ToString() },
                                                          "id", "=", "1");
            SingleTonMono<BossManager>.Instance.chances = 5;
            SingleTonMono<BossManager>.Instance.ShowChances();
            SingleTonMono<MissionControl>.Instance.isContinued = true;
            gameObject.SetActive(false);
        }
        else
        {
            SingleTonMono<DrawPanel>.Instance.goldNotice.SetActive(true);
        }
    }

    public void Abandon()
    {
        // The panel is hidden before Defeated runs.
        gameObject.SetActive(false);
        SingleTonMono<MissionControl>.Instance.Defeated();
    }
}
