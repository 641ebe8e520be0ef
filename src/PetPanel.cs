/*
 * Holds behaviours for the pet screen. PetButton forwards clicks: unlocking sends an id parsed
 * from the parent object's name, and the robot request and St actions send the button's sibling
 * index to RobotPanel. PetPage snaps a horizontal pet list to whole pages after each drag and
 * shows the page number. PetPanel runs a once-per-second tick.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;
using System.Collections.Generic;

public class PetButton : MonoBehaviour
{
    int id;
    int index;
    public void Click()
    {
        // The parent object's name must be an integer string, because int.Parse throws otherwise.
        id = int.Parse(transform.parent.name);
        SingleTonMono<NewPetPanel>.Instance.UnLock(id);
    }
    public void RobotRequestAgree()
    {
        // The index comes from the button's place among its siblings, so reordering the rows
        // changes which entry is targeted.
        index = transform.GetSiblingIndex();
        SingleTonMono<RobotPanel>.Instance.Agree ( index);
    }
    public void RobotRequestDisagree()
    {
        index = transform.GetSiblingIndex();
        SingleTonMono<RobotPanel>.Instance.DisAgree(index);
    }
    public void RecievedSTButton()
    {
        index = transform.GetSiblingIndex();
        SingleTonMono<RobotPanel>.Instance.RecievedSt(index);
    }
    public void SendSTButton()
    {
        index = transform.GetSiblingIndex();
        SingleTonMono<RobotPanel>.Instance.SendSt(index);
    }
}
public class PetPage : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
    public InputField inputFiled;
    ScrollRect scrollRect;
    public Text nowPage;
   
    // 记录位置
    List<float> countList = new List<float>();
    public Text current;
	// Use this for initialization
	void Start ()
    {
        scrollRect = GetComponent<ScrollRect>();
        inputFiled.keyboardType = TouchScreenKeyboardType.NumberPad;
    }

    private void OnEnable()
    {
        // Each time the page is enabled it resets to page 1 and rebuilds the page positions, so
        // any change to petList since it was last shown is picked up.
        current.text = "1" + "";
        countList.Clear();
        for (float i = 0; i < SingleTon<UserManager>.Instance.petList.Count; i++)
        {
            // Page i sits at normalized position i/(n-1). For example, 5 pages give 0, 0.25, 0.5,
            // 0.75, 1. A single page sits at 0.
            countList.Add(i / System.Math.Max(1, SingleTon<UserManager>.Instance.petList.Count-1));
            print(countList[(int)i]);
        }
        nowPage.text = "1" + "/" + SingleTon<UserManager>.Instance.petList.Count;
    }
    void Update ()
    {
	}
    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
       
    }

    /// <summary>
    /// Assumes OnEnable has put at least one entry in countList. Finds the page position nearest
    /// the scroll position and snaps to it. With 5 pages and posX 0.6, the nearest is 0.5 at index
    /// 2, so the view jumps to 0.5 and shows page 3.
    /// </summary>
    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        float posX = scrollRect.horizontalNormalizedPosition;
        int index = 0;
        float offset = Mathf.Abs(countList[index] - posX);
        for (int i = 1; i < countList.Count; i++)
        {
            float distance = Mathf.Abs(countList[i] - posX);
            if (distance < offset)
            {
                index = i;
                offset = distance;
            }
        }
        nowPage.text = (index + 1) + "" + "/" + SingleTon<UserManager>.Instance.petList.Count;
        scrollRect.horizontalNormalizedPosition = countList[index];
        current.text = (index + 1) + "";
    }

    public void Quit()
    {
        // Only stores closePetState as 1; the page itself is not hidden here.
        PlayerPrefs.SetInt("closePetState", 1);
    }
}


public class PetPanel : MonoBehaviour
{
    private List<int> petIDS;
    public GameObject message;
    public Sprite pet;
    public Text lvText;
    public Text expText;
    public Text timesText;
    public Text skillText;
    public Text nameText;
    float time;
    float eggTime;
    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Adds up frame time and subtracts one whole second per tick, keeping the remainder. For
        // example, 1.02 seconds triggers ShowTimes and leaves 0.02.
        time += Time.deltaTime;
        if (time >= 1)
        {
            time--;
            ShowTimes();
        }
    }
    public void ShowTimes()
    {
      
    }
    public void Quit()
    {
        this.gameObject.SetActive(false);
    }

}
