// Stand-in for the Unity engine (not Unity's code): PlayerPrefs, typed values kept in memory and
// written by Save (and Application.Quit) to PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>The saved form: one map per value type.</summary>
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		/// <summary>Read back from the file on first use.</summary>
		static Store Prefs
		{
			get
			{
				if (s_Store == null)
					s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return s_Store;
			}
		}

		/// <summary>Host.Reset: the next use reads the file again.</summary>
		internal static void Reload() { s_Store = null; }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Remove(key); Prefs.Ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Prefs.Floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Prefs.Strings[key] = value; }

		/// <summary>A key holds one value, of the type last set.</summary>
		static void Remove(string key)
		{
			Prefs.Ints.Remove(key);
			Prefs.Floats.Remove(key);
			Prefs.Strings.Remove(key);
		}

		public static bool HasKey(string key) { return Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key); }

		public static void DeleteAll() { s_Store = new Store(); }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
	}
}
