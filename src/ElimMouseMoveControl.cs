/*
 * Turns mouse or touch input on a tile grid into tile chains, one-tap skills and boss damage. Each
 * frame Update picks a mode from skillType. In chain mode, LinkControl2Movements grows or shrinks
 * a chain of neighbouring tiles and refreshes the skill preview through SkillCheck and
 * BossManager.ShowSkill. In a tap-skill mode, the touched tile is destroyed and a coroutine
 * refreshes the grid. On release, a chain of three or more clears nearby fire and snow, scores
 * damage and skill progress in MovementManager, then removes or unlocks its tiles. The chain lists
 * and count must change in step, and storeStr carries colour digits from one chain to the next.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class ElimMouseMoveControl : SingleTonMono<ElimMouseMoveControl>
{

    public enum ColorCon
    {
        NONE,
        BLUE,
        RED,
        GREEN,
        BLACK,
        WHITE,
        YELLOW
    }

    public GameObject damageText;
    /// <summary>
    /// Highlighted sprites for tiles in the current chain, indexed by the colour index 0–5 from
    /// CheckedColorIs; colorLump holds the normal sprites at the same indices and restores a tile
    /// when it leaves the chain.
    /// </summary>
    public Sprite[] lightLump;
    public Sprite[] colorLump;
    /// <summary>
    /// Template for the link drawn between two consecutive chain tiles; copies are parented under
    /// lightParent and tracked in lightLinks.
    /// </summary>
    public GameObject lightLink;
    public GameObject lightParent;
    /// <summary>
    /// Tiles of the chain in drag order. count mirrors its length, movements holds one entry per
    /// tile and lightLinks one link per consecutive pair, so a chain of n tiles has n-1 links.
    /// </summary>
    List<GameObject> moveObj = new List<GameObject>();
    List<GameObject> moveLockObj = new List<GameObject>();
    /// <summary>
    /// 1-based "row,col" strings for tiles destroyed on release, handed to the delayed grid refill.
    /// </summary>
    List<string> moveObjPos = new List<string>();
    /// <summary>
    /// One entry per chain tile: the tile's colour digit 0–5, or "X" for a tile whose grid value is
    /// above 300.
    /// </summary>
    List<string> movements = new List<string>();
    List<MovementsCon> movement2Boss = new List<MovementsCon>();
    /// <summary>
    /// Skill id mapped to progress, the number of that skill's movement characters already matched;
    /// rebuilt on every preview and passed to BossManager.ShowSkill.
    /// </summary>
    public Dictionary<int, int> skillDic = new Dictionary<int, int>();
    List<GameObject> lightLinks = new List<GameObject>();
    /// <summary>
    /// Direction code written by CheckRope and read by lightControl, which resets it to -1 after
    /// each link.
    /// </summary>
    int lightRotation = -1;
    [HideInInspector]
    public int skillType = 0;
    [HideInInspector]
    public int UseSkillId = -1;
    [HideInInspector]
    public bool isTouching;
    /// <summary>
    /// Chain length; always changed together with moveObj.
    /// </summary>
    int count;
    /// <summary>
    /// Running damage total for one release. DamagePerK and matched short movements add to it, and
    /// MovementManager scales it, deals it and sets it back to 0.
    /// </summary>
    int damage;
    /// <summary>
    /// Set when a layer-9 tile is pressed, so the release branch in RaycastControl runs only after
    /// a chain was started.
    /// </summary>
    bool isColorLump;
    string[] skillName;
    TweenParms tp;
    Sequence sequence;
    string chainStr;
    bool isCasual;
    /// <summary>
    /// Compared with skillUsedTem in SkillCheck; a change makes the snapshot for UseSkillId be
    /// taken again from the current storeStr.
    /// </summary>
    public int skillUsed;
    int skillUsedTem;

    /// <summary>
    /// storeStr holds digits left over from earlier chains and is trimmed whenever a long movement
    /// is consumed. dragStr holds the live chain's digits, and previewStr is the two joined.
    /// </summary>
    string previewStr = string.Empty;
    string dragStr = string.Empty;
    string storeStr = string.Empty;

    /// <summary>
    /// Skill id mapped to whether its recorded progress equals the full movement length, as set by
    /// HasComplete; skills marked true are skipped by the later preview passes.
    /// </summary>
    Dictionary<int, bool> isOverSkill = new Dictionary<int, bool>();
    /// <summary>
    /// Text after the first skill found by the second pass of SkillCheck or HasCompleteIsBroken;
    /// progress of other skills is matched against its ending.
    /// </summary>
    string skillStrCasual = string.Empty;
    Dictionary<int, string> usedSkillSnapshot = new Dictionary<int, string>();
    //used to back edge
    [HideInInspector]
    public List<Vector2> posPutOut = new List<Vector2>();

    void OnEnable()
    {
        // Each enabling starts with an empty chain, while storeStr and the skill state carry over.
        count = 0;
        moveObj.Clear();
        movements.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // Chain dragging also needs BossManager.chances to be nonzero; with chances at 0 and
        // skillType 0, no input is read.
        if (skillType==0&&BossManager.Instance.chances!=0)
        {    
            RaycastControl();
        }
        else if (skillType==1)
        {
            RaycastSkillBlobBlast();
        }
        else if (skillType==2)
        {
            RaycastSkillMultiPointBlast();
        }
    }
    #region skillManager
    /// <summary>
    /// While the button is held, a ray of up to 512 units that hits a tile on layer 9 or 10
    /// destroys that tile. StartCoroutine runs DelayBlobBlast up to its first wait at once, so
    /// skillType is already -1 on the next frame and a held button removes only one tile.
    /// </summary>
    void RaycastSkillBlobBlast()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 512))
            {                
                if (hit.transform.gameObject.layer == 9 || hit.transform.gameObject.layer == 10)
                {
                    Destroy(hit.collider.gameObject);
                    StartCoroutine(DelayBlobBlast(0.2f));
                }
            }
        }
    }



    /// <summary>
    /// Uses the same hit test as the blob blast. The touched cell's indices come from the last
    /// character of the parent name and of the grandparent name, each minus 1; names ending in 4
    /// and 2 give 3 and 1. The grandparent-derived index goes into DelayMultiPointBlast's row
    /// parameter.
    /// </summary>
    void RaycastSkillMultiPointBlast()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 512))
            {
                if (hit.transform.gameObject.layer == 9 || hit.transform.gameObject.layer == 10)
                {
                    int row = int.Parse(hit.collider.gameObject.transform.parent.name.Substring(hit.collider.gameObject.transform.parent.name.Length - 1)) - 1;
                    int col = int.Parse(hit.collider.gameObject.transform.parent.parent.name.Substring(hit.collider.gameObject.transform.parent.parent.name.Length - 1)) - 1;
                    Destroy(hit.collider.gameObject);
                    StartCoroutine(DelayMultiPointBlast(0.2f, col, row));
                }
            }
        }
    }

    /// <summary>
    /// Blocks input, waits t, refreshes the grid, then calls SkillMultiPointBlast for the eight
    /// cells around (row, col). For (3, 1) those are rows 2–4 and columns 0–2 without the centre.
    /// Indices are passed as computed, so at an edge cell r or c can be -1 or one past the last
    /// index. A second wait and refresh follow before the shade panel closes and dragging resumes.
    /// </summary>
    IEnumerator DelayMultiPointBlast(float t, int row, int col)
    {
        this.skillType = -1;
        yield return new WaitForSeconds(t);
        GridManager.Instance.RefreshGridS2B();
        for (int r = row - 1; r <= row + 1; r++)
        {
            for (int c = col - 1; c <= col + 1; c++)
            {
                if (r == row && c == col)
                {
                    continue;
                }
                GridManager.Instance.SkillMultiPointBlast(r, c);
            }
        }
        yield return new WaitForSeconds(t);
        GridManager.Instance.RefreshGridS2B();
        MissionPanelCon.Instance.CloseSkillShadePanel();
        this.skillType = 0;
        
    }

    /// <summary>
    /// Keeps input blocked for t seconds, then refreshes the grid, closes the skill shade panel and
    /// returns to dragging mode.
    /// </summary>
    IEnumerator DelayBlobBlast(float t)
    {
        this.skillType = -1;
        yield return new WaitForSeconds(t);
        GridManager.Instance.RefreshGridS2B();
        MissionPanelCon.Instance.CloseSkillShadePanel();
        this.skillType = 0;
    }
    #endregion
    #region matching
    /// <summary>
    /// Pressing over layer 9 feeds the hit tile to LinkControl2Movements every frame, which ignores
    /// repeated hits on the same tile. A release is handled once per chain because isColorLump is
    /// cleared with it.
    /// </summary>
    void RaycastControl()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 512))
            {
                if (hit.transform.gameObject.layer == 9)
                {
                    isTouching = true;
                    isColorLump = true;
                    LinkControl2Movements(hit.collider.gameObject);
                }
            }
        }
        if (isColorLump)
        {
            if (Input.GetMouseButtonUp(0))
            {

                // fireIsEvolve goes back to true here, so after this release it reads false only
                // if MoveFireOver put out a fire for this chain.
                fireIsEvolve = true;
                isColorLump = false;
                isTouching = false;                
                // Chains shorter than three tiles are undone in the else branch without scoring.
                if (count >= 3)
                {
                    // Fire, snow and MovementManager run before the loop below, while every chain
                    // tile is still in place and locked tiles still carry their +300.
                    MoveFireOver(moveObj);
                    MoveSnowOver(moveObj);
                    MovementManager(moveObj[count - 1]);
                    // Grid indices come from single digits at fixed offsets: character 3 of the
                    // grandparent name and character 6 of the parent name, each minus 1.
                    for (int i = 0; i < count; i++)
                    {
                        if (GridManager.Instance.gridData[int.Parse(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(moveObj[i].gameObject.transform.parent.name.Substring(6, 1)) - 1] > 300)
                        {
                            Destroy(moveObj[i].transform.parent.GetChild(1).gameObject);
                            GridManager.Instance.lockNum[int.Parse(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(moveObj[i].gameObject.transform.parent.name.Substring(6, 1)) - 1]++;
                            moveObj[i].gameObject.GetComponent<Image>().sprite = colorLump[CheckedColorIs(moveObj[i].gameObject)];
                            HOTween.To(moveObj[i].gameObject.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)));
                            GridManager.Instance.gridData[int.Parse(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(moveObj[i].gameObject.transform.parent.name.Substring(6, 1)) - 1] -= 300;
                        }
                        else
                        {
                            // Other tiles are recorded for refill and destroyed. Unity destroys
                            // objects only at the end of the frame, so the transform reads on the
                            // next line still work.
                            moveObjPos.Add(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1) + "," + moveObj[i].gameObject.transform.parent.name.Substring(6, 1));
                            Destroy(moveObj[i].gameObject);
                            GridManager.Instance.lockNum[int.Parse(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(moveObj[i].gameObject.transform.parent.name.Substring(6, 1)) - 1] = 0;
                        }
                        // Link i joins tiles i and i+1, so the last tile has none.
                        if (i < count - 1)
                        {
                            Destroy(lightLinks[i].gameObject);
                        }
                    }
                    StartCoroutine(DelayCheck(0.1f, new List<string>(moveObjPos)));
                    moveObjPos.Clear();
                }
                else
                {
                    // Short chain: every tile gets its normal sprite and scale back and its links
                    // are removed. The preview is then rebuilt from storeStr alone, dropping this
                    // drag's digits.
                    for (int i = 0; i < count; i++)
                    {
                        moveObj[i].gameObject.GetComponent<Image>().sprite = colorLump[CheckedColorIs(moveObj[i].gameObject)];
                        HOTween.To(moveObj[i].gameObject.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)));                        
                        if (i < count - 1)
                        {
                            Destroy(lightLinks[i].gameObject);
                        }
                    }
                    skillDic.Clear();
                    isOverSkill.Clear();
                    SkillCheck(storeStr);
                    BossManager.Instance.ShowSkill(skillDic);
                }
                // Reset for both outcomes; lightLinks is cleared only after its objects were
                // destroyed above.
                count = 0;
                moveObj.Clear();
                movements.Clear();
                lightLinks.Clear();
            }
        }
    }

    /// <summary>
    /// Handles one hovered tile per frame with three outcomes. The first tile starts a chain,
    /// moving back onto the second-to-last tile drops the last one, and a tile that neighbours the
    /// last one and is not yet in the chain is added. The length limit is ElimLength +
    /// ExtraElimLength + petExtraElimLength, and adding needs count below it. After each change,
    /// dragStr and previewStr are rebuilt and the preview is shown again.
    /// </summary>
    public void LinkControl2Movements(GameObject go)
    {
        if (count == 0)
        {
            moveObj.Add(go);
            ++count;
            // The audio index is count-1, so each added tile plays the next note of
            // AUDIO_MUSIC_SCALE and a step back plays the previous one.
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_MUSIC_SCALE[count - 1]);
            // Locked tiles (value above 300) add "X", which DamagePerK skips.
            if (GridManager.Instance.gridData[int.Parse(go.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(go.transform.parent.name.Substring(6, 1)) - 1] > 300)
            {
                movements.Add("X");
            }
            else
            {
                StoreColor(go);
            }
            // The highlighted sprite and 1.2 scale mark chain membership; both are undone with
            // colorLump and scale 1 when the tile leaves the chain or the chain ends.
            go.gameObject.GetComponent<Image>().sprite = lightLump[CheckedColorIs(go)];
            HOTween.To(go.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)));      
            // previewStr is the string carried over from previous chains plus this drag. For
            // example, storeStr "12" with movements "3","4" gives "1234", which feeds the live
            // skill preview.
            dragStr = string.Join(string.Empty, movements.ToArray());
            previewStr = string.Format("{0}{1}", storeStr, dragStr);
            skillDic.Clear();
            // SkillCheck gets the carried-over text plus this drag, so a skill can be continued
            // across chains.
            SkillCheck(previewStr);
            BossManager.Instance.ShowSkill(skillDic);
        }
        else if (count <= MovementsForm.Instance.ElimLength + MovementsForm.Instance.ExtraElimLength + MovementsForm.Instance.petExtraElimLength && count >= 2 && moveObj[count - 2] == go)
        {
            // Backtrack: go is the tile before the last. The last tile is restored and removed
            // along with its movement entry and the link at count-2, which joined it to go.
            moveObj[count - 1].gameObject.GetComponent<Image>().sprite = colorLump[CheckedColorIs(moveObj[count - 1])];
            HOTween.To(moveObj[count - 1].transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)));
            moveObj.RemoveAt(count - 1);
            movements.RemoveAt(count - 1);
            Destroy(lightLinks[count - 2]);
            lightLinks.RemoveAt(count - 2);
            --count;
            AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_MUSIC_SCALE[count - 1]);
            dragStr = string.Join(string.Empty, movements.ToArray());
            previewStr = string.Format("{0}{1}", storeStr, dragStr);
            skillDic.Clear();
            if (GridManager.Instance.gridData[int.Parse(go.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(go.transform.parent.name.Substring(6, 1)) - 1] > 300)
            {
                HasCompleteIsBroken(string.Empty);
            }
            else
            {
                HasCompleteIsBroken(previewStr);
            }
            BossManager.Instance.ShowSkill(skillDic);
        }
        else if (count < MovementsForm.Instance.ElimLength + MovementsForm.Instance.ExtraElimLength + MovementsForm.Instance.petExtraElimLength && moveObj[count - 1] != go && !moveObj.Contains(go))
        {
            // Grid indices of the last chain tile and the candidate, each from the last character
            // of the parent and grandparent names minus 1; CheckRope takes the grandparent-derived
            // values as co and cn.
            int row = int.Parse(moveObj[count - 1].transform.parent.name.Substring(moveObj[count - 1].transform.parent.name.Length - 1)) - 1;
            int col = int.Parse(moveObj[count - 1].transform.parent.parent.name.Substring(moveObj[count - 1].transform.parent.parent.name.Length - 1)) - 1;
            int row2 = int.Parse(go.transform.parent.name.Substring(go.transform.parent.name.Length - 1)) - 1;
            int col2 = int.Parse(go.transform.parent.parent.name.Substring(go.transform.parent.parent.name.Length - 1)) - 1;
            if (CheckRope(col, row, col2, row2))
            {
                // Both world-space axis differences must be at most 0.3. This is a square window,
                // so a diagonal step is judged by the same per-axis limit as a straight one.
                if (Mathf.Abs(moveObj[count - 1].transform.position.x - go.transform.position.x) <= 0.3f)
                {
                    if (Mathf.Abs(moveObj[count - 1].transform.position.y - go.transform.position.y) <= 0.3f)
                    {
                        // Order matters here. go is appended before count grows, so moveObj[count
                        // - 1] in the lightControl call is still the previous tile, and CheckRope
                        // has already set the direction that lightControl reads.
                        moveObj.Add(go);
                        if (GridManager.Instance.gridData[int.Parse(go.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(go.transform.parent.name.Substring(6, 1)) - 1] > 300)
                        {
                            movements.Add("X");
                        }
                        else
                        {
                            StoreColor(go);
                        }
                        lightControl(moveObj[count - 1], go, lightParent);
                        ++count;
                        AudioManager.Instance.SoundPlay(AUDIO_DEFINE.AUDIO_MUSIC_SCALE[count - 1]);
                        go.gameObject.GetComponent<Image>().sprite = lightLump[CheckedColorIs(go)];
                        HOTween.To(go.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)));
                        dragStr = string.Join(string.Empty, movements.ToArray());
                        previewStr = string.Format("{0}{1}", storeStr, dragStr);
                        skillDic.Clear();
                        SkillCheck(previewStr);
                        BossManager.Instance.ShowSkill(skillDic);
                    }
                }
            }
        }
    }

    /// <summary>
    /// On a new mouse press or first touch, logs whether the pointer is over a UI element according
    /// to the current EventSystem; it changes no state.
    /// </summary>
    private void TouchUI()
    {
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                Debug.Log("当前触摸在UI上");
            }
            else
            {
                Debug.Log("当前没有触摸在UI上");
            }
        }
    }

    /// <summary>
    /// Places one link at the world midpoint of tiles a and b, turned by the angle for
    /// lightRotation: 0→0°, 1→90°, 2→45°, 3→-45°, 4→180°, 5→270°, 6→225°, 7→135°. -1 or any other
    /// code leaves 0°. The code is reset to -1 afterwards, so each link needs a fresh CheckRope.
    /// </summary>
    void lightControl(GameObject a, GameObject b, GameObject parent)
    {
        Vector3 rotation = new Vector3(0, 0, 0);
        switch (lightRotation)
        {
            case 0:
                rotation = new Vector3(0, 0, 0);
                break;
            case 1:
                rotation = new Vector3(0, 0, 90);
                break;
            case 2:
                rotation = new Vector3(0, 0, 45);
                break;
            case 3:
                rotation = new Vector3(0, 0, -45);
                break;
            case 4:
                rotation = new Vector3(0, 0, 180);
                break;
            case 5:
                rotation = new Vector3(0, 0, 270);
                break;
            case 6:
                rotation = new Vector3(0, 0, 225);
                break;
            case 7:
                rotation = new Vector3(0, 0, 135);
                break;
        }

        Vector3 midpoint = new Vector3((a.transform.position.x + b.transform.position.x) / 2, (a.transform.position.y + b.transform.position.y) / 2, 0);
        // Writes 0.5 directly into the z component of the template's quaternion; the copy's
        // rotation comes from the Instantiate argument instead.
        lightLink.transform.rotation = new Quaternion(lightLink.transform.rotation.x, lightLink.transform.rotation.y, 0.5f, lightLink.transform.rotation.w);
        Quaternion quaternion = Quaternion.Euler(rotation);
        // The position is given in world space; the next line then sets the copy's local z to 0
        // under the parent.
        GameObject link = Instantiate(lightLink, midpoint, quaternion, parent.transform);
        link.transform.localPosition = new Vector3(link.transform.localPosition.x, link.transform.localPosition.y, 0);
        lightLinks.Add(link);
        lightRotation = -1;
    }

    /// <summary>
    /// CheckRope returns false when a rope block (BLOCK_CC1/CC2/CC3, with or without the +300 lock
    /// offset) stands between two cells; co/cn are rows and ro/rn columns. On success it records the
    /// direction in lightRotation: 0 down, 4 up, 1 and 5 sideways, 2, 3, 6 and 7 diagonal. Vertical
    /// moves test CC1/CC2 and sideways moves test CC1/CC3 on the lower-index cell.
    /// </summary>
    bool CheckRope(int co, int ro, int cn, int rn)
    {
        // Straight steps test only the cell with the smaller index on the changing axis, so the
        // same cell decides a step in either direction: here cn, in the next branch co.
        if (co > cn && ro == rn)
        {
            if (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 + 300)
            {
                return false;
            }
            lightRotation = 4;
        }
        else if (co < cn && ro == rn)
        {
            if (GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2|| GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 + 300)
            {
                return false;
            }
            lightRotation = 0;
        }
        else if (co == cn && ro > rn)
        {
            if (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 + 300)
            {
                return false;
            }
            lightRotation = 5;
        }
        else if (co == cn && ro < rn)
        {
            if (GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 + 300)
            {
                return false;
            }
            lightRotation = 1;
        }
        else if (co > cn && ro > rn)
        {
            // Diagonal step toward lower indices on both axes. It is refused if the target holds
            // CC1; if it holds CC2 and [cn, rn+1] holds CC2 or CC1; if it holds CC3 and [cn+1, rn]
            // holds CC3 or CC1; or if [cn, rn+1] holds CC2 while [cn+1, rn] holds CC3 or CC1. Each
            // value counts with or without +300. The extra cells lie in the 2×2 block spanned by
            // the two cells, so their indices stay in range.
            if (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || ((GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 + 300) && (GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC1 + 300))
                || ((GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 + 300) && (GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                || ((GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[cn, rn + 1] == (int)GridManager.Block.BLOCK_CC2 + 300) && (GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[cn + 1, rn] == (int)GridManager.Block.BLOCK_CC1 + 300)))
            {
                return false;
            }
            lightRotation = 6;
        }
        else if (co > cn && ro < rn)
        {
            // Diagonal with co falling and ro rising: the checks pair the source cell, the cell
            // [co-1, ro] and the target. co-1 is never below cn, so it stays in range.
            if (((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2|| GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co - 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300)))
            {
                return false;
            }
            lightRotation = 7;
        }
        else if (co < cn && ro > rn)
        {
            // Mirror of the previous case with co rising and ro falling, pairing [co, ro-1], the
            // source, the target and [cn-1, rn]; both extra indices stay inside the 2×2 block.
            if (((GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co, ro - 1] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[cn, rn] == (int)GridManager.Block.BLOCK_CC1 + 300))
                 || ((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[cn - 1, rn] == (int)GridManager.Block.BLOCK_CC1 + 300)))
            {
                return false;
            }
            lightRotation = 3;
        }
        else if (co < cn && ro < rn)
        {
            // Mirror of the first diagonal case, anchored on the source cell [co, ro] with its
            // neighbours [co, ro+1] and [co+1, ro].
            if (GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 + 300 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC1 || ((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC2 + 300) && (GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC1 + 300))
                || ((GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co, ro] == (int)GridManager.Block.BLOCK_CC3 + 300) && (GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300))
                || ((GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC2 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC2 + 300 || GridManager.Instance.gridData[co, ro + 1] == (int)GridManager.Block.BLOCK_CC1 + 300) && (GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC3 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC1 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC3 + 300 || GridManager.Instance.gridData[co + 1, ro] == (int)GridManager.Block.BLOCK_CC1 + 300)))
            {
                return false;
            }
            lightRotation = 2;
        }
        return true;
    }

    /// <summary>
    /// Looks the tile's name up in COLOR_DEFINE.Color. A name that is not found, or is found past
    /// index 5, counts as 0, so the result always lies in 0–5, the indices used for lightLump,
    /// colorLump and COLOR_DEFINE.Damage.
    /// </summary>
    int CheckedColorIs(GameObject go)
    {
        int index = Array.IndexOf(COLOR_DEFINE.Color, go.name);
        if (index < 0 || index > 5)
        {
            return 0;
        }
        return index;
    }

    /// <summary>
    /// Appends the tile's colour index as a single digit string, such as "2"; unknown names give
    /// "0".
    /// </summary>
    void StoreColor(GameObject go)
    {
        if (CheckedColorIs(go) != -1)
        {
            movements.Add(CheckedColorIs(go).ToString());
        }
    }
    #endregion
    /// <summary>
    /// Drops the carried-over digits and the preview, so the next chain starts matching skills from
    /// scratch; UseSkillId and its snapshot are reset separately by SkillDicClear.
    /// </summary>
    public void SkillClear()
    {
        storeStr = string.Empty;
        skillDic.Clear();
    }

    #region Manager
    /// <summary>
    /// Scores a released chain. Its digits are appended to storeStr and each digit adds its colour
    /// damage. moveList is then walked from shortest movement to longest, because the sort puts the
    /// longest first and the loop runs backwards. Short movements (up to SkillLength) found in this
    /// chain add their damage. The first long movement found anywhere in storeStr, other than
    /// UseSkillId, is consumed and ends the walk. The total is scaled, sent to BossManager.Damage
    /// with the chain's unlocked tiles, and reset.
    /// </summary>
    void MovementManager(GameObject go)
    {        
        chainStr = string.Join(string.Empty, movements.ToArray());
        storeStr = string.Format("{0}{1}", storeStr, chainStr);
        DamagePerK(chainStr);
        movements.Clear();
        // The sort changes the shared moveList in place, so SkillCheck and HasCompleteIsBroken
        // later walk it in this order too.
        MovementsForm.Instance.moveList.Sort((MovementsCon x1, MovementsCon x2) => { return x2.movement.Length - x1.movement.Length; });

        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)//降序
        {
            if (chainStr.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1 && MovementsForm.Instance.moveList[i].movement.ToString().Length <= MovementsForm.Instance.SkillLength)
            {
                Debug.Log("Damage1 :  " + MovementsForm.Instance.moveList[i].damage + MovementsForm.Instance.moveList[i].MMname);
                damage += MovementsForm.Instance.moveList[i].damage;
                movement2Boss.Add(MovementsForm.Instance.moveList[i]);
            }
            // Consuming cuts storeStr after the first occurrence of the movement. With SkillLength
            // 3, movement "1234" and storeStr "5123401", the match starts at 1, startIndex is 5
            // and storeStr becomes "01"; the skill is then entered with full progress.
            if (storeStr.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1 && MovementsForm.Instance.moveList[i].MMid != UseSkillId && MovementsForm.Instance.moveList[i].movement.ToString().Length > MovementsForm.Instance.SkillLength)
            {
                int startIndex = storeStr.IndexOf(MovementsForm.Instance.moveList[i].movement) + MovementsForm.Instance.moveList[i].movement.Length;
                if (startIndex <= storeStr.Length)
                {
                    storeStr = storeStr.Substring(startIndex, (storeStr.Length - startIndex));
                }
                else
                {
                    storeStr = string.Empty;
                }
                AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, MovementsForm.Instance.moveList[i].movement.ToString().Length);
                HasComplete(skillDic);
                movement2Boss.Add(MovementsForm.Instance.moveList[i]);
                break;
            }
        }
        // The preview is rebuilt from the trimmed storeStr into skillDic, which may still hold the
        // entry just added, and shown with the extra true flag; skillDic is emptied at the end.
        SkillCheck(storeStr);
        BossManager.Instance.ShowSkill(skillDic, true);    
        // AttackRatio and the pets' bonus (1 + petAttackRatio) are applied after all additions. For
        // example, 40 with a ratio of 1.5 gives 60, truncated toward zero.
        damage = (int)(MovementsForm.Instance.AttackRatio * (1 + MovementsForm.Instance.petAttackRatio) * damage);
        // Only tiles below 300 go to Damage; locked chain tiles still carry +300 at this point and
        // stay out.
        List<GameObject> finalMoveObj = new List<GameObject>();
        for (int i = 0; i < moveObj.Count; i++)
        {
            if (GridManager.Instance.gridData[int.Parse(moveObj[i].gameObject.transform.parent.parent.name.Substring(3, 1)) - 1, int.Parse(moveObj[i].gameObject.transform.parent.name.Substring(6, 1)) - 1] < 300)
            {
                finalMoveObj.Add(moveObj[i]);
            }

        }

        BossManager.Instance.Damage(damage,finalMoveObj);        

        damage = 0;
        movement2Boss.Clear();
        this.skillDic.Clear();
    }

    /// <summary>
    /// Forgets the skill in use and its storeStr snapshot, so the next SkillCheck treats every
    /// skill alike.
    /// </summary>
    public void SkillDicClear()
    {
        usedSkillSnapshot.Clear();
        UseSkillId = -1;
    }

    /// <summary>
    /// Fills skillDic with progress for str in up to three passes over moveList, each from the last
    /// entry back. Pass one measures UseSkillId against the text after its snapshot; if another
    /// movement ends str, that movement gets full length, every unfinished skill gets 0, and the
    /// method returns. Pass two takes the first other movement found anywhere in str, gives it full
    /// length, and scores unfinished skills on the text after it. Pass three scores each unfinished
    /// long movement by how much of its start matches the end of str.
    /// </summary>
    void SkillCheck(string str)
    {
        bool isOver = false;
        string skillStr = string.Empty;
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)//上一步走中含有技能
            {
                // usedSkillSnapshot keeps the storeStr snapshot from when UseSkillId was taken. It is refreshed
                // whenever skillUsed changes, and progress is measured only on the text after it.
                if (!usedSkillSnapshot.Keys.Contains(UseSkillId) || skillUsedTem != skillUsed)
                {
                    usedSkillSnapshot[UseSkillId] = storeStr;
                    skillUsedTem = skillUsed;
                }
                // A snapshot longer than str (cut by another skill since) no longer applies.
                skillStr = usedSkillSnapshot[UseSkillId].Length <= str.Length ? usedSkillSnapshot[UseSkillId] : string.Empty;
                if (skillStr.Length < str.Length && str.Substring(skillStr.Length).IndexOf(MovementsForm.Instance.moveList[i].movement) != -1)
                {
                    AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, (MovementsForm.Instance.moveList[i].movement.Length));
                    HasComplete(skillDic);
                }
                else
                {
                    // Partial progress is the longest suffix of the new text that starts the
                    // movement; j grows and each hit overwrites the last. For movement "1234" and
                    // new text "512", "2" does not start it, "12" does and "512" does not, so
                    // progress is 2.
                    for (int j = 1; j <= str.Substring(skillStr.Length).Length; j++)
                    {
                        if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(skillStr.Length).Substring(str.Substring(skillStr.Length).Length - j, j)) == 0)
                        {
                            AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                            HasComplete(skillDic);
                        }
                    }
                }

            }
            else if (str.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1 && str.IndexOf(MovementsForm.Instance.moveList[i].movement) + MovementsForm.Instance.moveList[i].movement.Length == str.Length)
            {
                // str must end with the first occurrence of the movement: for "1234" that holds in
                // "51234" but not in "12345".
                AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, (MovementsForm.Instance.moveList[i].movement.Length));
                HasComplete(skillDic);
                // Every skill that isOverSkill does not mark complete is set to 0 here, and the
                // method ends without the later passes.
                for (int j = MovementsForm.Instance.moveList.Count - 1; j >= 0; j--)
                {
                    if ((isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid) && isOverSkill[MovementsForm.Instance.moveList[j].MMid] == false) || (!isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid)))
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[j].MMid, 0);
                    }
                }
                return;
            }
        }
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)
            {
                continue;
            }
            if (str.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1)
            {
                // startIndex is the end of the first match, so skillStrCasual is what was dragged
                // after the skill; movement "12" in "51203" leaves "03".
                int startIndex = str.IndexOf(MovementsForm.Instance.moveList[i].movement) + MovementsForm.Instance.moveList[i].movement.Length;
                if (startIndex <= str.Length)
                {
                    skillStrCasual = str.Substring(startIndex, (str.Length - startIndex));
                }
                AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, (MovementsForm.Instance.moveList[i].movement.Length));
                for (int j = MovementsForm.Instance.moveList.Count - 1; j >= 0; j--)
                {
                    if ((isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid) && isOverSkill[MovementsForm.Instance.moveList[j].MMid] == false) || (!isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid)))
                    {
                        // The bound re-reads skillStrCasual.Length at each step, and HasComplete
                        // can empty that field, which ends the scan early.
                        for (int k = 1; k <= skillStrCasual.Length; k++)
                        {
                            if (MovementsForm.Instance.moveList[j].movement.ToString().IndexOf(skillStrCasual.Substring(skillStrCasual.Length - k, k)) == 0)
                            {
                                AddOrUpSkillDic(MovementsForm.Instance.moveList[j].MMid, k);
                                HasComplete(skillDic);
                            }
                        }
                    }
                }
                return;
            }
        }
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)
            {
                continue;
            }
            // Only long movements (above SkillLength) get partial progress here, and those marked
            // complete in isOverSkill are skipped.
            if (MovementsForm.Instance.moveList[i].movement.ToString().Length > MovementsForm.Instance.SkillLength)
            {
                if (isOverSkill.Values.Contains(true))
                {
                    foreach (object value in from q in isOverSkill where q.Value == true select q.Key)
                    {
                        if (int.Parse(value.ToString()) == MovementsForm.Instance.moveList[i].MMid)
                        {
                            isOver = true;
                        }
                    }
                    if (isOver == true)
                    {
                        isOver = false;
                        continue;
                    }
                }
                // Uses the same suffix rule on the whole str. For movement "340" and str "1234",
                // j=2 gives "34", which starts the movement, and no longer suffix does, so
                // progress is 2.
                for (int j = 1; j <= str.Length; j++)
                {
                    if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(str.Length - j, j)) == 0)
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                        HasComplete(skillDic);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Upsert: the last write for an id wins, so in the suffix loops a later, longer match replaces
    /// an earlier one.
    /// </summary>
    void AddOrUpSkillDic(int id, int value)
    {
        if (skillDic.ContainsKey(id))
        {
            skillDic[id] = value;
        }
        else
        {
            skillDic.Add(id, value);
        }
    }

    /// <summary>
    /// Adds COLOR_DEFINE.Damage for every digit of str and skips "X". str comes from movements, so
    /// it holds only digits and "X"; "12X0" adds Damage[1] + Damage[2] + Damage[0].
    /// </summary>
    void DamagePerK(string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            int colorIndex = -1;
            int.TryParse(str[i].ToString(), out colorIndex);

            if (str[i].ToString() != "X")
            {
                damage += COLOR_DEFINE.Damage[colorIndex];
            }
        }
    }
    #endregion
    /// <summary>
    /// The short wait lets the Destroy calls take effect before the grid refills. Each chain hands
    /// over its own copy of moveObjPos, which is emptied at once for the next chain.
    /// </summary>
    IEnumerator DelayCheck(float t, List<string> positions)
    {
        yield return new WaitForSeconds(t);
        GridManager.Instance.RefreshGridS2B(positions);
    }

    /// <summary>
    /// False after a release that put out at least one fire, until the next release.
    /// </summary>
    public bool FireIsEvolve
    {
        get { return fireIsEvolve; }
    }

    //use to back edge
    [HideInInspector]
    bool fireIsEvolve = true;
    /// <summary>
    /// For each chain tile, checks the neighbours at row-1, col-1, row+1 and col+1 in that order
    /// and handles only the first one with a value in (100, 300) and a child object. That child is
    /// destroyed and the value drops by 100. Above 200 the cell is refreshed with code 11 and stays
    /// in range (250 becomes 150); otherwise its 1-based position is queued for refill (150 becomes
    /// 50). posPutOut keeps the cells already handled in this call, so each is cleared once.
    /// </summary>
    void MoveFireOver(List<GameObject> list)
    {
        posPutOut.Clear();
        List<string> pos = new List<string>();
        foreach (GameObject go in list)
        {
            int row = int.Parse(go.gameObject.transform.parent.parent.name.Substring(3, 1)) - 1;
            int col = int.Parse(go.gameObject.transform.parent.name.Substring(6, 1)) - 1;
            // Indices run 0–6 on both axes in these bound checks.
            if (row - 1 >= 0 && GridManager.Instance.gridData[row - 1, col] > 100 && GridManager.Instance.gridData[row - 1, col] < 300 && GridManager.Instance.grids[row - 1][col].transform.childCount > 0)
            {
                // A neighbour already handled makes this tile skip its remaining directions, not
                // just this one.
                if (posPutOut.Contains(new Vector2(row - 1, col)))
                {
                    continue;
                }
                Destroy(GridManager.Instance.grids[row - 1][col].transform.GetChild(0).gameObject);              
                posPutOut.Add(new Vector2(row - 1, col));
                if (GridManager.Instance.gridData[row - 1, col] > 200 && GridManager.Instance.gridData[row - 1, col] < 300)
                {
                    GridManager.Instance.LumpRefresh(row - 1, col, 11);
                }
                else
                {
                    // Queued positions are 1-based: for a tile at row 3, col 2, the upper
                    // neighbour is at index (2, 2) and is queued as "3,3".
                    pos.Add((row).ToString() + "," + (col + 1).ToString());
                }
                GridManager.Instance.gridData[row - 1, col] -= 100;
                fireIsEvolve = false;
            }
            else if (col - 1 >= 0 && GridManager.Instance.gridData[row, col - 1] > 100 && GridManager.Instance.gridData[row, col - 1] < 300 && GridManager.Instance.grids[row][col - 1].transform.childCount > 0)
            {
                if (posPutOut.Contains(new Vector2(row, col - 1)))
                {
                    continue;
                }
                Destroy(GridManager.Instance.grids[row][col - 1].transform.GetChild(0).gameObject);               
                posPutOut.Add(new Vector2(row, col - 1));
                if (GridManager.Instance.gridData[row, col - 1] > 200 && GridManager.Instance.gridData[row, col - 1] < 300)
                {
                    GridManager.Instance.LumpRefresh(row, col - 1, 11);
                }
                else
                {
                    pos.Add((row + 1).ToString() + "," + (col).ToString());
                }
                GridManager.Instance.gridData[row, col - 1] -= 100;
                fireIsEvolve = false;
            }
            else if (row + 1 <= 6 && GridManager.Instance.gridData[row + 1, col] > 100 && GridManager.Instance.gridData[row + 1, col] < 300 && GridManager.Instance.grids[row + 1][col].transform.childCount > 0)
            {
                if (posPutOut.Contains(new Vector2(row + 1, col)))
                {
                    continue;
                }
                Destroy(GridManager.Instance.grids[row + 1][col].transform.GetChild(0).gameObject);               
                posPutOut.Add(new Vector2(row + 1, col));
                if (GridManager.Instance.gridData[row + 1, col] > 200 && GridManager.Instance.gridData[row + 1, col] < 300)
                {
                    GridManager.Instance.LumpRefresh(row + 1, col, 11);
                }
                else
                {
                    pos.Add((row + 2).ToString() + "," + (col + 1).ToString());
                }
                GridManager.Instance.gridData[row + 1, col] -= 100;
                fireIsEvolve = false;
            }
            else if (col + 1 <= 6 && GridManager.Instance.gridData[row, col + 1] > 100 && GridManager.Instance.gridData[row, col + 1] < 300 && GridManager.Instance.grids[row][col + 1].transform.childCount > 0)
            {
                if (posPutOut.Contains(new Vector2(row, col + 1)))
                {
                    continue;
                }
                Destroy(GridManager.Instance.grids[row][col + 1].transform.GetChild(0).gameObject);                
                posPutOut.Add(new Vector2(row, col + 1));
                if (GridManager.Instance.gridData[row, col + 1] > 200 && GridManager.Instance.gridData[row, col + 1] < 300)
                {
                    GridManager.Instance.LumpRefresh(row, col + 1, 11);
                }
                else
                {
                    pos.Add((row + 1).ToString() + "," + (col + 2).ToString());
                }
                GridManager.Instance.gridData[row, col + 1] -= 100;
                fireIsEvolve = false;
            }

        }

        // The refill for cleared fire runs right away, before the chain tiles are removed and
        // refilled through DelayCheck.
        GridManager.Instance.RefreshGridS2B(pos);
    }

    /// <summary>
    /// Walks dic's keys in insertion order. A key whose progress equals the full length of its
    /// skill in JsonDataManager.skillList is marked complete and stops the walk. Each key met
    /// before that is marked incomplete and clears skillStrCasual and isCasual. For example, {7: 2}
    /// with a four-step skill 7 marks 7 incomplete, while {7: 4} marks it complete.
    /// </summary>
    void HasComplete(Dictionary<int, int> dic, string str = "")
    {
        if (dic != null && dic.Count > 0)
        {
            foreach (int id in dic.Keys)
            {
                if (dic[id] / (float)JsonDataManager.Instance.skillList[id].movement.Length == 1)
                {

                    isOverSkill[id] = true;
                    break;
                }
                isOverSkill[id] = false;
                skillStrCasual = string.Empty;
                isCasual = false;
            }
        }

    }

    /// <summary>
    /// This rebuilds the preview after a backtrack, using the same order of checks as SkillCheck.
    /// A str shorter than storeStr, such as the empty one after a step back onto a locked tile,
    /// gives the skill in use no progress.
    /// </summary>
    void HasCompleteIsBroken(string str)
    {
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)
            {
                // Progress for the skill in use counts only the characters beyond storeStr's
                // length, using the same suffix rule as SkillCheck; this branch does not return,
                // so later passes may set the value again.
                for (int j = 1; j <= str.Length - storeStr.Length; j++)
                {
                    if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(storeStr.Length).Substring(str.Substring(storeStr.Length).Length - j, j)) == 0)
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                        HasComplete(skillDic);
                    }
                }
            }
            else if (str.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1 && str.IndexOf(MovementsForm.Instance.moveList[i].movement) + MovementsForm.Instance.moveList[i].movement.Length == str.Length)
            {
                // A movement that ends str gets full progress, every skill not marked complete
                // gets 0, and the method returns.
                AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, (MovementsForm.Instance.moveList[i].movement.Length));
                HasComplete(skillDic);
                for (int j = MovementsForm.Instance.moveList.Count - 1; j >= 0; j--)
                {
                    if ((isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid) && isOverSkill[MovementsForm.Instance.moveList[j].MMid] == false) || (!isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid)))
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[j].MMid, 0);
                    }
                }
                return;
            }
        }
        // Second pass: gives full progress to the first other movement found anywhere in str and
        // scores unfinished skills on the text after it, as in SkillCheck.
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)
            {
                for (int j = 1; j <= str.Length - storeStr.Length; j++)
                {
                    if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(storeStr.Length).Substring(str.Substring(storeStr.Length).Length - j, j)) == 0)
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                        HasComplete(skillDic);
                    }
                }
            }
            else if (str.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1)
            {
                int startIndex = str.IndexOf(MovementsForm.Instance.moveList[i].movement) + MovementsForm.Instance.moveList[i].movement.Length;
                if (startIndex <= str.Length)
                {
                    skillStrCasual = str.Substring(startIndex, (str.Length - startIndex));
                }
                AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, (MovementsForm.Instance.moveList[i].movement.Length));
                for (int j = MovementsForm.Instance.moveList.Count - 1; j >= 0; j--)
                {
                    if ((isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid) && isOverSkill[MovementsForm.Instance.moveList[j].MMid] == false) || (!isOverSkill.Keys.Contains(MovementsForm.Instance.moveList[j].MMid)))
                    {
                        for (int k = 1; k <= skillStrCasual.Length; k++)
                        {
                            if (MovementsForm.Instance.moveList[j].movement.ToString().IndexOf(skillStrCasual.Substring(skillStrCasual.Length - k, k)) == 0)
                            {
                                AddOrUpSkillDic(MovementsForm.Instance.moveList[j].MMid, k);
                                HasComplete(skillDic);
                            }
                        }
                    }
                }
                return;
            }
        }
        // Third pass: scores every movement except the skill in use and those already inside str
        // by how much of its start matches the end of str. Unlike SkillCheck's third pass, it
        // applies no length limit and no completion filter.
        for (int i = MovementsForm.Instance.moveList.Count - 1; i >= 0; i--)
        {
            if (MovementsForm.Instance.moveList[i].MMid == UseSkillId)
            {
                for (int j = 1; j <= str.Length - storeStr.Length; j++)
                {
                    if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(storeStr.Length).Substring(str.Substring(storeStr.Length).Length - j, j)) == 0)
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                        HasComplete(skillDic);
                    }
                }
            }
            else
            {
                if (str.IndexOf(MovementsForm.Instance.moveList[i].movement) != -1)
                {
                    continue;
                }
                for (int j = 1; j <= str.Length; j++)
                {
                    if (MovementsForm.Instance.moveList[i].movement.ToString().IndexOf(str.Substring(str.Length - j, j)) == 0)
                    {
                        AddOrUpSkillDic(MovementsForm.Instance.moveList[i].MMid, j);
                        HasComplete(skillDic);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears at most one snow cell per call. Neighbours are checked as in MoveFireOver, and once
    /// one cell was handled, the next match ends the whole loop. A value in (600, 700) is refreshed
    /// with code 14 and drops by 100 (650 becomes 550, still snow). A value in (500, 600] drops by
    /// 500 and its 1-based position is queued for refill (550 becomes 50).
    /// </summary>
    void MoveSnowOver(List<GameObject> list)
    {
        bool isMove = false;
        List<string> pos = new List<string>();
        foreach (GameObject go in list)
        {
            int row = int.Parse(go.gameObject.transform.parent.parent.name.Substring(3, 1)) - 1;
            int col = int.Parse(go.gameObject.transform.parent.name.Substring(6, 1)) - 1;
            if (row - 1 >= 0 && GridManager.Instance.gridData[row - 1, col] > 500 && GridManager.Instance.gridData[row - 1, col] < 700 && GridManager.Instance.grids[row - 1][col].transform.childCount > 0)
            {
                if (isMove == true)
                {
                    break;
                }
                Destroy(GridManager.Instance.grids[row - 1][col].transform.GetChild(0).gameObject);
                if (GridManager.Instance.gridData[row - 1, col] > 600 && GridManager.Instance.gridData[row - 1, col] < 700)
                {
                    GridManager.Instance.LumpRefresh(row - 1, col, 14);
                    GridManager.Instance.gridData[row - 1, col] -= 100;
                }
                else
                {
                    pos.Add((row).ToString() + "," + (col + 1).ToString());
                    GridManager.Instance.gridData[row - 1, col] -= 500;
                }
                isMove = true;
            }
            else if (col - 1 >= 0 && GridManager.Instance.gridData[row, col - 1] > 500 && GridManager.Instance.gridData[row, col - 1] < 700 && GridManager.Instance.grids[row][col - 1].transform.childCount > 0)
            {
                if (isMove == true)
                {
                    break;
                }
                Destroy(GridManager.Instance.grids[row][col - 1].transform.GetChild(0).gameObject);
                if (GridManager.Instance.gridData[row, col - 1] > 600 && GridManager.Instance.gridData[row, col - 1] < 700)
                {
                    GridManager.Instance.LumpRefresh(row, col - 1, 14);
                    GridManager.Instance.gridData[row, col - 1] -= 100;
                }
                else
                {
                    pos.Add((row + 1).ToString() + "," + (col).ToString());
                    GridManager.Instance.gridData[row, col - 1] -= 500;
                }
                isMove = true;
            }
            else if (row + 1 <= 6 && GridManager.Instance.gridData[row + 1, col] > 500 && GridManager.Instance.gridData[row + 1, col] < 700 && GridManager.Instance.grids[row + 1][col].transform.childCount > 0)
            {
                if (isMove == true)
                {
                    break;
                }
                Destroy(GridManager.Instance.grids[row + 1][col].transform.GetChild(0).gameObject);
                if (GridManager.Instance.gridData[row + 1, col] > 600 && GridManager.Instance.gridData[row + 1, col] < 700)
                {
                    GridManager.Instance.LumpRefresh(row + 1, col, 14);
                    GridManager.Instance.gridData[row + 1, col] -= 100;
                }
                else
                {
                    pos.Add((row + 2).ToString() + "," + (col + 1).ToString());
                    GridManager.Instance.gridData[row + 1, col] -= 500;
                }
                isMove = true;
            }
            else if (col + 1 <= 6 && GridManager.Instance.gridData[row, col + 1] > 500 && GridManager.Instance.gridData[row, col + 1] < 700 && GridManager.Instance.grids[row][col + 1].transform.childCount > 0)
            {
                if (isMove == true)
                {
                    break;
                }
                Destroy(GridManager.Instance.grids[row][col + 1].transform.GetChild(0).gameObject);
                if (GridManager.Instance.gridData[row, col + 1] > 600 && GridManager.Instance.gridData[row, col + 1] < 700)
                {
                    GridManager.Instance.LumpRefresh(row, col + 1, 14);
                    GridManager.Instance.gridData[row, col + 1] -= 100;
                }
                else
                {
                    pos.Add((row + 1).ToString() + "," + (col + 2).ToString());
                    GridManager.Instance.gridData[row, col + 1] -= 500;
                }
                isMove = true;
            }
        }
        // pos holds at most one position, since only one cell is cleared.
        GridManager.Instance.RefreshGridS2B(pos);
    }

}
