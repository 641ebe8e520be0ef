/*
 * Runs a step-by-step tutorial: each step lifts one UI element above a mask by giving it its own
 * sorting Canvas, and shows a matching hint object. Progress is the step index saved under
 * GUIDE_ID, and completion is saved under GUIDE_ISFINISH. Init or Next shows the current step and
 * subscribes CancelHightLight to the shared click relay. A click routed through OnClick then
 * clears that step, saves the next index and unsubscribes. After that the guide either moves on to
 * the next step or stops, if the click was flagged as broken.
 */
using UnityEngine;
using Yishimu;

public class GuideManager : SingleTonMono<GuideManager>
{
    public class GUIDE_PHASE { public const int GUIDE_MOVE_BOX = 0; }
    public Transform maskTra;
	public static string GUIDE_ID = "GuideId";
    public static string GUIDE_ISFINISH = "GUIDEISFINISH";
    public GameObject[] UIArray;
    public GameObject[] guideArray;
    private int nowIndex;
    private bool isFinish;
    public GameObject Guide;
    public GameObject GuideSprite;

    /// <summary>
    /// Checkpoint steps a resumed tutorial may restart from; SetGuideIndex snaps a saved index down
    /// to one of these.
    /// </summary>
    private int[] indexs=new int[] { 0,4,11,15 };
    /// <summary>
    /// The argument's value is never read; any value other than -1 only turns on the snap to a
    /// checkpoint for a non-zero saved step.
    /// </summary>
    public void Init(int index=-1)
    {
        SingleTonMono<MainControl>.Instance.OpenGuideObj(); 
        nowIndex = Utils.GetInt(GUIDE_ID);
        if (nowIndex!=0&&index!=-1)
        {
            nowIndex = SetGuideIndex(nowIndex);
        }

        // Finishes instead of showing a step when the saved step is past the last element or the
        // finish flag is already set, and records the flag so later calls come straight here.
        if (nowIndex < UIArray.Length && !Utils.GetBool(GUIDE_ISFINISH))
        {
            ShowHightLight(nowIndex);
        }
        else
        {
            Utils.SetBool(GUIDE_ISFINISH, true);
            maskTra.gameObject.SetActive(false);
            SingleTonMono<MainControl>.Instance.CloseGuideObj();
            Debug.Log("isFinish");
        }
    }

    /// <summary>
    /// 将新手引导的进度修正到已到达的引导节点
    /// </summary>
    public int SetGuideIndex(int index)
    {
        for (int i = 0; i < indexs.Length; i++)
        {
            if (index==indexs[i])
            {
                return index;
            }
        }
        // Returns the nearest checkpoint below the index: for 7 the loop stops at 11 and returns
        // 4, while anything above 15 falls through to 15.
        for (int j = 0; j < indexs.Length; j++)
        {
            if (index<indexs[j])
            {
                return  indexs[j - 1];
            }
        }

        return indexs[indexs.Length - 1];
    }

    void OnDestroy()
    {
    }

    public void Next()
    {
        // Unlike the finish branch of Init, this branch hides Guide and GuideSprite but does not
        // call CloseGuideObj.
        if (nowIndex< UIArray.Length)
        {
            ShowHightLight(nowIndex);
        }
        else
        {
            Guide.SetActive(false);
            GuideSprite.SetActive(false);
            Utils.SetBool(GUIDE_ISFINISH, true);
            maskTra.gameObject.SetActive(false);
            Debug.Log("isFinish");
        }
    }
    void ShowHightLight(int index)
    {
        maskTra.gameObject.SetActive(true);
        try
        {
            // A dedicated Canvas with overrideSorting at order 10 draws the element above the
            // mask, and the GraphicRaycaster lets that Canvas take clicks itself.
            if (UIArray[index].GetComponent<Canvas>() == null)
            {
                UIArray[index].AddComponent<Canvas>();
            }
            UIArray[index].GetComponent<Canvas>().overrideSorting = true;
            UIArray[index].GetComponent<Canvas>().sortingOrder = 10;
            
            if (UIArray[index].GetComponent<UnityEngine.UI.GraphicRaycaster>() == null)
            {
                UIArray[index].AddComponent<UnityEngine.UI.GraphicRaycaster>();
            }
            
            // The hint object for the same index gets the same sorting so that it also appears
            // above the mask.
            guideArray[index].gameObject.SetActive(true);
            guideArray[index].gameObject.AddComponent<Canvas>();
            guideArray[index].GetComponent<Canvas>().overrideSorting = true;
            guideArray[index].GetComponent<Canvas>().sortingOrder = 10;
        }
        catch
        {
            // Any exception during setup, such as an index past the end of guideArray, is logged
            // and swallowed, so the click subscription below still happens.
            Debug.Log("WHY");
        }
        // Removed again in CancelHightLight, so a click through the relay ends only the step
        // currently shown.
        SingleTon<EventTriggerListener>.Instance.onBtnClick += CancelHightLight;
    }

    void CancelHightLight(GameObject go,bool isBroken)
    {                
        // Advances and saves before cleanup, so nowIndex - 1 below is the step just clicked:
        // clicking step 3 saves 4 and clears guideArray[3].
        nowIndex++;
        Utils.SetInt(GUIDE_ID, nowIndex);             
        // The raycaster is destroyed before the Canvas because GraphicRaycaster requires a Canvas
        // on the same object.
        Destroy(go.GetComponent<UnityEngine.UI.GraphicRaycaster>());
        Destroy(go.GetComponent<Canvas>());

        Destroy(guideArray[nowIndex - 1].GetComponent<UnityEngine.UI.GraphicRaycaster>());
        Destroy(guideArray[nowIndex - 1].GetComponent<Canvas>());
        guideArray[nowIndex - 1].SetActive(false);
        SingleTon<EventTriggerListener>.Instance.onBtnClick -= CancelHightLight;
        // A broken click ends the session without showing the next step; the saved index has
        // already moved forward, so Init resumes from there.
        if (!isBroken)
        {
            this.Next();
        }
        else
        {
            maskTra.gameObject.SetActive(false);
            SingleTonMono<MainControl>.Instance.CloseGuideObj();
        }
    }
    public void OnClick(GameObject go,bool isBroken)
    {
        // Clicks reach the relay, and so CancelHightLight, only while the tutorial is unfinished.
        if (!Utils.GetBool(GUIDE_ISFINISH))
        {
            SingleTon<EventTriggerListener>.Instance.OnClick(go,isBroken);
        }
    }
}
