/*
 * Drives the start scene through EngineHost and checks the menu: the continue button against the
 * four save slots, the units moving behind the menu and its music, the tutorial pages, the units
 * catalogue, test mode, the language table, sound settings kept across a restart, and the ad
 * button. Each test builds on Play, so it starts from an empty PlayerPrefs folder. startMenu loads
 * the scene and runs two frames so its views are built before any path is looked up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	void startMenu()
	{
		EngineHost.LoadScene("StartScene");
		EngineHost.RunFrames(2);
	}

	static bool continueOn()
	{
		// Reads the Button's interactable flag, because the button is found with or without a save
		// and only its state follows the slots.
		return find("StartView/continueBtn").GetComponent<Button>().interactable;
	}

	[Fact]
	public void continueIsOnExactlyWhenASlotHoldsASaveAlsoAfterARestart()
	{
		startMenu();
		Assert.False(continueOn());
		// A disabled button must also refuse a press, so EngineHost.Press returns false here.
		Assert.False(EngineHost.Press("StartView/continueBtn"));
		foreach (string slot in new[] { "WAVE_DATA0", "WAVE_DATA1", "WAVE_DATA2", "WAVE_DATA3" })
		{
			// Prefs are cleared before each slot so only this one slot holds a save, proving that
			// any single slot from WAVE_DATA0 to WAVE_DATA3 is enough to turn continue on.
			PlayerPrefs.DeleteAll();
			Cookie.save(slot, "<save/>");
			// A new run of the program reads the saves back from the prefs file.
			EngineHost.Reset(prefs);
			startMenu();
			Assert.True(continueOn(), slot);
		}
	}

	[Fact]
	public void menuBackdropSendsUnitsAcrossAndStartMusicPlays()
	{
		startMenu();
		UnitsSender sender = find("UnitsSender").GetComponent<UnitsSender>();
		GameObject sent = null;
		// Keeps the first prefab in sender.units whose name is found in the scene; once sent is
		// set, the ?? stops any later find from replacing it.
		foreach (GameObject prefab in sender.units) sent = sent ?? find(prefab.name);
		AUnit first = sent.GetComponent<AUnit>();
		// Backdrop units have AUnit disabled and no AAI, so they only move across.
		Assert.False(first.enabled);
		Assert.Null(first.GetComponent<AAI>());
		float y = first.transform.position.y;
		// The unit starts at or below startPosY and above zero, must move down within one second,
		// and must be destroyed within another sixty.
		Assert.True(y <= sender.startPosY && y > 0);
		EngineHost.RunSeconds(1);
		Assert.True(first.transform.position.y < y);
		EngineHost.RunSeconds(60);
		// Uses Unity's overloaded ==, under which a destroyed object counts as null; Assert.Null
		// checks the plain reference and would not.
		Assert.True(first == null);

		AudioSource music = SoundManager.instance.GetComponent<AudioSource>();
		Assert.Equal("startMusic", music.clip.name);
		Assert.True(music.isPlaying);
	}

	const string TUTO = "TutoView(Clone)/Panel/";

	static bool shown(string path)
	{
		return find(path) != null;
	}

	[Fact]
	public void tutorialPagesThroughItsTextsAndIsNotShownAgainInBattle()
	{
		startMenu();
		press("StartView/tutoBtn");
		// The page count comes from TutoView.pictures, so the loop follows however many pictures
		// the prefab has.
		int pages = find("TutoView(Clone)").GetComponent<TutoView>().pictures.Length;
		for (int i = 0; i < pages; i++)
		{
			Assert.Equal(LM.getText("tutoName" + i), text(TUTO + "title"));
			Assert.Equal(LM.getText("tutoDesc" + i), text(TUTO + "txt"));
			// Guards against the missing-key fallback, where LM.getText returns the key itself and
			// the Equal above would pass on both sides.
			Assert.NotEqual("tutoDesc" + i, text(TUTO + "txt"));
			// Previous shows from the second page on, close only on the last page, and next on
			// every other page; with four pages, i = 3 shows pre and close but not next.
			Assert.Equal(i > 0, shown(TUTO + "preBtn"));
			Assert.Equal(i == pages - 1, shown(TUTO + "closeBtn"));
			Assert.Equal(i < pages - 1, shown(TUTO + "nextBtn"));
			if (i < pages - 1) press(TUTO + "nextBtn");
		}
		press(TUTO + "preBtn");
		Assert.Equal(LM.getText("tutoName" + (pages - 2)), text(TUTO + "title"));
		// Opening the tutorial has already stored TUTO as "1" before it is closed; newGame in Play
		// writes the same value to skip it.
		Assert.Equal("1", Cookie.retrive("TUTO"));
		press(TUTO + "nextBtn");
		press(TUTO + "closeBtn");
		Assert.Null(find("TutoView(Clone)"));

		// With TUTO set, New game goes to the skill chooser without the tutorial.
		press("StartView/newBtn");
		EngineHost.RunSeconds(1);
		Assert.Null(find("TutoView(Clone)"));
		Assert.NotNull(find("ChooseSkillView(Clone)"));
	}

	[Fact]
	public void unitsCatalogueListsEveryUnitByTeamAndIdInTeamColours()
	{
		startMenu();
		press("StartView/unitsBtn");
		Transform list = find("UnitInfoView(Clone)/Panel/list").transform;
		List<UnitVO> units = UnitConfProxy.instance.getUnitList();
		Assert.Equal(units.Count, list.childCount);
		int lastKey = 0;
		for (int i = 0; i < list.childCount; i++)
		{
			Transform row = list.GetChild(i);
			string name = row.Find("info/nameTxt").GetComponent<Text>().text;
			// Rows are matched to units by their translated name, so this lookup does not depend
			// on row order.
			UnitVO vo = units.Find(p => LM.getText("unitName" + p.id) == name);
			Assert.NotEqual("unitName" + vo.id, name);
			Assert.Equal(LM.getText("unitDesc" + vo.id), row.Find("info/descTxt").GetComponent<Text>().text);
			// team * 100 + id must rise row by row, so rows are sorted by team and then id while
			// ids stay below 100: team 1 id 15 gives 115, then team 2 id 3 gives 203.
			Assert.True(vo.team * 100 + vo.id > lastKey);
			lastKey = vo.team * 100 + vo.id;
			UnitInfoRender render = row.GetComponent<UnitInfoRender>();
			// Team 1 rows take render.blue and every other team takes render.red.
			Assert.Equal(vo.team == 1 ? render.blue : render.red, row.GetComponent<Image>().color);
		}
		// The first and last rows differ in colour, so the list holds more than one team.
		Assert.NotEqual(list.GetChild(0).GetComponent<Image>().color, list.GetChild(list.childCount - 1).GetComponent<Image>().color);
		press("UnitInfoView(Clone)/Panel/closeBtn");
		Assert.Null(find("UnitInfoView(Clone)"));
	}

	[Fact]
	public void testModeMakesBuiltTowersUnbeatable()
	{
		startMenu();
		press("StartView/Toggle");
		// The toggle sets the static GameConfig.TEST_MODE, which Play resets to false before each
		// test.
		Assert.True(GameConfig.TEST_MODE);
		newGame();
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		press("BottomView/Panel/unitList/UnitRender(Clone)");
		// After the unit icon is pressed, a pointer down and up at (0, -3) places the GunTower
		// there.
		EngineHost.PointerDown(new Vector3(0, -3, 0));
		EngineHost.RunFrames(2);
		EngineHost.PointerUp(new Vector3(0, -3, 0));
		EngineHost.RunFrames(2);
		AUnit tower = find("GunTower").GetComponent<AUnit>();
		tower.life -= 10;
		// In test mode, the 10 taken off must not remain, so life stays at totalLife.
		Assert.Equal(tower.totalLife, tower.life);
	}

	[Fact]
	public void labelsShowTheirTextFromTheLanguageTable()
	{
		startMenu();
		Assert.Equal("Test mode", text("StartView/Toggle/Text"));
	}

	[Fact]
	public void everyKeyTheCodeAsksForIsInTheTableAndParametersAreFilled()
	{
		// These are the fixed keys the game asks for, split on spaces; unit, skill and tutorial
		// keys are then added from the config lists and the TutoView prefab.
		List<string> keys = new List<string>(("empty wave: autoSave wave time kill lose useSkills chooseTargetToFire canceld noAntiAir noInRange " +
			"chooseSKillHint deploySkillForClick deploySkillForDrag deployUnitForDrag deployUnitForClick cantUseSkill cantBuild " +
			"noTowerCanAttack review quitAlert win defeat chooseSkills waveDone paused sound music testMode").Split(' '));
		UnitConfProxy.instance.getUnitList().ForEach(p => keys.AddRange(new[] { "unitName" + p.id, "unitDesc" + p.id }));
		SkillConfProxy.instance.getSkillList().ForEach(p => keys.AddRange(new[] { "skillName" + p.id, "skillDesc" + p.id }));
		int pages = Resources.Load<GameObject>("ui/TutoView").GetComponent<TutoView>().pictures.Length;
		for (int i = 0; i < pages; i++) keys.AddRange(new[] { "tutoName" + i, "tutoDesc" + i });
		// A key whose lookup returns the key itself is missing from the table.
		keys.ForEach(k => Assert.NotEqual(k, LM.getText(k)));

		// The parameter fills the text for wave:, giving Wave 3/80.
		Assert.Equal("Wave 3/80", LM.getText("wave:", "3/80"));
		// A key missing from the table shows the key itself.
		Assert.Equal("noSuchKey", LM.getText("noSuchKey"));
	}

	static string logOf(System.Action action)
	{
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		// Console.Out is put back in finally, so an exception from action cannot leave later
		// output going into log.
		try { action(); }
		finally { System.Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void soundSettingsOutliveARestartAndMuteOneShotSounds()
	{
		newGame();
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		EngineHost.RunSeconds(1);
		press("BottomView/Panel/pauseBtn");
		EngineHost.RunSeconds(0.1f);
		press("PauseView(Clone)/Panel/setting/sound/Toggle");
		press("PauseView(Clone)/Panel/setting/music/Toggle");
		// Toggling both settings writes 0 to soundVol and musicVol at once; the default of 1 would
		// show if nothing had been written.
		Assert.Equal(0, PlayerPrefs.GetFloat("soundVol", 1));
		Assert.Equal(0, PlayerPrefs.GetFloat("musicVol", 1));

		// Reset on the same prefs folder starts a new run, which must read the zero volumes back.
		EngineHost.Reset(prefs);
		startMenu();
		EngineHost.RunSeconds(1);
		SoundManager sm = SoundManager.instance;
		Assert.Equal(0, sm.soundVolumeScale);
		Assert.Equal(0, sm.musicVolumeScale);
		Assert.False(sm.GetComponent<AudioSource>().isPlaying);
		press("StartView/tutoBtn");
		// With sound at 0, the button press adds no one-shot source, leaving only the music
		// source.
		Assert.Single(sm.GetComponents<AudioSource>());

		// One-shot sounds take a source from the pool and give it back when done.
		sm.soundVolumeScale = 1;
		press("TutoView(Clone)/Panel/nextBtn");
		// Two frames after the press, the new pool source is back and disabled; the next press
		// reuses it, so the count stays at two.
		AudioSource[] sources = sm.GetComponents<AudioSource>();
		Assert.Equal(2, sources.Length);
		Assert.False(sources[1].enabled);
		press("TutoView(Clone)/Panel/preBtn");
		Assert.Equal(2, sm.GetComponents<AudioSource>().Length);
	}

	[Fact]
	public void theMenuAdButtonAnswersThatThereIsNoAd()
	{
		startMenu();
		string log = logOf(() => press("StartView/adBtn"));
		// The press must log that no interstitial ad is loaded, log no exception, and leave
		// ADMobManager.instance alive.
		Assert.Contains("no interstitial ad loaded", log);
		Assert.DoesNotContain("Exception", log);
		Assert.True(ADMobManager.instance != null);
	}
}
