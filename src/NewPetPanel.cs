/*
 * Drives the pet gallery: pages of a horizontal ScrollRect are reached by swipes or buttons, and
 * locked pets can be bought with gold. Each page move is tweened with HOTween while a mask object
 * blocks further input. Page p maps to a scroll position of p / count, so pages run from 0 to
 * count. OnEnable puts owned pets first in the grid, and BuySure saves a purchase to the gold and
 * pet tables and hands the pet to RefreshSkillPet.
 */
using UnityEngine;
using Lanvifen;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class NewPetPanel : SingleTonMono<NewPetPanel>
{
    InputUtils intput;
    public GameObject petGrids;
    public Transform petParents;
    public ScrollRect scroll;
    public GameObject buyPanel;
    public GameObject[] pets;
    public GameObject lastButton;
    public GameObject nextButton;
    public GameObject mask;
    float load;
    int petID;
    int price;
    [HideInInspector]
    public int currentIndex;
    float downPos, upPos;
    float start_time;
    List<int> totalPet = new List<int>();
    List<int> lastPet = new List<int>();
    [HideInInspector]
    public int count = 5;
    public Text priceText;
    [HideInInspector]
    public bool buttonDown;
    // Use this for initialization
    void Start()
    {
        count = 5; 
        intput = new InputUtils(InputCallBack);
    }

    void Update()
    {
        // Swipe input is read only while no page tween is running; Mask hides the mask again when
        // a tween completes.
        if (!mask.activeSelf)
        {
            intput.Update(80f);
        }
    }


    public void InputCallBack(uint state)
    {
        // A left swipe moves forward and a right swipe moves back, each only within pages 0 to
        // count and while buttonDown is false.
        if (InputUtils.Check(state, InputState.Left))
        {
            Debug.Log("zuo");
            if (currentIndex < count && !buttonDown)
            {
                Debug.Log("zou2");
                Next();
            }
        }
        else if (InputUtils.Check(state, InputState.Right))
        {
            Debug.Log("you");
            if (currentIndex >= 1 && !buttonDown)
            {
                Debug.Log("you2");
                Last();
            }
        }
    }

    Vector2 first = Vector2.zero;
    Vector2 second = Vector2.zero;

    void OnEnable()
    {
        lastButton.SetActive(false);
        nextButton.SetActive(true);
        scroll.horizontalNormalizedPosition = 0;
        currentIndex = 0;
        load = 0;

        // Owned pet i in petList order gets sibling index i, which moves owned pets to the front
        // of the grid. Each is given a white icon and has its second child hidden, the same look
        // BuySure gives a newly bought pet.
        for (int i = 0; i < SingleTon<UserManager>.Instance.petList.Count; i++)
        {
            int id = SingleTon<UserManager>.Instance.petList[i];
            pets[id].transform.SetSiblingIndex(i);
            pets[id].transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            pets[id].transform.GetChild(1).gameObject.SetActive(false);
        }

    }


    public void Last()
    {
        print("last");
        mask.SetActive(true);
        currentIndex--;

        nextButton.gameObject.SetActive(true);
        if(currentIndex<=0){
            lastButton.gameObject.SetActive(false);
        }
        load -= 1f/ count;

        // With count 5, going back to page 2 tweens the scroll to 0.4 over 0.8 seconds.
        HOTween.To(scroll, 0.8f, new TweenParms().Prop("horizontalNormalizedPosition", currentIndex *  (1f / count)).OnComplete(new TweenDelegate.TweenCallback(Mask)));
    }

    public void Next()
    {
        print("next");
        mask.SetActive(true);
        currentIndex++;
        // Reaching page count puts the scroll at 1.0, the far end, so the next button is hidden
        // there.
        if (currentIndex >= count)
        {
            nextButton.gameObject.SetActive(false);
        }
        lastButton.gameObject.SetActive(true);

        load += 1f/count;

        HOTween.To(scroll, 0.8f, new TweenParms().Prop("horizontalNormalizedPosition", currentIndex * (1f / count)).OnComplete(new TweenDelegate.TweenCallback(Mask)));
    }

    public void Mask()
    {
        mask.SetActive(false);
    }

    public void UnLock(int id)
    {
        petID = id;
        // The price comes from the pet's JSON data and is kept for BuySure, which relies on this
        // call having run first.
        price = SingleTon<JsonDataManager>.Instance.petData[id].price;
        buyPanel.SetActive(true);
        priceText.text = "是否花费" + price.ToString() + "金币解锁该宠物？";
    }

    public void BuySure()
    {
        // Gold is saved before the pet row is inserted; too little gold shows DrawPanel's gold
        // notice and leaves the purchase panel open.
        if (SingleTon<UserManager>.Instance.vo.money >= price)
        {
            SingleTon<UserManager>.Instance.vo.money -= price;
            SingleTonMono<MainControl>.Instance.goldText.text = SingleTon<UserManager>.Instance.vo.money.ToString();
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "gold" },
                                                          new string[] { SingleTon<UserManager>.Instance.vo.money.ToString() }, "id", "=", "1");

            // petList is added to without a duplicate check.
            SingleTon<UserManager>.Instance.petList.Add(petID);

            SingleTon<DBManager>.Instance.db.InsertValues("pet", new string[] { "ID"}, new string[] { petID.ToString()});

            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_GetItem, null);

            
            SingleTonMono<RefreshSkillPet>.Instance.AddtPet(petID);
            
            pets[petID].transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 1);
            pets[petID].transform.GetChild(1).gameObject.SetActive(false);
            buyPanel.SetActive(false);
        }
        else
        {
            SingleTonMono<DrawPanel>.Instance.goldNotice.SetActive(true);
        }
    }

    public void Close()
    {
        buyPanel.SetActive(false);
    }
}
