// A stage scene: the skeleton that every stage shares (toolbars, menu, hint, clear screen,
// backdrops, tagged objects) and the stage's own layout from its data in Stages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Build;

public static class StageScene
{
	// Nearer the camera is lower z: a backdrop covers what is farther than it. A message's backdrop
	// covers the room only: the stages take taps in an open view while a message shows.
	const float ViewZ = -6f, UpBackdropZ = -5f, ItemViewZ = -11f, ItemBackdropZ = -10f, TextZ = -4f;
	const float ToolZ = -15f, MenuBackdropZ = -16.5f, MenuZ = -17f, HintBackdropZ = -18.5f, HintZ = -19f;
	const float FadeZ = -20f, ClearZ = -25f, SceneFadeZ = -30f;
	public const int Slots = 8;
	// A room view's own (0, 0) is the screen's lower-left corner when it is shown; zoom views are
	// centred on the screen.
	public static readonly Vector3 RoomOrigin = new Vector3(-Screen.width / 2f / UnityEngine.Camera.PixelsPerUnit, -Screen.height / 2f / UnityEngine.Camera.PixelsPerUnit, 0f);

	static GameObject Backdrop(string tag, float z, bool active = true)
	{
		GameObject go = Obj(tag, null, 0f, 0f, z, tag, active);
		Box(go, true, 100f, 100f);
		return go;
	}

	static GameObject Btn(Player player, string name, GameObject parent, float x, float y, Action act, bool on = true)
	{
		GameObject go = Obj(name + "Btn", parent, x, y);
		go.transform.position = new Vector3(x, y, parent == null ? ToolZ : parent.transform.position.z);
		Box(go, on, 0.4f, 0.4f);
		go.AddComponent<UISprite>();
		player.Button(name, go, act);
		return go;
	}

