// Stand-in for the Unity engine's static services that the game calls: Time, Application,
// PlayerPrefs, Input (set by the host), Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static readonly List<string> OpenedURLs = new List<string>();

		// The scene ends at the end of this frame and the host builds the next one.
		public static void LoadLevel(string name) { Host.RequestLoad(name); }

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Console.WriteLine("url: " + url);
		}
	}

	// Kept in a file, as Unity keeps them on a desktop: the one that the variable GAME_PREFS names,
	// else one in the user's home folder. Read once, written on each change.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
		}

		static string file;
		static Store store;

		// Reads the prefs from this file, which keeps them from now on.
		public static void Load(string path)
		{
			file = path;
			store = File.Exists(path) && new FileInfo(path).Length > 0 ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
		}

		static Store Prefs
		{
			get
			{
				if (store == null) Load(Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_prefs.json"));
				return store;
			}
		}

		static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(store)); }

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Prefs.Strings[key] = value; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Prefs.Ints[key] = value; Save(); }
		public static void DeleteAll() { Prefs.Strings.Clear(); Prefs.Ints.Clear(); Save(); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// One pointer (mouse or finger) and the accelerometer, both set by the host.
	public static class Input
	{
		static bool down, wasDown, nowDown;
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; set; }

		public static void SetPointer(Vector3 screenPosition, bool pressed)
		{
			mousePosition = screenPosition;
			down = pressed;
		}

		internal static void BeginFrame()
		{
			wasDown = nowDown;
			nowDown = down;
		}

		public static bool GetMouseButtonDown(int button) { return nowDown && !wasDown; }
		public static bool GetMouseButton(int button) { return nowDown; }
		public static bool GetMouseButtonUp(int button) { return !nowDown && wasDown; }

		public static int touchCount { get { return nowDown || wasDown ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			TouchPhase phase = !nowDown ? TouchPhase.Ended : wasDown ? TouchPhase.Moved : TouchPhase.Began;
			return new Touch { position = mousePosition, phase = phase };
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
	}
}
