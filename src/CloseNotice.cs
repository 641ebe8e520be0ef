/*
 * Singleton notice panel whose Close deactivates its own GameObject.
 */
using UnityEngine;
using Yishimu;
using UnityEngine.UI;
public class CloseNotice : SingleTonMono<CloseNotice>
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void ShowNotice()
    {
    }
}
