// Stand-in for the Unity engine (outside code): Application, Screen, SystemInfo, QualitySettings, Handheld and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }

	public sealed class Application
	{
		internal static string levelName = "", dataPath;
		internal static bool loading, quit;

		/// <summary>
		/// Platform, editor flag, version, language and reachability are fixed values whatever the
		/// machine, where Unity reports the real ones.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string unityVersion => "4.3.4f1";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName => levelName;
		public static bool isLoadingLevel => loading;
		/// <summary>
		/// Comes from GAME_DATA_PATH or ./savedata and the folder is created on first read, unlike
		/// Unity's per-platform application folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "./savedata" : env);
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static void LoadLevel(string name) => Request(name, false, null);
		public static void LoadLevelAdditive(string name) => Request(name, true, null);
		public static AsyncOperation LoadLevelAsync(string levelName) { AsyncOperation op = new AsyncOperation(); Request(levelName, false, op); return op; }
		static void Request(string name, bool additive, AsyncOperation op) { Engine.loads.Add((name, additive, op)); loading = true; }

		/// <summary>
		/// Only sets a flag, where Unity closes the player.
		/// </summary>
		public static void Quit() => quit = true;
	}

	public sealed class Screen
	{
		/// <summary>
		/// Screen size and dpi are fixed, where Unity reports the device's.
		/// </summary>
		public static int width => 800;
		public static int height => 480;
		public static float dpi => 240f;
	}

	public sealed class SystemInfo
	{
		internal const string DefaultModel = "StandIn Phone X1";
		internal static string model = DefaultModel;
		public static string deviceModel => model;
		public static string deviceUniqueIdentifier => "0123456789abcdef0123456789abcdef";
	}

	public sealed class QualitySettings
	{
		internal const int DefaultLevel = 3;
		internal static int level = DefaultLevel;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		// The level shows on the screen: it is printed.
		public static void SetQualityLevel(int index)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
			Console.WriteLine("[Quality] " + names[level]);
		}
	}

	public sealed class Handheld
	{
		/// <summary>
		/// These do nothing, where Unity shows or hides the device's loading spinner.
		/// </summary>
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// Kept in memory, loaded lazily from and written to persistentDataPath/playerprefs.txt on each change.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		internal static void Drop() => prefs = null;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) prefs[Unesc(line.Substring(0, tab))] = Unesc(line.Substring(tab + 1));
					}
				return prefs;
			}
		}
		static void Set(string key, string value) { Prefs[key] = value; Save(); }
		static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Prefs) lines.Add(Esc(kv.Key) + "\t" + Esc(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
