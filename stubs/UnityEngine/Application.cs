// Stand-in for Unity's engine (UnityEngine): Application (scene loading by name or build index, OpenURL, persistentDataPath). Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		// Where PlayerPrefs keep their file; hosts and tests may point it elsewhere.
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EscapeGame");

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		public static void LoadLevel(int index)
		{
			string[] scenes = EngineHost.BuildScenes;
			if (scenes == null || index < 0 || index >= scenes.Length) { Debug.LogWarning("Level " + index + " is not in EngineHost.BuildScenes"); return; }
			EngineHost.RequestLoad(scenes[index]);
		}

		public static void OpenURL(string url)
		{
			EngineHost.OpenedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}
	}
}
