// Stand-in for the Unity engine: SceneManager and Scene (scenes are built by the host's registered builders).
namespace UnityEngine.SceneManagement
{

	public struct Scene
	{
		internal string _name;
		public string name { get { return _name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { Scene s; s._name = EngineHost._sceneName; return s; }
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { AsyncOperation op = new AsyncOperation(); EngineHost.RequestScene(sceneName, op); return op; }
	}
}
