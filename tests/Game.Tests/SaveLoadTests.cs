/*
 * Plays battles up to the end of a wave and checks everything around it: the next-wave view that
 * stops time, saving into and loading from slots, the autosave into WAVE_DATA0, loads from the
 * pause and loss views, pausing by button or from the background, restart and quit behind an
 * alert, and when ads and the review alert show. endWave kills every enemy and runs on until that
 * view is up. nextRun restarts the engine on the same prefs, so a save crosses into a new run.
 * battleState turns the live battle into a string so the state before a save can be compared with
 * the state after a load.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Between waves, saving and loading, pause, sound toggles, restart and quit, ads and review.</summary>
public class SaveLoadTests : Play
{
	/// <summary>
	/// A #n suffix on this path picks the n-th slot row of the list.
	/// </summary>
	const string SLOT = "SaveLoadView(Clone)/Panel/list/SaveSlotRender(Clone)";
	const string NEXT = "NextWaveView(Clone)/Panel/btns/";
	const string PAUSE = "PauseView(Clone)/Panel/";
	/// <summary>
	/// The tests read this console line as the sign that an ad was asked for.
	/// </summary>
	const string AD = "no interstitial ad loaded";

	void battle()
	{
		newGame();
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		EngineHost.RunSeconds(2);
	}

	/// <summary>The enemies fall as they come until the next-wave view, shown (time stopped), has its buttons.</summary>
	static void endWave()
	{
		// The loop stops only when the next button exists and time is stopped, and it is capped at
		// 2000 rounds of 0.5 s, which is 1000 s of game time.
		for (int i = 0; i < 2000 && (find(NEXT + "nextBtn") == null || Time.timeScale > 0); i++)
		{
			// ToArray copies the list first, so setting life here cannot disturb the loop over it.
			foreach (GameObject p in UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY).ToArray()) p.GetComponent<AUnit>().life = 0;
			EngineHost.RunSeconds(0.5f);
		}
		Assert.NotNull(find(NEXT + "nextBtn"));
	}

	static void waitFor(string path)
	{
		// Waits in one-second steps, up to 400 of them.
		for (int i = 0; i < 400 && find(path) == null; i++) EngineHost.RunSeconds(1);
		Assert.NotNull(find(path));
	}

	/// <summary>A new run of the start: a fresh engine on the same PlayerPrefs file.</summary>
	void nextRun()
	{
		EngineHost.Reset(prefs);
		// Clears the chosen skills as the Play constructor does, so the continued battle has only
		// the skills from the save.
		SkillManager.instance.skillList.Clear();
		EngineHost.LoadScene("StartScene");
	}

	static string log(Action act)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { act(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	static UserWaveData slot(int i)
	{
		// Each slot row carries its save as data; the cast expects every row to hold a
		// UserWaveData.
		return (UserWaveData)find(SLOT + "#" + i).GetComponent<SaveSlotRender>().data;
	}

	static string battleState()
	{
		GameSession g = GameSession.instance;
		// Starts with space-separated wave, passed time, money, kills and waves without a loss,
		// then adds one part per friendly unit and one per skill.
		string s = EnemeyWaveManager.instance.currentWave + " " + TimeTicker.instance.passedTime + " " + g.money + " " + g.killEnemey + " " + g.noLoseWaveNum;
		foreach (GameObject u in UnitManager.instance.getUnitsByTeam(TeamEnum.FRIEND))
			s += " | " + u.name + u.transform.position + " lv" + u.GetComponent<UnitExp>().level + " " + u.GetComponent<AUnit>().life
				+ string.Concat(u.GetComponents<ABuff>().Select(b => " " + b.GetType().Name + Math.Round(b.elapsedTime)));
		foreach (SkillRender r in BottomView.instance.skillList.GetComponentsInChildren<SkillRender>())
			s += " | skill" + ((SkillVO)r.data).id + " " + r.time.ToString("F1");
		return s;
	}

	[Fact]
	public void aWaveEndOpensTheNextWaveViewThatPausesFillsItsBarAndNextGoesOn()
	{
		battle();
		endWave();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Wave 1/80", text("NextWaveView(Clone)/Panel/bg/progress/Text"));
		// The bar's x scale is the wave over the total, 1/80 = 0.0125, checked to four places.
		Assert.Equal(1f / 80, find("NextWaveView(Clone)/Panel/bg/progress/bar").transform.localScale.x, 4);
		float time = TimeTicker.instance.passedTime;
		EngineHost.RunSeconds(3);
		// With timeScale at 0, three seconds of frames add nothing to passedTime.
		Assert.Equal(time, TimeTicker.instance.passedTime);

		press(NEXT + "nextBtn");
		Assert.Null(find("NextWaveView(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		EngineHost.RunSeconds(2);
		Assert.Equal(2, EnemeyWaveManager.instance.currentWave);
		Assert.NotEmpty(UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY));
	}

	[Fact]
	public void aPressOnASlotOfTheSaveListWritesTheBattleThere()
	{
		battle();
		endWave();
		press(NEXT + "saveBtn");
		Assert.Equal("Empty slot", text(SLOT + "#1/labelTxt"));
		// Pressing an empty row writes the battle there and relabels it Wave 1, with a time.
		press(SLOT + "#1");
		Assert.Equal("Wave 1", text(SLOT + "#1/labelTxt"));
		Assert.NotEqual("", text(SLOT + "#1/timeTxt"));
		// Reads the save back by the row's slot id and checks that its wave and money match the
		// battle.
		UserWaveData saved = UserWaveDataUtil.getSavedWaveData(slot(1).id);
		Assert.Equal(1, saved.wave);
		Assert.Equal(GameSession.instance.money, saved.session.money);
	}

	[Fact]
	public void aSaveWrittenInOneRunComesBackWholeFromContinueInTheNext()
	{
		battle();
		GameObject tower = new AddUnitCommand().excute("GunTower", TeamEnum.FRIEND, new Vector3(0.4f, -4.4f, 0), true);
		endWave();
		// These changes are made after the wave end, while time is stopped, so the snapshot sees
		// them exactly as set.
		tower.GetComponent<UnitExp>().forceSetLevel(2, false);
		tower.GetComponent<AUnit>().life = 200;
		// A SheildBuff with 3 s elapsed checks that buffs and their timers are saved too.
		tower.AddComponent<SheildBuff>().elapsedTime = 3;
		EngineHost.RunFrames(2);
		string before = battleState();
		press(NEXT + "saveBtn");
		press(SLOT + "#0");

		nextRun();
		press("StartView/continueBtn");
		press(SLOT + "#0");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("BattleScene", SceneManager.GetActiveScene().name);
		// A loaded battle skips the skill chooser and must match the snapshot taken before the
		// save.
		Assert.Null(find("ChooseSkillView(Clone)"));
		Assert.Equal(before, battleState());
		EngineHost.RunSeconds(2);
		Assert.Equal(1f, find("BottomView/Panel").GetComponent<CanvasGroup>().alpha);
		// After two more seconds, the loaded battle goes on into wave 2.
		Assert.Equal(2, EnemeyWaveManager.instance.currentWave);
	}

	[Fact]
	public void thePauseViewLoadsASave()
	{
		battle();
		endWave();
		press(NEXT + "nextBtn");
		EngineHost.RunSeconds(5);
		press("BottomView/Panel/pauseBtn");
		press(PAUSE + "btns/loadBtn");
		// Loading from the pause view during wave 2 closes that view and takes the battle back to
		// wave 1.
		press(SLOT + "#0");
		EngineHost.RunSeconds(0.5f);
		Assert.Null(find("PauseView(Clone)"));
		Assert.Equal(1, EnemeyWaveManager.instance.currentWave);
	}

	[Fact]
	public void theLossScreenLoadsASaveOrQuitsToTheMenuWithAnAd()
	{
		battle();
		endWave();
		press(NEXT + "nextBtn");
		// Nothing is killed during this wave, and the test waits for the loss view.
		waitFor("BattleResultView(Clone)/Panel/btns/loadBtn");
		press("BattleResultView(Clone)/Panel/btns/loadBtn");
		press(SLOT + "#0");
		EngineHost.RunSeconds(0.5f);
		Assert.Null(find("BattleResultView(Clone)"));
		// Loading clears isLose and returns to wave 1; the same loss is then waited for again so
		// the test can quit.
		Assert.False(GameSession.instance.isLose);
		Assert.Equal(1, EnemeyWaveManager.instance.currentWave);

		waitFor("BattleResultView(Clone)/Panel/btns/quitBtn");
		// Quitting after a loss logs the ad line and returns to StartScene.
		Assert.Contains(AD, log(() => press("BattleResultView(Clone)/Panel/btns/quitBtn")));
		Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void anEmptySlotLoadsNothing()
	{
		battle();
		press("BottomView/Panel/pauseBtn");
		press(PAUSE + "btns/loadBtn");
		InitBattle init = find("InitBattle").GetComponent<InitBattle>();
		// Row #3 of the load list is still empty, because no wave has ended yet.
		press(SLOT + "#3");
		EngineHost.RunSeconds(0.5f);
		// Nothing is loaded: LOAD_DATA stays empty, the battle's InitBattle is not destroyed, and
		// the list stays open.
		Assert.Equal("", Cookie.LOAD_DATA);
		Assert.True(init != null);
		Assert.NotNull(find(SLOT));
	}

	[Fact]
	public void eachWaveEndAutosavesIntoSlotZeroThatOnlyTheLoadListShows()
	{
		battle();
		endWave();
		// The wave end alone has written WAVE_DATA0 with wave 1.
		Assert.Equal(1, UserWaveDataUtil.getSavedWaveData("WAVE_DATA0").wave);
		press(NEXT + "saveBtn");
		// The save list shows three rows, #0 to #2, and none of them is the autosave slot.
		Assert.Null(find(SLOT + "#3"));
		Assert.DoesNotContain("WAVE_DATA0", new[] { slot(0).id, slot(1).id, slot(2).id });
		press("SaveLoadView(Clone)/Panel/closeBtn");
		press(NEXT + "nextBtn");
		endWave();

		EngineHost.LoadScene("StartScene");
		press("StartView/continueBtn");
		// The load list shows four rows, with the autosave first and labelled with its wave.
		Assert.Equal("Wave 2 (auto save)", text(SLOT + "#0/labelTxt"));
		Assert.NotNull(find(SLOT + "#3"));
	}

	[Fact]
	public void thePauseButtonAndTheAppGoingToTheBackgroundStopTimeUntilResume()
	{
		battle();
		press("BottomView/Panel/pauseBtn");
		Assert.Equal(0f, Time.timeScale);
		float time = TimeTicker.instance.passedTime;
		EngineHost.RunSeconds(3);
		Assert.Equal(time, TimeTicker.instance.passedTime);
		press(PAUSE + "btns/resumeBtn");
		Assert.Null(find("PauseView(Clone)"));
		EngineHost.RunSeconds(3);
		Assert.True(TimeTicker.instance.passedTime > time);

		EngineHost.ApplicationPause(true);
		EngineHost.RunFrames(2);
		// Going to the background opens the pause view and stops time, and resume must be pressed
		// to undo it.
		Assert.NotNull(find("PauseView(Clone)"));
		Assert.Equal(0f, Time.timeScale);
		EngineHost.ApplicationPause(false);
		press(PAUSE + "btns/resumeBtn");
		Assert.Equal(1f, Time.timeScale);

		// Not over the next-wave view, which holds the game itself.
		endWave();
		// While the next-wave view is up, the background pause opens no pause view.
		EngineHost.ApplicationPause(true);
		EngineHost.RunFrames(2);
		Assert.Null(find("PauseView(Clone)"));
	}

	[Fact]
	public void restartAndMainMenuAskTheAlertFirstAndCancelOnlyClosesIt()
	{
		battle();
		InitBattle init = find("InitBattle").GetComponent<InitBattle>();
		press("BottomView/Panel/pauseBtn");
		press(PAUSE + "btns/restartBtn");
		// Restart asks first; cancel closes only the alert and leaves the pause view and the
		// battle's InitBattle.
		Assert.StartsWith("Leave this battle?", text("Alert(Clone)/Panel/Panel/Text"));
		press("Alert(Clone)/Panel/btns/cancelBtn");
		Assert.Null(find("Alert(Clone)"));
		Assert.NotNull(find("PauseView(Clone)"));
		Assert.True(init != null);

		press(PAUSE + "btns/restartBtn");
		press("Alert(Clone)/Panel/btns/okBtn");
		EngineHost.RunSeconds(1);
		// OK reloads the battle: the old InitBattle is destroyed, the chooser opens, and timeScale
		// is back to 1 after the pause.
		Assert.True(init == null);
		Assert.NotNull(find("ChooseSkillView(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		EngineHost.RunSeconds(2);
		press("BottomView/Panel/pauseBtn");
		press(PAUSE + "btns/mainMenuBtn");
		press("Alert(Clone)/Panel/btns/okBtn");
		Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(find("StartView"));
	}

	[Fact]
	public void anAdShowsBetweenWavesOnlyOnEvenWavesFromFour()
	{
		battle();
		for (int wave = 1; wave <= 6; wave++)
		{
			// The ad line is expected only at the ends of waves 4 and 6, because it needs wave >=
			// 4 and an even wave.
			Assert.Equal(wave >= 4 && wave % 2 == 0, log(endWave).Contains(AD));
			press(NEXT + "nextBtn");
		}
	}

	[Fact]
	public void theReviewAlertShowsOnceFromWaveTwentyAfterTenWavesWithoutALoss()
	{
		battle();
		endWave();
		UserWaveData data = UserWaveDataUtil.getSavedWaveData("WAVE_DATA0");
		// The autosave is edited to wave 19 with 9 waves without a loss, then loaded, so the next
		// wave end is wave 20 with 10 such waves.
		data.wave = 19;
		data.session.noLoseWaveNum = 9;
		Cookie.save("WAVE_DATA0", Cookie.SerializeObject(data, typeof(UserWaveData)));
		EngineHost.LoadScene("StartScene");
		press("StartView/continueBtn");
		press(SLOT + "#0");
		EngineHost.RunSeconds(2);

		// Wave 20 is even and past 4, yet it shows the review alert instead of an ad and records
		// Cookie.REVIEW as true.
		Assert.DoesNotContain(AD, log(endWave));
		Assert.Equal("Enjoying the battle? Please rate the game.", text("Alert(Clone)/Panel/Panel/Text"));
		Assert.Equal("true", Cookie.retrive(Cookie.REVIEW));
		press("Alert(Clone)/Panel/btns/cancelBtn");
		press(NEXT + "nextBtn");
		// Wave 21 is odd, so there is no ad, and no second review alert appears.
		endWave();
		Assert.Null(find("Alert(Clone)"));
		press(NEXT + "nextBtn");
		// Wave 22 brings the ad back, still with no review alert.
		Assert.Contains(AD, log(endWave));
		Assert.Null(find("Alert(Clone)"));
	}
}
