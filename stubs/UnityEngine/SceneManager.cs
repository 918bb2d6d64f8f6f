// Stand-in for the Unity engine: SceneManager and Scene (scenes are built by the host's registered builders).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string _name;
		internal int _index;
		public string name { get { return _name; } }
		public int buildIndex { get { return _index; } }
		public bool isLoaded { get { return _name != null; } }
		public bool IsValid() { return _name != null; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { Scene s; s._name = EngineHost._sceneName; s._index = EngineHost._sceneIndex; return s; }
		public static int sceneCount { get { return 1; } }
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, null); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(EngineHost.SceneName(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { AsyncOperation op = new AsyncOperation(); EngineHost.RequestScene(sceneName, op); return op; }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(EngineHost.SceneName(sceneBuildIndex)); }
	}
}
