// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are built from Resources/Scenes/NAME.json.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at once.</summary>
		public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }

		/// <summary>Loads the scene at the start of the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) { return new AsyncOperation(() => EngineHost.LoadScene(sceneName)); }
	}
}
