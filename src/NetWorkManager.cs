/*
 * Sends one HTTP GET when the component wakes and logs either the error or the response text.
 */
using UnityEngine;
using Yishimu;
using System.Collections;
using System.Collections.Generic;

public class NetWorkManager : SingleTonMono<NetWorkManager>
{
    private void Awake()
    {
        StartCoroutine(test("http://192.168.50.69:8080/Server/StringContentServlet.do"));
    }
    private IEnumerator test(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if(www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.text);
        }
        // Releases the request's resources after the result has been logged.
        www.Dispose();
    }
}
