/*
 * Sets up a battle scene. Awake resets the session and picks the frame-rate and background
 * settings by platform. Start either rebuilds a saved game from the stored wave data, or creates
 * the MCV and shows the skill choice, after the tutorial when "TUTO" is unset. Both paths end in
 * process, which marks the session started one second later. The new-game path first polls each
 * frame until skills are chosen.
 */
using UnityEngine;
using System.Collections;
public class InitBattle : MonoBehaviour
{
	private static System.Action mp;
	public Transform mcvTrans;
	public bool isLoadWave = true;

	private bool needLoadWave
	{
		get
		{
			// Loading needs the flag, a non-empty key name, and non-empty data stored under that
			// key.
			return isLoadWave && !string.IsNullOrEmpty(Cookie.LOAD_DATA) && !string.IsNullOrEmpty(Cookie.retrive(Cookie.LOAD_DATA));
		}
	}

	private void Awake ()
	{
		GameSession.instance.reset();
		if (Application.isEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			Application.runInBackground = true;
		}
		else
		{
			Application.targetFrameRate = 60;//手机端，帧率锁定60
			Application.runInBackground = false;
		}
	}

	private void Start ()
	{
		if (needLoadWave)
		{//打开存档
			UserWaveData data = UserWaveDataUtil.getSavedWaveData(Cookie.LOAD_DATA);

			UserWaveDataUtil.initSkills (data);
			UserWaveDataUtil.rebuildUnits (data);
			UserWaveDataUtil.rebuildOtherInfo (data);
			// Skills are rebuilt 0.1 s later inside the coroutine, not together with the other
			// rebuild steps.
			StartCoroutine(checkSkillTimeSet (data));
			
			// Clearing the key name makes needLoadWave false afterwards, so a save is loaded once
			// per request.
			Cookie.LOAD_DATA = string.Empty;
		}
		else
		{//新游戏
			createMCV ();

			GameSession.instance.isSkillChoosed =  false;

			if (string.IsNullOrEmpty (Cookie.retrive ("TUTO")))
			{
				TutoView.create (()=>{
					ChooseSkillView.create ();
				});
			}
			else
			{
				ChooseSkillView.create ();
			}

			StartCoroutine(checkSkillReady ());
		}
	}

	private void createMCV()
	{
		new AddUnitCommand ().excute ("MCV", TeamEnum.FRIEND, this.mcvTrans.position, false);
	}
	
	private IEnumerator checkSkillReady ()
	{
		while (true)
		{
			yield return null;
			if (GameSession.instance.isSkillChoosed) //技能选择完成
			{
				StartCoroutine (process ());
				yield break;
			}
		}
	}

	private IEnumerator checkSkillTimeSet (UserWaveData data)
	{
		yield return new WaitForSeconds (0.1f);

		UserWaveDataUtil.rebuildSkills (data);
		StartCoroutine(process ());
	}

	private IEnumerator process ()
	{
		yield return new WaitForSeconds (1);
		GameSession.instance.isStart = true;
		SoundManager.playSound (SoundManager.instance.radar);
	} 
}
