/*
 * Casts each of the eight skills from the bottom bar in a live battle and checks its effect, then
 * checks the shared rules. A skill waits for its cooldown, and the cooldown runs only while the
 * battle runs. A press elsewhere in the UI cancels a skill waiting for its tap, aiming tints the
 * affected units, and a use that affects nothing fails. battle picks the given skills first and
 * fills up to three with the lowest unused ids, ready plays on until a slot's cd image goes off,
 * and cast then drags the icon to a point or presses it and taps the point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The eight skills from the bottom bar, by drag and by press-then-press, and the rules they share.</summary>
public class SkillTests : Play
{
	const string BAR = "BottomView/Panel/skillList/SkillRender(Clone)#";

	/// <summary>New game, three skills picked in the chooser in this order (slot = place in ids), OK.</summary>
	void battle(params int[] ids)
	{
		newGame();
		List<int> pick = new List<int>(ids);
		// Fills up with the lowest ids not given, so battle(8, 4) picks 8, 4 and 1, in that order,
		// into slots 0 to 2.
		for (int id = 1; pick.Count < 3; id++) if (!pick.Contains(id)) pick.Add(id);
		foreach (int id in pick)
		{
			// Row id - 1 of allSkills holds skill id.
			press("ChooseSkillView(Clone)/Panel/allSkills/SkillInfoRender(Clone)#" + (id - 1));
			EngineHost.RunSeconds(1);
		}
		press("ChooseSkillView(Clone)/Panel/okBtn");
	}

	static Image cd(int slot) { return find(BAR + slot + "/cd").GetComponent<Image>(); }

	/// <summary>Plays on until the slot's cooldown is over, as a player waits for the icon to light up.</summary>
	void ready(int slot)
	{
		// Runs at most 80 steps of 0.5 s, which is 40 s of game time.
		for (int i = 0; i < 80 && cd(slot).enabled; i++) EngineHost.RunSeconds(0.5f);
		Assert.False(cd(slot).enabled);
	}

	void cast(int slot, Vector3 at, bool drag)
	{
		if (drag) Assert.True(EngineHost.Drag(BAR + slot));
		else Assert.True(EngineHost.Press(BAR + slot));
		EngineHost.RunFrames(2);
		// The press mode adds a pointer down at the point; the move and up that follow are shared
		// with the drag mode.
		if (!drag) { EngineHost.PointerDown(at); EngineHost.RunFrames(2); }
		EngineHost.PointerMove(at); EngineHost.RunFrames(2);
		EngineHost.PointerUp(at); EngineHost.RunFrames(2);
	}

	static List<GameObject> team(TeamEnum t) { return UnitManager.instance.getUnitsByTeam(t); }
	static AUnit unit(string name) { return team(TeamEnum.FRIEND).Find(p => p.name == name).GetComponent<AUnit>(); }
	/// <summary>
	/// Counts the lines of EngineHost.Dump that are the name alone or the name followed by a space.
	/// </summary>
	static int count(string name) { return System.Array.FindAll(EngineHost.Dump().Split('\n'), l => l == name || l.StartsWith(name + " ")).Length; }
	static Color tint(GameObject g) { return g.GetComponentInChildren<SpriteRenderer>().color; }

	/// <summary>Where the enemies are thickest: the first enemy's position.</summary>
	static Vector3 enemy() { return team(TeamEnum.ENEMEY)[0].transform.position; }

	void waitForEnemyNearMcv()
	{
		// Waits up to 60 s until some enemy is below y = -5.5.
		for (int i = 0; i < 120 && !team(TeamEnum.ENEMEY).Exists(p => p.transform.position.y < -5.5f); i++) EngineHost.RunSeconds(0.5f);
	}

	[Fact]
	public void repairHealsFriendsInRange()
	{
		battle(1);
		ready(0);
		AUnit mcv = unit("MCV");
		// Waits until the MCV has lost life, so the heal has room to show.
		for (int i = 0; i < 120 && mcv.life >= mcv.realTotalLife; i++) EngineHost.RunSeconds(0.5f);
		float life = mcv.life;
		cast(0, mcv.transform.position, true);
		// Repair adds 8 life and counts as one use.
		Assert.Equal(life + 8, mcv.life);
		Assert.NotNull(find("AddLifeEffect(Clone)"));
		Assert.Equal(1, GameSession.instance.useSKills);
	}

	[Fact]
	public void switchTeamTurnsEnemiesToFriendsForFifteenSeconds()
	{
		battle(2);
		ready(0);
		GameObject e = team(TeamEnum.ENEMEY)[0];
		// Cast by press: the enemy joins the friend list and its team and tint turn green, and
		// after 15.2 s both are back to enemy and white.
		cast(0, e.transform.position, false);
		Assert.Contains(e, team(TeamEnum.FRIEND));
		Assert.Equal(TeamEnum.FRIEND, e.GetComponent<AUnit>().team);
		Assert.Equal(Color.green, tint(e));
		EngineHost.RunSeconds(15.2f);
		Assert.Contains(e, team(TeamEnum.ENEMEY));
		Assert.Equal(Color.white, tint(e));
	}

	[Fact]
	public void slowDownHalvesMovingEnemiesForEighteenSeconds()
	{
		battle(3);
		ready(0);
		GameObject e = team(TeamEnum.ENEMEY)[0];
		cast(0, e.transform.position, true);
		// Slow raises moveTimeRatio to 2 and the weapon's cdTimeRatio to 8, and both go back to 1
		// after 18.2 s.
		Assert.Equal(2, e.GetComponent<MoveAbleObject>().moveTimeRatio);
		Assert.Equal(8, e.GetComponentInChildren<AWeapon>().cdTimeRatio);
		Assert.NotNull(find("SlowEffect(Clone)"));
		EngineHost.RunSeconds(18.2f);
		Assert.Equal(1, e.GetComponent<MoveAbleObject>().moveTimeRatio);
		Assert.Equal(1, e.GetComponentInChildren<AWeapon>().cdTimeRatio);
	}

	[Fact]
	public void missileRainDropsSixMissilesThatHitEnemiesAndLeaveCraters()
	{
		battle(4);
		ready(0);
		cast(0, enemy(), false);
		Assert.NotNull(find("TargetRangeIndicator(Clone)"));
		EngineHost.RunSeconds(4);
		// After 4 s there are six missiles, at least six craters, and at least one kill.
		Assert.Equal(6, count("SmallMissile(Clone)"));
		Assert.True(count("Crater(Clone)") >= 6);
		Assert.True(GameSession.instance.killEnemey > 0);
	}

	/// <summary>The life the unit loses at its next hit (frames until its life drops).</summary>
	static float nextHit(AUnit u)
	{
		float life = u.life;
		// life is moved up every frame, so it holds the value just before the drop; the method
		// returns 0 if no hit lands within 600 frames.
		for (int i = 0; i < 600 && u.life >= life; i++) { life = u.life; EngineHost.Frame(); }
		return life - u.life;
	}

	[Fact]
	public void shieldHalvesDamageAndBouncesBulletsBack()
	{
		battle(5);
		ready(0);
		AUnit mcv = unit("MCV");
		float hit = nextHit(mcv);
		Assert.True(hit > 0);
		cast(0, mcv.transform.position, true);
		Assert.NotNull(find("ShieldEffect(Clone)"));
		// Under the shield, the next hit is half the unshielded one, checked to three places.
		Assert.Equal(hit / 2, nextHit(mcv), 3);
		bool bounced = false;
		for (int i = 0; i < 600 && !bounced; i++) { EngineHost.Frame(); bounced = find("BounceBulletEffect") != null; }
		Assert.True(bounced);
	}

	[Fact]
	public void damageUpArmsOnlyUnitsWithAWeapon()
	{
		battle(6);
		ready(0);
		Vector3 mcv = unit("MCV").transform.position;
		// Dragging unit row 0 to (0, -5.6) builds a GunTower near the MCV, and the skill is then
		// tapped between the two.
		Assert.True(EngineHost.Drag("BottomView/Panel/unitList/UnitRender(Clone)#0"));
		EngineHost.RunFrames(2);
		EngineHost.PointerMove(new Vector3(0, -5.6f, 0)); EngineHost.RunFrames(2);
		EngineHost.PointerUp(new Vector3(0, -5.6f, 0)); EngineHost.RunFrames(2);
		AUnit tower = unit("GunTower");
		cast(0, (mcv + tower.transform.position) / 2, false);
		Assert.Null(unit("MCV").GetComponent<AddDamageRatioBuff>());
		Assert.NotNull(tower.GetComponent<AddDamageRatioBuff>());
		// Only the armed tower gets the buff: its cdTimeRatio drops to 0.7 and returns to 1 after
		// 10.5 s.
		Assert.Equal(0.7f, tower.GetComponentInChildren<AWeapon>().cdTimeRatio);
		Assert.NotNull(find("Aimer(Clone)"));
		play(10.5f);
		Assert.Equal(1, tower.GetComponentInChildren<AWeapon>().cdTimeRatio);
	}

	/// <summary>Plays on for s seconds, going on to the next wave when the between-waves view asks.</summary>
	void play(float s)
	{
		float end = Time.time + s;
		// The next-wave view stops time, so Time.time would never reach end unless next is
		// pressed; the loop also stops after 400 steps.
		for (int i = 0; i < 400 && Time.time < end; i++)
		{
			EngineHost.RunSeconds(0.5f);
			if (find("NextWaveView(Clone)/Panel/btns/nextBtn") != null) press("NextWaveView(Clone)/Panel/btns/nextBtn");
		}
	}

	[Fact]
	public void helicoptersFlyToThePointAndLeaveAfterTheirTime()
	{
		battle(7);
		ready(0);
		cast(0, Vector3.zero, false);
		List<GameObject> copters = team(TeamEnum.FRIEND).FindAll(p => p.name == "Coper");
		// Five Coper units start at y = -7.6, are within 1.5 of the tapped origin after 5 s, and
		// are gone within 45 s.
		Assert.Equal(5, copters.Count);
		Assert.All(copters, p => Assert.Equal(-7.6f, p.transform.position.y, 3));
		EngineHost.RunSeconds(5);
		Assert.All(copters, p => Assert.True(Vector3.Distance(p.transform.position, Vector3.zero) < 1.5f));
		play(45);
		Assert.DoesNotContain(team(TeamEnum.FRIEND), p => p.name == "Coper");
	}

	[Fact]
	public void bountyPaysTheAwardOfAKilledUnitAgain()
	{
		battle(8, 4);
		ready(1);
		Vector3 at = enemy();
		int money = GameSession.instance.money;
		// Bounty in slot 0 marks enemies with AddMoneyBuff, and missile rain in slot 1 then
		// strikes the same point.
		cast(0, at, true);
		List<GameObject> marked = team(TeamEnum.ENEMEY).FindAll(p => p.GetComponent<AddMoneyBuff>() != null);
		cast(1, at, false);
		EngineHost.RunSeconds(4);
		// Each kill pays its award; a kill of a unit the bounty marked pays it again.
		int markedKilled = marked.FindAll(p => !team(TeamEnum.ENEMEY).Contains(p)).Count;
		Assert.True(markedKilled > 0);
		// Each kill pays 6 here, so with 5 kills, 2 of them marked, money rises by 6 * (5 + 2) =
		// 42.
		Assert.Equal(money + 6 * (GameSession.instance.killEnemey + markedKilled), GameSession.instance.money);
	}

	[Fact]
	public void aSkillIsUsedOnlyWhenCooledDownAndTheCooldownRunsOnlyInBattleGameTime()
	{
		battle(1, 3);
		EngineHost.RunSeconds(3);
		// Three seconds in, slot 0 is still cooling down, and neither a drag nor a press creates a
		// DragSkillManager.
		Assert.True(cd(0).enabled);
		Assert.True(EngineHost.Drag(BAR + 0));
		EngineHost.RunFrames(2);
		Assert.Null(find("DragSkillManager"));
		EngineHost.PointerUp(Vector3.zero);
		press(BAR + 0);
		Assert.Null(find("DragSkillManager"));

		float fill = cd(0).fillAmount;
		press("BottomView/Panel/pauseBtn");
		EngineHost.RunSeconds(10);
		// While paused for 10 s, the cd fill does not move.
		Assert.Equal(fill, cd(0).fillAmount);
		press("PauseView(Clone)/Panel/btns/resumeBtn");

		ready(1);
		fill = cd(0).fillAmount;
		// With the MCV's life at 0, the cooldown stops, and even the ready slot 1 can no longer be
		// dragged.
		unit("MCV").life = 0;
		EngineHost.RunSeconds(30);
		Assert.Equal(fill, cd(0).fillAmount);
		EngineHost.Drag(BAR + 1);
		EngineHost.RunFrames(2);
		Assert.Null(find("DragSkillManager"));
	}

	[Fact]
	public void aPressOnTheUiCancelsASkillWaitingForItsTap()
	{
		battle(3);
		ready(0);
		press(BAR + 0);
		Assert.NotNull(find("DragSkillManager"));
		// Pressing a unit row while the skill waits for its tap cancels the skill, so the next tap
		// builds the tower instead of casting.
		press("BottomView/Panel/unitList/UnitRender(Clone)#0");
		Assert.Null(find("DragSkillManager"));
		Vector3 at = new Vector3(0, -3.6f, 0);
		EngineHost.PointerDown(at); EngineHost.RunFrames(2);
		EngineHost.PointerUp(at); EngineHost.RunFrames(2);
		Assert.Equal(0, GameSession.instance.useSKills);
		Assert.Contains(team(TeamEnum.FRIEND), p => p.name == "GunTower");
	}

	[Fact]
	public void aimingTintsTheUnitsInRangeThatTheSkillAffects()
	{
		battle(3);
		ready(0);
		waitForEnemyNearMcv();
		AUnit mcv = unit("MCV");
		GameObject e = team(TeamEnum.ENEMEY).Find(p => p.transform.position.y < -5.5f);
		Vector3 at = (e.transform.position + mcv.transform.position) / 2;
		Assert.True(EngineHost.Drag(BAR + 0));
		EngineHost.PointerMove(at); EngineHost.RunFrames(2);
		// An enemy in range is tinted red, while the MCV, a friend that slow does not affect,
		// stays white.
		Assert.Equal(Color.red, tint(e));
		Assert.Equal(Color.white, tint(mcv.gameObject));
		EngineHost.PointerMove(new Vector3(0, 6, 0)); EngineHost.RunFrames(2);
		Assert.Equal(Color.white, tint(e));
		EngineHost.PointerMove(at); EngineHost.RunFrames(2);
		// When the skill is released at (10, 0), away from the units, the tint clears, nothing is
		// slowed, and the cooldown does not start.
		EngineHost.PointerUp(new Vector3(10, 0, 0)); EngineHost.RunFrames(2);
		Assert.Equal(Color.white, tint(e));
		Assert.Equal(1, e.GetComponent<MoveAbleObject>().moveTimeRatio);
		Assert.False(cd(0).enabled);
	}

	[Fact]
	public void aUseThatAffectsNothingFailsAndAUseThatWorksCountsAndRestartsTheCooldown()
	{
		battle(1);
		ready(0);
		Assert.True(EngineHost.Drag(BAR + 0));
		EngineHost.RunFrames(2);
		EngineHost.PointerMove(new Vector3(0, 5, 0)); EngineHost.RunFrames(2);
		// Repair released at (0, 5), where it affects nothing, fails, and one frame later the
		// forbid sound is playing.
		EngineHost.PointerUp(new Vector3(0, 5, 0)); EngineHost.Frame();
		Assert.Contains(SoundManager.instance.playingSoundList, a => a.clip == SoundManager.instance.forbid);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(LM.getText("cantUseSkill"), text("GamePop(Clone)/Panel/Text"));
		Assert.Null(find("DragDelegate(Clone)"));
		Assert.Equal(0, GameSession.instance.useSKills);
		// A failed use counts nothing and leaves the cooldown off.
		Assert.False(cd(0).enabled);

		cast(0, unit("MCV").transform.position, false);
		Assert.Equal(1, GameSession.instance.useSKills);
		Assert.True(cd(0).enabled);
		EngineHost.RunSeconds(39);
		Assert.True(cd(0).enabled);
		EngineHost.RunSeconds(1.5f);
		// A real use restarts the cooldown: it is still on after 39 s and off by 40.5 s.
		Assert.False(cd(0).enabled);
	}
}
