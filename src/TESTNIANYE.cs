using UnityEngine;
using Holoville.HOTween;
/// <summary>
/// 测试拟液界面脚本
/// </summary>
public class TESTNIANYE : MonoBehaviour
{
    public GameObject niaye0;
    public GameObject niaye1;
    int pressCount;
    // Use this for initialization
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        // The parity of pressCount alternates between playing the effect and resetting it on each P press.
        if (Input.GetKeyDown(KeyCode.P)&&pressCount%2==0)   //为了调试颜色，增加了pressCount
        {
            pressCount++;
            niaye0.SetActive(true);
            niaye1.SetActive(true);

            // niaye0 shrinks to zero over 0.5 s. The other tweens wait 0.5 s so they start when it
            // ends.
            HOTween.To(niaye0.transform, 0.5F, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));//过程
            // From animates out of transparent into niaye1's current colour.
            HOTween.From(niaye1.transform.GetComponent<UnityEngine.UI.Image>(), 0.2F, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.Linear).Delay(0.5F));//可见的黑色背景拟液效果
            HOTween.To(niaye0.transform, 0.1F, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Delay(0.5F));//拟液效果
            HOTween.To(niaye0.transform.GetComponent<UnityEngine.UI.Image>(), 0.1F, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Delay(0.5F));//拟液效果

        }
        else if (Input.GetKeyDown(KeyCode.P) && pressCount % 2 != 0)//目的，为了回复初始的界面状态
        {
            pressCount++;
            // Restores the opacity that the fade tween removed, so the next run starts visible.
            niaye0.transform.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
            niaye0.SetActive(false);
            niaye1.SetActive(false);
        }



    }
}
