// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, kept in the file that the environment variable SHAMAN_PREFS names (memory only if unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Each Set, DeleteKey or DeleteAll rewrites the whole file at once, so Save does nothing,
	/// unlike Unity, where changes reach disk on Save or on quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				string file = Environment.GetEnvironmentVariable("SHAMAN_PREFS");
				if (string.IsNullOrEmpty(file) || !File.Exists(file)) return prefs;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else prefs[key] = v;
				}
				return prefs;
			}
		}

		static void Write()
		{
			string file = Environment.GetEnvironmentVariable("SHAMAN_PREFS");
			if (string.IsNullOrEmpty(file)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in prefs)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value) { Prefs[key] = value; Write(); }
		static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Write(); }
		public static void DeleteAll() { Prefs.Clear(); Write(); }
		public static void Save() { }
		// host and tests: forget what is in memory; the next access re-reads the file
		public static void Reload() { prefs = null; }
	}
}
