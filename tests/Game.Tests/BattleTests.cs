/*
 * Drives whole battles through EngineHost and checks waves, targeting, the damage table, pooling,
 * AI swaps, buffs and how a battle ends. Tests either call startBattle, which begins wave play
 * from the skill view, or call newGame alone and stage a fight with unit and with pooled bullets
 * from fire. Time then advances with RunSeconds, RunFrames or runUntil. Assertions read
 * GameSession counters, unit components and UI labels through the inherited text and find helpers.
 * Every test except the sight-line one begins with newGame, directly or through startBattle.
 */
using System;
using UnityEngine;
using Xunit;

public class BattleTests : Play
{
	/// <summary>
	/// Shows "current/total", for example "1/80" during the first wave.
	/// </summary>
	const string WAVE = "BottomView/Panel/infoPanel/waveTxt";

	/// <summary>
	/// The tests expect okBtn to start the wave after EnemeyWaveManager.currentWave;
	/// lateWavesComeShieldedAtTheirLevel sets 70 first and reaches wave 71.
	/// </summary>
	void startBattle()
	{
		newGame();
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
	}

	/// <summary>Taps the first unit card (GunTower) and then a map point, as a player builds.</summary>
	static GameObject buildGunTower()
	{
		EngineHost.Press("BottomView/Panel/unitList/UnitRender(Clone)");
		EngineHost.RunFrames(2);
		// Down and up at the same world point (2, -3) make the tap that places the chosen card.
		EngineHost.PointerDown(new Vector3(2, -3, 0));
		EngineHost.RunFrames(2);
		EngineHost.PointerUp(new Vector3(2, -3, 0));
		EngineHost.RunFrames(2);
		// List.Find gives null when no GunTower was built, and the first match when there are
		// several.
		return UnitManager.instance.getAllUnits().Find(p => p.name == "GunTower");
	}

