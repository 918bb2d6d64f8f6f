/*
 * Detects the end of a battle and runs the end sequence. Start waits one frame, finds the unit
 * named "MCV", and hooks onMCVDown to its kill event and onWin to the wave manager's
 * all-waves-sent event. Whichever handler runs first unhooks both, sets the session's win or lose
 * flag and destroys the drag and click managers. A loss then kills the living friendly units one
 * by one at half speed. Both paths end in gameOver, which restores normal speed and opens the
 * battle result view.
 */
using UnityEngine;
using System.Collections;

public class SessionData
{
    public int _killEnemey;
    public int loseUnits;
    public int buildUnits;
    public int useSKills;
    public int duration;
    public int money;
    public int noLoseWaveNum;
}
public class GameStatus : MonoBehaviour
{
	public AUnit mcv;
	private IEnumerator Start ()
	{
		// The lookup runs on the next frame, after the other Start calls of this frame.
		yield return null;

		GameObject mcvObj = UnitManager.instance.getAllUnits().Find(p => p.name == "MCV");
		if (mcvObj != null)
		{
			mcv = mcvObj.GetComponent<AUnit>();
			mcv.onKillHandler += onMCVDown;
		}

		EnemeyWaveManager.instance.onAllWaveSent += onWin;
	}

	/// <summary>
	/// Fires once all waves are sent, and it unsubscribes both end handlers so the battle ends only
	/// once.
	/// </summary>
	private void onWin()
	{
		if (EnemeyWaveManager.instance != null)
		{
			EnemeyWaveManager.instance.onAllWaveSent -= onWin;
		}
		if (mcv != null)
		{
			mcv.onKillHandler -= onMCVDown;
		}
		Debug.LogWarning("WIN");
		destroyManagers();
		
		GameSession.instance.isWin = true;

		StartCoroutine(gameOver());
	}

	/// <summary>
	/// Losing the MCV is the loss condition, so the win handler is unsubscribed too; the managers are
	/// destroyed first so the player can no longer drag or click units and skills.
	/// </summary>
	private void onMCVDown()
	{
		Debug.LogWarning("MCV DOWN!");
		mcv.onKillHandler -= onMCVDown;
		if (EnemeyWaveManager.instance != null)
		{
			EnemeyWaveManager.instance.onAllWaveSent -= onWin;
		}
		GameSession.instance.isLose = true;
		destroyManagers();
		StartCoroutine(destroyAllFriendUnits());
	}

	private IEnumerator destroyAllFriendUnits()
	{
		// WaitForSeconds uses scaled time, so at 0.5 this wait takes about one real second.
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(0.5f);

		System.Collections.Generic.List<AUnit> units = new System.Collections.Generic.List<AUnit>();
		UnitManager.instance.getUnitsByTeam(TeamEnum.FRIEND).ForEach(p =>
		{
			units.Add(p.GetComponent<AUnit>());
		});

		for (int i = 0; i < units.Count; i++)
		{
			// Dead or inactive units are skipped without a pause, so each 0.1 s wait follows an
			// actual kill.
			if (units[i].life > 0 && units[i].gameObject.activeSelf)
			{
				units[i].life = 0;
				yield return new WaitForSeconds(0.1f);
			}
		}

		StartCoroutine(gameOver());
	}

	private void destroyManagers()
	{
		if (DragSkillManager.instance != null)
		{
			Destroy(DragSkillManager.instance.gameObject);
		}
		if (DragUnitManager.instance != null)
		{
			Destroy(DragUnitManager.instance.gameObject);
		}
		if (ClickUnitManager.instance != null)
		{
			Destroy(ClickUnitManager.instance.gameObject);
		}
		if (ClickSkillManager.instance != null)
		{
			Destroy(ClickSkillManager.instance.gameObject);
		}
	}

	private IEnumerator gameOver()
	{
		// On the loss path the time scale is still 0.5 here, so this wait lasts about four real
		// seconds.
		yield return new WaitForSeconds(2);
		Time.timeScale = 1;
		Debug.LogWarning("game over !");

        BattleResultView.create();
	}



	void OnDestroy()
	{
		if (mcv != null)
		{
			mcv.onKillHandler -= onMCVDown;
		}
		if (EnemeyWaveManager.instance != null)
		{
			EnemeyWaveManager.instance.onAllWaveSent -= onWin;
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused && NextWaveView.instance == null)
		{
			// The pause view opens only at normal speed, before any result and after skills are
			// chosen; the half speed of the loss sequence also blocks it.
			if (Time.timeScale == 1 && !GameSession.instance.isLose && !GameSession.instance.isWin)
			{
				if (GameSession.instance.isSkillChoosed)
				{
					PauseView.create();
				}
			}
		}
	}
}
