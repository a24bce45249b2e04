/*
 * Plays stages from a fresh start through Play.Scene, feeding one Player the steps as text
 * commands (tap, click, wait, press, drag, release, tilt) and checking scene state between
 * batches. The steps run in order, so a check in the middle sees only what the steps before it
 * left. Most tests end in Cleared; the rest check the scene name or the bubble particles instead.
 */
using UnityEngine;
using Xunit;

// Each stage played from its start to its clear, as a player types it.
public class StagePlayTests
{
	/// <summary>
	/// Worked example: for "st12", Substring(2) gives "12", so the ClearStage int pref must equal
	/// 12, and the Rectangle object must also be active.
	/// </summary>
	static void Cleared(Player p, string stage)
	{
		Assert.True(Play.Obj("Rectangle").activeSelf);
		Assert.Equal(int.Parse(stage.Substring(2)), PlayerPrefs.GetInt("ClearStage"));
	}

	[Fact]
	public void Stage2()
	{
		Player p = Play.Scene("st2");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap st2Box", "tap Box0", "tap Item0", "click TextClose",
			"tap GoBtn1", "wait 1.2", "click ItemBox0", "tap DoorTenkey", "tap Hint");
		// After ItemBox0 is picked and Hint is tapped, Plate must show, Hint's collider must be
		// off so it cannot be tapped again, and no non-empty toolbar sprite may remain.
		Assert.True(Play.Obj("Plate").activeSelf);
		Assert.False(Play.Get<Collider2D>("Hint").enabled);
		Assert.Empty(Play.Items);
		// Btn0, Btn1 and Btn2 alone must not bring up an object named Text; the entry goes on
		// below with Btn2 and Btn4 before the door is tried.
		p.Run("tap Btn0", "tap Btn1", "tap Btn2");
		Assert.Null(Play.Obj("Text"));
		p.Run("tap Btn2", "tap Btn4", "click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st2");
	}

	[Fact]
	public void Stage3LeverHoldsOnlyOnceTheClogIsGone()
	{
		Player p = Play.Scene("st3");
		p.Run("wait 2.2", "tap Hand_R");
		// The first tap on Hand_R leaves message number 12 in ToolB.OldTextNo.
		Assert.Equal(12, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Kanoke", "tap Kanoke0", "tap Kanoke0",
			"tap Kanoke0", "tap Item0", "click TextClose", "tap GoBtn1", "wait 1.2", "tap Sekihi", "press raver", "drag 0 -2");
		st3_Raver raver = Play.Get<st3_Raver>("raver");
		Assert.True(raver.BtnOn);
		Assert.Equal(-0.85f, raver.transform.localPosition.y);
		// Released before RaverGomi is dealt with, the lever has back set and rises above -0.85
		// within 0.5 s, and Door's collider stays off.
		p.Run("release", "wait 0.5");
		Assert.True(raver.back);
		Assert.True(raver.transform.localPosition.y > -0.85f);
		Assert.False(Play.Get<Collider2D>("Door").enabled);
		// After ItemBox0 is used on RaverGomi, the same press, drag and release leave back false
		// and y at -0.85, so the lever now holds.
		p.Run("click ItemBox0", "tap RaverGomi", "click TextClose", "tap Sekihi", "press raver", "drag 0 -2", "release", "wait 0.5");
		Assert.False(raver.back);
		Assert.Equal(-0.85f, raver.transform.localPosition.y);
		p.Run("click UpClose", "tap GoBtn2", "wait 1.2", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st3");
	}

	[Fact]
	public void Stage20KeypadClosesBackToTheStairs()
	{
		Player p = Play.Scene("st20");
		// Btn4, Btn5 and Btn6 must not bring up Text; adding Btn6 and Btn7 and waiting 0.6 s must
		// show StairsUp, remove TenkeyUp and set GimmicName to StairsUp.
		p.Run("wait 2.2", "tap Stairs", "tap Stairs0", "tap Btn4", "tap Btn5", "tap Btn6");
		Assert.Null(Play.Obj("Text"));
		p.Run("tap Btn6", "tap Btn7", "wait 0.6");
		Assert.NotNull(Play.Obj("StairsUp"));
		Assert.Null(Play.Obj("TenkeyUp"));
		Assert.Equal("StairsUp", GM_Base.Instance.GimmicName);
		p.Run("wait 1.1", "tap Stairs1", "wait 2");
		Cleared(p, "st20");
	}

	[Fact]
	public void Stage20HeldButtonStopsTheBubbles()
	{
		Player p = Play.Scene("st20");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap Iseki");
		// FormObj2 must already be playing before Form is pressed.
		ParticleSystem[] bubbles = { Play.Get<ParticleSystem>("FormObj0"), Play.Get<ParticleSystem>("FormObj1"), Play.Get<ParticleSystem>("FormObj2") };
		Assert.True(bubbles[2].isPlaying);
		// Holding Form sets BtnOn and stops all three systems; after release BtnOn clears and only
		// FormObj0 and FormObj1 are checked to play again.
		p.Run("press Form");
		Assert.True(Play.Get<st20_form>("Form").BtnOn);
		Assert.All(bubbles, b => Assert.False(b.isPlaying));
		p.Run("release");
		Assert.False(Play.Get<st20_form>("Form").BtnOn);
		Assert.True(bubbles[0].isPlaying && bubbles[1].isPlaying);
	}

	[Fact]
	public void Stage4SieveShakenForTheKey()
	{
		Player p = Play.Scene("st4");
		p.Run("wait 2.2", "tap Door");
		// Door tapped first must show this exact message string in ToolB.Text.
		Assert.Equal("開かない・・", Play.ToolB.Text.text);
		p.Run("click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "tap GoBtn4",
			"wait 1.2", "tap Box", "tap BoxUp0", "click ItemBox0", "tap BoxUp1", "click TextClose", "click ItemBox0", "click ItemBox0");
		// Four rounds of one tilt each way are eight tilts, and after 0.6 s Item1's collider must
		// still be off; Item1 is tapped only after one more tilt 1 0 0.
		for (int i = 0; i < 4; i++) p.Run("tilt 1 0 0", "tilt -1 0 0");
		p.Run("wait 0.6");
		Assert.False(Play.Get<Collider2D>("Item1").enabled);
		p.Run("tilt 1 0 0", "wait 0.6", "tap Item1", "click TextClose", "click ItemBox0", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st4");
	}

	[Fact]
	public void Stage5StairsOpenOnceBothStatuesTurn()
	{
		Player p = Play.Scene("st5");
		p.Run("wait 2.2", "tap Mawaru_R", "wait 1.1", "tap Mawaru_R", "wait 1.1");
		// After two turns of Mawaru_R its localPosition.x must be exactly 5.5.
		Assert.Equal(5.5f, Play.Obj("Mawaru_R").transform.localPosition.x);
		p.Run("tap Mawaru_R", "wait 1.1", "tap Stairs");
		// With only Mawaru_R turned three times, tapping Stairs must not show StairsUp; Mawaru_L
		// is turned next.
		Assert.Null(Play.Obj("StairsUp"));
		p.Run("tap Mawaru_L", "wait 1.1", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "tap GoBtn5", "wait 1.2",
			"tap Stairs", "tap Stairs0");
		// Knife's renderer must be off at Stairs0 until ItemBox0 is picked and the stairs are
		// tapped again.
		Assert.False(Play.Get<SpriteRenderer>("Knife").enabled);
		p.Run("click ItemBox0", "tap Stairs", "tap Stairs0", "wait 1.1", "tap Stairs1", "wait 2");
		Cleared(p, "st5");
	}

	[Fact]
	public void Stage6ClockNeedlesOpenTheDoor()
	{
		Player p = Play.Scene("st6");
		p.Run("wait 2.2", "tap Box", "tap Box0", "tap Item0", "click TextClose", "tap Ido", "tap ShellUp0");
		// Box's sprite must be named BoxSprite, and ShellUp1 must not be found before an item is
		// used at Ido.
		Assert.Equal("BoxSprite", Play.Get<SpriteRenderer>("Box").sprite.name);
		Assert.Null(Play.Obj("ShellUp1"));
		p.Run("click UpClose", "click ItemBox0", "tap Ido", "tap ShellUp0", "click TextClose", "tap Ido", "tap ShellUp1", "click TextClose", "tap Clock");
		// Six taps on NeedleBtn0 and seven on NeedleBtn1 leave Door off; the eighth NeedleBtn1
		// tap, followed by 1.7 s, must enable it.
		for (int i = 0; i < 6; i++) p.Run("tap NeedleBtn0");
		for (int i = 0; i < 7; i++) p.Run("tap NeedleBtn1");
		Assert.False(Play.Get<Collider2D>("Door").enabled);
		p.Run("tap NeedleBtn1", "wait 1.7");
		Assert.True(Play.Get<Collider2D>("Door").enabled);
		p.Run("tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st6");
	}

	[Fact]
	public void Stage8SandShakenForTheGemAndThreeButtonsLit()
	{
		Player p = Play.Scene("st8");
		// One tilt 0 1 0 with the item picked must leave Item1's collider off; a second tilt comes
		// before Item1 is tapped.
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "tilt 0 1 0", "wait 0.6", "click ItemBox0", "click ItemBox0");
		Assert.False(Play.Get<Collider2D>("Item1").enabled);
		p.Run("tilt 0 1 0", "wait 0.6", "click TextClose", "click ItemBox0", "tap Item1", "click TextClose",
			"click ItemBox0", "tap GoBtn1", "wait 1.2", "tap GoBtn2", "wait 1.2", "tap DoorTenkey", "tap Hint", "wait 1.1");
		// After Hint and 1.1 s, Hint0 must be enabled and no item may remain in the toolbar.
		Assert.True(Play.Get<Collider2D>("Hint0").enabled);
		Assert.Empty(Play.Items);
		// Btn0, Btn1 and Btn4 must leave Door off; Btn4 and Btn5 follow before the door is tapped.
		p.Run("click TextClose", "tap DoorTenkey", "tap Btn0", "tap Btn1", "tap Btn4");
		Assert.False(Play.Get<Collider2D>("Door").enabled);
		p.Run("tap Btn4", "tap Btn5", "click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st8");
	}

	[Fact]
	public void Stage9CordsPulledInOrderRollTheBall()
	{
		Player p = Play.Scene("st9");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "tap GoBtn2", "wait 1.2",
			"tap GoBtn3", "wait 1.2", "click ItemBox0", "tap Hint", "tap Star", "wait 0.6");
		// Five taps on Himo0, 0.5 s apart, must end at OldTextNo 32; after Hint the order Himo2,
		// Himo1, Himo0, Himo0, Himo2 is tapped instead.
		for (int i = 0; i < 5; i++) p.Run("tap Himo0", "wait 0.5");
		Assert.Equal(32, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "tap Hint");
		foreach (string himo in new[] { "Himo2", "Himo1", "Himo0", "Himo0", "Himo2" }) p.Run("tap " + himo, "wait 0.5");
		p.Run("wait 7", "click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st9");
	}

	[Fact]
	public void Stage10LidSlidesAfterThreeTapsAndTheDialsOpen()
	{
		Player p = Play.Scene("st10");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap GoBtn1", "wait 1.2", "tap GoBtn2", "wait 1.2", "tap GoBtn3", "wait 1.2",
			"tap Coffin0", "wait 0.6", "tap Coffin0", "wait 0.6");
		Assert.False(Play.Get<Collider2D>("Hint").enabled);
		// Dragging HintUpObj 1.5 along x and waiting 1.2 s must show this exact message string.
		p.Run("tap Coffin0", "wait 1", "tap Hint", "press HintUpObj", "drag 1.5 0", "release", "wait 1.2");
		Assert.Equal("石碑の砂をはらった", Play.ToolB.Text.text);
		p.Run("click TextClose", "tap Coffin1", "tap Kanoke0", "tap Item0", "click TextClose");
		// Taking Item0 from Kanoke0 must store "get" under Collection2, one of the keys the stage
		// 21 tests preset.
		Assert.Equal("get", PlayerPrefs.GetString("Collection2"));
		p.Run("click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap GoBtn4", "wait 1.2", "tap Sekihi");
		// Dial taps: Btn1 once, Btn2 three times, Btn3 twice.
		foreach (string btn in new[] { "Btn1", "Btn2", "Btn2", "Btn2", "Btn3", "Btn3" }) p.Run("tap " + btn);
		p.Run("click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st10");
	}

	[Fact]
	public void Stage11CodeBeforeTheMirrorWaitsForIt()
	{
		Player p = Play.Scene("st11");
		p.Run("wait 2.2", "tap DoorTenkey");
		// The code is entered before the mirror is found: five TenkeyBtn1 then three TenkeyBtn2,
		// yet after 2.2 s the door must still show the same message string as in stage 4.
		foreach (string btn in new[] { "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn2", "TenkeyBtn2", "TenkeyBtn2" }) p.Run("tap " + btn);
		p.Run("wait 2.2", "click TextClose", "tap Door");
		Assert.Equal("開かない・・", Play.ToolB.Text.text);
		p.Run("click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap GoBtn1", "wait 1.2", "tap Box", "tap Box0",
			"tap Item0", "click TextClose", "click ItemBox0", "tap GoBtn2", "wait 1.2", "tap GoBtn3", "wait 1.2", "tap HandMirror", "wait 1.6");
		// Once HandMirror is tapped and 1.6 s pass, its collider must be off; the door is then
		// tapped with no new code entry.
		Assert.False(Play.Get<Collider2D>("HandMirror").enabled);
		p.Run("click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap GoBtn4", "wait 1.2",
			"tap GoBtn5", "wait 1.2", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st11");
	}

	[Fact]
	public void Stage12RedStatueOpensTheStairs()
	{
		Player p = Play.Scene("st12");
		p.Run("wait 2.2", "tap Mawaru_R", "tap Mawaru_R", "tap MawaruHint", "click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2",
			"click Bottom", "wait 1.2", "tap GoBtn1", "wait 1.2", "tap GoBtn2", "wait 1.2", "tap GoBtn3", "wait 1.2", "tap Box", "tap st12BoxTenkey",
			"tap Btn2", "tap Btn8", "tap Btn4");
		// Btn2, Btn8 and Btn4 on the box keypad must leave Btn3 enabled; Btn4, Btn3 and 1.1 s
		// follow, and after UpClose BoxView must be gone.
		Assert.True(Play.Get<Collider2D>("Btn3").enabled);
		p.Run("tap Btn4", "tap Btn3", "wait 1.1", "click UpClose");
		Assert.Null(Play.Obj("BoxView"));
		p.Run("tap Box", "tap Item0", "click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2",
			"click Bottom", "wait 1.2", "tap GoBtn4", "wait 1.2", "tap GoBtn5", "wait 1.2", "tap GoBtn6", "wait 1.2", "tap Mawaru_L");
		// Tapping Mawaru_L before picking ItemBox0 must leave exactly one item, which is then used
		// on it.
		Assert.Single(Play.Items);
		p.Run("click ItemBox0", "tap Mawaru_L", "wait 0.6", "tap Stairs", "tap Stairs1", "wait 2");
		Cleared(p, "st12");
	}

	[Fact]
	public void Stage13StatuesTurnOnlyOnceTheChaliceLightsThem()
	{
		Player p = Play.Scene("st13");
		p.Run("wait 2.2", "click Right", "wait 1.2", "tap Mawaru0");
		// Mawaru0 tapped before any item step must leave OldTextNo at 46.
		Assert.Equal(46, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click Left", "wait 1.2", "click Left");
		// Checked between the second Left click and its wait: RightBtn's collider must be off
		// while that move runs.
		Assert.False(Play.Get<Collider2D>("RightBtn").enabled);
		p.Run("wait 1.2");
		// After the wait, Place2 must show place_alphabet_0 and RadarT1 must be found.
		Assert.Equal("place_alphabet_0", Play.Get<UI2DSprite>("Place2").sprite2D.name);
		Assert.NotNull(Play.Obj("RadarT1"));
		p.Run("click TextClose", "tap Item0", "click TextClose", "click ItemBox0", "tap Sand", "wait 1.1", "click Right", "wait 1.2",
			"click ItemBox0", "tap Statue", "click TextClose", "click Right", "wait 1.2");
		// Statue taps: Mawaru0 twice, Mawaru1 once, Mawaru2 three times, Mawaru3 twice.
		foreach (string statue in new[] { "Mawaru0", "Mawaru0", "Mawaru1", "Mawaru2", "Mawaru2", "Mawaru2", "Mawaru3", "Mawaru3" }) p.Run("tap " + statue);
		p.Run("click TextClose", "click Left", "wait 1.2", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st13");
	}

	[Fact]
	public void Stage14CrystalLightsTheRoomAndThePanelsJoin()
	{
		Player p = Play.Scene("st14");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap Item1", "click TextClose", "click Right", "wait 1.2", "tap Item0", "click TextClose",
			"click Left", "wait 1.2", "click Left", "wait 1.2", "click TextClose", "click ItemBox1", "tap Hole", "wait 1.1", "click TextClose",
			"tap Item2", "click TextClose", "click ItemBox0", "click ItemBox0", "click ItemBox1", "tap Panel0", "click TextClose");
		// After Panel0 only item_st14_panel_s may remain in the toolbar.
		Assert.Equal(new[] { "item_st14_panel_s" }, Play.Items);
		// Box keypad code: Btn2, Btn4, Btn6, Btn8.
		p.Run("click Right", "wait 1.2", "tap GoBtn3", "wait 1.2", "tap st14BoxTenkey", "tap Btn2", "tap Btn4", "tap Btn6", "tap Btn8",
			"click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st14");
	}

	[Fact]
	public void Stage15StarfishOpensTheBoxOnlyWithTheButtonsSet()
	{
		Player p = Play.Scene("st15");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap Tubo", "tap Item0", "click TextClose", "tap GoBtn3",
			"wait 1.2", "click ItemBox0", "tap Box", "tap StarTenkey");
		// StarTenkey tapped before Star0 is set must leave the single item in the toolbar; Star0
		// with Btn1, Btn3 and Btn4 comes next.
		Assert.Single(Play.Items);
		p.Run("click UpClose", "click ItemBox0", "tap Star0", "tap Btn1", "tap Btn3", "tap Btn4", "click ItemUpClose", "tap Box", "tap StarTenkey",
			"tap Item1", "click TextClose", "tilt 1 0 0", "tilt -1 0 0", "wait 0.6", "click ItemBox0", "click ItemBox0", "tap Item2",
			"click TextClose", "click ItemBox0", "tap GoBtn4", "wait 1.2", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st15");
	}

	[Fact]
	public void Stage16HookRefusedUntilHeldThenGivesTheKey()
	{
		Player p = Play.Scene("st16");
		p.Run("wait 2.2", "tap Item2");
		// Item2 tapped at the start must give OldTextNo 59; it is taken only near the end.
		Assert.Equal(59, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click Bottom", "wait 1.2");
		// After the first move down, Place1 must show place_no_3 and RadarT4 must be found.
		Assert.Equal("place_no_3", Play.Get<UI2DSprite>("Place1").sprite2D.name);
		Assert.NotNull(Play.Obj("RadarT4"));
		p.Run("tap Box", "tap st16BoxTenkey", "tap Btn0", "tap Btn2", "tap Btn6", "tap Btn8", "wait 1.1", "click TextClose", "tap Box", "tap Item1",
			"click TextClose", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "tap DummyItem0");
		// Item0 is tapped four times, 0.5 s apart, after DummyItem0.
		for (int i = 0; i < 4; i++) p.Run("tap Item0", "wait 0.5");
		p.Run("click TextClose", "click ItemBox0", "tap GoBtn3", "wait 1.2", "tap GoBtn4", "wait 1.2", "tap GoBtn5", "wait 1.2", "tap Item2",
			"click TextClose", "click ItemBox1", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st16");
	}

	[Fact]
	public void Stage17RopeCutOnlyWithTheKnifeThenTheKeypadOpensTheStairs()
	{
		Player p = Play.Scene("st17");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2",
			"tap Coffin", "tap Coffin0", "tap Item0", "click TextClose", "click ItemBox0", "click ItemBox0", "tap Knife0", "click TextClose",
			"click ItemBox1", "tap GoBtn3", "wait 1.2", "tap Box", "tap Box0", "wait 0.5");
		// Box0 tapped before ItemBox0 is picked must leave Rope's renderer on.
		Assert.True(Play.Get<SpriteRenderer>("Rope").enabled);
		p.Run("click ItemBox0", "tap Box0", "wait 0.5", "tap Box0", "tap Box1", "click ItemBox1", "tap Gem", "wait 1.6");
		// After Gem and 1.6 s only item_st17_knife_s may remain in the toolbar.
		Assert.Equal(new[] { "item_st17_knife_s" }, Play.Items);
		p.Run("tap GoBtn4", "wait 1.2", "tap GoBtn5", "wait 1.2", "tap GoBtn6", "wait 1.2", "tap Stairs", "tap Stairs0");
		// Stairs keypad code: Btn1, Btn2, Btn4, Btn6, Btn8.
		foreach (string btn in new[] { "Btn1", "Btn2", "Btn4", "Btn6", "Btn8" }) p.Run("tap " + btn);
		p.Run("wait 1.6", "tap Stairs1", "wait 2");
		Cleared(p, "st17");
	}

	[Fact]
	public void Stage18PanelsSwappedIntoOrder()
	{
		Player p = Play.Scene("st18");
		p.Run("wait 2.2", "click Right", "wait 1.2", "tap Item0", "click TextClose", "click Left", "wait 1.2", "click ItemBox0", "tap Statue",
			"tap Board", "click TextClose", "tap DoorTenkey", "tap Panel3", "tap Panel3", "tap Panel3", "tap Panel2");
		// Panel3 three times then Panel2 must leave Door off; Panel3, Panel1, Panel3 and Panel0
		// follow.
		Assert.False(Play.Get<Collider2D>("Door").enabled);
		p.Run("tap Panel3", "tap Panel1", "tap Panel3", "tap Panel0", "click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st18");
	}

	[Fact]
	public void Stage19PotAtTheMonumentYieldsTheStoneForTheScales()
	{
		Player p = Play.Scene("st19");
		p.Run("wait 2.2", "tap Scales0");
		// Scales0 tapped first must give OldTextNo 69.
		Assert.Equal(69, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click Bottom", "wait 1.2", "tap Box", "tap st19BoxTenkey", "tap Btn1", "tap Btn2", "tap Btn4", "tap Btn7",
			"tap Btn8", "wait 1.1", "tap Item0", "click TextClose", "click Right", "wait 1.2", "click ItemBox0", "tap Sekihi", "click TextClose",
			"click Left", "wait 1.2", "tap GoBtn2", "wait 1.2");
		// After the item is used at Sekihi and GoBtn2 is taken, Tako must not be found.
		Assert.Null(Play.Obj("Tako"));
		p.Run("tap Item1", "click TextClose", "click ItemBox0", "tap Scales0", "wait 0.6", "click Right", "wait 1.2", "tap Door", "wait 1.1",
			"tap DoorClear", "wait 1");
		Cleared(p, "st19");
	}

	[Fact]
	public void Stage21SendsBackToTheSelectionUntilAllFiveTreasuresAreFound()
	{
		// Only Collection0 and Collection1 are preset to "get", so three of the five are missing.
		Player p = Play.Scene("st21", "Collection0", "get", "Collection1", "get");
		p.Run("wait 2.2", "click Right");
		// With those prefs StageState must be 0, and GoBtn must lead to the StageSelect scene.
		Assert.Equal(0, Play.ToolB.StageState);
		p.Run("wait 1.5", "click GoBtn", "wait 1.2");
		Assert.Equal("StageSelect", p.Scene);
	}

	[Fact]
	public void Stage21GearPlacedOpensTheDoor()
	{
		// All five collection prefs are preset, and the extra 4.5 s wait comes before the first
		// tap.
		Player p = Play.Scene("st21", "Collection0", "get", "Collection1", "get", "Collection2", "get", "Collection3", "get", "Collection4", "get");
		p.Run("wait 2.2", "wait 4.5", "tap Gear");
		// Gear tapped before the item is found must give OldTextNo 78.
		Assert.Equal(78, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click Right", "wait 1.2", "tap Box", "tap st21BoxTenkey", "tap Btn1", "tap Btn5", "tap Btn6", "wait 1.1",
			"tap Item1", "click TextClose", "click Left", "wait 1.2");
		// After the move back, Place2 must show place_alphabet_0 and RadarR0 must be found.
		Assert.Equal("place_alphabet_0", Play.Get<UI2DSprite>("Place2").sprite2D.name);
		Assert.NotNull(Play.Obj("RadarR0"));
		p.Run("click ItemBox0", "tap Gear", "click TextClose", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st21");
	}

	[Fact]
	public void Stage22WrongArmOrderStartsOver()
	{
		Player p = Play.Scene("st22");
		p.Run("wait 2.2", "tap Turtle");
		// Five LeftArm taps, 0.3 s apart, must give OldTextNo 32.
		for (int i = 0; i < 5; i++) p.Run("tap LeftArm", "wait 0.3");
		Assert.Equal(32, Play.ToolB.OldTextNo);
		p.Run("wait 0.5");
		// After 0.5 s the sequence starts over; the sixth tap, on RightArm, must turn RightArm's
		// collider off.
		foreach (string arm in new[] { "RightArm", "LeftArm", "RightArm", "RightArm", "LeftArm" }) p.Run("tap " + arm, "wait 0.3");
		p.Run("tap RightArm", "wait 0.3");
		Assert.False(Play.Get<Collider2D>("RightArm").enabled);
		p.Run("click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st22");
	}

	[Fact]
	public void Stage23OctopusTakesTheSpearThenInksThePanel()
	{
		Player p = Play.Scene("st23");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "tap Item0", "click TextClose", "click Right", "wait 1.2", "tap Item1", "click TextClose",
			"click ItemBox0", "tap Tako");
		// Tako tapped with ItemBox0 picked must give OldTextNo 70; ItemBox1 and then ItemBox0 are
		// used on it next.
		Assert.Equal(70, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "click ItemBox1", "tap Tako", "wait 0.6", "click TextClose", "click ItemBox0", "tap Tako", "click TextClose");
		// After those steps only item_st23_panel_02_s may remain in the toolbar.
		Assert.Equal(new[] { "item_st23_panel_02_s" }, Play.Items);
		p.Run("click Left", "wait 1.2", "tap GoBtn3", "wait 1.2");
		// Stone taps: Stone0 four times, Stone1 once, Stone2 three times.
		foreach (string stone in new[] { "Stone0", "Stone0", "Stone0", "Stone0", "Stone1", "Stone2", "Stone2", "Stone2" }) p.Run("tap " + stone);
		p.Run("click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st23");
	}

	[Fact]
	public void Stage24PiecesFitOnlyTurnedTheRightWay()
	{
		Player p = Play.Scene("st24");
		p.Run("wait 2.2", "click Left", "wait 1.2", "tap Chess0", "tap Item0", "click TextClose", "click Left", "wait 1.2", "tap Chess1", "tap Item1",
			"click TextClose", "click Right", "wait 1.2", "click Right", "wait 1.2", "click Bottom", "wait 1.2", "click Bottom", "wait 1.2",
			"click Right", "wait 1.2", "tap GoBtn2", "wait 1.2", "tap Chess2", "tap Item2", "click TextClose", "click Bottom", "wait 1.2",
			"click Left", "wait 1.2", "tap GoBtn3", "wait 1.2", "tap GoBtn4", "wait 1.2", "tap Box", "tap st24BoxTenkey", "click ItemBox1", "tap Pazzle_V");
		// Pazzle_V tapped with ItemBox1 picked at this point must give OldTextNo 89.
		Assert.Equal(89, Play.ToolB.OldTextNo);
		p.Run("click TextClose", "tap st24BoxTenkey", "click ItemBox0", "click ItemBox0", "tap Queen", "tap Queen", "click TextClose");
		// After Queen is tapped twice, st24BoxTenkeyUp must still be found, UpCloseBtn must stay
		// active and item_st24_chess_01_s must not be found.
		Assert.NotNull(Play.Obj("st24BoxTenkeyUp"));
		Assert.True(Play.ToolB.UpCloseBtn.activeSelf);
		Assert.Null(Play.Obj("item_st24_chess_01_s"));
		p.Run("click ItemBox1", "click ItemBox1", "tap Knight", "click TextClose", "click ItemBox0", "tap Pazzle_T", "click ItemBox0", "tap Pazzle_V",
			"click ItemBox0", "tap Pazzle_B", "wait 1.1", "tap Item3", "click TextClose", "click Left", "wait 1.2", "click Right", "wait 1.2",
			"click ItemBox0", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		Cleared(p, "st24");
	}

	[Fact]
	public void Stage25EndsTheGameInTheResult()
	{
		Player p = Play.Scene("st25");
		p.Run("wait 2.2", "click Bottom", "wait 1.2", "click Left", "wait 1.2", "click Left", "wait 1.2", "tap Coffin", "tap Coffin0", "tap Item0",
			"click TextClose", "click Right", "wait 1.2", "click Right", "wait 1.2", "click ItemBox0", "tap Daiza", "tap DaizaUp", "click TextClose",
			"click TextClose", "wait 2");
		// After the Daiza steps and 2 s, StarHint's collider must be on.
		Assert.True(Play.Get<Collider2D>("StarHint").enabled);
		p.Run("tap GoBtn7", "wait 1.2", "tap DoorTenkey");
		// Door keypad code: Btn0, Btn1, Btn3, Btn4, Btn6, Btn9.
		foreach (string btn in new[] { "Btn0", "Btn1", "Btn3", "Btn4", "Btn6", "Btn9" }) p.Run("tap " + btn);
		p.Run("wait 0.6", "click TextClose", "tap Door", "wait 1.1", "tap DoorClear", "wait 1");
		// This stage is checked by the Result scene name rather than by Cleared.
		Assert.Equal("Result", p.Scene);
	}
}
