/*
 * Drives stage scenes with scripted Player runs and checks the results in scene objects,
 * PlayerPrefs, ad calls, played sounds and opened URLs. Each step is a verb such as wait, tap,
 * click, press, release, pause or resume, followed by a target name. Play.Scene starts a scene,
 * takes optional extra strings in pairs such as "adenable", "adoff", and returns the Player that
 * drives it. A null from Play.Obj means the object is absent or destroyed. Most runs begin with
 * "wait 2.2" because taps made during the opening fade are ignored.
 */
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StageTests
{
	/// <summary>
	/// Moves that solve stage 1 once Item0 is taken and its text is closed, ending on DoorClear and
	/// the clear screen. It includes "click ItemBox0" before the pearl is tapped, which
	/// ThePearlIsRefusedUnlessSelected shows is required.
	/// </summary>
	static readonly string[] Stage1 =
	{
		"wait 2.2", "tap Shell", "tap Item1", "click TextClose", "click ItemBox0", "tap Statue", "tap Barnacle",
		"click TextClose", "tap Statue", "tap Barnacle", "wait 0.5", "click TextClose", "tap Statue", "tap Pearl",
		"wait 3", "tap Door", "wait 1.2", "tap DoorClear", "wait 1",
	};

	[Fact]
	public void ATakenTreasureStaysHiddenInALaterRun()
	{
		// Taking Item0 saves its collection state at once.
		Play.Scene("st1").Run("wait 2.2", "tap Item0");
		// Reloading prefs from the file and loading st1 with a fresh Player stands for a later
		// launch, so Item0 must not be created again.
		PlayerPrefs.Load(Play.PrefsFile);
		new Player().Load("st1");
		Assert.Null(Play.Obj("Item0"));
	}

	[Fact]
	public void StartShowsBannersAndTakesTapsAfterTheFade()
	{
		Player p = Play.Scene("st1");
		Assert.Contains("上段バナー", Play.Ads.Banners);
		Assert.Contains("下段バナー", Play.Ads.Banners);
		// At 1.5 s the fade is still running, so this tap is ignored.
		p.Run("wait 1.5", "tap Shell");
		Assert.Null(Play.Obj("ShellUp"));
		// At 2.1 s in total the tap goes through, opens ShellUp and adds the "アップ画面バナー" banner.
		p.Run("wait 0.6", "tap Shell");
		Assert.NotNull(Play.Obj("ShellUp"));
		Assert.Contains("アップ画面バナー", Play.Ads.Banners);
	}

	[Fact]
	public void StageOneSolvedToItsClear()
	{
		Player p = Play.Scene("st1");
		p.Run("wait 2.2", "tap Item0");
		// The collection flag is saved on pickup, before the text is closed.
		Assert.Equal("get", PlayerPrefs.GetString("Collection0"));
		p.Run("click TextClose");
		p.Run(Stage1);
		Assert.Equal(1, PlayerPrefs.GetInt("ClearStage"));
		Assert.True(Play.Obj("Rectangle").activeSelf);
		// The clear screen removes every banner and shows the "クリア" rectangle in their place.
		Assert.Empty(Play.Ads.Banners);
		Assert.Contains("クリア", Play.Ads.Rectangles);
		Assert.Contains("レクタングル判子", AudioController.Played);
		Assert.NotNull(Play.Obj("FeadCollider"));
		p.Run("click Retry", "wait 0.6");
		Assert.Equal("st1", Application.loadedLevelName);
		// After Retry, Item0 stays gone because Collection0 is already saved.
		Assert.Null(Play.Obj("Item0"));
		p.Run(Stage1);
		p.Run("click Next", "wait 0.6");
		Assert.Equal("st2", Application.loadedLevelName);
	}

	[Fact]
	public void ThePearlIsRefusedUnlessSelected()
	{
		Player p = Play.Scene("st1", "adenable", "adoff");
		// Stage1 without "click ItemBox0", so the pearl tap comes with no item selected.
		p.Run("wait 2.2", "tap Shell", "tap Item1", "click TextClose", "tap Statue", "tap Barnacle", "click TextClose",
			"tap Statue", "tap Barnacle", "wait 0.5", "click TextClose", "tap Statue", "tap Pearl");
		// The refused pearl stays hidden.
		Assert.False(Play.Get<SpriteRenderer>("Pearl").enabled);
		// Once slot 0 is selected, the same tap takes the pearl.
		p.Run("click UpClose", "click ItemBox0", "tap Statue", "tap Pearl");
		Assert.True(Play.Get<SpriteRenderer>("Pearl").enabled);
		Assert.False(ToolBClose("TextCloseBtn"));
		// The selected item is used up, leaving the toolbar empty.
		Assert.Empty(Play.Items);
		p.Run("wait 0.6");
		// StatueUp closes by itself 0.6 s after the pearl is taken.
		Assert.Null(Play.Obj("StatueUp"));
		p.Run("wait 2.5", "tap Door", "wait 1.2", "tap DoorClear", "wait 1");
		// With "adenable" set to "adoff", clearing shows no "クリア" rectangle.
		Assert.DoesNotContain("クリア", Play.Ads.Rectangles);
	}

	/// <summary>
	/// Reads whether the Collider2D on the named object is enabled.
	/// </summary>
	static bool ToolBClose(string name) { return Play.Get<Collider2D>(name).enabled; }

	[Fact]
	public void MessagesHideTheArrowsAndCloseInOrder()
	{
		Player p = Play.Scene("st1");
		p.Run("wait 2.2", "tap Statue", "tap Barnacle");
		Assert.True(Play.Obj("Text").activeSelf);
		// While a message is open, the up view's close arrow is hidden.
		Assert.Null(Play.Obj("UpCloseBtn"));
		// UpClose does nothing while the text is open, so StatueUp stays.
		p.Run("click UpClose");
		Assert.NotNull(Play.Obj("StatueUp"));
		// Closing the text also closes the up view and clears gimmic_up_flg.
		p.Run("click TextClose");
		Assert.Null(Play.Obj("Text"));
		Assert.Null(Play.Obj("StatueUp"));
		Assert.False(NGUIManager.Instance.gimmic_up_flg);
		p.Run("tap Statue");
		// Opens message 6 directly, then force-closes it for the "Up" view; UpCloseBtn comes back
		// and TextCollider is removed.
		NGUIManager.Instance.TextDisp(6);
		GM_Base.Instance.TextForcingClose("Up");
		Assert.Null(Play.Obj("Text"));
		Assert.NotNull(Play.Obj("UpCloseBtn"));
		Assert.Null(Play.Obj("TextCollider"));
	}

	[Fact]
	public void MenuSlidesInThenShowsItsAds()
	{
		Player p = Play.Scene("st1", "interstitialmode", "x,goodad");
		// p.Load reloads st1 so that the scene reads the new rate.
		PlayerPrefs.SetInt("interstitialmenurate", 100);
		p.Load("st1");
		// Home is clicked while the menu is still sliding in, so the scene stays st1.
		p.Run("wait 2.2", "click Menu", "click Home");
		Assert.Equal("st1", Application.loadedLevelName);
		Assert.DoesNotContain("下段バナー", Play.Ads.Banners);
		p.Run("click ItemBox0");
		p.Run("wait 0.4");
		// After 0.4 s the menu has settled and shows its rectangle and one interstitial.
		Assert.Contains("メニュー", Play.Ads.Rectangles);
		Assert.Equal(1, Play.Ads.Interstitials);
		// Closing the menu brings back the bottom banner and re-enables the item slot collider.
		p.Run("click MenuClose", "wait 0.4");
		Assert.Contains("下段バナー", Play.Ads.Banners);
		Assert.DoesNotContain("メニュー", Play.Ads.Rectangles);
		Assert.True(Play.Get<Collider2D>("ItemBox0Btn").enabled);
	}

	[Fact]
	public void MenuButtonsLeaveOrShare()
	{
		Player p = Play.Scene("st1", "reviewurl", "market://review");
		// Each button opens one URL, and they are recorded in click order.
		p.Run("wait 2.2", "click Menu", "wait 0.4", "click Review", "click Report", "click Line", "click Asobi", "click MoreApp");
		Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
		Assert.Equal("market://review", Application.OpenedURLs[0]);
		Assert.StartsWith("mailto:bugreport@mail.example?subject=%e6%b5%b7", Application.OpenedURLs[1]);
		Assert.StartsWith("http://line.me/R/msg/text/?%e8%84%b1", Application.OpenedURLs[2]);
		Assert.Equal("http://link.example/app", Application.OpenedURLs[3]);
		Assert.Equal(1, Play.Ads.MoreApps);
		p.Run("click Select", "wait 0.6");
		Assert.Equal("StageSelect", Application.loadedLevelName);
		p = Play.Scene("st1");
		p.Run("wait 2.2", "click Menu", "wait 0.4", "click Home", "wait 0.6");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void ResumeShowsAnInterstitialForKnownModesOnly()
	{
		// "nend,x" shows one interstitial on resume; "other,x" and a bare "nend" show none.
		Player p = Play.Scene("st1", "interstitialmode", "nend,x");
		p.Run("pause", "resume");
		Assert.Equal(1, Play.Ads.Interstitials);
		p = Play.Scene("st1", "interstitialmode", "other,x");
		p.Run("resume");
		Assert.Equal(0, Play.Ads.Interstitials);
		p = Play.Scene("st1", "interstitialmode", "nend");
		p.Run("resume");
		Assert.Equal(0, Play.Ads.Interstitials);
	}

	[Fact]
	public void PressFeedback()
	{
		Player p = Play.Scene("st1");
		Assert.Equal(Play.Obj("MenuBtn").transform.position, Play.Obj("MenuBtnPos").transform.position);
		p.Run("wait 2.2", "press Statue");
		Assert.Equal("Statue_down", Play.Get<SpriteRenderer>("Statue").sprite.name);
		p.Run("release");
		Assert.Equal("Statue_up", Play.Get<SpriteRenderer>("Statue").sprite.name);
		// A tap scales Shell above 1, and it returns to exactly 1 within 0.2 s.
		p.Run("click UpClose", "tap Shell");
		Assert.True(Play.Obj("Shell").transform.localScale.x > 1f);
		p.Run("wait 0.2");
		Assert.Equal(1f, Play.Obj("Shell").transform.localScale.x);
	}

	[Fact]
	public void HintOpensTheStagePageAndPostsItsUse()
	{
		HttpListener server = new HttpListener();
		// Deriving the port from the process id lets separate test processes listen at once; pid
		// 12345 gives 18345.
		int port = 18000 + System.Environment.ProcessId % 1000;
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		// The wait for a request starts before the game posts, so the post is caught.
		Task<HttpListenerContext> request = server.GetContextAsync();
		ServerExamination.BaseURL = "http://127.0.0.1:" + port + "/";
		Player p = Play.Scene("st1");
		p.Run("wait 2.2", "click Menu", "wait 0.4", "click Hint");
		Assert.True(request.Wait(5000));
		Assert.Equal("/hint_update.php", request.Result.Request.Url.AbsolutePath);
		// The hint use is posted as a form body with os=1.
		Assert.Equal("hash=&os=1", new System.IO.StreamReader(request.Result.Request.InputStream).ReadToEnd());
		request.Result.Response.Close();
		server.Stop();
		p.Run("wait 0.1");
		// BaseURL ends in "/" and the page path starts with one, which gives the "//"; stage=1
		// comes from st1.
		Assert.Equal("http://127.0.0.1:" + port + "//hint.php?os=android&stage=1&adenable=adon", Play.Get<WebViewObject>("webViewObjectHint").Url);
		Assert.NotNull(Play.Obj("HintCollider"));
		p.Run("click HintClose");
		Assert.Null(Play.Obj("HintCollider"));
		Assert.Null(Play.Obj("HintPanel"));
		p.Run("click Hint");
		// Opening the hint again shows the web view.
		Assert.True(Play.Get<WebViewObject>("webViewObjectHint").Visible);
	}

	[Fact]
	public void MovingSwapsViewsSignsAndRadarAndClosesWhatIsOpen()
	{
		Player p = Play.Scene("st20");
		p.Run("wait 2.2", "click Right");
		// Moving removes the Fead object, but FeadCollider stays and blocks input while the view
		// changes.
		Assert.True(Play.Obj("Fead") == null && Play.Obj("FeadCollider") != null);
		p.Run("click Left", "wait 1.2");
		// Moving left gives state 5, so only RadarE5 exists and the place signs change.
		Assert.Equal(5, Play.ToolB.StageState);
		Assert.NotNull(Play.Obj("RadarE5"));
		Assert.Null(Play.Obj("RadarE4"));
		Assert.Equal("place_no_3", Play.Get<UI2DSprite>("Place1").sprite2D.name);
		Assert.Equal("place_alphabet_1", Play.Get<UI2DSprite>("Place2").sprite2D.name);
		Assert.NotNull(Play.Obj("LeftBtn"));
		Assert.Null(Play.Obj("BottomBtn"));
		p.Run("click Left", "wait 1.2", "click Bottom", "wait 1.2");
		Assert.Equal(2, Play.ToolB.StageState);
		// Each room shown is placed at StageScene.RoomOrigin.
		Assert.Equal(StageScene.RoomOrigin, Play.Obj("BG2").transform.position);
		p.Run("tap Iseki");
		// Opens a message over the Iseki view, then taps GoBtn4.
		NGUIManager.Instance.TextDisp(6);
		p.Run("tap GoBtn4");
		Assert.NotNull(Play.Obj("IsekiUp"));
		// StageArrow moves to room 4 and closes the up view and the message, clearing GimmicName.
		NGUIManager.Instance.StageArrow("GoBtn4");
		p.Run("wait 1.2");
		Assert.Equal(4, Play.ToolB.StageState);
		Assert.Null(Play.Obj("IsekiUp"));
		Assert.Null(Play.Obj("Text"));
		Assert.Equal(string.Empty, GM_Base.Instance.GimmicName);
	}
}
