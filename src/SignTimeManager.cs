using UnityEngine;
using Yishimu;
using System.Collections;

/// <summary>
/// Today's date from the time service that DrawPanel also reads, for the daily sign-in and the
/// daily friend reset.
/// </summary>
public class SignTimeManager : SingleTonMono<SignTimeManager>
{
    /// <summary>
    /// Same address as DrawPanel.timeURL, which is private there. It answers "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";

    /// <summary>
    /// Today as "yyyy-MM-dd", the date part of the answer. Null until the answer arrives, and null
    /// when there is no network. Readers only compare it for equality and save it (stTime,
    /// PlayerPrefs "lastRobot"), so one string per day is all they need.
    /// </summary>
    public string timeNow;

    private void Awake()
    {
        // Started from Awake, so the request goes out as soon as the instance exists.
        StartCoroutine(GetTime());
    }

    IEnumerator GetTime()
    {
        WWW www = new WWW(timeURL);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else if (www.text.Contains("-"))
        {
            // Read as DrawPanel reads it: "Y-M-D H:M:S"; the part before the space is the date.
            timeNow = www.text.Trim().Split(' ')[0];
        }
        www.Dispose();
    }

    /// <summary>
    /// 0 without network, above 0 with it: 1 on a mobile network, 2 on Wi-Fi, as Unity numbers
    /// NetworkReachability (the same checks TestPools makes).
    /// </summary>
    public int IsNetConnect()
    {
        return (int)Application.internetReachability;
    }
}
