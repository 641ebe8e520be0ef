/*
 * Level-up popup. Show fills three labels with the old and new values of level, stamina and
 * distance, taken from playerList entries level and level+1. Update spins BG and hides the panel
 * on any left-button release.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class LevelUpPanel : SingleTonMono<LevelUpPanel>
{
    public Transform BG;
    public float speed;
    public Text levelText;
    public Text stText;
    public Text footText;

    int targrtSt;
    int targetFoot;

    int nowSt;
    int nowFoot;
    void Start()
    {

    }

    void Update()
    {
        BG.Rotate(new Vector3(0, 0, 1) * speed * Time.deltaTime);


        if (Input.GetMouseButtonUp(0))
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// level+1 must be a valid playerList index. For example, Show(3) shows 3--&gt;4 and reads
    /// entries 3 and 4.
    /// </summary>
    public void Show(int level)
    {
        nowSt = SingleTon<JsonDataManager>.Instance.playerList[level].stamina;
        targrtSt = SingleTon<JsonDataManager>.Instance.playerList[level + 1].stamina;
        nowFoot = SingleTon<JsonDataManager>.Instance.playerList[level].distance;
        targetFoot = SingleTon<JsonDataManager>.Instance.playerList[level + 1].distance;

        levelText.text = level + "-->" + (level+1);
        stText.text = nowSt + "-->" + targrtSt;
        footText.text =  nowFoot + "-->" + targetFoot; 
    }
}
