// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes load at the end of the frame from the host's table (Engine.scenes).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
	}
}
