/*
 * Checks the start of a battle: the tutorial on a first new game, the skill chooser where picked
 * icons fly between the full list and three slots, its info view and random button, OK with too
 * few or with three skills, and the bottom bar and cooldowns once the battle starts. Row i of
 * allSkills holds skill id i + 1, so pick(2) adds skill 3. A pick or remove changes SkillManager's
 * list only after its icon has flown, and pick waits half a second for that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>New game, the tutorial, choosing skills and the start of the battle.</summary>
public class SkillChoiceTests : Play
{
	const string V = "ChooseSkillView(Clone)/Panel/";
	const string ALL = V + "allSkills/SkillInfoRender(Clone)#";
	const string SLOT = V + "choosedSkills/ChoosedSkillRender(Clone)#";

	static List<int> chosen() { return SkillManager.instance.skillList.Select(p => p.id).ToList(); }

	static string sprite(string path)
	{
		Image img = find(path).GetComponent<Image>();
		// Returns null when the image is hidden or has no sprite, so an empty or flying slot reads
		// as null.
		return img.enabled && img.sprite != null ? img.sprite.name : null;
	}

	/// <summary>
	/// The delegate icon exists only while an icon is in flight.
	/// </summary>
	static bool flying() { return find("ChooseSkillView(Clone)/SkillRenderDelegate") != null; }

	// Sound sources are handed back a frame after a clip starts, so this is read right after the action.
	static bool playing(string clip)
	{
		return SoundManager.instance.GetComponents<AudioSource>().Any(a => a.enabled && a.clip != null && a.clip.name == clip);
	}

	void pick(int i)
	{
		press(ALL + i);
		EngineHost.RunSeconds(0.5f);
	}

	[Fact]
	public void firstNewGameShowsTheTutorialThenTheChooser()
	{
		// Passing false skips writing TUTO, so this counts as a first game and the tutorial opens
		// before the chooser.
		newGame(false);
		Assert.Equal(find("MCVPos").transform.position, find("MCV").transform.position);
		Assert.Null(find("ChooseSkillView(Clone)"));
		// Three next presses reach the last page, where close shows.
		for (int i = 0; i < 3; i++) press("TutoView(Clone)/Panel/nextBtn");
		press("TutoView(Clone)/Panel/closeBtn");
		Assert.Null(find("TutoView(Clone)"));
		Assert.NotNull(find(V + "okBtn"));
	}

	[Fact]
	public void laterNewGameOpensTheChooserAtOnceOnAFreshSession()
	{
		// Stale session values and a chosen skill are set beforehand, and the new game must reset
		// all of them.
		GameSession.instance.isStart = true;
		GameSession.instance.isSkillChoosed = true;
		GameSession.instance.money = 3;
		SkillManager.instance.addSkill(1);
		newGame();
		Assert.Null(find("TutoView(Clone)"));
		Assert.NotNull(find(V + "okBtn"));
		Assert.False(GameSession.instance.isStart || GameSession.instance.isSkillChoosed);
		Assert.Equal("500", text("BottomView/Panel/infoPanel/moneyTxt"));
		Assert.Empty(chosen());
	}

	[Fact]
	public void pickFliesTheIconToTheNextSlotThenAddsTheSkill()
	{
		newGame();
		pick(0);
		// Pressed without waiting, so the icon is still flying and skill 3 is not yet added.
		press(ALL + 2);
		Assert.Equal("skill3", sprite("ChooseSkillView(Clone)/SkillRenderDelegate"));
		Assert.Null(sprite(ALL + "2/icon"));
		Assert.Equal(new List<int> { 1 }, chosen());
		EngineHost.RunSeconds(0.5f);
		Assert.False(flying());
		Assert.Equal(new List<int> { 1, 3 }, chosen());
		Assert.Equal("skill3", sprite(SLOT + "1/icon"));
		Assert.NotNull(find(SLOT + "1/closeBtn"));
		// Close buttons show on filled slots only.
		Assert.Null(find(SLOT + "2/closeBtn"));
	}

	[Fact]
	public void removeFliesTheIconBackThenRemovesTheSkill()
	{
		newGame();
		pick(2);
		pick(4);
		// The removed icon flies back, and the list keeps skill 3 until it lands; then skill 5
		// moves into slot 0.
		press(SLOT + "0/closeBtn");
		Assert.True(flying());
		Assert.Null(sprite(SLOT + "0/icon"));
		Assert.Equal(new List<int> { 3, 5 }, chosen());
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new List<int> { 5 }, chosen());
		Assert.Equal("skill5", sprite(SLOT + "0/icon"));
		Assert.Equal("skill3", sprite(ALL + "2/icon"));
	}

	[Fact]
	public void picksAndRemovesAreRefusedWhileFlyingWhenChosenAndAtThree()
	{
		newGame();
		press(ALL + 0);
		// Pressed while skill 1 is still flying, so this press is refused.
		press(ALL + 1);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new List<int> { 1 }, chosen());

		// Skill 1 is already chosen, so nothing flies.
		press(ALL + 0);
		Assert.False(flying());

		pick(1);
		press(SLOT + "0/closeBtn");
		// The second remove comes while the first icon is flying and is refused, so only skill 1
		// goes and skill 2 is left.
		press(SLOT + "1/closeBtn");
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new List<int> { 2 }, chosen());

		pick(5);
		pick(6);
		// With skills 2, 6 and 7 chosen, skill 8 is refused because three are already picked.
		press(ALL + 7);
		Assert.False(flying());
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new List<int> { 2, 6, 7 }, chosen());
	}

	[Fact]
	public void infoViewShowsTheSkillAndUsePicksIt()
	{
		newGame();
		press(ALL + "3/infoBtn");
		Assert.Equal("Missile Rain", text("SKillInfoView(Clone)/Panel/top/txts/nameTxt"));
		Assert.Equal(LM.getText("skillDesc4"), text("SKillInfoView(Clone)/Panel/top/txts/descTxt"));
		Assert.Equal("skill4", sprite("SKillInfoView(Clone)/Panel/top/icon"));
		press("SKillInfoView(Clone)/Panel/bottom/useBtn");
		Assert.Null(find("SKillInfoView(Clone)"));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new List<int> { 4 }, chosen());

		pick(0);
		pick(1);
		press(ALL + "5/infoBtn");
		// With three skills chosen, the info view's use button refuses the press.
		Assert.False(EngineHost.Press("SKillInfoView(Clone)/Panel/bottom/useBtn"));
	}

	[Fact]
	public void randomReplacesThePicksWithThreeDifferentSkills()
	{
		newGame();
		pick(7);
		press(V + "randomBtn");
		List<int> ids = chosen();
		Assert.Equal(3, ids.Distinct().Count());
		// Skill ids run from 1 to 8, and the earlier pick is replaced rather than kept.
		Assert.All(ids, id => Assert.InRange(id, 1, 8));
		for (int i = 0; i < 3; i++) Assert.Equal("skill" + ids[i], sprite(SLOT + i + "/icon"));
	}

	[Fact]
	public void okWithFewerThanThreeShakesTheEmptySlotsAndHints()
	{
		newGame();
		pick(0);
		Assert.True(EngineHost.Press(V + "okBtn"));
		Assert.True(playing("forbid"));
		bool emptyShook = false, fullShook = false;
		for (int i = 0; i < 20; i++)
		{
			EngineHost.Frame();
			// The empty slot's bg moves off its orgPos during the shake, while the filled slot's
			// bg never does.
			emptyShook |= find(SLOT + "2/bg").transform.position != find(SLOT + "2/orgPos").transform.position;
			fullShook |= find(SLOT + "0/bg").transform.position != find(SLOT + "0/orgPos").transform.position;
		}
		Assert.True(emptyShook);
		Assert.False(fullShook);
		Assert.Equal(LM.getText("chooseSKillHint"), text("GamePop(Clone)/Panel/Text"));
		Assert.NotNull(find(V + "okBtn"));
		Assert.False(GameSession.instance.isSkillChoosed);
	}

	[Fact]
	public void okWithThreeStartsTheBattleAndShowsTheBottomBar()
	{
		newGame();
		press(V + "randomBtn");
		press(V + "okBtn");
		Assert.True(GameSession.instance.isSkillChoosed);
		Assert.Null(find("ChooseSkillView(Clone)"));
		Assert.False(GameSession.instance.isStart);
		while (!GameSession.instance.isStart) EngineHost.Frame();
		Assert.True(playing("radar"));
		EngineHost.RunSeconds(1);

		Assert.Equal(1f, find("BottomView/Panel").GetComponent<CanvasGroup>().alpha);
		string units = string.Join(",", Enumerable.Range(0, 5).Select(i => sprite("BottomView/Panel/unitList/UnitRender(Clone)#" + i + "/icon")));
		// The bar shows five unit icons, unit11 to unit15, and no sixth row.
		Assert.Equal("unit11,unit12,unit13,unit14,unit15", units);
		Assert.Null(find("BottomView/Panel/unitList/UnitRender(Clone)#5"));
		List<int> ids = chosen();
		for (int i = 0; i < 3; i++)
		{
			string slot = "BottomView/Panel/skillList/SkillRender(Clone)#" + i;
			Assert.Equal("skill" + ids[i], sprite(slot + "/icon"));
			// About a second in, each cooldown image is between 0.3 and 0.49 full.
			Assert.InRange(find(slot + "/cd").GetComponent<Image>().fillAmount, 0.3f, 0.49f);
		}
		Assert.Equal("500", text("BottomView/Panel/infoPanel/moneyTxt"));
		Assert.Equal(EnemeyWaveManager.instance.currentWave + "/80", text("BottomView/Panel/infoPanel/waveTxt"));
	}

	[Fact]
	public void aSkillPickedAgainAfterARemoveGetsItsOwnCooldown()
	{
		newGame();
		pick(0);
		pick(1);
		pick(2);
		press(SLOT + "0/closeBtn");
		EngineHost.RunSeconds(0.5f);
		// After the remove, the picks are skills 2, 3 and 4 in slots 0 to 2.
		pick(3);
		press(V + "okBtn");
		EngineHost.RunSeconds(11);
		// cd 60, 30 and 45 start half way and have run for 10 s.
		float[] want = { 20f / 60, 5f / 30, 12.5f / 45 };
		for (int i = 0; i < 3; i++)
		{
			Image cd = find("BottomView/Panel/skillList/SkillRender(Clone)#" + i + "/cd").GetComponent<Image>();
			Assert.InRange(cd.fillAmount, want[i] - 0.03f, want[i] + 0.03f);
		}
	}
}
