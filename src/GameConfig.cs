/// <summary>
/// Settings chosen on the start screen that last for the whole run.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// Set by the test-mode toggle on the start screen; towers built with an AI are unbeatable while
	/// it is on.
	/// </summary>
	public static bool TEST_MODE = false;
}
