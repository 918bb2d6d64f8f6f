/*
 * Builds the enemy data for one wave. It takes the unit ids enabled at that wave in random order,
 * with one count and one level per id. It then hands out a computed number of spawns: the first
 * spawns go to fixed counter units that are enabled, and the rest go to random enabled units. Ids
 * 6, 7 and 8 are capped per wave, and certain waves force every spawn to a single id. Waves 6 and
 * 7 get one extra unit of id 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemeyWaveCreator {

	/// <summary>
	/// These are the first waves of levels 0 to 4: getEnableLevel maps a wave to a level, and
	/// getEnableNum measures the distance from that level's first wave.
	/// </summary>
	private static int[] levelUpWaves = new int[]{0, 25, 40, 55, 70};
	public static WaveVO getWaveData(int wave, int extraNum = 0){
		if (extraNum > 0) {
			Debug.Log ("extra " + extraNum + " units in wave " + wave);
		}
		WaveVO vo = new WaveVO ();
		vo.id = wave;
		vo.hasShield = hasShield (wave);	
		vo.unitsID = getEnableUntis (wave);

		// The comparator returns -1 or 1 at random, so it shuffles the ids. unitsNum and
		// unitsLevel are filled afterward, so their indices stay aligned with the shuffled list.
		vo.unitsID.Sort ((p1, p2) => {return UnityEngine.Random.Range(0f, 1f) > 0.5f ? -1 : 1;});

		vo.interval = 3;
		for (int i = 0; i < vo.unitsID.Count; ++i) {
			vo.unitsNum.Add (0);
			
			// Every id gets the same level, clamped at 3; wave 70 is level 4 and is stored as 3.
			int levelIndex = getEnableLevel(wave);
			if (levelIndex > 3) {
				levelIndex = 3;
			}
			vo.unitsLevel.Add (levelIndex);
		}


		List<int> bestUnits = getBestUnits (wave);
		List<int> enableUnits = getEnableUntis (wave);

		// extraNum is added on top; on forced waves getEnableNum has already subtracted part of
		// it.
		int num = getEnableNum (wave, extraNum) + extraNum;
		for (int i = 0; i < num; ++i) {
			int targetID = 0;
			// Counter units take the first slots in their list order. For example, at wave 14 the
			// first spawns are 4 and then 8.
			if (i < bestUnits.Count) {
				targetID = bestUnits [i];
			} else {
				targetID = enableUnits [UnityEngine.Random.Range (0, enableUnits.Count)];
			}

			// The cap counts the spawns already assigned. An over-cap 6 becomes 5, and an over-cap
			// 7 or 8 becomes 1; the replacement is not checked against the cap.
			if (targetID == 6 && getCurrentUnitNum(vo, 6) >= getMaxUnitNum(6, wave)) {
				targetID = 5;
			} else if (targetID == 7 && getCurrentUnitNum(vo, 7) >= getMaxUnitNum(7, wave)) {
				targetID = 1;
			}else if (targetID == 8 && getCurrentUnitNum(vo, 8) >= getMaxUnitNum(8, wave)) {
				targetID = 1;
			}

			// On forced waves this overrides the pick, including a cap redirect.
			targetID = setUniqueUnit (wave, targetID);

			// A target that is not in unitsID adds nothing.
			for (int j = 0; j < vo.unitsID.Count; ++j) {
				if (vo.unitsID [j] == targetID) {
					vo.unitsNum [j]++;
					break;
				}
			}
		}

		handleExtraUnits (vo);
		return vo;
	}


	/// <summary>
	/// Waves 23, 33 and so on up to 73 force id 5. Waves 28 up to 78 force id 4, wave 75 forces 6
	/// and wave 77 forces 8. With targetID 0, any nonzero result marks a forced wave.
	/// </summary>
	private static int setUniqueUnit(int wave, int targetID){
		if (wave == 23 || wave == 33 || wave == 43 || wave == 53 || wave == 63 || wave == 73) {
			targetID = 5;
		}
		if (wave == 28 || wave == 38 || wave == 48 || wave == 58 || wave == 68 || wave == 78) {
			targetID = 4;
		}
		if (wave == 75) {
			targetID = 6;
		}

		if (wave == 77) {
			targetID = 8;
		}

		return targetID;
	}

	/// <summary>
	/// Returns 0 when the id is not in the wave.
	/// </summary>
	private static int getCurrentUnitNum(WaveVO vo, int unitID){
		int index = vo.unitsID.FindIndex ((int p) => {
			return p == unitID;
		});
		if (index >= 0 && index < vo.unitsNum.Count) {
			return vo.unitsNum [index];
		}
		return 0;
	}

	/// <summary>
	/// The cap ignores unitID and depends on the wave alone; the final wave is checked first and
	/// gets 12.
	/// </summary>
	private static int getMaxUnitNum(int unitID, int wave){
		if (wave == EnemeyWaveManager.TOTAL_WAVE) {
			return 12;
		}
		if (wave >= 70) {
			return 10;
		}
		if (wave >= 60) {
			return 8;
		}
		if (wave >= 40) {
			return 6;
		}
		if (wave >= 20) {
			return 5;
		}
		return 4;
	}

	/// <summary>
	/// Counts friendly units by their config id and sorts by count, highest first. getCounterUnits
	/// ignores its argument, so the result is the fixed counter list filtered to the enabled ids,
	/// kept in list order.
	/// </summary>
	private static List<int> getBestUnits(int wave){
		List<GameObject> objs = UnitManager.instance.getUnitsByTeam (TeamEnum.FRIEND);
		List<UnitIDWithNum> ownNums = new List<UnitIDWithNum>();
		for (int i = 0, iLen = objs.Count; i < iLen; ++i) {
			UnitVO unitVO = UnitConfProxy.instance.getUnitVOByPrefabName(objs[i].name);
			UnitIDWithNum found = ownNums.Find((UnitIDWithNum p) => {return p.id == unitVO.id;});
			if (null == found) {
				UnitIDWithNum one = new UnitIDWithNum ();
				one.id = unitVO.id;
				one.num = 1;
				ownNums.Add (one);
			} else {
				found.num++;
			}
		}
		ownNums.Sort ((p1, p2) => {
			if (p1.num > p2.num) {
				return -1;
			} else if (p1.num < p2.num) {
				return 1;
			}
				
			return 0;
		});

		List<int> bestResult = new List<int> ();
		if (ownNums.Count == 0) {
			bestResult = getCounterUnits (0);
		} else {
			bestResult = getCounterUnits(ownNums[0].id);
		}
	
		
		List<int> res = new List<int> ();
		List<int> enableUnits = getEnableUntis (wave);
		bestResult.ForEach ((p) => {
			if (enableUnits.IndexOf(p) != -1) {
				res.Add (p);
			}
		});
		return res;
	}

	private static List<int> getCounterUnits(int mostTowerID){
		List<int> res = new List<int> ();
		res.Add (4);
		res.Add (6);
		res.Add (7);
		res.Add (8);
		return res;
	}

	/// <summary>
	/// Each wave band adds ids to the previous band; waves above 20 enable all seven.
	/// </summary>
	private static List<int> getEnableUntis(int wave){
		if (wave <= 2) {
			List<int> res = new List<int> ();
			res.Add(2);
			return res;
		} else if (wave <= 5) {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			return res;
		} else if (wave <= 8) {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			res.Add(5);
			return res;
		} else if (wave <= 12) {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			res.Add(5);
			res.Add(8);
			return res;
		} else if (wave <= 16) {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			res.Add(5);
			res.Add(8);
			res.Add(4);
			return res;
		} else if (wave <= 20) {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			res.Add(5);
			res.Add(8);
			res.Add(4);
			res.Add(6);
			return res;
		} else {
			List<int> res = new List<int> ();
			res.Add(1);
			res.Add(2);
			res.Add(4);
			res.Add(5);
			res.Add(6);
			res.Add(7);
			res.Add(8);
			return res;
		}
	}

	private static bool hasShield(int wave){
		if (wave >= 71) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// For example, wave 30 is level 1 (first wave 25), so deltaWave is 5 and the base is 7, giving
	/// (int)1.5 + 7 = 8. Levels 3 and 4 use a base of 6, levels 1 and 2 use 7, and level 0 uses 5.
	/// </summary>
	private static int getEnableNum(int wave, int extraNum){
		int level = getEnableLevel(wave);
		int levelMinWave = levelUpWaves[level];
		int deltaWave = wave - levelMinWave;
		int waveBaseNum = 5;
		if (level >= 4) {
			waveBaseNum = 6;
		}
		if (level >= 3) {
			waveBaseNum = 6;
		} else if (level >= 2) {
			waveBaseNum = 7;
		} else if (level >= 1) {
			waveBaseNum = 7;
		}

		// The final wave returns 65 before any other rule.
		if (wave == EnemeyWaveManager.TOTAL_WAVE) {
			return 65;
		}
		if (setUniqueUnit(wave, 0) == 4) {
			return 5 + level - (int)(extraNum * 0.9f);
		}
		if (setUniqueUnit(wave, 0) == 6) {
			return 8 + level - (int)(extraNum * 0.6f);
		}
		if (setUniqueUnit(wave, 0) == 8) {
			return 8 + level - (int)(extraNum * 0.6f);
		}

		// Regular waves grow by 0.3 of a unit per wave within a level, capped at 50.
		int res = Mathf.Min((int)(deltaWave * 0.3f) + waveBaseNum, 50);
		return res;
	}

	private static int getEnableLevel(int wave){
		if (wave >= levelUpWaves[4]) {
			return 4;
		}
		if (wave >= levelUpWaves[3]) {
			return 3;
		}
		if (wave >= levelUpWaves[2]) {
			return 2;
		}
		if (wave >= levelUpWaves[1]) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// The extra unit is appended outside the count and the caps, at level 0.
	/// </summary>
	private static void handleExtraUnits(WaveVO vo){
		if (vo.id >= 6 && vo.id <= 7) {
			vo.unitsID.Add (4);
			vo.unitsLevel.Add (0);
			vo.unitsNum.Add (1);
		}
	}
}

/// <summary>
/// Pairs a unit config id with how many friendly units of that id exist.
/// </summary>
public class UnitIDWithNum{
	public int id;
	public int num;
}
