// Stand-in for Unity's PlayerPrefs (UnityEngine): a real store, one JSON file "PlayerPrefs.json" in Application.persistentDataPath;
// changes are written at the end of every frame, on Engine.Reset, on a change of persistentDataPath, on Quit and at process exit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;
		static bool dirty;
		static PlayerPrefs() => System.AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void Drop() { Flush(); prefs = null; loadedFrom = null; }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == FilePath) return prefs;
				Flush();
				prefs = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
					foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom)))
						prefs[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetProperty("i").GetInt32();
				return prefs;
			}
		}

		static void Set(string key, object value) { Prefs[key] = value; dirty = true; }
		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => dirty |= Prefs.Remove(key);
		internal static void Flush()
		{
			if (!dirty || prefs == null) return;
			Dictionary<string, object> data = new Dictionary<string, object>();
			foreach (var p in prefs) data[p.Key] = p.Value is string s ? s : (object)new { i = (int)p.Value };
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(data));
			dirty = false;
		}
	}
}
