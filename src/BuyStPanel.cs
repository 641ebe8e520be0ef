/*
 * Handles stamina purchases from three buttons that map to offers 1 to 3. Each offer sets a
 * stamina amount and a gold cost. If the user's gold covers the cost, the in-memory user record is
 * changed, written to the "user" row with id 1, then InitUserData runs and the gold label is
 * refreshed. Otherwise the DrawPanel gold notice is shown. The fields keep the last chosen offer
 * between calls.
 */
using UnityEngine;

public class BuyStPanel : MonoBehaviour
{
    // 点击购买体力，id类型，一次体力值，花费金币
    private int id;
    private int stNum;
    private int cost;
    public GameObject stPanel;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void BuySt1()
    {
        BuySt(1);
    }

    public void BuySt2()
    {
        BuySt(2);
    }

    public void BuySt3()
    {
        BuySt(3);
    }

    // 一键购买体力
    public void BuySt(int offer)
    {
        // An offer outside 1 to 3 matches no case, so the values from the previous call stay in
        // place (zero on the first call, when a cost of 0 always passes the check).
        switch (offer)
        {
            case 1:
                id = 3;
                stNum = 3;
                cost = 500;
                break;

            case 2:
                id = 4;
                stNum = 8;
                cost = 1000;
                break;

            case 3:
                id = 5;
                stNum = 15;
                cost = 1500;
                break;
        }
        // For example, offer 2 with 1200 gold adds 8 stamina and leaves 200 gold.
        if (Yishimu.SingleTon<UserManager>.Instance.vo.money >= cost)
        {
            Yishimu.SingleTon<UserManager>.Instance.vo.stamina += stNum;
            Yishimu.SingleTon<UserManager>.Instance.vo.money -= cost;

            // Both columns are written as strings taken from the values that were just changed in
            // memory.
            Yishimu.SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold", "stamina" },
                                                                  new string[] {
                                                                      Yishimu.SingleTon<UserManager>.Instance.vo.money
                                                                          .ToString(),
                                                                      Yishimu.SingleTon<UserManager>.Instance.vo.stamina
                                                                          .ToString()
                                                                  }, "id", "=", "1");
            Yishimu.SingleTon<UserManager>.Instance.InitUserData();
            Yishimu.SingleTonMono<MainControl>.Instance.goldText.text =
                Yishimu.SingleTon<UserManager>.Instance.vo.money + string.Empty;
        }
        else
        {
            Yishimu.SingleTonMono<DrawPanel>.Instance.goldNotice.SetActive(true);
        }
    }

    // 退出
    public void Quit()
    {
        gameObject.SetActive(false);
        // Besides hiding the panel itself, its second and third children are hidden so they are
        // closed the next time it opens.
        gameObject.transform.GetChild(1).gameObject.SetActive(false);
        gameObject.transform.GetChild(2).gameObject.SetActive(false);
    }

    public void CloseNotice()
    {
        Yishimu.SingleTonMono<DrawPanel>.Instance.goldNotice.SetActive(false);
        // Hiding the notice brings back the stamina panel it covered.
        stPanel.SetActive(true);
    }
}
