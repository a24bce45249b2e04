// Each stage's own layout, read from its GM_StN: the letter of its views, its gimmicks in the
// room's views (bg N), its zoom views (view) and item views (item, named after the item's
// sprite), what sits inside an object (in), sprite names, array lengths, clips, and fields that
// name another object (alias FIELD OBJECT, one of the scene's too), the game's own script on an
// object (add OBJECT TYPE), a place that the code compares (at OBJECT X Y, local), and a button
// that the scene wires to a method of the stage (button NAME METHOD, off until the code turns it on).
// A gimmick token is NAME with marks: >VIEW opens that view, - collider off, _ sprite hidden,
// ~ object inactive, . no collider, ! door (its clip ends with DoorAnimeEnd), * grows when
// pressed (ButtonTweenScale), ^ swaps to its pressed sprite (BtnChange).
// The GM_StN's fields are filled from the names: a field and a gimmick of the same name are one
// object, and array element i is NAME+i.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Build;

public static class Stages
{
	public class Layout
	{
		public char Letter;
		public string[] Lines;
	}

	static readonly Dictionary<string, string> data = new Dictionary<string, string>
	{
		["st1"] = @"F
bg 0: Door!- DoorClear- Statue>StatueUp^ Shell>ShellUp* Item0
view StatueUp: Barnacle Pearl-_ Face
view ShellUp: Item1 ShellObj.",
		["st2"] = @"U
bg 1: Door!- DoorClear- DoorTenkey>TenkeyView st2Hint
bg 0: GoBtn1 st2Box>BoxView
view BoxView: BoxUp0. BoxUp1.~
in BoxUp0: Box0
in BoxUp1: Item0
view TenkeyView: Hint Plate.~ Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._
alias HintObj Hint",
		["st3"] = @"F
bg 2: Door!- DoorClear- Hand_L Hand_R
bg 1: GoBtn2 Sekihi>SekihiView
bg 0: GoBtn1 Kanoke>KanokeView
view KanokeView: KanokeObj0. KanokeObj1.~ Clock0.~ Clock1.~
in KanokeObj0: Kanoke0
in KanokeObj1: Item0
view SekihiView: raver RaverGomi
alias HandObj0 Hand_L
alias HandObj1 Hand_R",
		["st4"] = @"F
bg 4: Door! DoorClear- Box>BoxUp GoBtn1
bg 1: Item0 GoBtn4
bg 0: GoBtn2
view BoxUp: BoxUp0 BoxUp1~
item item_st4_sieve_s: Sand0. Sand1.~ Item1-
alias BoxUpObj0 BoxUp0
alias BoxUpObj1 BoxUp1
alias BoxObj Box",
		["st5"] = @"F
bg 5: Stairs->StairsUp Mawaru_R Mawaru_L
bg 4: Item0 GoBtn5
bg 2: Box>BoxUp GoBtn4
bg 0: GoBtn1 GoBtn2
view StairsUp: Stairs0 Stairs1- Knife._. StairsOpen._.
view BoxUp: BoxUpObj0. BoxUpObj1.~
in BoxUpObj0: Box0
in BoxUpObj1: Item1
alias StairsUp0 Stairs0
alias StairsUp1 Stairs1
alias BoxObj Box",
		["st6"] = @"F
bg 0: Door!- DoorClear- DummyDoor Ido>IdoUp Clock>ClockUp Box>BoxUp Spear SpearObj0. SpearObj1.~
view IdoUp: Shell ShellUp0 ShellUp1~
view ClockUp: NeedleBtn0 NeedleBtn1 NeedleBtn2 Needle0. Needle1. Needle2.
view BoxUp: BoxUpObj0. BoxUpObj1.~
in BoxUpObj0: Box0
in BoxUpObj1: Item0
alias ShellUpObj0 ShellUp0
alias ShellUpObj1 ShellUp1
alias BoxObj Box",
		["st7"] = @"U
bg 1: Door DoorClear- DummyDoor Swicth RaverBase Stone._
in RaverBase: RaverChain0._ RaverChain1._ GimmicRaver.
bg 0: GoBtn1 Box>BoxUp Item0
view BoxUp: BoxUp0 BoxUpObj1.~
in BoxUpObj1: Item1 Item2
alias BoxUpObj0 BoxUp0
len SwicthSprite 2
alias BoxObj Box",
		["st8"] = @"U
bg 2: Door!- DoorClear- DummyDoor DoorTenkey>TenkeyView
bg 1: GoBtn2 Sekihi
bg 0: GoBtn1 Item0
view TenkeyView: Face. Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Hint Hint0- Hint1- Hint2- ColorGem0._ ColorGem1._
item item_st8_sand_s: SandItem. Item1-
alias HintObj0 Hint0
alias HintObj1 Hint1
alias HintObj2 Hint2
alias HintObj3 Hint",
		["st9"] = @"U
bg 3: Door! DoorClear- Hint>HintView Face. Mask.~
bg 2: GoBtn3
bg 1: GoBtn2 Item0
bg 0: GoBtn1 Ball._ Hole0. Hole1._
view HintView: Star Himo0-_ Himo1-_ Himo2-_",
		["st10"] = @"U
bg 4: Door! DoorClear- Sekihi>SekihiUp Face. DummyBtn0. DummyBtn1. DummyBtn2. DummyBtn3.
bg 3: Coffin0 Coffin1->CoffinUp Hint->HintUp
bg 2: GoBtn3
bg 1: GoBtn2
bg 0: GoBtn1 GoBtn4
view SekihiUp: Btn0 Btn1 Btn2 Btn3
view CoffinUp: Kanoke0 Kanoke1.~
in Kanoke1: Item0
view HintUp: HintUpObj
alias HintObj Hint
anim Coffin0 0.5 CoffinMoveEnd
add Coffin0 st10_Coffin
add HintUpObj st10_Sand",
		["st11"] = @"U
bg 5: Door! DoorClear- DoorTenkey>TenkeyUp Face. LightV0. LightV1. LightH0. LightH1.
bg 4: GoBtn5 Zoo_R
bg 3: HandMirror_
bg 2: GoBtn3
bg 1: GoBtn2 Box>BoxView
bg 0: GoBtn1 GoBtn4
view BoxView: BoxObj0. BoxObj1.~
in BoxObj0: Box0
in BoxObj1: Item0
view TenkeyUp: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2
item item_st11_mirror_s: MirrorUpObj0. MirrorUpObj1.~
in MirrorUpObj0: Mirror0
len TenkeyBtnSprite 10",
		["st12"] = @"U
bg 6: Stairs>StairsView Mawaru_R Mawaru_L MawaruHint~ Zoo_L._
bg 5: GoBtn6 Panel0
bg 4: GoBtn5 Panel1
bg 3: Box>BoxView
bg 2: GoBtn3 Panel2
bg 1: GoBtn2
bg 0: GoBtn1 GoBtn4
view BoxView: BoxUpObj0. BoxUpObj1.~
in BoxUpObj0: st12BoxTenkey>TenkeyView
in BoxUpObj1: Item0
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
view StairsView: StairsUp0. Stairs1~ StairsOpen._
alias StairsUp1 Stairs1
alias BoxObj Box
len MawaruSprite 4",
		["st13"] = @"T
bg 0: Door! DoorClear- Statue Face. Flash._
bg 1: Sand Item0 Hint-
bg 2: Mawaru0 Mawaru1 Mawaru2 Mawaru3 MawaruC
alias MawaruObj0 Mawaru0
alias MawaruObj1 Mawaru1
alias MawaruObj2 Mawaru2
alias MawaruObj3 Mawaru3
len MawaruSprite 4",
		["st14"] = @"T
bg 3: Door! DoorClear- st14BoxTenkey>TenkeyView Face.
bg 2: Item0
bg 1: Hole Crystal._ Item2- Hint- BlackBG. Flash.
bg 0: GoBtn3 Item1
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
item item_st14_panel_01_s: Panel0
item item_st14_panel_02_s: Panel1
alias HintObj Hint
alias HoleObj Hole",
		["st15"] = @"T
bg 4: Door!- DoorClear- Hint Face. Item3
bg 3: GoBtn4 Box>BoxView
bg 0: GoBtn3 Tubo>TuboView
view BoxView: BoxUpObj0. BoxUpObj1.~ DummyStar._
in BoxUpObj0: StarTenkey
in BoxUpObj1: Item1
view TuboView: Item0
item item_st15_starfish_s: StarObj0. StarObj1.~
in StarObj0: Star0
in StarObj1: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5
item item_st15_buckie_s: Item2-
alias DoorHint Hint
alias BoxObj Box",
		["st16"] = @"T
bg 5: Door! DoorClear- Face. Item2
bg 4: GoBtn5 Box>BoxView
bg 3: GoBtn4
bg 0: GoBtn3 DummyItem0>DummyView
view DummyView: Item0
view BoxView: BoxUpObj0. BoxUpObj1.~ DuumyTenkey.
in BoxUpObj0: st16BoxTenkey>TenkeyView
in BoxUpObj1: Item1
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
item item_st16_slate_s: SlateObj0. SlateObj1.~
in SlateObj0: Slate0
alias BoxObj Box",
		["st17"] = @"T
bg 6: Stairs>StairsView
bg 5: GoBtn6
bg 4: GoBtn5 Hint>HintView
bg 3: GoBtn4 Box>BoxUp
bg 0: GoBtn3 Coffin>CoffinView
view BoxUp: Box0 Rope. Box1~ BoxUpObj2.~
in BoxUpObj2: Gem_
view HintView: HintFlash0. HintFlash1._
view CoffinView: CoffinObj0. CoffinObj1.~
in CoffinObj0: Coffin0
in CoffinObj1: Item0
view StairsView: Stairs0>TenkeyView Stairs1- TenkeyObj. StairsOpen._ InputSpritre.
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
item item_st17_knife_s: KnifeObj0. KnifeObj1.~
in KnifeObj0: Knife0
alias BoxUpObj0 Box0
alias BoxUpObj1 Box1
alias GemObj Gem
alias BoxObj Box
alias StairsUpObj0 Stairs0
alias StairsUpObj1 Stairs1",
		["st18"] = @"E
bg 0: Door!- DoorClear- DoorTenkey>TenkeyView Face. Statue>StatueView Hand
bg 1: Item0 DummyBoard._
view TenkeyView: Panel0 Panel1 Panel2 Panel3
view StatueView: Board_
at Panel0 0 1.35
at Panel1 0 0.35
at Panel2 0 -0.65
at Panel3 0 -1.65",
		["st19"] = @"E
bg 3: Door!- DoorClear- DoorHint Face.
bg 2: Tako Item1- Scales0 ScalesObj1.
bg 1: Hint Sekihi Pot~
bg 0: GoBtn2 Box>BoxView
view BoxView: BoxUpObj0. BoxUpObj1.~
in BoxUpObj0: st19BoxTenkey>TenkeyView
in BoxUpObj1: Item0
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
alias ScalesObj0 Scales0
alias BoxObj Box",
		["st21"] = @"R
bg 0: CollectionObj. Door! DoorClear- Face. Gear Gear1. Gear2._ Iseki0
in CollectionObj: Collections0._ Collections1._ Collections2._ Collections3._ Collections4._ CollectionPos0. CollectionPos1. CollectionPos2. CollectionPos3. CollectionPos4.
bg 1: Box>BoxView Turtle>TurtleView Item0
view BoxView: BoxUpObj0. BoxUpObj1.~ DummyTenkey.
in BoxUpObj0: st21BoxTenkey>TenkeyView
in BoxUpObj1: Item1
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
view TurtleView: LeftArm RightArm
alias Gear0 Gear
alias BoxObj Box
alias Toolbar_T Toolbar_T
alias Toolbar_B Toolbar_B
len TurtleArm 2
button GoBtn GoBtnPush",
		["st20"] = @"E
bg 4: Stairs>StairsUp GoBtn2
bg 2: GoBtn4 Iseki>IsekiUp Coffin>CoffinUp Box>BoxUp
view StairsUp: Stairs0>TenkeyUp Stairs1- StairsOpen._ InputSpritre.
view TenkeyUp: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Btn9 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._
view IsekiUp: Form
view BoxUp: BoxUpObj0. BoxUpObj1.~
in BoxUpObj0: Box0
in BoxUpObj1: Item1
view CoffinUp: CoffinUpObj0. CoffinUpObj1.~ CoffinUpObj2.~ Item0-_
in CoffinUpObj0: Coffin0
in CoffinUpObj1: Coffin1
len FormObj 3
alias StairsUpObj0 Stairs0
alias StairsUpObj1 Stairs1
alias BoxObj Box",
		["st22"] = @"R
bg 2: Door!- DoorClear- Face. Turtle>TurtleView Gear0. Gear1.
bg 1: GoBtn2 Tako Iseki0
bg 0: Iseki1 Iseki2
view TurtleView: LeftArm RightArm
alias TurtleObj Turtle
len TurtleArm 2",
		["st23"] = @"R
bg 3: Door! DoorClear- Face. Stone0 Stone01. Stone02. Stone03. Stone04. Stone1 Stone11. Stone12. Stone13. Stone14. Stone2 Stone21. Stone22. Stone23. Stone24.
bg 2: Gear0. Gear1.
bg 1: GoBtn2 Tako Ink. Item1
bg 0: GoBtn3 Item0
alias Stone00 Stone0
alias Stone10 Stone1
alias Stone20 Stone2",
		["st24"] = @"R
bg 4: Door! DoorClear- Face. Box>BoxUp
bg 5: Chess0>Chess0Up
bg 6: Chess1>Chess1Up
bg 3: GoBtn4 Gear0. Gear1.
bg 1: GoBtn2
bg 2: Chess2>Chess2Up
bg 0: GoBtn3
view Chess0Up: Item0
view Chess1Up: Item1
view Chess2Up: Item2
view BoxUp: BoxUpObj0. BoxUpObj1.~ DummyTenkey.
in BoxUpObj0: st24BoxTenkey>st24BoxTenkeyUp
in BoxUpObj1: Item3
view st24BoxTenkeyUp: Pazzle_T Pazzle_B Pazzle_V T4._ B4._ B5._ V4._ V5._
item item_st24_chess_01_s: Queen
item item_st24_chess_02_s: Knight
item item_st24_chess_03_s: Bishop
alias Pazzle0 Pazzle_T
alias Pazzle1 Pazzle_B
alias Pazzle2 Pazzle_V
alias QueenObj Queen
alias KnightObj Knight
alias BishopObj Bishop
alias BoxObj Box
alias PazzuleBoxUp BoxUp
alias PazzuleTenkeyUp st24BoxTenkeyUp
sprite KnightSprite up_st_24_chess_02",
		["st25"] = @"R
bg 7: Door!- DoorClear- DoorTenkey>TenkeyView Mask.~ StoneObj0._ StoneObj1._ StoneObj2._
bg 6: Coffin>CoffinView
bg 5: Gear0. Gear1.
bg 4: GoBtn7 Daiza>DaizaView StarHint-_
bg 3: GoBtn4
bg 1: GoBtn2
bg 0: GoBtn3
view TenkeyView: Btn0 Btn1 Btn2 Btn3 Btn4 Btn5 Btn6 Btn7 Btn8 Btn9 Btn10 Btn11 Gray0._ Gray1._ Gray2._ Gray3._ Gray4._ Gray5._ Gray6._ Gray7._ Gray8._ Gray9._ Gray10._ Gray11._
view CoffinView: CoffinUpObj0. CoffinUpObj1.~
in CoffinUpObj0: Coffin0
in CoffinUpObj1: Item0
view DaizaView: DaizaUp
alias DaizaUpObj DaizaUp
alias DaizaObj Daiza
alias BG7 BG7
alias ui_camera ViewCamera
alias view_camera ViewCamera",
	};

