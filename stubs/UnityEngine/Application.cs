// Stand-in for Unity's application services: platform, data folder, player prefs, time, input, random, resources, scenes, logging and analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, Portuguese, Spanish, Unknown }

	public enum KeyCode { None, Escape }

	public static class Application
	{
		public static int targetFrameRate;
		public static string bundleIdentifier = "com.example.survival";

		/// <summary>
		/// Always LinuxPlayer here, while Unity reports the platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK")) return SystemLanguage.ChineseTraditional;
				if (lang.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
				if (lang.StartsWith("es")) return SystemLanguage.Spanish;
				if (lang.StartsWith("pt")) return SystemLanguage.Portuguese;
				return lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}

		// Tests give each run its own folder through UNITY_DATA_PATH.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), bundleIdentifier);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void Quit()
		{
			Console.WriteLine("Quit");
			EngineLoop.quitting = true;
			EngineLoop.Broadcast("OnApplicationQuit");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get { return values ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>(); }
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value)
		{
			// Each SetInt rewrites the whole file at once, while Unity keeps changes in memory
			// until PlayerPrefs.Save or quit.
			Values[key] = value.ToString();
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// Derived from the machine name here, while Unity takes the identifier from the device
			// or its OS.
			get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public static class Time
	{
		public static float time { get { return (float)EngineLoop.now; } }
		public static float deltaTime { get { return EngineLoop.frameTime; } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineLoop.down.Contains(key); }
	}

	public static class Random
	{
		public static int Range(int min, int max) { return System.Random.Shared.Next(min, max); }
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static Logger logger = new Logger();

		public static void LogError(object message)
		{
			if (logger.logEnabled) Console.Error.WriteLine(message);
		}
	}

	public static class Resources
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		// A prefab lives outside the scene: it gets no lifecycle and FindObjectOfType doesn't see it.
		public static GameObject NewPrefab(string name)
		{
			return prefabs[name] = new GameObject(name, false) { prefab = true };
		}

		/// <summary>
		/// Only names registered through NewPrefab are found, while Unity loads any asset under a
		/// Resources folder; a missing one gives null in both.
		/// </summary>
		public static Object Load(string path) { return prefabs.TryGetValue(path, out GameObject g) ? g : null; }

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			Object[] found = Scene.Components(true).Where(type.IsInstanceOfType).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();

		public static void Register(int buildIndex, Action build) { scenes[buildIndex] = build; }

		public static void LoadScene(int buildIndex)
		{
			// The new scene is built before LoadScene returns, while in Unity a single-mode
			// LoadScene completes in the next frame.
			foreach (GameObject root in Scene.roots.ToArray())
				if (!root.kept) Object.Destroy(root);
			Scene.loading = true;
			try
			{
				scenes[buildIndex]();
			}
			finally
			{
				Scene.loading = false;
			}
			foreach (Component c in Scene.Components(false).ToArray()) Scene.Awake(c);
		}
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static bool initialized;

		public static void Init(string projectId, string version, string userId) { initialized = true; }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
