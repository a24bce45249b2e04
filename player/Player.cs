// The host's part: builds each scene, drives frames and input, and runs typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Player
{
	// A button of the scene: clicked, it calls what the scene's button wiring calls.
	class SceneButton
	{
		public string Name;
		public GameObject Obj;
		public Action Act;
	}

	readonly List<SceneButton> buttons = new List<SceneButton>();
	readonly Dictionary<string, string> shown = new Dictionary<string, string>();
	Func<List<KeyValuePair<string, string>>> state;
	Vector3 pointer;
	public bool Stopped;
	public string Scene;

	public static Player Current;

	public Player()
	{
		Current = this;
		Host.LoadScene = Load;
	}

	public void Load(string name)
	{
		Console.WriteLine("scene: " + name);
		Scene = name;
		Host.NewScene(name);
		buttons.Clear();
		shown.Clear();
		state = null;
		if (name == "Title") Scenes.Title(this);
		else if (name == "Op") Scenes.Op(this);
		else if (name == "Result") Scenes.Result(this);
		else if (name.StartsWith("st") && Stages.Has(name)) StageScene.Build(this, name);
		else { Stopped = true; return; }
		Host.StartScene();
		Host.Frame();
		Report();
	}

	public void Button(string name, GameObject obj, Action act)
	{
		buttons.Add(new SceneButton { Name = name, Obj = obj, Act = act });
	}

	public void State(Func<List<KeyValuePair<string, string>>> state) { this.state = state; }

	// An NGUI button reacts when it is active and its collider, the nearest under it, is on.
	public bool Click(string name)
	{
		foreach (SceneButton b in buttons.Where(b => b.Name == name && b.Obj != null && b.Obj.activeInHierarchy))
		{
			Component hit = Host.HitTest(b.Obj.transform.position, typeof(Collider2D));
			if (hit == null || hit.gameObject != b.Obj) continue;
			b.Act();
			return true;
		}
		return false;
	}

	// The active object of that name ("View/Name" picks one under a parent of that name).
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		foreach (GameObject go in Host.SceneObjects)
		{
			if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
			if (parts.Length == 1 || (go.transform.parent != null && go.transform.parent.name == parts[0])) return go;
		}
		return null;
	}

	// The first component of the type in the scene, on an inactive object too.
	public static T FindAll<T>() where T : Component
	{
		return Host.SceneObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// The screen point of an object, through the camera that sees it.
	static Vector3? ScreenPoint(GameObject go)
	{
		Vector3 p = go.transform.position;
		Camera main = Camera.main;
		foreach (Camera cam in new[] { main }.Concat(Host.SceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>())))
		{
			if (cam == null) continue;
			Vector3 s = cam.WorldToScreenPoint(p);
			if (s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height) return s;
		}
		return null;
	}

	public void Press(string name)
	{
		GameObject go = Find(name);
		Vector3? s = go == null ? null : ScreenPoint(go);
		if (s == null) { Console.WriteLine("no " + name + " on the screen"); return; }
		pointer = s.Value;
		Input.SetPointer(pointer, true);
		Host.Frame();
	}

	public void Release()
	{
		Input.SetPointer(pointer, false);
		Host.Frame();
	}

	public void Tap(string name)
	{
		Press(name);
		Release();
	}

	public void Drag(float dx, float dy)
	{
		pointer = new Vector3(pointer.x + dx * Camera.PixelsPerUnit, pointer.y + dy * Camera.PixelsPerUnit, 0f);
		Input.SetPointer(pointer, true);
		Host.Frame();
	}

	public void Wait(float seconds) { Host.Frames(seconds); }

	public void Run(string line)
	{
		string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
		string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "tap": Tap(arg); break;
			case "press": Press(arg); break;
			case "drag": Drag(F(a[0]), F(a[1])); break;
			case "release": Release(); break;
			case "click":
				if (!Click(arg)) Console.WriteLine("click " + arg + ": nothing");
				Host.Frame();
				break;
			case "wait": Wait(F(arg)); break;
			case "tilt": Input.acceleration = new Vector3(F(a[0]), F(a[1]), F(a[2])); Host.Frame(); break;
			case "prefs": PlayerPrefs.SetString(a[0], arg.Substring(a[0].Length).Trim()); break;
			case "prefint": PlayerPrefs.SetInt(a[0], int.Parse(a[1])); break;
			case "pause": Host.Broadcast("OnApplicationPause", true); Host.Frame(); break;
			case "resume": Host.Broadcast("OnApplicationPause", false); Host.Frame(); break;
			case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		Report();
	}

	internal static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// One line for each part of the scene's state that changed.
	public void Report()
	{
		if (state == null || Stopped) return;
		foreach (KeyValuePair<string, string> kv in state())
		{
			if (shown.TryGetValue(kv.Key, out string old) && old == kv.Value) continue;
			bool first = !shown.ContainsKey(kv.Key);
			shown[kv.Key] = kv.Value;
			if (first && (kv.Value == "-" || kv.Value == "hidden")) continue;
			Console.WriteLine(kv.Key + ": " + kv.Value);
		}
	}

	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "--server" && args.Length > 2)
		{
			ServerExamination.BaseURL = args[1];
			args = args.Skip(2).ToArray();
		}
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (!string.IsNullOrEmpty(server)) ServerExamination.BaseURL = server;
		Player player = new Player();
		player.Load(args.Length > 0 ? args[0] : "Title");
		string line;
		while (!player.Stopped && (line = Console.ReadLine()) != null)
		{
			player.Run(line);
		}
		return 0;
	}
}
