// Stand-in for the Unity engine: Time, Debug, Resources, Application, PlayerPrefs and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.FrameTime; } }
		public static float time { get { return (float)Engine.time; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			// Only objects placed in assets are found, where Unity loads from the project's
			// Resources folders. A missing path gives null in both.
			return assets.TryGetValue(path, out o) ? o : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if( o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ) return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		/// GAME_DATA_PATH, else ./savedata; the folder is created.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "savedata" : p).TrimEnd('/');
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// GAME_LANGUAGE ("Japanese", "English", ...), else English.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out l) ? l : SystemLanguage.English;
			}
		}

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static void LoadLevel(int index)
		{
			Host.LoadLevel(index);
		}

		public static void OpenURL(string url)
		{
			// The URL is only printed, where Unity opens it in a browser.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	/// Kept in persistentDataPath/PlayerPrefs.txt, one "key<TAB>type<TAB>value" a line; written on every Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> cache;
		static string cachePath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Drop() { cache = null; cachePath = null; }

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				string path = FilePath;
				if( cache == null || cachePath != path ) {
					cache = new Dictionary<string, string[]>();
					cachePath = path;
					if( File.Exists(path) ) {
						foreach( string line in File.ReadAllLines(path) ) {
							string[] f = line.Split('\t');
							if( f.Length == 3 ) cache[Unescape(f[0])] = new[] { f[1], Unescape(f[2]) };
						}
					}
				}
				return cache;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for( int i = 0; i < s.Length; i++ ) {
				if( s[i] == '\\' && i + 1 < s.Length ) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				} else {
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, string type, string value)
		{
			Prefs[key] = new[] { type, value };
			Save();
		}

		static string Get(string key, string type)
		{
			string[] v;
			return Prefs.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}

		public static void SetString(string key, string value) { Set(key, "string", value); }

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Prefs.Select(p => Escape(p.Key) + "\t" + p.Value[0] + "\t" + Escape(p.Value[1])));
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// Reports the touches the host set with Host.SetTouches (they stay until changed).
	public static class Input
	{
		internal static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
