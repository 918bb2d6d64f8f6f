using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the enemy waves once the battle starts, up to 80. A wave ends when none of its enemies is
/// left; then the game autosaves, the next-wave screen opens, and the next wave follows when it
/// closes. instance is set in Awake and cleared in OnDestroy, so it is null outside the battle.
/// </summary>
public class EnemeyWaveManager : MonoBehaviour
{
	public const int TOTAL_WAVE = 80;
	public static EnemeyWaveManager instance;

	public delegate void WaveDelegate();
	public WaveDelegate onWaveChange;
	/// <summary>
	/// Raised once, after the last unit of the last wave is sent.
	/// </summary>
	public WaveDelegate onAllWaveSent;

	int _currentWave = 0;
	/// <summary>
	/// Set by a load, so the next wave follows the loaded one.
	/// </summary>
	public int currentWave
	{
		get { return _currentWave; }
		set
		{
			_currentWave = value;
			if (onWaveChange != null)
			{
				onWaveChange();
			}
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	bool isOver
	{
		get { return GameSession.instance.isLose || GameSession.instance.isWin; }
	}

	IEnumerator Start()
	{
		while (!GameSession.instance.isStart)
		{
			yield return null;
		}
		while (currentWave < TOTAL_WAVE)
		{
			currentWave++;
			int loseUnits = GameSession.instance.loseUnits;
			yield return StartCoroutine(sendWave(EnemeyWaveCreator.getWaveData(currentWave)));
			if (currentWave >= TOTAL_WAVE)
			{
				break;
			}
			while (!isOver && UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY).Count > 0)
			{
				yield return null;
			}
			if (isOver)
			{
				yield break;
			}
			// Counts the waves in a row in which no building was lost.
			GameSession.instance.noLoseWaveNum = GameSession.instance.loseUnits == loseUnits ? GameSession.instance.noLoseWaveNum + 1 : 0;
			UserWaveDataUtil.saveCurrentWave(currentWave, "WAVE_DATA0");
			NextWaveView.create(currentWave);
			while (NextWaveView.instance != null)
			{
				yield return null;
			}
		}
		if (!isOver && onAllWaveSent != null)
		{
			onAllWaveSent();
		}
	}

	/// <summary>
	/// Each kind in the wave's order, its units one by one, interval seconds apart.
	/// </summary>
	IEnumerator sendWave(WaveVO vo)
	{
		for (int i = 0; i < vo.unitsID.Count; i++)
		{
			string prefabName = UnitConfProxy.instance.getUnitVOByID(vo.unitsID[i]).prefabName;
			for (int j = 0; j < vo.unitsNum[i]; j++)
			{
				if (isOver)
				{
					yield break;
				}
				GameObject unit = new AddUnitCommand().excute(prefabName, TeamEnum.ENEMEY, getEnterNode(), true);
				if (vo.unitsLevel[i] > 0)
				{
					unit.GetComponent<UnitExp>().forceSetLevel(vo.unitsLevel[i], false);
				}
				if (vo.hasShield)
				{
					unit.AddComponent<EnergyShieldBuff>();
				}
				yield return new WaitForSeconds(vo.interval);
			}
		}
	}

	/// <summary>
	/// A random free tile of the top row, the side away from the MCV; a full row moves one row
	/// down.
	/// </summary>
	Node getEnterNode()
	{
		Node[,] map = Pathfinder2D.Instance.Map;
		for (int y = map.GetLength(1) - 1; y > 0; y--)
		{
			List<Node> free = new List<Node>();
			for (int x = 0; x < map.GetLength(0); x++)
			{
				if (map[x, y].walkable)
				{
					free.Add(map[x, y]);
				}
			}
			if (free.Count > 0)
			{
				return free[Random.Range(0, free.Count)];
			}
		}
		return map[map.GetLength(0) / 2, map.GetLength(1) - 1];
	}
}