	public static bool Has(string scene) { return data.ContainsKey(scene); }

	public static Layout Get(string scene)
	{
		string[] lines = data[scene].Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		return new Layout { Letter = lines[0][0], Lines = lines.Skip(1).ToArray() };
	}

	// Slots of a 5 by 8 grid on the screen, one for each object of a view.
	static Vector3 Slot(int n)
	{
		return new Vector3(-2.4f + 1.2f * (n % 5), 4f - 1.1f * (n / 5), 0f);
	}

	public static void Fill(Layout layout, GM_Base gm, GameObject stage, GameObject gimmic, GameObject item, Player player)
	{
		Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
		Dictionary<GameObject, int> slots = new Dictionary<GameObject, int>();
		List<(GimmicEventBase, string)> ups = new List<(GimmicEventBase, string)>();
		Dictionary<string, string> sprites = new Dictionary<string, string>();
		Dictionary<string, int> lengths = new Dictionary<string, int>();
		GameObject bg0 = ((Transform)stage.transform.Cast<Transform>().First()).gameObject;
		foreach (Transform bg in stage.transform) slots[bg.gameObject] = 0;

		GameObject Root(GameObject go)
		{
			while (go.transform.parent != null && !slots.ContainsKey(go)) go = go.transform.parent.gameObject;
			return go;
		}

		GameObject Place(string name, GameObject parent)
		{
			GameObject root = Root(parent);
			if (!slots.ContainsKey(root)) slots[root] = 0;
			GameObject go = Obj(name, parent);
			Vector3 at = root.transform.position + Slot(slots[root]++) - (root.transform.parent == stage.transform ? StageScene.RoomOrigin : Vector3.zero);
			go.transform.position = new Vector3(at.x, at.y, parent.transform.position.z - 0.01f);
			if (!named.ContainsKey(name)) named[name] = go;
			return go;
		}

		void Gimmicks(GameObject parent, string tokens)
		{
			foreach (string token in tokens.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				int end = 0;
				while (end < token.Length && (char.IsLetterOrDigit(token[end]) || token[end] == '_')) end++;
				while (token[end - 1] == '_') end--;
				string name = token.Substring(0, end), marks = token.Substring(end);
				GameObject go = Place(name, parent);
				go.AddComponent<SpriteRenderer>().enabled = !marks.Contains('_');
				if (!marks.Contains('.'))
				{
					Box(go, !marks.Contains('-'));
					GimmicEventBase e = go.AddComponent<GimmicEventBase>();
					int up = marks.IndexOf('>');
					if (up >= 0) ups.Add((e, new string(marks.Substring(up + 1).TakeWhile(c => char.IsLetterOrDigit(c) || c == '_').ToArray())));
				}
				if (marks.Contains('!'))
				{
					Animation door = go.AddComponent<Animation>();
					door.endEvents.Add("DoorAnimeEnd");
					go.AddComponent<DoorClear>();
				}
				if (marks.Contains('*')) go.AddComponent<ButtonTweenScale>();
				if (marks.Contains('^'))
				{
					BtnChange change = go.AddComponent<BtnChange>();
					Set(change, "down", new Sprite(name + "_down"));
					Set(change, "up", new Sprite(name + "_up"));
				}
				if (marks.Contains('~')) go.SetActive(false);
			}
		}

		foreach (string line in layout.Lines)
		{
			string head = line.Split(':')[0];
			string[] w = head.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Contains(':') ? line.Substring(line.IndexOf(':') + 1) : string.Empty;
			switch (w[0])
			{
				case "bg": Gimmicks(stage.transform.Cast<Transform>().ElementAt(int.Parse(w[1])).gameObject, rest); break;
				case "view":
				case "item":
					GameObject view = Obj(w[1], w[0] == "view" ? gimmic : item, 0f, 0f, 0f, null, false);
					slots[view] = 0;
					named[w[1]] = view;
					Gimmicks(view, rest);
					break;
				case "in": Gimmicks(named[w[1]], rest); break;
				case "sprite": sprites[w[1]] = string.Join(" ", w.Skip(2)); break;
				case "len": lengths[w[1]] = int.Parse(w[2]); break;
				case "alias": named[w[1]] = named.ContainsKey(w[2]) ? named[w[2]] : GameObject.Find(w[2]); break;
				case "button":
					GameObject button = Named(w[1]);
					Box(button, false);
					player.Button(w[1], button, () => gm.SendMessage(w[2]));
					break;
				case "add": named[w[1]].AddComponent(typeof(GM_Base).Assembly.GetType(w[2])); break;
				case "at":
					Vector3 local = named[w[1]].transform.localPosition;
					named[w[1]].transform.localPosition = new Vector3(Player.F(w[2]), Player.F(w[3]), local.z);
					break;
				case "anim":
					Animation clip = named[w[1]].GetComponent<Animation>() ?? named[w[1]].AddComponent<Animation>();
					clip.length = Player.F(w[2]);
					clip.endEvents.AddRange(w.Skip(3));
					break;
			}
		}
		foreach ((GimmicEventBase e, string view) in ups) Set(e, "UpObj", named[view]);

		// The stage's inspector fields, filled from the names.
		GameObject Named(string name)
		{
			return named.TryGetValue(name, out GameObject go) ? go : Place(name, bg0);
		}
		object Value(Type type, GameObject go)
		{
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			Type make = type == typeof(Collider2D) ? typeof(BoxCollider2D) : type;
			return go.GetComponent(type) ?? go.AddComponent(make);
		}
		for (Type t = gm.GetType(); t != typeof(GM_Base); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) continue;
				if (type == typeof(Sprite))
				{
					string[] names = sprites.TryGetValue(f.Name, out string s) ? s.Split(' ') : new[] { f.Name };
					if (f.FieldType.IsArray && !sprites.ContainsKey(f.Name)) names = Enumerable.Range(0, lengths[f.Name]).Select(i => f.Name + i).ToArray();
					f.SetValue(gm, f.FieldType.IsArray ? names.Select(n => new Sprite(n)).ToArray() : new Sprite(names[0]));
					continue;
				}
				if (!f.FieldType.IsArray)
				{
					f.SetValue(gm, Value(type, Named(f.Name)));
					continue;
				}
				int n = lengths.TryGetValue(f.Name, out int len) ? len : 0;
				while (!lengths.ContainsKey(f.Name) && named.ContainsKey(f.Name + n)) n++;
				Array array = Array.CreateInstance(type, n);
				for (int i = 0; i < n; i++) array.SetValue(Value(type, Named(f.Name + i)), i);
				f.SetValue(gm, array);
			}
		}
	}
}
