/*
 * Plays the bottom-bar build flow through simulated pointer and touch input. Dragging a card, or
 * pressing it and tapping a tile, builds a tower, and a refusal shows a GamePop message. Tapping a
 * tower opens UnitControlView to upgrade, sell or aim, and tapping an enemy focuses the towers
 * that reach it. Drags and two-finger pinches move and zoom the main camera inside the map. tile
 * turns a grid column and row into a world position through Pathfinder2D.Instance.Map, and money
 * is read from its label as a string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Building from the bottom bar, selecting, upgrading, selling, aiming, panning and zooming.</summary>
public class BuildTests : Play
{
	/// <summary>
	/// The number after # picks the card. Card 0 (GunTower) costs 100 and card 1 (ShellTower) costs
	/// 150, since building them from the same start leaves 400 and 350. Card 4 (BoltTower) costs
	/// 300.
	/// </summary>
	const string CARD = "BottomView/Panel/unitList/UnitRender(Clone)#";

	void battle()
	{
		newGame();
		press("ChooseSkillView(Clone)/Panel/randomBtn");
		press("ChooseSkillView(Clone)/Panel/okBtn");
		EngineHost.RunSeconds(2);
	}

	/// <summary>
	/// Column first, row second. Rows 2 to 5 are the buildable rows in these tests.
	/// </summary>
	static Vector3 tile(int col, int row) { return Pathfinder2D.Instance.Map[col, row].pos; }
	static string money { get { return text("BottomView/Panel/infoPanel/moneyTxt"); } }

	static void tap(Vector3 p)
	{
		EngineHost.PointerDown(p); EngineHost.RunFrames(2);
		EngineHost.PointerUp(p); EngineHost.RunFrames(2);
	}

	static void dragCard(int card, Vector3 p)
	{
		// The drag must start on the card; the pointer then moves to p and lifts there.
		Assert.True(EngineHost.Drag(CARD + card));
		EngineHost.RunFrames(2);
		EngineHost.PointerMove(p); EngineHost.RunFrames(2);
		EngineHost.PointerUp(p); EngineHost.RunFrames(2);
	}

	static GameObject unitAt(Vector3 p)
	{
		// Only active units count, so a sold tower left inactive at p is skipped. The 0.01 margin
		// absorbs float error.
		return UnitManager.instance.getAllUnits().Find(u => u.activeSelf && Vector3.Distance(u.transform.position, p) < 0.01f);
	}

	/// <summary>Builds the card's tower at p and taps it, which opens its menu.</summary>
	static GameObject buildAndSelect(int card, Vector3 p)
	{
		dragCard(card, p);
		tap(p);
		Assert.NotNull(find("UnitControlView(Clone)"));
		return unitAt(p);
	}

	static GameObject enemy(string name, Vector3 p)
	{
		GameObject u = new AddUnitCommand().excute(name, TeamEnum.ENEMEY, p, false);
		EngineHost.RunFrames(2);
		return u;
	}

	static void assertPop(string key)
	{
		// Compared with the localized text for key, not the key itself.
		Assert.Equal(LM.getText(key), text("GamePop(Clone)/Panel/Text"));
		EngineHost.RunSeconds(1.6f);
	}

	[Fact]
	public void cardsShowIconAndCostAndADragBuildsOnAFreeTile()
	{
		battle();
		Assert.Equal("100", text(CARD + "0/cost"));
		Assert.Equal("unit15", find(CARD + "4/icon").GetComponent<Image>().sprite.name);

		dragCard(0, tile(4, 3));
		GameObject tower = unitAt(tile(4, 3));
		Assert.Equal("GunTower", tower.name);
		Assert.Equal(TeamEnum.FRIEND, tower.GetComponent<AUnit>().team);
		Assert.NotNull(tower.GetComponent<BuildingStates>());
		Assert.NotNull(tower.GetComponent<ImmovableObjectAlertAI>());
		// The built tile is blocked, and 500 minus 100 leaves 400.
		Assert.False(Pathfinder2D.Instance.Map[4, 3].walkable);
		Assert.Equal("400", money);
		Assert.Null(find("DragUnitManager"));
	}

	[Fact]
	public void pressingACardShowsTheTilesOfRows2To5AndATapBuilds()
	{
		battle();
		press(CARD + "1");
		List<int> rows = new List<int>();
		// Collects TileDelegate#0, #1 and so on until one is missing, mapping each back to its
		// grid row.
		for (GameObject t; (t = find("TileDelegate#" + rows.Count)) != null; )
			rows.Add(Pathfinder2D.Instance.GetNodeByPos(t.transform.position).y);
		Assert.Equal(32, rows.Count);
		Assert.True(rows.TrueForAll(r => r >= 2 && r <= 5));

		// Tapping tile (0, 5) builds the ShellTower for 150, taking money from 500 to 350, and
		// clears the tile markers.
		tap(tile(0, 5));
		Assert.Equal("ShellTower", unitAt(tile(0, 5)).name);
		Assert.Equal("350", money);
		Assert.Null(find("TileDelegate"));
		Assert.Null(find("ClickUnitManager"));
	}

	[Fact]
	public void aDropOnAWrongRowOrAUsedTileFliesBackAndShowsCantBuild()
	{
		battle();
		dragCard(0, tile(2, 2));
		// Rows 6 and 1 lie outside 2 to 5, and tile (2, 2) already holds the GunTower. Each drop
		// flies back with FlyOverUI and shows cantBuild.
		foreach (Vector3 p in new[] { tile(3, 6), tile(3, 1), tile(2, 2) })
		{
			dragCard(1, p);
			Assert.NotNull(find("DragDelegate(Clone)").GetComponent<FlyOverUI>());
			assertPop("cantBuild");
			Assert.Null(find("DragDelegate(Clone)"));
		}
		// The press-then-tap way refuses the used tile too.
		press(CARD + "1");
		tap(tile(2, 2));
		assertPop("cantBuild");
		Assert.Equal("GunTower", unitAt(tile(2, 2)).name);
		Assert.Equal(2, UnitManager.instance.getUnitsByTeam(TeamEnum.FRIEND).Count);
		// Only the first build was paid, and the friendly count stays at 2.
		Assert.Equal("400", money);
	}

	[Fact]
	public void aCardTheMoneyCantPayForStartsNothing()
	{
		battle();
		// 299 is one short of the BoltTower's 300: the icon turns gray and neither a press nor a
		// drag starts a build manager.
		GameSession.instance.money = 299;
		EngineHost.RunFrames(1);
		Image icon = find(CARD + "4/icon").GetComponent<Image>();
		Assert.Equal(Color.gray, icon.color);
		press(CARD + "4");
		Assert.Null(find("ClickUnitManager"));
		Assert.True(EngineHost.Drag(CARD + "4"));
		EngineHost.RunFrames(2);
		Assert.Null(find("DragUnitManager"));

		// Exactly 300 is enough: the icon turns white again and the build leaves 0.
		GameSession.instance.money = 300;
		EngineHost.RunFrames(1);
		Assert.Equal(Color.white, icon.color);
		dragCard(4, tile(1, 4));
		Assert.Equal("BoltTower", unitAt(tile(1, 4)).name);
		Assert.Equal("0", money);
	}

	[Fact]
	public void aTapSelectsATowerAndATapElsewhereDeselectsIt()
	{
		battle();
		GameObject tower = buildAndSelect(0, tile(4, 3));
		Assert.True(tower.GetComponent<UnitSelect>().selectIndicator.activeSelf);
		// The open menu offers an upgrade for 50 and a sale for 80.
		Assert.True(tower.GetComponent<LifeBar>().awaysShowLife);
		Assert.Equal("-50", text("UnitControlView(Clone)/upgradeBtn/cost/Text"));
		Assert.Equal("+80", text("UnitControlView(Clone)/sellBtn/cost/Text"));

		tap(tile(0, 4));
		EngineHost.RunSeconds(1);
		Assert.False(tower.GetComponent<UnitSelect>().selectIndicator.activeSelf);
		Assert.Null(find("UnitControlView(Clone)"));

		// The MCV (a big building) gets no menu.
		tap(new Vector3(0, -7.2f, 0));
		Assert.Null(find("UnitControlView(Clone)"));
	}

	[Fact]
	public void upgradesRaiseLifeAndDamageUpToLevel3WhileTheMoneyLasts()
	{
		battle();
		GameObject tower = buildAndSelect(0, tile(4, 3));
		AUnit unit = tower.GetComponent<AUnit>();
		UnitExp exp = tower.GetComponent<UnitExp>();
		float life = unit.realTotalLife;
		press("UnitControlView(Clone)/upgradeBtn");
		Assert.Equal(1, exp.level);
		// Level 1 for 50: life rises to 1.5 times the base, damageRatio becomes 1.35, and money
		// goes from 400 to 350.
		Assert.Equal(life * 1.5f, unit.realTotalLife, 3);
		Assert.Equal(1.35f, exp.damageRatio);
		Assert.Equal("350", money);

		// 74 can't pay for level 2, so the press fails.
		GameSession.instance.money = 74;
		EngineHost.RunSeconds(1);
		tap(tower.transform.position);
		Assert.False(EngineHost.Press("UnitControlView(Clone)/upgradeBtn"));
		Assert.Equal(1, exp.level);

		// 175 pays 75 for level 2, leaving 100, then 100 for level 3, leaving 0. Life ends at 3
		// times the base.
		GameSession.instance.money = 175;
		foreach (string left in new[] { "100", "0" })
		{
			EngineHost.RunSeconds(1);
			tap(tower.transform.position);
			press("UnitControlView(Clone)/upgradeBtn");
			Assert.Equal(left, money);
		}
		Assert.Equal(3, exp.level);
		Assert.Equal(life * 3, unit.realTotalLife, 3);
		GameSession.instance.money = 1000;
		EngineHost.RunSeconds(1);
		tap(tower.transform.position);
		// At level 3 the button shows no cost and pressing it fails even with 1000.
		Assert.Null(find("UnitControlView(Clone)/upgradeBtn/cost"));
		Assert.False(EngineHost.Press("UnitControlView(Clone)/upgradeBtn"));
		Assert.Equal(3, exp.level);
	}

	[Fact]
	public void sellingPaysThePriceBackAndFreesTheTile()
	{
		battle();
		GameObject tower = buildAndSelect(0, tile(4, 3));
		press("UnitControlView(Clone)/sellBtn");
		// Selling the GunTower bought for 100 returns 80: 400 + 80 = 480.
		Assert.Equal("480", money);
		Assert.False(tower.activeSelf);
		Assert.NotNull(find("DestructEffect(Clone)"));
		Assert.True(Pathfinder2D.Instance.Map[4, 3].walkable);
		dragCard(0, tile(4, 3));
		Assert.Equal("GunTower", unitAt(tile(4, 3)).name);
	}

	[Fact]
	public void aimingMakesTheTowerAttackTheChosenEnemy()
	{
		battle();
		GameObject tower = buildAndSelect(0, tile(4, 3));
		GameObject tank = enemy("Tank", tile(5, 5));
		press("UnitControlView(Clone)/aimBtn");
		Assert.NotNull(find("TowerRange(Clone)"));
		// Tapping the tank marks it with IndicateTarget, switches the tower to
		// ImmovableObjectAttackAI and makes the tank the weapon's target.
		tap(tank.transform.position);
		Assert.NotNull(find("GunTower/IndicateTarget(Clone)"));
		Assert.NotNull(tower.GetComponent<ImmovableObjectAttackAI>());
		Assert.Same(tank, tower.GetComponentInChildren<AWeapon>().targetInRange);
		Assert.Null(find("ChooseAimTargetManager"));
	}

	[Fact]
	public void aimingRefusesOutOfRangeTargetsItCantHitAndTheGround()
	{
		battle();
		GameObject tower = buildAndSelect(1, tile(4, 3));
		GameObject far = enemy("Tank", tile(4, 8));
		GameObject air = enemy("EnemeyCoper", tile(5, 4));
		// Three refusals, each from a freshly opened menu: a tank on row 8 out of the ShellTower's
		// range gives noInRange, the air unit gives noAntiAir, and an empty tile gives canceld.
		foreach (var c in new[] { new KeyValuePair<Vector3, string>(far.transform.position, "noInRange"),
			new KeyValuePair<Vector3, string>(air.transform.position, "noAntiAir"),
			new KeyValuePair<Vector3, string>(tile(0, 7), "canceld") })
		{
			tap(tower.transform.position);
			press("UnitControlView(Clone)/aimBtn");
			tap(c.Key);
			assertPop(c.Value);
			Assert.Null(find("ShellTower/IndicateTarget(Clone)"));
		}
	}

	[Fact]
	public void tappingAnEnemyFocusesEveryTowerThatReachesIt()
	{
		battle();
		dragCard(0, tile(0, 3));
		dragCard(0, tile(7, 3));
		GameObject tank = enemy("Tank", tile(1, 5));
		// Only the tower at (0, 3) reaches the tank on (1, 5), so it alone takes the tank as
		// target and gets the mark.
		tap(tank.transform.position);
		Assert.NotNull(find("IndicateEnemey"));
		Assert.Same(tank, unitAt(tile(0, 3)).GetComponentInChildren<AWeapon>().targetInRange);
		Assert.NotNull(unitAt(tile(0, 3)).transform.Find("IndicateTarget(Clone)"));
		Assert.Null(unitAt(tile(7, 3)).transform.Find("IndicateTarget(Clone)"));

		// A tank on row 10 is beyond both towers, which gives noTowerCanAttack.
		tap(enemy("Tank", tile(4, 10)).transform.position);
		assertPop("noTowerCanAttack");
	}

	[Fact]
	public void aDragPansTheCameraInsideTheMap()
	{
		battle();
		Transform cam = Camera.main.transform;
		Assert.Equal(6.4f, Camera.main.orthographicSize, 3);
		float bottom = cam.position.y;
		// Orthographic half-height 6.4, with the camera starting at its lowest y: -(8 - 6.4) - 0.8
		// * 1.65 = -1.6 - 1.32 = -2.92.
		Assert.Equal(-(8 - 6.4f) - 0.8f * 1.65f, bottom, 3);
		pan(new Vector3(0, -2, 0));
		Assert.Equal(bottom + 2, cam.position.y, 2);
		// A far drag stops at the top limit, y = 8 - 6.4 = 1.6, with x held at 0.
		pan(new Vector3(5, -30, 0));
		Assert.Equal(new Vector3(0, 8 - 6.4f, -10), cam.position);
		// Zoomed in, the view is held inside the map's width too.
		pinch(400);
		// Half the view's width is s * 720 / 1280, so x keeps the view's side edges inside ±3.6.
		// At s ≈ 2.909 this gives x ≈ 3.6 - 1.636 = 1.964.
		float s = Camera.main.orthographicSize, x = 3.6f - s * 720 / 1280;
		pan(new Vector3(-30, -30, 0));
		Assert.Equal(new Vector3(x, 8 - s, -10), cam.position);
		pan(new Vector3(30, 30, 0));
		Assert.Equal(new Vector3(-x, -(8 - s) - 0.8f * 1.65f, -10), cam.position);
	}

	static void pan(Vector3 by)
	{
		// Every pan starts at (0, -3), so by is the finger's travel in world units.
		Vector3 p = new Vector3(0, -3, 0);
		EngineHost.PointerDown(p); EngineHost.RunFrames(2);
		EngineHost.PointerMove(p + by); EngineHost.RunFrames(2);
		// Released where the finger is: the world point under it moved with the camera.
		EngineHost.PointerUp(Camera.main.ScreenToWorldPoint(Input.mousePosition)); EngineHost.RunFrames(2);
	}

	[Fact]
	public void twoTouchesZoomWithinTheLimits()
	{
		battle();
		Camera cam = Camera.main;
		pinch(20);
		// pinch(20) narrows the view by 20 * 0.08 = 1.6, to 4.8. pinch(400) hits the lower limit
		// 6.4 / 1.1 * 0.5 ≈ 2.909. Two pinch(-100) calls of 8 each stop at the upper limit of 6.4.
		Assert.Equal(6.4f - 20 * 0.08f, cam.orthographicSize, 3);
		pinch(400);
		Assert.Equal(6.4f / 1.1f * 0.5f, cam.orthographicSize, 3);
		pinch(-100);
		pinch(-100);
		Assert.Equal(6.4f, cam.orthographicSize, 3);
		// Zoomed out the whole map is in view and the camera stays put.
		Vector3 pos = cam.transform.position;
		EngineHost.RunFrames(3);
		Assert.Equal(pos, cam.transform.position);
	}

	static void pinch(float d)
	{
		// Two touches 120 px apart on screen row 640 are spread to 120 + d apart, then lifted. A
		// negative d brings them closer.
		EngineHost.SetTouches(new Vector2(300, 640), new Vector2(420, 640)); EngineHost.Frame();
		EngineHost.SetTouches(new Vector2(300 - d / 2, 640), new Vector2(420 + d / 2, 640)); EngineHost.Frame();
		EngineHost.SetTouches(); EngineHost.Frame();
	}
}
