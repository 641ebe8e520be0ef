/*
 * Logs the device's network reachability once at Start. The three checks compare against distinct
 * enum values, so at most one message is written per run.
 */
using UnityEngine;

public class TestPools : MonoBehaviour
{

    void Start()
    {
        IsNetConnect();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void IsNetConnect()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)  //没有连网时
        {
            Debug.Log("没有联网！！！");
        }
        // ReachableViaLocalAreaNetwork is reported as Wi-Fi; a wired connection reports the same
        // value.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)//使用wifi时
        {
            Debug.Log("使用Wi-Fi！！！");
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) //使用移动网络时
        {
            Debug.Log("使用移动网络！！！");
        }

    }

}
