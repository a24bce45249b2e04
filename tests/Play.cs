/*
 * Helpers shared by the stage tests. Scene wipes the prefs and the opened-URL list, presets string
 * prefs, and loads the named scene into a new Player, which Run then drives with text commands.
 * Obj, Get and the toolbar shortcuts read scene state by object name or through GM_Base and the
 * AdManager singleton.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene through the player, as `dotnet run --project player -- SCENE` does.
public static class Play
{
	// The tests keep their prefs in their own file, apart from the user's.
	public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game_test_prefs.json");

	/// <summary>
	/// Runs when the test assembly loads, before any test reads a pref, so PlayerPrefs never falls
	/// back to its default file.
	/// </summary>
	[ModuleInitializer]
	internal static void KeepPrefsApart() { PlayerPrefs.Load(PrefsFile); }

	public static Player Scene(string name, params string[] prefs)
	{
		PlayerPrefs.DeleteAll();
		Application.OpenedURLs.Clear();
		// Reads the prefs as key/value pairs, two at a time; a trailing key with no value is
		// skipped because i + 1 must stay in range.
		for (int i = 0; i + 1 < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
		Player player = new Player();
		player.Load(name);
		return player;
	}

	public static void Run(this Player player, params string[] commands)
	{
		foreach (string c in commands) player.Run(c);
	}

	public static GameObject Obj(string name) { return Player.Find(name); }

	public static T Get<T>(string name) where T : Component { return Player.Find(name).GetComponent<T>(); }

	public static AdManager Ads { get { return Singleton<AdManager>.Instance; } }

	public static NGUI_Toolbar_T ToolT { get { return GM_Base.Instance.toolT; } }

	public static NGUI_Toolbar_B ToolB { get { return GM_Base.Instance.toolB; } }

	public static string[] Items { get { return ToolT.SpriteName.Where(s => s != string.Empty).ToArray(); } }
}
