/*
 * Provides button handlers for the mission map. The Sprite handlers forward clicks to GuideManager
 * with fixed UIArray entries. LoadMission opens the level notice for mission i: in the guide it
 * may first grant items 0–2, then it triggers the matching guide step, records the mission id,
 * plays a sound, animates the notice in and hands i to MainLevelNotice.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;
using Holoville.HOTween;

public class Mission1 : MonoBehaviour
{

    public GameObject mainLevelNotice;


    void Start()
    {

    }

    void Update()
    {

    }

    public void Sprite1()
    {
        // Forwards to GuideManager with UIArray entry 2.
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[2], true);
    }

    public void Sprite2()
    {
        // Forwards to GuideManager with UIArray entry 13.
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[13], true);
    }

    public void Sprite3()
    {
        SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[20], false);
        // Grants pet 0 to the pet table, to petList and to RefreshSkillPet.
        SingleTon<DBManager>.Instance.db.InsertValues(DBPetData.Pet_TABEL, new string[] { DBPetData.Pet_ID }, new string[] { 0.ToString() });
        SingleTon<UserManager>.Instance.petList.Add(0);
        SingleTonMono<RefreshSkillPet>.Instance.AddtPet(0);
    }
    //显示提示界面
    public void LoadMission(int i)
    {
        // Runs only for mission 2, while GUIDEISFINISH is false and item 0 has none. It sets items
        // 0, 1 and 2 to quantity 1 in the table, then in itemList.
        if (i == 2 && !Yishimu.Utils.GetBool("GUIDEISFINISH") && SingleTon<UserManager>.Instance.itemList[0].quantity == 0)
        {
            SingleTon<DBManager>.Instance.db.UpdateValues(DBItemData.Item_TABNAME, new string[] { DBItemData.Item_QUANTITY }, new string[] { 1.ToString() },
            DBItemData.Item_ID, "=", 0.ToString());
            SingleTon<DBManager>.Instance.db.UpdateValues(DBItemData.Item_TABNAME, new string[] { DBItemData.Item_QUANTITY }, new string[] { 1.ToString() },
            DBItemData.Item_ID, "=", 1.ToString());
            SingleTon<DBManager>.Instance.db.UpdateValues(DBItemData.Item_TABNAME, new string[] { DBItemData.Item_QUANTITY }, new string[] { 1.ToString() },
            DBItemData.Item_ID, "=", 2.ToString());
            // The in-memory list is updated by hand to match the database writes above.
            SingleTon<UserManager>.Instance.itemList[0].quantity = 1;
            SingleTon<UserManager>.Instance.itemList[1].quantity = 1;
            SingleTon<UserManager>.Instance.itemList[2].quantity = 1;
        }

        mainLevelNotice.SetActive(true);
        // Missions 0, 1 and 2 each map to their own UIArray entry. Any other i triggers no guide
        // step.
        if (i == 0)
        {
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[0], false);
        }
        if (i == 1)
        {
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[11], false);
        }
        if (i == 2)
        {
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[15], false);
        }
        MainControl.Instance.missionID = i;
        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);

        // The notice drops in from y 1600, overshoots to y -200, then settles at 0 after a 0.3 s
        // delay.
        HOTween.From(mainLevelNotice.transform, 0.3f, new TweenParms()
            .Prop("localPosition", new Vector3(0, 1600, 0))
         .Ease(EaseType.EaseInCirc));
        HOTween.To(mainLevelNotice.transform, 0.3f, new TweenParms()
            .Prop("localPosition", new Vector3(0, -200, 0))
         .Ease(EaseType.EaseInCirc));
        HOTween.To(mainLevelNotice.transform, 0.2f, new TweenParms()
            .Prop("localPosition", new Vector3(0, 0, 0))
            .Delay(0.3f)
         .Ease(EaseType.EaseInOutQuad));
        // The first child's image fades in from transparent black over 0.5 s.
        HOTween.From(mainLevelNotice.transform.GetChild(0).GetComponent<Image>(), 0.5f, new TweenParms()
            .Prop("color", new Color(0, 0, 0, 0)));
        // type is set before ShowNotice(i).
        MainLevelNotice.Instance.type = 0;
        MainLevelNotice.Instance.ShowNotice(i);
    }
}
