/*
 * Walks one play session from the start scene through loading into battle, checking after each
 * step that the scene's views and manager singletons exist; each step needs the scene the previous
 * one left active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void eachSceneBuildsItsObjects()
	{
		EngineHost.LoadScene("StartScene");
		Assert.NotNull(find("StartView/newBtn"));
		Assert.True(SoundManager.instance != null);
		Assert.True(ADMobManager.instance != null);

		press("StartView/newBtn");
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(find("LoadingBattleView"));

		// The battle checks below expect loading to have finished within one second of run time.
		EngineHost.RunSeconds(1);
		Assert.Equal("BattleScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(find("BottomView"));
		Assert.True(EnemeyWaveManager.instance != null);
		// Friendly units must already include one named MCV.
		Assert.Contains(UnitManager.instance.getUnitsByTeam(TeamEnum.FRIEND), p => p.name == "MCV");
		// A first play shows the tutorial before the skill chooser.
		Assert.NotNull(find("TutoView(Clone)"));
	}
}