	public static void Build(Player player, string scene)
	{
		Stages.Layout layout = Stages.Get(scene);
		Type gmType = typeof(GM_Base).Assembly.GetType("GM_" + char.ToUpper(scene[0]) + scene.Substring(1));
		Camera(" Main Camera", 0f, 0f, "MainCamera");
		Obj("AdManager").AddComponent<AdManager>();
		GameObject uiRoot = Obj("UI Root");
		NGUIManager ui = uiRoot.AddComponent<NGUIManager>();
		uiRoot.AddComponent<NGUI_Text>();
		GM_Base gm = (GM_Base)Obj("GameManager", null, 0f, 0f, 0f, "GameManager").AddComponent(gmType);

		// The room, its views and the zoom and item views.
		GameObject stage = Obj("StageGroup" + layout.Letter, null, 0f, 0f, 0f, "StageGroup");
		stage.AddComponent<StageGroup>();
		int views = new Dictionary<char, int> { { 'F', 7 }, { 'U', 7 }, { 'T', 7 }, { 'E', 6 }, { 'R', 8 } }[layout.Letter];
		for (int i = 0; i < views; i++) Obj("BG" + i, stage, RoomOrigin.x + i * 20f, RoomOrigin.y, 0f, "BG" + i);
		GameObject gimmic = Obj("GimmicGroup", null, 0f, 0f, ViewZ, "GimmicGroup");
		gimmic.AddComponent<GimmicGroup>();
		Backdrop("GimmicUpCollider", UpBackdropZ);
		GameObject item = Obj("GimmicItemGroup", null, 0f, 0f, ItemViewZ, "GimmicItemGroup");
		item.AddComponent<GimmicItemGroup>();
		Backdrop("GimmicItemUpCollider", ItemBackdropZ);
		Backdrop("TextCollider", TextZ);

		// The top toolbar: item slots, each a button of its own.
		NGUI_Toolbar_T toolT = Obj("Toolbar_T", null, 0f, 0f, ToolZ, "Toolbar_T").AddComponent<NGUI_Toolbar_T>();
		toolT.ItemBox = new UISprite[Slots];
		toolT.UseItemBox = new GameObject[Slots];
		UISprite[] push = new UISprite[Slots];
		for (int i = 0; i < Slots; i++)
		{
			string box = "ItemBox" + i;
			toolT.UseItemBox[i] = Btn(player, box, toolT.gameObject, -2.8f + 0.8f * i, 5.3f, () => ui.UseItem(box));
			toolT.ItemBox[i] = Widget<UISprite>("Item", toolT.UseItemBox[i], 0f, 0f, 0f);
			push[i] = Widget<UISprite>("Push", toolT.UseItemBox[i], 0f, 0f, 0f);
		}
		Set(toolT, "ItemPush", push);
		GameObject hint = Obj("AdWebViewHint");
		hint.AddComponent<WebViewObject>();
		Set(toolT, "Hint", hint.AddComponent<AdWebViewHint>());

		// The bottom toolbar: arrows, close buttons, the message line, place signs and radars.
		GameObject tb = Obj("Toolbar_B", null, 0f, 0f, ToolZ, "Toolbar_B");
		tb.AddComponent<UIAnchor>();
		NGUI_Toolbar_B toolB = tb.AddComponent<NGUI_Toolbar_B>();
		Set(toolB, "ViewCamera", Obj("ViewCamera", null, 0f, 0f, -10f).AddComponent<tk2dCamera>());
		Set(toolB, "ViewCamera1", Obj("ViewCamera1", null, 0f, 0f, -10f, null, false).AddComponent<tk2dCamera>());
		string arrows = new Dictionary<char, string> { { 'F', "" }, { 'U', "" }, { 'T', "LR" }, { 'E', "R" }, { 'R', "R" } }[layout.Letter];
		toolB.LeftBtn = Btn(player, "Left", tb, -2.6f, -5.2f, () => ui.StageArrow("LeftBtn"));
		toolB.RightBtn = Btn(player, "Right", tb, 2.6f, -5.2f, () => ui.StageArrow("RightBtn"));
		toolB.BottomBtn = Btn(player, "Bottom", tb, 0f, -5.2f, () => ui.StageArrow("BottomBtn"));
		toolB.LeftBtn.SetActive(arrows.Contains('L'));
		toolB.RightBtn.SetActive(arrows.Contains('R'));
		toolB.BottomBtn.SetActive(false);
		toolB.UpCloseBtn = Btn(player, "UpClose", tb, 1.2f, -4.6f, ui.GimmicUnDisp);
		toolB.UpItemCloseBtn = Btn(player, "ItemUpClose", tb, 1.8f, -4.6f, ui.GimmicItemUnDisp);
		toolB.TextCloseBtn = Btn(player, "TextClose", tb, 2.4f, -4.6f, ui.TextUnDisp);
		toolB.UpCloseBtn.SetActive(false);
		toolB.UpItemCloseBtn.SetActive(false);
		toolB.TextCloseBtn.SetActive(false);
		toolB.Text = Widget<UILabel>("Text", tb, 0f, -4f, 0f, false);
		Sprite[] placeNo = Art("place_no_", 8);
		UI2DSprite[] place = { Widget<UI2DSprite>("Place0", tb, -2f, 4.6f, 0f), Widget<UI2DSprite>("Place1", tb, -1.6f, 4.6f, 0f), Widget<UI2DSprite>("Place2", tb, -1.2f, 4.6f, 0f) };
		place[1].sprite2D = placeNo[1];
		place[2].enabled = false;
		Set(toolB, "Place", place);
		Set(toolB, "PlaceNoSprite", placeNo);
		Set(toolB, "PlaceAlpahbetSprite", Art("place_alphabet_", 3));
		foreach (KeyValuePair<char, int> radar in new Dictionary<char, int> { { 'F', 7 }, { 'U', 7 }, { 'T', 7 }, { 'E', 6 }, { 'R', 8 } })
		{
			GameObject[] dots = new GameObject[radar.Value];
			for (int i = 0; i < radar.Value; i++) dots[i] = Obj("Radar" + radar.Key + i, tb, 2f, 4.6f, 0f, null, i == 0);
			Set(toolB, "Radar" + radar.Key, dots);
		}

		// The menu and its buttons, which answer once it has slid in.
		NGUI_Info info = Obj("Info", null, 0f, 0f, 0f, "Info").AddComponent<NGUI_Info>();
		Set(toolB, "info", info);
		Backdrop("MenuCollider", MenuBackdropZ);
		GameObject menu = Obj("Menu", null, 0f, 0f, MenuZ, null, false);
		GameObject frame = Obj("MenuFrame", menu, 0f, -600f, 0f);
		Set(info, "Menu", menu);
		Set(info, "MenuFrame", frame);
		Set(info, "DummyMenuFrame", Obj("DummyMenuFrame", null, 0f, -5f, ToolZ));
		UISprite menuBtn = Widget<UISprite>("MenuBtn", null, -1.6f, -5.2f, ToolZ);
		Box(menuBtn.gameObject, true, 0.4f, 0.4f);
		player.Button("Menu", menuBtn.gameObject, ui.MenuDisp);
		Set(info, "MenuBtn", menuBtn);
		Set(Obj("MenuBtnPos").AddComponent<BtnPos>(), "Btn", menuBtn.gameObject);
		List<BoxCollider2D> menuButtons = new List<BoxCollider2D>();
		(string, Action)[] menuActs =
		{
			("MenuClose", ui.MenuUnDisp), ("Hint", ui.HintDisp), ("Home", ui.SceneHome), ("Select", ui.SceneSelect),
			("Review", ui.ReviewPush), ("Report", ui.BtnReportPush), ("Line", ui.BtnLinePush), ("Asobi", ui.BtnAsobiPush), ("MoreApp", ui.MoreAppBtnPush),
		};
		for (int i = 0; i < menuActs.Length; i++)
			menuButtons.Add(Btn(player, menuActs[i].Item1, menu, -1f, 4f - 0.7f * i, menuActs[i].Item2, false).GetComponent<BoxCollider2D>());
		Set(info, "Buttons", menuButtons.ToArray());

		// The hint: its panel, its backdrop, and the web view behind AdWebViewHint.
		Backdrop("HintCollider", HintBackdropZ);
		GameObject hintPanel = Obj("HintPanel", null, 0f, 0f, HintZ, null, false);
		Btn(player, "HintClose", hintPanel, 2.5f, 4.5f, ui.HintUnDisp);

		// The clear screen: its clip stamps it when it ends.
		GameObject rectangle = Obj("Rectangle", null, 0f, 0f, ClearZ, null, false);
		Animation clear = rectangle.AddComponent<Animation>();
		clear.playAutomatically = true;
		clear.length = 0.5f;
		clear.endEvents.Add("PlayCameraQuake");
		Animation stamp = Obj("Stamp", rectangle).AddComponent<Animation>();
		stamp.length = 0.3f;
		Set(rectangle.AddComponent<ClearStampAnime>(), "Rectangle", stamp);
		(string, Action)[] clearActs =
		{
			("Next", ui.SceneNext), ("Retry", ui.SceneRetry), ("Home", ui.SceneHome), ("Select", ui.SceneSelect),
			("Review", ui.ReviewPush), ("Report", ui.BtnReportPush), ("Line", ui.BtnLinePush), ("Asobi", ui.BtnAsobiPush), ("MoreApp", ui.MoreAppBtnPush),
		};
		for (int i = 0; i < clearActs.Length; i++) Btn(player, clearActs[i].Item1, rectangle, 1f, 4f - 0.7f * i, clearActs[i].Item2);

		// The fades: the stage's own over everything but the clear screen, the scene change's over all.
		Backdrop("FeadCollider", FadeZ);
		UISprite feadBG = Widget<UISprite>("FeadBG", null, 0f, 0f, FadeZ);
		feadBG.gameObject.tag = "FeadBG";
		feadBG.color = new Color(0f, 0f, 0f, 1f);
		GameObject fead = Backdrop("Fead", SceneFadeZ, false);
		UISprite sceneFeadBG = Widget<UISprite>("FeadBG", fead, 0f, 0f, 0f);
		sceneFeadBG.color = new Color(0f, 0f, 0f, 0f);

		Obj("Input", null, 0f, 0f, 0f, "Input").AddComponent<InputEventTrigger>();
		Obj("SavetoSaver").AddComponent<SavetoSaver>();
		Stages.Fill(layout, gm, stage, gimmic, item, player);

		Set(ui, "toolT", toolT);
		Set(ui, "toolB", toolB);
		Set(ui, "info", info);
		Set(ui, "Rectangle", rectangle);
		Set(ui, "Fead", fead);
		Set(ui, "FeadBG", sceneFeadBG);
		Set(ui, "HintObj", hintPanel);

		player.State(() => new List<KeyValuePair<string, string>>
		{
			Pair("text", toolB.Text.gameObject.activeSelf ? toolB.Text.text : "-"),
			Pair("items", string.Join(", ", toolT.SpriteName.Select((s, i) => s == string.Empty ? "-" : s + (toolT.ItemPushFlg[i] ? "*" : "")).Distinct())),
			Pair("view", toolB.StageState.ToString()),
			Pair("up", Showing(gimmic)),
			Pair("itemup", Showing(item)),
			Pair("clear", rectangle.activeSelf ? "shown" : "hidden"),
		});
	}

	static string Showing(GameObject group)
	{
		foreach (Transform view in group.transform)
			if (view.gameObject.activeSelf) return view.name;
		return "-";
	}
}
