using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine with PlayerPrefs in a temporary folder, the start's own scene
/// builders, and the game's static state as a new run of the program has it.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "td-tests-" + Guid.NewGuid().ToString("N"));

	protected Play()
	{
		Scenes.register();
		EngineHost.Reset(prefs);
		PlayerPrefs.DeleteAll();
		Cookie.LOAD_DATA = string.Empty;
		GameConfig.TEST_MODE = false;
		SkillManager.instance.skillList.Clear();
	}

	public void Dispose()
	{
		EngineHost.Reset(prefs);
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	/// <summary>Loads StartScene and presses New game, then runs until the battle scene is up.</summary>
	protected void newGame(bool tutoSeen = true)
	{
		if (tutoSeen) Cookie.save("TUTO", "1");
		EngineHost.LoadScene("StartScene");
		press("StartView/newBtn");
		EngineHost.RunSeconds(1);
		Assert.Equal("BattleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	protected void press(string path)
	{
		Assert.True(EngineHost.Press(path), "cannot press " + path);
		EngineHost.RunFrames(2);
	}

	protected static GameObject find(string path)
	{
		return EngineHost.Find(path);
	}

	protected static string text(string path)
	{
		GameObject go = EngineHost.Find(path);
		Assert.True(go != null, "no " + path);
		return go.GetComponent<UnityEngine.UI.Text>().text;
	}
}
