/*
 * Drives the main map screen. On start it either resumes the guide or shows a first-run panel, and
 * on enable it fills the avatar images and gold text from UserManager. Each frame it turns a left
 * click on a layer-8 collider into a level notice for the mission whose number is that object's
 * name. It also toggles the guide objects and the purchase panels, keeping BuyPanelCon.isActive in
 * step with the open purchase panel (0 stamina, 1 gold, -1 none).
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;
using Holoville.HOTween;

public class MainControl : SingleTonMono<MainControl> {

    public GameObject mainLevelNotice;
    [HideInInspector]
    public int missionID;
    [HideInInspector]
    public bool stEnough;
    public Text goldText;
    [HideInInspector]
    public bool isGuide;
    public GameObject bPanel;
    public GameObject stbPanel;
    public GameObject dibPanel;
    public GameObject gobPanel;
    public GameObject[] guideObject;
    public GameObject waittingPanel;
    public GameObject firstPanel;
    public Image headImage;
    public Image userHeadImage;

    public void Start() {
        // The guide resumes only when the first panel has been seen before (its key exists) and
        // the guide is unfinished; if the key is absent the first panel shows instead, and
        // otherwise nothing happens.
        if (!Utils.GetBool(GuideManager.GUIDE_ISFINISH) && PlayerPrefs.HasKey("firstPanel")) {
            InitGuide();
        } else if (!PlayerPrefs.HasKey("firstPanel")) {
            firstPanel.SetActive(true);
        }
    }

    public void CloseGuideObj() {

        // Assumes guideObject holds at least two entries; only the first two are toggled.
        guideObject[0].SetActive(false);
        guideObject[1].SetActive(false);
    }
    public void OpenGuideObj() {

        guideObject[0].SetActive(true);
        guideObject[1].SetActive(true);
    }

    public void InitGuide() {
        SingleTonMono<GuideManager>.Instance.Init(GuideManager.GUIDE_PHASE.GUIDE_MOVE_BOX);
    }

    private void OnEnable() {
        // A sex value of 0 picks the boy sprite and 1 picks the girl sprite; any other value
        // leaves both images unchanged.
        if (SingleTon<UserManager>.Instance.vo.sex == 0) {
            headImage.sprite = Resources.Load<Sprite>("Textures/Main/boy");
            userHeadImage.sprite = Resources.Load<Sprite>("Textures/Main/boy");
        } else if (SingleTon<UserManager>.Instance.vo.sex == 1) {
            headImage.sprite = Resources.Load<Sprite>("Textures/Main/girl");
            userHeadImage.sprite = Resources.Load<Sprite>("Textures/Main/girl");
        }


        goldText.text = SingleTon<UserManager>.Instance.vo.money + "";
        // isGuide is a one-shot flag: when it is set, the next enable advances the guide through
        // UIArray[3], and the flag is then cleared so later enables don't repeat it.
        if (isGuide) {
            SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[3],false);
            isGuide = false;
        }
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on layer 8 count as level buttons, and their object name must parse
            // as an int, or int.Parse throws.
            if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.layer == 8) {
                missionID = int.Parse(hit.transform.name);
                // Missions beyond the loaded level data open the waiting panel instead of the
                // notice.
                if (missionID < SingleTon<JsonDataManager>.Instance.levelData.Count) {
                    mainLevelNotice.SetActive(true);
                    AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_Eff_WindowsShow, null);
                    // Three tweens share localPosition: From starts the notice at y=1600, the
                    // first To targets y=-200 over 0.3 s, and the delayed To brings it to 0 in the
                    // following 0.2 s.
                    HOTween.From(mainLevelNotice.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, 1600f, 0f)).Ease(Holoville.HOTween.EaseType.EaseInCirc));
                    HOTween.To(mainLevelNotice.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, -200f, 0f)).Ease(Holoville.HOTween.EaseType.EaseInCirc));
                    HOTween.To(mainLevelNotice.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 0f)).Delay(0.3f).Ease(Holoville.HOTween.EaseType.EaseInOutQuad));

                    HOTween.From(mainLevelNotice.transform.GetChild(0).GetComponent<Image>(), 0.5f, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)));

                    SingleTonMono<MainLevelNotice>.Instance.type = 0;
                    SingleTonMono<MainLevelNotice>.Instance.ShowNotice(missionID);
                    SingleTonMono<GuideManager>.Instance.OnClick(SingleTonMono<GuideManager>.Instance.UIArray[0], false);
                } else {
                    waittingPanel.gameObject.SetActive(true);
                }
            }
        }
    }
    public void CloseWaitting() {
        waittingPanel.SetActive(false);
    }

    public void OpenPetPanel() {
        // This only records the preference; no panel is shown here.
        PlayerPrefs.SetInt("openPetState", 1);
    }

    public void OpenSTBuyPanel() {
        stbPanel.SetActive(true);
        bPanel.SetActive(true);
        SingleTonMono<BuyPanelCon>.Instance.isActive = 0;
    }
    public void OpenGoldBuyPanel() {
        gobPanel.SetActive(true);
        bPanel.SetActive(true);
        SingleTonMono<BuyPanelCon>.Instance.isActive = 1;
    }
    /// <summary>
    /// Closes all three purchase panels, whichever one is open.
    /// </summary>
    public void CloseBuyPanel() {
        dibPanel.SetActive(false);
        gobPanel.SetActive(false);
        stbPanel.SetActive(false);
        SingleTonMono<BuyPanelCon>.Instance.isActive = -1;
        bPanel.SetActive(false);
    }
    public void CloseSTBuyPanel() {
        stbPanel.SetActive(false);
        SingleTonMono<BuyPanelCon>.Instance.isActive = -1;
        bPanel.SetActive(false);
    }
    public void ClosediaBuyPanel() {
        dibPanel.SetActive(false);
        SingleTonMono<BuyPanelCon>.Instance.isActive = -1;
        bPanel.SetActive(false);
    }
    public void CloseGoldBuyPanel() {
        gobPanel.SetActive(false);
        SingleTonMono<BuyPanelCon>.Instance.isActive = -1;
        bPanel.SetActive(false);
    }
}
