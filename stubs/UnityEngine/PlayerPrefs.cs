// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in prefs.json in a folder the host sets.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static string _folder = "prefs";
		static Data _data;

		static string FilePath { get { return Path.Combine(_folder, "prefs.json"); } }
		static Data D
		{
			get
			{
				if (_data == null)
					_data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) : new Data();
				return _data;
			}
		}
		internal static void SetFolder(string folder) { _folder = folder; _data = null; }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { float v; return D.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return D.strings.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Each set writes prefs.json straight away in this stub, unlike Unity, which keeps changes
		/// in memory until Save is called or the application quits.
		/// </summary>
		public static void SetFloat(string key, float value) { Remove(key); D.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); D.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return D.floats.ContainsKey(key) || D.strings.ContainsKey(key); }
		public static void DeleteAll() { _data = new Data(); Save(); }
		static void Remove(string key) { D.floats.Remove(key); D.strings.Remove(key); }
		public static void Save()
		{
			Directory.CreateDirectory(_folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
		}
	}
}
