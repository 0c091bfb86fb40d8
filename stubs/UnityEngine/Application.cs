// Stand-in for Unity's Application, Screen and LayerMask (UnityEngine): level loading at the end of the frame, platform values, settable screen size and data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }
	public enum NetworkReachability { NotReachable = 0 }

	public static class Application
	{
		static string dataPath;
		static readonly List<string> levels = new List<string>();
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying => true;
		public static bool runInBackground { get; set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static string persistentDataPath
		{
			get => dataPath ??= Path.Combine(Path.GetTempPath(), "unity-stand-in-prefs");
			// Unlike Unity, where this path is read-only, the stub lets it be set, and it flushes
			// pending prefs before the change.
			set { PlayerPrefs.Flush(); dataPath = value; }
		}

		internal static void Reset()
		{
			loadedLevelName = ""; loadedLevel = 0; runInBackground = false;
			platform = RuntimePlatform.Android; internetReachability = NetworkReachability.NotReachable;
		}
		/// <summary>
		/// Level numbers follow the order in which names are first loaded, not Unity's build
		/// settings.
		/// </summary>
		internal static int LevelIndex(string name) { if (!levels.Contains(name)) levels.Add(name); return levels.IndexOf(name); }

		public static void LoadLevel(string name) => Engine.pendingLevel = name;
		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return Engine.pendingAsync = new AsyncOperation();
		}
		public static void Quit()
		{
			PlayerPrefs.Flush();
			Engine.Message(Engine.SceneObjects(), "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		/// <summary>
		/// Takes effect at once, whereas Unity applies a resolution change only after the current
		/// frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
		internal static void Reset() { width = 720; height = 1280; dpi = 320; }
		static Screen() => Reset();
	}

	public struct LayerMask
	{
		static readonly string[] names = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();
		// The project's layer settings are not shipped: a name not yet known takes the highest free layer (31, 30, ...), clear of the game's numbered layers.
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = Array.IndexOf(names, name);
			if (i >= 0) return i;
			i = Array.LastIndexOf(names, null);
			if (i < 8) return -1;
			names[i] = name;
			return i;
		}
	}
}