	/// <summary>
	/// Polls in 0.5 s steps while done() is false, so 90 seconds allows at most 180 steps, and the
	/// wait can run up to 0.5 s past the moment done() became true. done() runs once more for the
	/// assert, so a lambda that assigns, like the creep search below, assigns again.
	/// </summary>
	static void runUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.5f) EngineHost.RunSeconds(0.5f);
		Assert.True(done(), "timed out");
	}

	static GameObject unit(string name, TeamEnum team, float x, float y)
	{
		// z is always 0. Tests that check AI components call excute with true themselves instead
		// of going through this helper.
		return new AddUnitCommand().excute(name, team, new Vector3(x, y, 0), false);
	}

	/// <summary>Fires a pooled bullet from owner at target, as the weapons do.</summary>
	static void fire(string bullet, GameObject owner, GameObject target)
	{
		GameObject b = ObjectPool.instance.getObject(bullet);
		b.transform.position = owner.transform.position;
		b.SetActive(true);
		// init gets the owner, and aKillGivesExpOnlyToTheUnitThatFired depends on that to credit
		// the kill.
		b.GetComponent<ABullet>().init(owner, target);
	}

	static AUnit mcv
	{
		// Searched anew on every read. If no unit is named MCV, Find returns null and the
		// GetComponent call throws NullReferenceException.
		get { return UnitManager.instance.getAllUnits().Find(p => p.name == "MCV").GetComponent<AUnit>(); }
	}

	[Fact]
	public void wavesComeFromTheFarSideAndEndInTheNextWaveView()
	{
		startBattle();
		buildGunTower();
		EngineHost.RunSeconds(2);
		Assert.Equal("1/80", text(WAVE));
		GameObject creep = UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY)[0];
		Assert.Equal("Creep", creep.name);
		// y above 7 puts the first Creep on the far side from the tower built at y = -3, and it
		// must carry an AI.
		Assert.True(creep.transform.position.y > 7 && creep.GetComponent<AAI>() != null);

		// By the end of wave 1 all five enemies are expected dead, the wave counted as won without
		// loss, and wave 1 saved under "WAVE_DATA0".
		runUntil(() => NextWaveView.instance != null, 90);
		Assert.Equal(5, GameSession.instance.killEnemey);
		Assert.Equal(1, GameSession.instance.noLoseWaveNum);
		Assert.Equal(1, UserWaveDataUtil.getSavedWaveData("WAVE_DATA0").wave);
		// The label keeps wave 1 until nextBtn is pressed.
		Assert.Equal("1/80", text(WAVE));
		EngineHost.RunSeconds(3);
		press("NextWaveView(Clone)/Panel/btns/nextBtn");
		Assert.Equal("2/80", text(WAVE));
		EngineHost.RunSeconds(1);
		Assert.NotEmpty(UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY));
	}

	[Fact]
	public void enemiesWalkToTheTowerWhichShootsThemForMoneyKillsAndExp()
	{
		startBattle();
		GameObject tower = buildGunTower();
		Assert.Equal(400, GameSession.instance.money);
		GameObject creep = null;
		// A creep counts as hit once its life drops under 40, and it must then be within 3.5 units
		// of the tower.
		runUntil(() => (creep = UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY).Find(p => p.GetComponent<AUnit>().life < 40)) != null, 40);
		Assert.True(Vector3.Distance(creep.transform.position, tower.transform.position) < 3.5f);

		runUntil(() => GameSession.instance.killEnemey == 1, 10);
		// One kill pays 6 (400 to 406) and gives the tower 2 exp. The creep is then deactivated,
		// dropped from UnitManager and leaves a PieceObjectForEnemey object.
		Assert.Equal(406, GameSession.instance.money);
		Assert.Equal(2, tower.GetComponent<UnitExp>().exp);
		Assert.False(creep.activeSelf);
		Assert.DoesNotContain(creep, UnitManager.instance.getAllUnits());
		Assert.NotNull(find("PieceObjectForEnemey"));
	}

	[Fact]
	public void bulletsHitByTheAttackArmourTable()
	{
		newGame();
		GameObject tower = unit("ShellTower", TeamEnum.FRIEND, 0, -4);
		// Each tuple is (bullet, target unit, expected damage). Damage is totalLife minus life,
		// compared to 3 decimal places.
		var shots = new[] {
			("Shell", "Walker", 9f), ("Shell", "HeaveTank", 60f), ("Shell", "GunTower", 30f), ("Bullet", "Tank", 1.5f),
			("Bullet", "Walker", 9f), ("Missile", "Creep", 36f), ("Missile", "BulletTank", 23.4f) };
		AUnit[] targets = new AUnit[shots.Length];
		for (int i = 0; i < shots.Length; i++)
		{
			// Three targets per row, 2.4 apart. For i = 4 this gives x = -2.8 + 1 * 2.4 = -0.4 and
			// y = -1.6 + 1 * 2.4 = 0.8, so no two share a spot.
			targets[i] = unit(shots[i].Item2, TeamEnum.ENEMEY, -2.8f + (i % 3) * 2.4f, -1.6f + (i / 3) * 2.4f).GetComponent<AUnit>();
			fire(shots[i].Item1, tower, targets[i].gameObject);
		}
		EngineHost.RunSeconds(3);
		for (int i = 0; i < shots.Length; i++)
		{
			Assert.Equal(shots[i].Item3, targets[i].totalLife - targets[i].life, 3);
		}
	}

	[Fact]
	public void aTargetReusedFromThePoolTakesNoDamage()
	{
		newGame();
		GameObject tower = unit("ShellTower", TeamEnum.FRIEND, 0, -4);
		GameObject tank = unit("Tank", TeamEnum.ENEMEY, 0, 0);
		fire("Shell", tower, tank);
		// Zero life returns the tank to the pool while the shell is still in flight, and the next
		// Tank request hands back that same object.
		tank.GetComponent<AUnit>().life = 0;
		GameObject again = unit("Tank", TeamEnum.ENEMEY, 0, 0);
		Assert.Same(tank, again);
		EngineHost.RunSeconds(2);
		// The shell aimed at the old tank must not touch the reused one: it keeps its full life of
		// 100 and the tower earns no exp.
		Assert.Equal(100, again.GetComponent<AUnit>().life);
		Assert.Equal(0, tower.GetComponent<UnitExp>().exp);
	}

	[Fact]
	public void aKillGivesExpOnlyToTheUnitThatFired()
	{
		newGame();
		GameObject tower = unit("ShellTower", TeamEnum.FRIEND, 0, -4);
		GameObject walker = unit("Walker", TeamEnum.ENEMEY, 0, -1);
		walker.GetComponent<AUnit>().life = 1;
		fire("Shell", tower, walker);
		fire("Shell", tower, walker);
		EngineHost.RunSeconds(2);
		Assert.Equal(3, tower.GetComponent<UnitExp>().exp);

		walker = unit("Walker", TeamEnum.ENEMEY, 0, -1);
		walker.GetComponent<AUnit>().life = 1;
		fire("Shell", tower, walker);
		// The tower is removed and taken again from the pool while its shell flies. The walker
		// still dies, but the reused tower must get no exp for it.
		new RemoveUnitCommand().excute(tower, false);
		GameObject reused = unit("ShellTower", TeamEnum.FRIEND, 0, -4);
		Assert.Same(tower, reused);
		EngineHost.RunSeconds(2);
		Assert.False(walker.activeSelf);
		Assert.Equal(0, reused.GetComponent<UnitExp>().exp);
	}

	[Fact]
	public void aTowerFiresOnlyAtWhatItCanAttack()
	{
		newGame();
		// Neither the air unit nor the friendly Player in range may be targeted, so after 4 s the
		// weapon has no target and both keep full life.
		GameObject tower = new AddUnitCommand().excute("ShellTower", TeamEnum.FRIEND, new Vector3(0, -4, 0), true);
		AUnit coper = unit("EnemeyCoper", TeamEnum.ENEMEY, 0, -2.4f).GetComponent<AUnit>();
		AUnit friend = unit("Player", TeamEnum.FRIEND, 0.8f, -2.4f).GetComponent<AUnit>();
		EngineHost.RunSeconds(4);
		Assert.Null(tower.GetComponentInChildren<AWeapon>().targetInRange);
		Assert.Equal(coper.totalLife, coper.life);
		Assert.Equal(friend.totalLife, friend.life);

		// A ground Creep placed beside them is attacked, and the coper stays untouched.
		AUnit creep = unit("Creep", TeamEnum.ENEMEY, -0.8f, -2.4f).GetComponent<AUnit>();
		EngineHost.RunSeconds(4);
		Assert.True(creep.life < creep.totalLife);
		Assert.Equal(coper.totalLife, coper.life);
	}

	[Fact]
	public void twoAisPutOnAUnitTogetherLeaveOne()
	{
		newGame();
		GameObject tank = new AddUnitCommand().excute("Tank", TeamEnum.ENEMEY, new Vector3(0, 2, 0), true);
		// A second AI goes onto a unit that already has one; five frames later only one AAI may
		// remain.
		tank.AddComponent<MoveableObjectAlertAI>();
		EngineHost.RunFrames(5);
		Assert.Single(tank.GetComponents<AAI>());
	}

	[Fact]
	public void aTankWhoseChasedTargetFallsTakesOnlyTheAttackAi()
	{
		newGame();
		GameObject tank = new AddUnitCommand().excute("Tank", TeamEnum.FRIEND, new Vector3(0, -4, 0), true);
		GameObject target = unit("Walker", TeamEnum.ENEMEY, 0, 4);
		unit("Walker", TeamEnum.ENEMEY, 1.6f, -2);
		EngineHost.RunSeconds(0.5f);
		// The order to chase the walker at (0, 4) must be accepted.
		Assert.True(new RespondUserActionCommand().excute(tank, target, Pathfinder2D.Instance.GetNodeByPos(target.transform.position)));
		EngineHost.RunSeconds(1);
		target.GetComponent<AUnit>().life = 0;
		// Waits at most 600 frames for MoveToTargetAI to leave after the target falls.
		for (int i = 0; i < 600 && tank.GetComponent<MoveToTargetAI>() != null; i++) EngineHost.RunFrames(1);
		AAI[] ais = tank.GetComponents<AAI>();
		Assert.Single(ais);
		Assert.IsType<MoveableObjectAttackAI>(ais[0]);
	}

	[Fact]
	public void aSightLineTouchesBothCellsOfAColumnItCrossesARowIn()
	{
		// The first line follows y = 2x/3 and crosses y = 1 at x = 1.5, inside column 1. The
		// second line is its mirror and crosses at the same x. The first check asks for cell (1,
		// 1) and the second for (1, 0).
		Assert.Contains(new Vector2(1, 1), InterceptLineGrids.determineTouchedTiles(new Vector2(0, 0), new Vector2(3, 2)));
		Assert.Contains(new Vector2(1, 0), InterceptLineGrids.determineTouchedTiles(new Vector2(0, 2), new Vector2(3, 0)));
	}

	[Fact]
	public void aShockMissileStunsForTwoSecondsAndUndoesItself()
	{
		newGame();
		GameObject tower = unit("MissileTower", TeamEnum.FRIEND, 0, -4);
		GameObject tank = unit("Tank", TeamEnum.ENEMEY, 0, -1);
		EngineHost.RunSeconds(0.5f);
		fire("MissileFor3Star", tower, tank);
		// Checks 0.2 s after the buff lands: the weapon is off and moveTimeRatio is 2.
		runUntil(() => tank.GetComponent<ShockBuff>() != null, 3);
		EngineHost.RunSeconds(0.2f);
		Assert.NotNull(tank.GetComponent<ShockBuff>());
		Assert.True(tank.GetComponentInChildren<AWeapon>().disabled);
		Assert.Equal(2, tank.GetComponent<MoveAbleObject>().moveTimeRatio);
		EngineHost.RunSeconds(2);
		Assert.Null(tank.GetComponent<ShockBuff>());
		Assert.False(tank.GetComponentInChildren<AWeapon>().disabled);
		Assert.Equal(1, tank.GetComponent<MoveAbleObject>().moveTimeRatio);
	}

	[Fact]
	public void aSecondBuffOfTheSameKindReplacesTheFirst()
	{
		newGame();
		GameObject tank = unit("Tank", TeamEnum.ENEMEY, 0, -1);
		tank.AddComponent<ShockBuff>();
		EngineHost.RunSeconds(1);
		tank.AddComponent<ShockBuff>();
		EngineHost.RunSeconds(0.5f);
		Assert.Single(tank.GetComponents<ShockBuff>());
		Assert.Equal(2, tank.GetComponent<MoveAbleObject>().moveTimeRatio);
		// This point is 2.5 s after the first buff, past its 2 s, yet the weapon is still off. So
		// the replacing buff times from its own start and has ended 1 s later.
		EngineHost.RunSeconds(1);
		Assert.True(tank.GetComponentInChildren<AWeapon>().disabled);
		EngineHost.RunSeconds(1);
		Assert.False(tank.GetComponentInChildren<AWeapon>().disabled);
		Assert.Equal(1, tank.GetComponent<MoveAbleObject>().moveTimeRatio);
	}

	[Fact]
	public void lateWavesComeShieldedAtTheirLevel()
	{
		newGame();
		// Set before okBtn, so the battle opens at wave 71, whose enemies come at level 3 with an
		// EnergyShieldBuff.
		EnemeyWaveManager.instance.currentWave = 70;
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		EngineHost.RunSeconds(2);
		Assert.Equal("71/80", text(WAVE));
		GameObject enemy = UnitManager.instance.getUnitsByTeam(TeamEnum.ENEMEY)[0];
		Assert.Equal(3, enemy.GetComponent<UnitExp>().level);
		Assert.NotNull(enemy.GetComponent<EnergyShieldBuff>());
	}

	[Fact]
	public void theLastWaveSentWinsWithTheResultView()
	{
		newGame();
		EnemeyWaveManager.instance.currentWave = 79;
		int sent = 0;
		EnemeyWaveManager.instance.onAllWaveSent += () => sent++;
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		// The MCV cannot die during the wait of up to 200 s for the 80th and last wave.
		mcv.unbeatable = true;
		runUntil(() => sent > 0, 200);
		Assert.True(GameSession.instance.isWin);
		// The MCV falling after the win ends nothing more.
		mcv.unbeatable = false;
		mcv.life = 0;
		Assert.False(GameSession.instance.isLose);
		EngineHost.RunSeconds(2.5f);
		// Even after the MCV falls, onAllWaveSent has fired once and no NextWaveView opens.
		Assert.Equal(1, sent);
		Assert.Null(NextWaveView.instance);
		Assert.NotNull(find("BattleResultView(Clone)/Panel/result/win"));
		// Index 1 asks for a second result view, which must not exist. The win view has no
		// loadBtn.
		Assert.Null(find("BattleResultView(Clone)#1"));
		Assert.Null(find("BattleResultView(Clone)/Panel/btns/loadBtn"));
		Assert.Equal("80", text("BattleResultView(Clone)/Panel/rows/wave/valueTxt"));
		Assert.StartsWith("00:03:", text("BattleResultView(Clone)/Panel/rows/time/valueTxt"));
		Assert.Equal(GameSession.instance.killEnemey.ToString(), text("BattleResultView(Clone)/Panel/rows/kill/valueTxt"));
		Assert.Equal("0", text("BattleResultView(Clone)/Panel/rows/useSkills/valueTxt"));
	}

	[Fact]
	public void theMcvFallingLosesAndShowsTheResult()
	{
		startBattle();
		EngineHost.RunSeconds(5);
		// Setting the MCV's life to 0 sets isLose at once.
		mcv.life = 0;
		Assert.True(GameSession.instance.isLose);
		EngineHost.RunSeconds(1);
		// A second later the bottom panel has faded to alpha 0.
		Assert.Equal(0, find("BottomView/Panel").GetComponent<CanvasGroup>().alpha);
		runUntil(() => find("BattleResultView(Clone)") != null, 5);
		EngineHost.RunFrames(2);
		Assert.NotNull(find("BattleResultView(Clone)/Panel/result/lose"));
		Assert.NotNull(find("BattleResultView(Clone)/Panel/btns/loadBtn"));
		// Lost in wave 1, so the wave row and the lose row both read 1.
		Assert.Equal("1", text("BattleResultView(Clone)/Panel/rows/wave/valueTxt"));
		Assert.Equal("1", text("BattleResultView(Clone)/Panel/rows/lose/valueTxt"));
	}
}
