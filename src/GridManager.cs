/*
 * Runs a 7x7 match board in Unity, keeping a code per cell in gridData alongside the cell objects
 * that hold blocks, overlays, backgrounds and ropes. A round starts with BombGrid(), which clears
 * the board, then 0.2s later builds backgrounds, lock pieces and ropes from the codes and drops in
 * colored blocks with a staggered pop. Boss skills (fire, fire spread, water, ice, blood drain)
 * and player blasts destroy blocks or lay overlays and shift a cell's code by whole hundreds, and
 * the refill methods later reduce codes back with % 100 and spawn new blocks into empty block
 * cells. gridData must be assigned before the delayed layout runs, since every per-cell step
 * indexes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yishimu;
using Holoville.HOTween;
using Random = UnityEngine.Random;
using System.Linq;

/// <summary>
/// A cell code is a base value below 100 plus a state in the hundreds, all set in this class:
/// 104-107 first fire stage, 204-207 spread-ready fire, 304-307 ice, 404-407 cleared by water, 504
/// and 604 snow hinders. Base codes 4-7 are the cells that hold a colored block.
/// </summary>
public class GridManager : SingleTonMono<GridManager>
{
	// CheckRope gets (row, col) and tests CC2 on vertical steps, CC3 on sideways ones: 6 rope below, 5 rope to the right, 7 both.
	public enum Block { BLOCK_CC2 = 6, BLOCK_CC3 = 5, BLOCK_CC1 = 7 }
	/// <summary>
	/// Cell parents for the seven board rows; GridsListInit stacks them in order so grids[i][j] is
	/// the same cell as gridData[i, j].
	/// </summary>
	[SerializeField] private GameObject[] gridsRow1, gridsRow2, gridsRow3, gridsRow4, gridsRow5, gridsRow6, gridsRow7;
	/// <summary>
	/// Layout parents with the same indexing, holding each cell's background and lock piece.
	/// </summary>
	[SerializeField] private GameObject[] gridsLO1, gridsLO2, gridsLO3, gridsLO4, gridsLO5, gridsLO6, gridsLO7;
	/// <summary>
	/// Rope slots: lists 0-6 hold the rope to the right of cell (i, j) for j &lt; 6, and lists 7-12
	/// hold the rope below cell (i, j) for i &lt; 6, read as gridsRope[i + 7][j].
	/// </summary>
	[SerializeField]
	private GameObject[] gridsRope1, gridsRope2, gridsRope3, gridsRope4, gridsRope5, gridsRope6, gridsRope7,
	 gridsRope8, gridsRope9, gridsRope10, gridsRope11, gridsRope12, gridsRope13;
	/// <summary>
	/// LOLump is indexed straight by cell code (lock pieces, the code 10 overlay, fire stages,
	/// hinders), and LOLump[10] is also the ice overlay. ropeLump[0] is the sideways rope and
	/// ropeLump[1] the vertical one; waterEffect[0] is placed per column and waterEffect[1] per
	/// row.
	/// </summary>
	[SerializeField]
	private GameObject[] BGLump, LOLump, waterEffect, colorLump, ropeLump;

	[HideInInspector] public int[,] gridData;
	/// <summary>
	/// Zeroed for every cell by DestroyColorLump.
	/// </summary>
	[HideInInspector] public int[,] lockNum = new int[7, 7];
	/// <summary>
	/// Both flags are static and written by the gravity passes and CheckGridOver; a true Checked
	/// makes CheckGridOver return at once.
	/// </summary>
	public static bool Checked8;
	public static bool Checked = false;
	public List<GameObject[]> grids = new List<GameObject[]>();
	[SerializeField] private List<GameObject[]> gridsLO = new List<GameObject[]>();
	[SerializeField] private List<GameObject[]> gridsRope = new List<GameObject[]>();
	/// <summary>
	/// Set true at the start of each RefreshGrid pass and cleared as soon as a block moves or
	/// spawns, so the refill step only runs after a pass where nothing fell.
	/// </summary>
	private bool CheckedNull;
	/// <summary>
	/// Object last placed in each cell (block or overlay), used by DestroyColorLump and
	/// SkillMultiPointBlast.
	/// </summary>
	private GameObject[,] gridsColorStore = new GameObject[7, 7];
	private GameObject[,] gridsLOStore = new GameObject[7, 7];
	private GameObject[,] gridsBGStore = new GameObject[7, 7];
	/// <summary>
	/// Cells promoted to the second fire stage in the current evolve round, so
	/// BossSkillFireContagion does not spread from them in the same round.
	/// </summary>
	private List<Vector2> FireEorC = new List<Vector2>();
	private Vector2 fireE;
	/// <summary>
	/// Blocks moved by the last RefreshGrid pass; the next pass waits 0.2s per moved block, or 0.2s
	/// if none moved.
	/// </summary>
	private int movedBlockCount = 0, index_2 = 0;
	private List<GameObject> water_Eff = new List<GameObject>();
	/// <summary>
	/// Cells emptied by the last water skill, whose codes BossSkillWaterEffectOver lowers by 400
	/// again.
	/// </summary>
	private List<Vector2> waterPos = new List<Vector2>();
	/// <summary>
	/// Candidate cells of the latest random blast, read back by index in GetRandomPos.
	/// </summary>
	private List<Vector2> randomPos = new List<Vector2>();

	/// <summary>
	/// Each value maps to a code band in HinderRemainingNumber.
	/// </summary>
	public enum hinderType
	{
		snow, fire
	}


	void Start()
	{
		GridsListInit();
	}

	void Update()
	{
		// Keyboard shortcuts polled every frame.
		TestKeyWord();
	}

	void OnDisable()
	{
		// Clears ropes, water effects and all spawned cell objects when the component is disabled.
		ReleaseAll();
	}

	/// <summary>
	/// List order is the row index, so each group must be added from first to last.
	/// </summary>
	void GridsListInit()
	{
		grids.Add(gridsRow1);
		grids.Add(gridsRow2);
		grids.Add(gridsRow3);
		grids.Add(gridsRow4);
		grids.Add(gridsRow5);
		grids.Add(gridsRow6);
		grids.Add(gridsRow7);

		gridsLO.Add(gridsLO1);
		gridsLO.Add(gridsLO2);
		gridsLO.Add(gridsLO3);
		gridsLO.Add(gridsLO4);
		gridsLO.Add(gridsLO5);
		gridsLO.Add(gridsLO6);
		gridsLO.Add(gridsLO7);

		gridsRope.Add(gridsRope1);
		gridsRope.Add(gridsRope2);
		gridsRope.Add(gridsRope3);
		gridsRope.Add(gridsRope4);
		gridsRope.Add(gridsRope5);
		gridsRope.Add(gridsRope6);
		gridsRope.Add(gridsRope7);
		gridsRope.Add(gridsRope8);
		gridsRope.Add(gridsRope9);
		gridsRope.Add(gridsRope10);
		gridsRope.Add(gridsRope11);
		gridsRope.Add(gridsRope12);
		gridsRope.Add(gridsRope13);
	}

	//战斗初始化
	void GirdsInit(int i, int j)
	{
		// Codes are reduced first so the background and rope steps see the base code of a cell
		// left over from an earlier round.
		GridDataInit(i, j);
		GridBGInit(i, j);
		GridArraysInit(i, j);
	}

	void GridDataInit(int i, int j)
	{
		// Drops the state hundreds from codes above 100: 504 becomes 4 and 207 becomes 7; codes up
		// to 100 stay as they are.
		gridData[i, j] = (gridData[i, j] > 100 ? gridData[i, j] % 100 : gridData[i, j]);
	}

	void GridBGInit(int i, int j)
	{
		// Checkerboard: cells where row plus column is even, such as (0,0) and (1,1), get
		// BGLump[0], and (0,1) gets BGLump[1].
		if ((i + j) % 2 == 0)
		{
			gridsBGStore[i, j] = Instantiate(BGLump[0], gridsLO[i][j].transform);
		}
		else
		{
			gridsBGStore[i, j] = Instantiate(BGLump[1], gridsLO[i][j].transform);
		}
	}

	//绳子数据初始化
	void GridArraysInit(int i, int j)
	{
		// Codes 8, 9 and 13 take the LOLump piece of the same index, kept so DestroyColorLump can
		// remove it.
		if (gridData[i, j] == 8 || gridData[i, j] == 9 || gridData[i, j] == 13)
		{
			gridsLOStore[i, j] = Instantiate(LOLump[gridData[i, j]], gridsLO[i][j].transform);
		}

		// Codes 1 and 5 get a rope to the right, 2 and 6 one below, 3 and 7 both; the j < 6 and i
		// < 6 checks drop ropes that would leave the board, so a code 7 at (6,3) only gets its
		// rope to the right.
		if (j < 6 && (gridData[i, j] == 5 || gridData[i, j] == 1))
		{
			Instantiate(ropeLump[0], gridsRope[i][j].transform);
		}
		else if (i < 6 && (gridData[i, j] == 6 || gridData[i, j] == 2))
		{
			Instantiate(ropeLump[1], gridsRope[i + 7][j].transform);
		}
		else if (i < 6 || j < 6)
		{
			if (gridData[i, j] == 7 || gridData[i, j] == 3)
			{
				if (j < 6)
				{
					Instantiate(ropeLump[0], gridsRope[i][j].transform);
				}
				if (i < 6)
				{
					Instantiate(ropeLump[1], gridsRope[i + 7][j].transform);
				}
			}
		}

	}//用来区分枷锁

	/// <summary>
	/// Turns raw hinder codes into state codes with their overlay as the stored object: 14 becomes
	/// 504, 15 becomes 604, 11 becomes 104 and 12 becomes 204. It runs after GridDataInit, so a
	/// state code from a previous round is already reduced to its base before this check.
	/// </summary>
	void GridHinderInit(int i, int j)
	{
		if (gridData[i, j] >= 14 && gridData[i, j] <= 15)
		{
			GameObject hazard = Instantiate(LOLump[gridData[i, j]], grids[i][j].transform);
			gridData[i, j] = gridData[i, j] == 14 ? 504 : 604;
			gridsColorStore[i, j] = hazard;
		}

		if (gridData[i, j] >= 11 && gridData[i, j] <= 12)
		{
			GameObject hazard = Instantiate(LOLump[gridData[i, j]], grids[i][j].transform);
			gridData[i, j] = gridData[i, j] == 11 ? 104 : 204;
			gridsColorStore[i, j] = hazard;
		}
	}

	// 直接释放所有
	void ReleaseAll()
	{
		// Ropes go first, then water effects and water codes, then blocks, overlays and
		// backgrounds.
		FireTheLump();
		BossSkillWaterEffectOver(); //水效果
		DestroyColorLump();
	}

	void FireTheLump() //取消释放绳子
	{
		for (int i = 0; i < gridsRope.Count; i++)
		{
			for (int j = 0; j < gridsRope[i].Length; j++)
			{
				if (gridsRope[i][j].transform.childCount > 0)
				{
					// Walks each rope slot's children from last to first and destroys them all.
					for (int k = gridsRope[i][j].transform.childCount - 1; k >= 0; k--)
					{
						Destroy(gridsRope[i][j].transform.GetChild(k).gameObject);
					}
				}
			}
		}
	}

	public void BossSkillWaterEffectOver()
	{
		foreach (GameObject effect in water_Eff)
		{
			Destroy(effect);
		}

		// Restores water-cleared cells, e.g. 405 back to 5; a repeated entry does nothing more
		// because its code is no longer above 400.
		if (waterPos.Count > 0)
		{
			foreach (Vector2 t in waterPos)
			{
				int i = (int)t.x, j = (int)t.y;
				if (gridData[i, j] > 400)
				{
					gridData[i, j] -= 400;
				}
			}
		}
	}


	void DestroyColorLump()
	{
		for (int i = 0; i < 7; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				if (gridsColorStore[i, j] != null)
				{
					Destroy(gridsColorStore[i, j].gameObject);
					// A cell can hold a block with an overlay above it as second child, such as
					// code 10 after BronColorLump, so that child is removed too.
					if (grids[i][j].transform.childCount > 1)
					{
						Destroy(grids[i][j].transform.GetChild(1).gameObject);
					}
				}

				if (gridsLOStore[i, j] != null)
				{
					Destroy(gridsLOStore[i, j].gameObject);
				}

				if (gridsBGStore[i, j] != null)
				{
					Destroy(gridsBGStore[i, j]);
				}

				lockNum[i, j] = 0;
			}
		}
		Checked = false;
	}

	void GridDataControl()
	{
		// Replaces gridData with a fixed 7x7 layout, rows indexed by i and columns by j.
		gridData = new int[,] {
			{ 6, 6, 5, 4, 4, 6, 4}, { 4, 4, 5, 4, 5, 4, 4 }, { 4,4,6,8,5,4,4},{4,6,8,9,8,4,4},{4,6,6,8,4,7,6},{4,4,4,5,4,4,4},{4,4,4,10,4,4,4}
		};
	}

	/// <summary>
	/// Changes the prefab sprites, so it only affects backgrounds instantiated after the call.
	/// </summary>
	public void SetBGLump(Sprite red, Sprite white)
	{
		BGLump[0].GetComponent<UnityEngine.UI.Image>().sprite = red;
		BGLump[1].GetComponent<UnityEngine.UI.Image>().sprite = white;
	}

	void GreateGridLayOut()
	{
		for (int i = 0; i < gridsLO.Count; i++)
		{
			for (int j = 0; j < gridsLO[i].Length; j++)
			{
				GirdsInit(i, j);
				GridHinderInit(i, j);
			}
		}
		// Once every cell is built, asks the interlude object to close its panel via SendMessage.
		SingleTonMono<BasicScene>.Instance.interlude.SendMessage("ClosePanel");
	}

	void CreateGridColor()
	{
		// One delay pattern (0-5) is picked for the whole board, so all blocks pop in as a single
		// wave.
		int n = Random.Range(0, 6);
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				// Obstacle 10 also starts with a block, under its overlay (see BronColorLump).
				if ((gridData[i, j] >= 4 && gridData[i, j] <= 7) || gridData[i, j] == 10)
				{
					// On levels 1 and 2 two spawners start per cell with the same delay; each
					// spawner returns early on an occupied cell, so whichever runs first places
					// the only block.
					if (MissionControl.Instance.currentLevel == 1||MissionControl.Instance.currentLevel==2)
					{
						StartCoroutine(Delay2BronInit(i, j, 0.01f, n, true));
					}
					StartCoroutine(Delay2BronInit(i, j, 0.01f, n, false));
				}
			}
		}
	}

	//new Grid
	public void BombGrid()
	{
		ReleaseAll();
		// Destroy in ReleaseAll takes effect at the end of the frame, so the delay lets the
		// spawners' child counts see empty cells.
		Invoke("GreateGridLayOut", 0.2f);
		Invoke("CreateGridColor", 0.2f);
		ElimMouseMoveControl.Instance.SkillDicClear();
	}

	// 随机弹出色块
	public void BombGrid(int num)
	{
		// Picks num random cells, skipping cells already hit. A cell with more than one child only
		// loses its top child and adds no damage, while a cell with exactly one child loses its
		// block, adds base damage and is queued for respawn; empty cells use up a pick with no
		// effect.
		int damage = 0;
		List<string> list = new List<string>();
		List<GameObject> chips = new List<GameObject>();
		for (int i = 0; i < num; i++)
		{
			int id1 = UnityEngine.Random.Range(0, 7);
			int id2 = UnityEngine.Random.Range(0, 7);
			// Keys are 1-based "row,col" strings that Delay2Bron parses back to 0-based indices.
			if (list.Contains((id1 + 1) + "," + (id2 + 1)))
			{
				i--;
			}
			else if (grids[id1][id2].transform.childCount > 1)
			{
				Destroy(grids[id1][id2].transform.GetChild(1).gameObject);
			}
			else if (grids[id1][id2].transform.childCount == 1)
			{
				chips.Add(grids[id1][id2].transform.GetChild(0).gameObject);
				list.Add((id1 + 1) + "," + (id2 + 1));
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
				damage += COLOR_DEFINE.Damage[0];
			}
		}

		DamageRandom(ref damage);

		damage = (int)(damage * MovementsForm.Instance.AttackRatio);
		BossManager.Instance.Damage(damage, chips, false);
		RefreshGridS2B(list);
	}

	/// <summary>
	/// Draws a value between damage / 1.5 and damage * 1.5 and truncates it, so 30 becomes
	/// something from 20 to 45 and 0 stays 0.
	/// </summary>
	void DamageRandom(ref int damage)
	{
		float max = damage * 1.5f;
		float min = damage / 1.5f;
		damage = (int)(Random.Range(min, max));
	}

	bool IsHaveLump()
	{
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				// Checks the code only, whether or not the cell currently holds a block.
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns num plus the number of block cells (codes 4-7) on the board that hold a block, the
	/// only cells the fire and ice loops pick.
	/// </summary>
	int IsHaveLump(int num)
	{
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Sets fire to up to n random filled block cells, capped at the number of filled ones. The
	/// else branch retries, so each counted pick lands on a valid cell.
	/// </summary>
	public void BossSkillFire(int n)
	{
		int filledCount = 0;
		filledCount = IsHaveLump(filledCount);
		if (filledCount <= 0)
		{
			return;
		}

		int picked = 0;
		// A miss decrements picked and the step below increments it again, so only hits count
		// toward min(n, filledCount).
		while (picked < (n < filledCount ? n : filledCount))
		{
			int id1 = UnityEngine.Random.Range(0, 7);
			int id2 = UnityEngine.Random.Range(0, 7);
			if (gridData[id1, id2] >= 4 && gridData[id1, id2] <= 7 && grids[id1][id2].transform.childCount > 0)
			{
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
				// The code moves from 4-7 to 104-107, which takes the cell out of the pick test,
				// so it cannot be picked twice.
				gridData[id1, id2] += 100;
				gridsColorStore[id1, id2] = Instantiate(LOLump[11], grids[id1][id2].transform);
			}
			else
			{
				picked--;
			}

			picked++;
		}
	}

	public void LumpRefresh(int i, int j, int type)
	{
		// The overlay fades in from fully transparent over 0.5s and becomes the cell's stored
		// object.
		GameObject overlay = Instantiate(LOLump[type], grids[i][j].transform); //添加transparent效果
		HOTween.From(overlay.GetComponent<UnityEngine.UI.Image>(), 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, 0)));
		gridsColorStore[i, j] = overlay;
	}
	//火灾后蔓延，判断是否有火的...
	public void BossSkillFireEvolve()
	{
		// Each cell with a first-stage fire code (101-199) and a child is promoted to 201-299 with
		// the LOLump[12] overlay, and is recorded in FireEorC. Contagion then spreads only from
		// older second-stage cells, and the record is cleared for the next round.
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				// Each cell listed in posPutOut is skipped once and its entry removed, so it is
				// not promoted this round.
				if (ElimMouseMoveControl.Instance.posPutOut.Count > 0)
				{
					Vector2 v = new Vector2(i, j);
					if (ElimMouseMoveControl.Instance.posPutOut.Contains(v))
					{
						ElimMouseMoveControl.Instance.posPutOut.RemoveAt(ElimMouseMoveControl.Instance.posPutOut.IndexOf(v));
						continue;
					}

				}
				if (gridData[i, j] > 100 && gridData[i, j] < 200 && grids[i][j].transform.childCount > 0)
				{
					// The first-stage overlay at child 0 is destroyed before the second-stage one
					// is added.
					Destroy(grids[i][j].transform.GetChild(0).gameObject);
					gridData[i, j] += 100;
					//boss火灾特效更新
					gridsColorStore[i, j] = Instantiate(LOLump[12], grids[i][j].transform);
					fireE.x = i;
					fireE.y = j;
					FireEorC.Add(fireE);
				}
			}
		}
		BossSkillFireContagion();
		FireEorC.Clear();
	}

	//火灾首轮蔓延 FireEorC
	public void BossSkillFireContagion()
	{
		// Each second-stage fire cell (201-299) not promoted this round sets one random filled
		// block neighbour on fire. A missed direction runs the same cell again through j-- and
		// continue until a valid neighbour is drawn.
		int r = 0, c = 0;
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				fireE.x = i;
				fireE.y = j;
				if (gridData[i, j] > 200 && gridData[i, j] < 300 && !FireEorC.Contains(fireE))
				{
					// This check guarantees that some neighbour holds a block with a block code, the
					// only kind the retry below picks. Without it, the retry would never find a target.
					if ((i + 1 < 7 && (gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7) && grids[i + 1][j].transform.childCount > 0) || (i - 1 >= 0 && (gridData[i - 1, j] >= 4 && gridData[i - 1, j] <= 7) && grids[i - 1][j].transform.childCount > 0) || (j + 1 < 7 && (gridData[i, j + 1] >= 4 && gridData[i, j + 1] <= 7) && grids[i][j + 1].transform.childCount > 0) || (j - 1 >= 0 && (gridData[i, j - 1] >= 4 && gridData[i, j - 1] <= 7) && grids[i][j - 1].transform.childCount > 0))
					{
						switch (UnityEngine.Random.Range(0, 4))
						{
							case 0:
								r = i + 1 > 6 ? -1 : i + 1;
								c = j;
								break;
							case 1:
								r = i - 1 < 0 ? -1 : i - 1;
								c = j;
								break;
							case 2:
								r = i;
								c = j + 1 > 6 ? -1 : j + 1;
								break;
							case 3:
								r = i;
								c = j - 1 < 0 ? -1 : j - 1;
								break;
						}

						// Off-board directions are marked by -1 in r or c.
						if (r < 0 || c < 0)
						{
							j--;
							continue;
						}
						else if (gridData[r, c] < 4 || gridData[r, c] > 7 || grids[r][c].transform.childCount == 0)
						{
							j--;
							continue;
						}
						else
						{
							Destroy(grids[r][c].transform.GetChild(0).gameObject);
							// The neighbour's code moves from 4-7 to 104-107, so it gets a
							// first-stage overlay and does not spread again in the same pass.
							gridData[r, c] += 100;
							GameObject fire = null;
							if (gridData[r, c] > 200 && gridData[r, c] < 300)
							{
								fire = Instantiate(LOLump[12], grids[r][c].transform);
							}
							else if (gridData[r, c] > 100 && gridData[r, c] < 200)
							{
								fire = Instantiate(LOLump[11], grids[r][c].transform);
							}
							gridsColorStore[r, c] = fire;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clones the effect prefabs at their prefab position shifted 0.16 units per index, down for
	/// rows and right for columns; row 3 sits 0.48 units lower.
	/// </summary>
	public void BossSkillWaterEffect(List<int> row, List<int> col)
	{
		if (row != null && row.Count != 0)
		{
			foreach (int v in row)
			{
				water_Eff.Add(Instantiate(waterEffect[1]));
				Vector3 t = waterEffect[1].transform.position;
				t.y -= 0.16f * v;
				water_Eff[water_Eff.Count - 1].transform.position = t;
			}
		}

		if (col != null && col.Count != 0)
		{
			foreach (int v in col)
			{
				water_Eff.Add(Instantiate(waterEffect[0]));
				Vector3 t = waterEffect[0].transform.position;
				t.x += 0.16f * v;
				water_Eff[water_Eff.Count - 1].transform.position = t;
			}
		}
	}

	void WaterEliminateLump(int r, int c)
	{
		if (grids[r][c].transform.childCount > 0)
		{
			// Removes every child of the cell. The code < 100 guard adds 400 once even when there
			// are several children: 5 becomes 405 and the next child sees a code above 100.
			for (int k = grids[r][c].transform.childCount; k > 0; k--)
			{
				Destroy(grids[r][c].transform.GetChild(k - 1).gameObject);
				if (gridData[r, c] < 100)
				{
					gridData[r, c] += 400;
				}
			}
			waterPos.Add(new Vector2(r, c));
		}
	}

	public void BossSkillWater(List<int> row, List<int> col)
	{
		// A new list each call, so BossSkillWaterEffectOver only restores cells from the latest
		// water skill.
		waterPos = new List<Vector2>();
		if (row != null && row.Count != 0)
		{
			foreach (int n in row)
			{
				for (int i = 0; i < grids[n].Length; i++)
				{
					WaterEliminateLump(n, i);
				}
			}
		}
		if (col != null && col.Count != 0)
		{
			foreach (int n in col)
			{
				// A cell where a row and a column cross is visited twice. Its children are still
				// present until frame end, so it is listed twice, but the +400 guard changes its
				// code only once.
				for (int i = 0; i < grids[n].Length; i++)
				{
					WaterEliminateLump(i, n);
				}
			}
		}
	}

	/// <summary>
	/// Freezes up to n random filled block cells, capped at the filled count. The block itself
	/// stays and gets an ice overlay; the code moves from 4-7 to 304-307.
	/// </summary>
	public void BossSkillIce(int n)
	{
		int filledCount = 0;
		filledCount = IsHaveLump(filledCount);
		if (filledCount <= 0)
		{
			return;
		}

		int picked = 0;
		while (picked < (n < filledCount ? n : filledCount))
		{
			int id1 = UnityEngine.Random.Range(0, 7);
			int id2 = UnityEngine.Random.Range(0, 7);
			if (gridData[id1, id2] >= 4 && gridData[id1, id2] <= 7 && grids[id1][id2].transform.childCount > 0)
			{
				// The block stays and the code moves to 304-307, which also removes the cell from
				// the pick test.
				gridData[id1, id2] += 300;
				Instantiate(LOLump[10], grids[id1][id2].transform);
			}
			else
			{
				picked--;
			}

			picked++;
		}
	}

	/// <summary>
	/// Returns true while any cell is still in a fire stage (codes 101-299), and false once none
	/// is.
	/// </summary>
	public bool BossSkillFireIsOver()
	{
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] > 100 && gridData[i, j] < 300)
				{
					return true;
				}
			}
		}
		return false;
	}

	//每回合吸血
	public void BossSkillAddBlood(string name, out int num)
	{
		num = 0;
		List<string> list = new List<string>();
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				// Only filled block cells whose block object's name equals name are removed; num
				// returns how many.
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0 && grids[i][j].transform.GetChild(0).gameObject.name == name)
				{
					Destroy(grids[i][j].transform.GetChild(0).gameObject);
					list.Add((i + 1) + "," + (j + 1));
					num++;
				}
			}
		}
		// The emptied cells are refilled one by one over two seconds.
		RefreshGridS2B(list);
	}

	//消除-- 左边倒序，从下往上,waterorfire
	public void RefreshGridS2B(bool isWater = false)
	{
		// Scans bottom-up, right to left, and gives each empty block cell a fresh random block
		// after reducing its code. With isWater, codes 300-500 keep their state, so a
		// water-cleared 405 stays empty until BossSkillWaterEffectOver, while without it 405
		// becomes 5 and is refilled.
		for (int i = grids.Count - 1; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				if (grids[i][j].transform.childCount == 0)
				{
					if (isWater)
					{
						if (gridData[i, j] < 300 || gridData[i, j] > 500)
						{
							GridDataInit(i, j);
						}
					}
					else
					{
						GridDataInit(i, j);
					}
					if (gridData[i, j] >= 4 && gridData[i, j] <= 7)
					{
						int num = Random.Range(0, colorLump.Length);
						GameObject lump = Instantiate(colorLump[num], grids[i][j].transform);
						gridsColorStore[i, j] = lump;
						S2BCreateObjHotween(lump);
					}
				}
			}
		}
	}

	//消除后刷新
	public void RefreshGridS2B(List<string> m)
	{
		// One delayed respawn per key, with staggered delays computed in Delay2Bron.
		for (int i = 0; i < m.Count; i++)
		{
			StartCoroutine(Delay2Bron(m, i, 2.0f));
		}
	}

	//实现延时消失，移除空缺
	IEnumerator RefreshGrid()
	{
		// Waits 0.2s per block moved last pass, then runs one gravity pass in which rowcolNum[j]
		// is the lowest empty target row in column j. If nothing moved, it refills empty block
		// cells, then rechecks the board.
		yield return new WaitForSeconds(0.2f * (movedBlockCount == 0 ? 1 : movedBlockCount));
		movedBlockCount = 0;

		CheckedNull = true;
		Dictionary<int, int> rowcolNum = new Dictionary<int, int>();

		//从下往上，依次遍历，实现下落
		for (int i = grids.Count - 2; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				// Records row i + 1 as column j's target when it is an empty block cell under a
				// cell whose code is below 8.
				if (grids[i + 1][j].transform.childCount == 0 && !rowcolNum.ContainsKey(j) && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] < 8)
				{
					rowcolNum.Add(j, i + 1);
					Checked = false;
				}
				else if (grids[i + 1][j].transform.childCount == 0 && rowcolNum.ContainsKey(j) && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] < 8 && gridData[i + 2, j] >= 8)
				{
					rowcolNum[j] = i + 1;
					Checked = false;
				}
				else if (grids[i + 1][j].transform.childCount == 0 && rowcolNum.ContainsKey(j) && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] < 8)
				{
					rowcolNum[j] = i + 1;
					Checked = false;
				}

				// Normal fall: moves row i's block into the target, then post-decrements the
				// target so the next block lands one row higher; e.g. target 6 receives the block
				// and becomes 5. The tween slides it to the cell centre.
				if (grids[i + 1][j].transform.childCount == 0 && grids[i][j].transform.childCount != 0 && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && rowcolNum.ContainsKey(j) && gridData[rowcolNum[j], j] < 8)  //正常情况
				{
					CheckedNull = false;
					grids[i][j].transform.GetChild(0).SetParent(grids[rowcolNum[j]--][j].transform);
					HOTween.To(grids[rowcolNum[j] + 1][j].transform.GetChild(0).transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
					gridsColorStore[rowcolNum[j] + 1, j] = grids[rowcolNum[j] + 1][j].transform.GetChild(0).gameObject;
					movedBlockCount++;
				}
				else if (grids[i + 1][j].transform.childCount == 0 && (i - 1) >= 0 && gridData[i, j] >= 0 && gridData[i, j] <= 3 && gridData[i - 1, j] >= 4 && gridData[i - 1, j] <= 7 && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && grids[i - 1][j].transform.childCount != 0 && rowcolNum.ContainsKey(j))  //带跳跃的情况 ,绳子至少隔二格，只能隔一个绳子【此处绳子隔1】
				{
					CheckedNull = false;
					grids[i - 1][j].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
					HOTween.To(grids[rowcolNum[j]][j].transform.GetChild(0).transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
					rowcolNum[j] -= 2;
					gridsColorStore[rowcolNum[j] + 2, j] = grids[rowcolNum[j] + 2][j].transform.GetChild(0).gameObject;
				}
				else if (grids[i + 1][j].transform.childCount == 0 && (i - 2) >= 0 && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] >= 0 && gridData[i, j] <= 3 && gridData[i - 1, j] >= 4 && gridData[i - 1, j] <= 7 && gridData[i - 2, j] >= 4 && gridData[i - 2, j] <= 7 && grids[i - 2][j].transform.childCount != 0 && rowcolNum.ContainsKey(j))//带跳跃的情况 ,绳子至少隔二格，只能隔一个绳子【此处绳子隔2】
				{
					CheckedNull = false;
					grids[i - 2][j].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
					HOTween.To(grids[rowcolNum[j]][j].transform.GetChild(0).transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
					rowcolNum[j] -= 2;
					gridsColorStore[rowcolNum[j] + 2, j] = grids[rowcolNum[j] + 2][j].transform.GetChild(0).gameObject;
				}
				else if (grids[i + 1][j].transform.childCount == 0 && (i - 2) >= 0 && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] >= 0 && gridData[i, j] <= 3 && gridData[i - 1, j] >= 0 && gridData[i - 1, j] <= 3 && gridData[i - 2, j] >= 4 && gridData[i - 2, j] <= 7 && grids[i - 2][j].transform.childCount != 0 && rowcolNum.ContainsKey(j))//带跳跃的情况 ,绳子至少隔二格，只能隔一个绳子【此处绳子隔3】
				{
					CheckedNull = false;
					grids[i - 2][j].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
					HOTween.To(grids[rowcolNum[j]][j].transform.GetChild(0).transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
					rowcolNum[j] -= 3;
					gridsColorStore[rowcolNum[j] + 3, j] = grids[rowcolNum[j] + 3][j].transform.GetChild(0).gameObject;
				}
			}
		}

		if (CheckedNull)  //补色
		{
			for (int i = grids.Count - 1; i >= 0; i--) //从下往上
			{
				for (int j = grids[i].Length - 1; j >= 0; j--)
				{
					if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7)
					{
						bool isLocker = false; //能否刷新

						// Any code of 8 or more anywhere above in the column keeps the cell from
						// being refilled here; Reset8 fills such cells sideways instead.
						for (int k = 1; k < 7; k++)
						{
							if (i - k >= 0 && gridData[i - k, j] >= 8)
							{
								isLocker = true;
							}
						}
						if (!isLocker)
						{
							CheckedNull = false;
							int num = Random.Range(0, colorLump.Length);
							GameObject lump = Instantiate(colorLump[num], grids[i][j].transform); //新色块从上往下刷
							gridsColorStore[i, j] = lump;
							HOTween.From(lump.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
						}
					}
				}
			}
		}

		yield return new WaitForSeconds(0.2f);
		// Checked is cleared so CheckGridOver runs its scan instead of returning early.
		Checked = false;
		CheckGridOver();
	}

	IEnumerator Reset8()
	{
		yield return new WaitForSeconds(0.2f);
		Dictionary<int, int> rowcolNum = new Dictionary<int, int>();
		for (int i = grids.Count - 2; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				// Records only the first empty block cell under a code of 8 or more for each
				// column.
				if (grids[i + 1][j].transform.childCount == 0 && !rowcolNum.ContainsKey(j) && gridData[i + 1, j] >= 4 && gridData[i + 1, j] <= 7 && gridData[i, j] >= 8)
				{
					rowcolNum.Add(j, i + 1);
				}

				//判断下落7号方块
				if (grids[i + 1][j].transform.childCount == 0 && (i - 1) >= 0 && (j - 1) >= 0 && (j + 1) <= 6 && gridData[i, j] >= 8)
				{
					if ((gridData[i, j - 1] >= 4 && gridData[i, j - 1] <= 7) || (gridData[i, j + 1] >= 4 && gridData[i, j + 1] <= 7))
					{
						if (grids[i][j - 1].transform.childCount != 0 || grids[i][j + 1].transform.childCount != 0)
						{
							if (rowcolNum.ContainsKey(j) && rowcolNum[j] == i + 1)
							{
								if (grids[i][j + 1].transform.childCount != 0 && grids[i][j - 1].transform.childCount != 0)
								{
									int t = Random.Range(0, 100);
									if (t < 50)
									{
										grids[i][j + 1].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
									}
									else
									{
										grids[i][j - 1].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
									}
								}

								else if (grids[i][j + 1].transform.childCount != 0)
								{
									grids[i][j + 1].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
								}
								else if (grids[i][j - 1].transform.childCount != 0)
								{
									grids[i][j - 1].transform.GetChild(0).SetParent(grids[rowcolNum[j]][j].transform);
								}

								HOTween.To(grids[rowcolNum[j]][j].transform.GetChild(0).transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)));
								gridsColorStore[rowcolNum[j], j] = grids[rowcolNum[j]][j].transform.GetChild(0).gameObject;
							}
						}
					}
				}
			}
		}
		// Checked is set before CheckGridOver is called, so that call returns at once.
		Checked = true;
		yield return new WaitForSeconds(0.2f);
		CheckGridOver();
	}

	//向上遍历 退出遍历
	void CheckGridOver()
	{
		// Scans bottom-up; in each row the scan stops at the first empty block cell, read right to
		// left. If the cell above has code 8 or more, Checked8 is set, Checked is cleared and the
		// whole scan ends. Otherwise Checked is set and the next row up is scanned.
		if (Checked)
		{
			return;
		}

		Checked8 = false;
		Checked = false;
		for (int i = grids.Count - 1; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7 && (i - 1) >= 0 && gridData[i - 1, j] >= 8)
				{
					//检测到边界障碍
					Checked8 = true;
					Checked = false;
					break;
				}
				else if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7 && (i - 1) >= 0 && gridData[i - 1, j] < 8)
				{
					Checked8 = false;
					Checked = true;
					break;
				}
				else if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7 && i == 0)
				{
					Checked8 = false;
					Checked = true;
				}
			}
			if (Checked8)
			{
				break;
			}
		}
	}

	//判断代检测位置
	void CheckGridOverS2B()
	{
		for (int i = grids.Count - 1; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				// Sets Checked if any block cell is empty and never clears it.
				if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7)
				{
					Checked = true;
				}
			}
		}
	}

	IEnumerator Delay2Bron(List<string> m, int index, float time)
	{
		int i = 0, j = 0;
		float t = 0, n = 0;
		for (int k = 1; k <= m.Count; k++)
		{
			// n sums 1 to the count: with 4 keys and 2s, n is 10 and t is 0.2, so the keys wait 0,
			// 0.2, 0.4 and 0.6 seconds.
			n += k;
		}
		t = time / n;
		yield return new WaitForSeconds(t * index);
		i = int.Parse(m[index].Split(',')[0]) - 1;
		j = int.Parse(m[index].Split(',')[1]) - 1;
		BronColorLump(i, j);
	}

	IEnumerator Delay2BronInit(int i, int j, float t, int randomNum, bool isStu = false)
	{
		int a = 1;
		// Each pattern gives a step count per cell; e.g. pattern 0 gives cell (2,3) 15 steps, or
		// 0.15s, and pattern 1 starts row 0 and column 0 at once.
		switch (randomNum)
		{
			case 0:
				a = i * 6 + j;
				break;
			case 1:
				a = i * j;
				break;
			case 2:
				a = i + j * 6;
				break;
			case 3:
				a = i * (6 - j);
				break;
			case 4:
				a = (6 - i) * (6 - j);
				break;
			case 5:
				a = (6 - i) * j;
				break;
		}
		yield return new WaitForSeconds(t * a);
		if (isStu)
		{
			BronColorLumpStu(i, j);
		}
		else
		{
			BronColorLump(i, j, true);
		}
	}

	void BronColorLump(int i, int j, bool init = false)
	{
		if (grids[i][j].transform.childCount > 0)
		{
			return;
		}
		int num = Random.Range(0, colorLump.Length);
		GameObject lump = Instantiate(colorLump[num], grids[i][j].transform);
		S2BCreateObjHotween(lump);
		gridsColorStore[i, j] = lump;
		// Only during the opening fill does a code 10 cell get its overlay on top of the new
		// block, as second child.
		if (gridData[i, j] == 10 && init)
		{
			Instantiate(LOLump[gridData[i, j]], grids[i][j].transform);
		}

	}

	void BronColorLumpStu(int i, int j)
	{
		if (grids[i][j].transform.childCount > 0)
		{
			return;
		}
		int num;
		// Even columns get colorLump[2] and odd ones colorLump[3], giving vertical stripes.
		if (j == 0 || j == 2 || j == 4 || j == 6)
		{
			num = 2;
		}
		else
		{
			num = 3;
		}

		GameObject lump = Instantiate(colorLump[num], grids[i][j].transform);
		S2BCreateObjHotween(lump);
		gridsColorStore[i, j] = lump;
	}

	void S2BCreateObjHotween(GameObject o)
	{
		// Grows from zero while pushing toward 1.2, then settles to 1 after 0.3s, so the pop takes
		// about 0.6s.
		HOTween.From(o.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)));
		HOTween.To(o.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)));
		HOTween.To(o.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Delay(0.3f));
	}

	#region PlayerSkill
	//多点爆破
	public void SkillMultiPointBlast(int i, int j)
	{
		if (i >= 0 && j >= 0 && i < 7 && j < 7)
		{
			// Block codes and the fire, ice and snow bands qualify; only the stored object is
			// destroyed and the code is left as it is.
			if (gridData[i, j] >= 4 && gridData[i, j] <= 7
				|| (gridData[i, j] > 100 && gridData[i, j] < 400) || (gridData[i, j] > 500 && gridData[i, j] < 700))
			{
				if (gridsColorStore[i, j] != null)
				{
					Destroy(gridsColorStore[i, j]);
				}
			}
		}

	}


	//玩家技能随机爆破
	public void PlayerSkillRandomBlast(int n)
	{
		// Collects the filled block cells. If none exist it only refreshes; if there are no more
		// than n it blasts all of them; otherwise it blasts n distinct random ones. The refill and
		// skill shade close follow after 0.35s.
		randomPos.Clear();
		int num = 0;
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0)
				{
					num++;
					randomPos.Add(new Vector2(i, j));
				}
			}
		}

		if (num <= 0)
		{
			StartCoroutine(WaitRefresh(0.35f));
			return;
		}
		if (num <= n)
		{
			RandomBlastBoom(num, randomPos);
		}
		else
		{
			int[] indices = new int[n];
			// Indices are drawn from 0 to Count - 1 inclusive, and GetRandomPos maps them back
			// through randomPos.
			indices = GetRandomArray(n, 0, randomPos.Count - 1);
			List<Vector2> t = GetRandomPos(indices);
			RandomBlastBoom(n, t);
		}
		StartCoroutine(WaitRefresh(0.35f));
	}


	//爆破，用于褶皱技能 ElimMouseMoveControl 配合使用
	void RandomBlastBoom(int n, List<Vector2> ran)
	{
		for (int i = 0; i < n; i++)
		{
			int id1 = (int)ran[i].x;
			int id2 = (int)ran[i].y;
			// The code is checked again before child 0 is destroyed.
			if (gridData[id1, id2] >= 4 && gridData[id1, id2] <= 7)
			{
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
			}
		}
	}


	//玩家技能颜色爆破
	public void PlayerSkillColorBlast(int n, string color)
	{
		int num = 0;
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0 && grids[i][j].transform.GetChild(0).gameObject.name == color)
				{
					num++;
				}
			}
		}//获取数量

		if (num <= 0)
		{
			StartCoroutine(WaitRefresh(0.35f));
			return;
		}

		List<Vector2> list = new List<Vector2>();
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0 && grids[i][j].transform.GetChild(0).gameObject.name == color)
				{
					list.Add(new Vector2(i, j));
				}
			}
		}

		if (list.Count == 0)
		{
			StartCoroutine(WaitRefresh(0.35f));
			return;
		}
		//实现爆破
		int[] randomLump = new int[n];
		// With more matches than n, n distinct matches are drawn at random; otherwise every match
		// is removed. With 8 red cells and n = 5, five random reds go, and with 3 reds all three
		// go.
		if (list.Count > n)
		{
			randomLump = GetRandomArray(n, 0, list.Count - 1);
		}
		else
		{
			randomLump = null;
		}

		for (int i = 0; i < (n < num ? n : num); i++)
		{
			if (randomLump != null)
			{
				int id1 = (int)list[randomLump[i]].x;
				int id2 = (int)list[randomLump[i]].y;
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
			}
			else
			{
				int id1 = (int)list[i].x;
				int id2 = (int)list[i].y;
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
			}
		}

		StartCoroutine(WaitRefresh(0.35f));
	}//选择颜色爆破 随机选择

	//玩家技能颜色爆破交换
	public void PlayerSkillExchangeBlast(int n, string color)
	{
		// One color index from 0 to 5 is used for every refilled cell, so colorLump needs at least
		// six entries.
		int randomColor = UnityEngine.Random.Range(0, 6); //0-5

		int num = 0;
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0 && grids[i][j].transform.GetChild(0).gameObject.name == color)
				{
					num++;
				}
			}
		}//获取数量

		if (num <= 0)
		{
			StartCoroutine(WaitRefresh(0.35f));
			return;
		}

		List<Vector2> list = new List<Vector2>();
		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				if (gridData[i, j] >= 4 && gridData[i, j] <= 7 && grids[i][j].transform.childCount > 0 && grids[i][j].transform.GetChild(0).gameObject.name == color)
				{
					list.Add(new Vector2(i, j));
				}
			}
		}

		if (list.Count == 0)
		{
			StartCoroutine(WaitRefresh(0.35f));
			return;
		}
		//实现爆破
		int[] randomLump = new int[n];
		if (list.Count > n)
		{
			randomLump = GetRandomArray(n, 0, list.Count - 1);
		}
		else
		{
			randomLump = null;
		}
		for (int i = 0; i < (n < num ? n : num); i++)
		{
			if (randomLump != null) //随机化部分颜色
			{
				int id1 = (int)list[randomLump[i]].x;
				int id2 = (int)list[randomLump[i]].y;
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
			}
			else //全部变化颜色
			{
				int id1 = (int)list[i].x;
				int id2 = (int)list[i].y;
				Destroy(grids[id1][id2].transform.GetChild(0).gameObject);
			}
		}

		StartCoroutine(WaitRefreshEx(0.35f, randomColor));
	}

	public void RefreshGridS2BExColor(int color)
	{
		for (int i = grids.Count - 1; i >= 0; i--)
		{
			for (int j = grids[i].Length - 1; j >= 0; j--)
			{
				// Unlike RefreshGridS2B, codes are not reduced first, so only cells still on a
				// base block code are refilled.
				if (grids[i][j].transform.childCount == 0 && gridData[i, j] >= 4 && gridData[i, j] <= 7)
				{
					GameObject lump = Instantiate(colorLump[color], grids[i][j].transform);
					gridsColorStore[i, j] = lump;
					S2BCreateObjHotween(lump);

				}
			}
		}
	}

	IEnumerator WaitRefreshEx(float t, int color)
	{
		yield return new WaitForSeconds(t);
		RefreshGridS2BExColor(color);
		yield return new WaitForSeconds(t);
		// After the refill and a second wait, the skill state is reset and the skill shade panel
		// closed.
		ElimMouseMoveControl.Instance.skillType = 0;
		MissionPanelCon.Instance.CloseSkillShadePanel();
	}

	IEnumerator WaitRefresh(float t)
	{
		yield return new WaitForSeconds(t);
		RefreshGridS2B();
		yield return new WaitForSeconds(t);
		ElimMouseMoveControl.Instance.skillType = 0;
		MissionPanelCon.Instance.CloseSkillShadePanel();
	}
	#endregion

	//返回 Number 个不重复的随机数，minNum,maxNum 随机段
	public int[] GetRandomArray(int Number, int minNum, int maxNum)
	{
		// Rejection sampling of Number distinct values from minNum to maxNum inclusive. Number
		// must not exceed maxNum - minNum + 1 or the retry never finds a new value, so callers use
		// it only when the candidate count is above n.
		int j;
		int[] result = new int[Number];
		System.Random r = new System.Random();
		for (j = 0; j < Number; j++)
		{
			int value = r.Next(minNum, maxNum + 1);
			int num = 0;
			for (int k = 0; k < j; k++)
			{
				if (result[k] == value)
				{
					num++;
				}
			}
			if (num == 0)
			{
				result[j] = value;
			}
			else
			{
				j--;
			}
		}
		return result;
	}

	List<Vector2> GetRandomPos(int[] posId)
	{
		List<Vector2> t = new List<Vector2>();
		for (int i = 0; i < posId.Length; i++)
		{
			// Valid only right after PlayerSkillRandomBlast has filled randomPos.
			t.Add(randomPos[posId[i]]);
		}
		return t;
	}

	public int HinderRemainingNumber(hinderType t)
	{
		int minCode = 0;
		int maxCode = 0;
		int num = 0;
		switch (t)
		{
			case hinderType.snow:
				minCode = 500;
				maxCode = 700;
				break;
			case hinderType.fire:
				minCode = 100;
				maxCode = 300;
				break;
			default:
				break;
		}

		for (int i = 0; i < grids.Count; i++)
		{
			for (int j = 0; j < grids[i].Length; j++)
			{
				// Bounds are inclusive: snow counts codes 500-700, such as 504 and 604, and fire
				// counts codes 100-300, covering both fire stages.
				if (gridData[i, j] >= minCode && gridData[i, j] <= maxCode)
				{
					num++;
				}
			}
		}
		return num;
	}

	void TestKeyWord()
	{
		// Debug keys that fire board, boss and player skills directly; e.g. A blasts ten random
		// cells.
		if (Input.GetKeyDown(KeyCode.A))
		{
			BombGrid(10);
		}

		if (Input.GetKeyDown(KeyCode.B))
		{
			BossSkillManager.BossSkillAddBlood(1);
		}
		if (Input.GetKeyDown(KeyCode.W))
		{
			BossSkillManager.BossSkillFire(3);
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			BossSkillManager.BossSkillWater(1, 1);
		}
		if (Input.GetKeyDown(KeyCode.F))
		{
			RefreshGridS2B();
			BossSkillWaterEffectOver();
		}

		if (Input.GetKeyDown(KeyCode.E))
		{
			BossSkillFireEvolve();
		}

		if (Input.GetKeyDown(KeyCode.R))
		{
			BossSkillFireContagion();
		}
		if (Input.GetKeyDown(KeyCode.G))
		{
			BossSkillManager.BossSkillPlayer(1);
		}
		if (Input.GetKeyDown(KeyCode.H))
		{
			BossManager.Instance.CacheBossSkill();
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			PlayerSkillManager.PlayerSkillBlobBlast();
		}

		if (Input.GetKeyDown(KeyCode.X))
		{
			PlayerSkillManager.PlayerSkillMultiPointBlast();
		}
		if (Input.GetKeyDown(KeyCode.U))
		{
			PlayerSkillManager.PlayerSkillRandomBlast(5);
		}
		if (Input.GetKeyDown(KeyCode.I))
		{
			PlayerSkillManager.PlayerSkillColorBlast(5, null);
		}
		if (Input.GetKeyDown(KeyCode.O))
		{
			PlayerSkillManager.PlayerSkillExchangeBlast(5, null);
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			BossSkillManager.BossSkillIce(3);
		}
		if (Input.GetKeyDown(KeyCode.Delete))
		{
			HinderRemainingNumber(hinderType.fire);
		}
	}
}
