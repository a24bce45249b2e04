/*
 * Drives the in-game NGUI screen state: zoomed views of gimmicks and gimmick items, flavor text,
 * the menu, hints, item bar updates, outside links and scene changes. Its public methods are UI
 * entry points that play sounds, toggle tagged collider objects and forward to the bottom toolbar
 * (toolB), the top toolbar (toolT), the info panel, the two gimmick groups and the GM_Base
 * singleton. The two zoom flags are the shared state: they pick which AdManager banner slot is
 * shown and how closing text or the menu restores the view. Scene changes run through a fade
 * coroutine that loads the target level once the overlay is opaque.
 */
using UnityEngine;
using System.Collections;

public class NGUIManager : Singleton<NGUIManager>
{
	[SerializeField] private GameObject GM;
	[SerializeField] private GimmicGroup gimmic_group;
	[SerializeField] private GimmicItemGroup gimmic_item_group;
	[SerializeField] private NGUI_Info info;
	[SerializeField] private NGUI_Toolbar_T toolT;
	[SerializeField] private NGUI_Toolbar_B toolB;
	[SerializeField] private GameObject Rectangle;
	[SerializeField] private GameObject Fead;
	[SerializeField] private UISprite FeadBG;
	[SerializeField] private GameObject HintObj;
	public GameObject GimmicUpCollider;
	public GameObject GimmicItemUpCollider;
	public GameObject TextCollider;
	/// <summary>
	/// True while a gimmick is zoomed; TextUnDisp, MenuDisp and MenuUnDispEnd branch on it.
	/// </summary>
	public bool gimmic_up_flg;
	/// <summary>
	/// True while a gimmick item is zoomed; read alongside gimmic_up_flg to choose between the zoom
	/// banner and the lower banner.
	/// </summary>
	public bool gimmic_item_up_flg;
	/// <summary>
	/// Read from PlayerPrefs in Awake, defaulting to "adon"; any other value suppresses the
	/// rectangle ads and the resume interstitial.
	/// </summary>
	string adenable = string.Empty;
	/// <summary>
	/// Stays empty unless the stored mode contains a comma, in which case it takes the first field,
	/// e.g. "x,y" gives "x"; while empty, OnApplicationPause shows nothing.
	/// </summary>
	string interstitialmode_ = string.Empty;

	void Awake ()
	{
		// Every reference here comes from tag lookups, and the three collider objects start
		// inactive so touches pass through until a zoom or text view turns them on.
		GM = GameObject.FindGameObjectWithTag("GameManager");		
		gimmic_group = GameObject.FindGameObjectWithTag("GimmicGroup").GetComponent<GimmicGroup>();
		gimmic_item_group = GameObject.FindGameObjectWithTag("GimmicItemGroup").GetComponent<GimmicItemGroup>();
		GimmicUpCollider = GameObject.FindGameObjectWithTag("GimmicUpCollider");
		GimmicUpCollider.SetActive(false);
		GimmicItemUpCollider = GameObject.FindGameObjectWithTag("GimmicItemUpCollider");
		GimmicItemUpCollider.SetActive(false);
		TextCollider = GameObject.FindGameObjectWithTag("TextCollider");
		TextCollider.SetActive(false);
		adenable = PlayerPrefs.GetString("adenable","adon");
		string interstitialmode = PlayerPrefs.GetString("interstitialmode",string.Empty);

		if (interstitialmode.IndexOf(",") >= 0) {// ','が含まれていたら
			string[] interstitialmodes = interstitialmode.Split(',');
			interstitialmode_ = interstitialmodes[0];
		}
	}

	void Start () 
	{

	}

	//--------------------------------------------------
	//ギミック用処理

	public void GimmicDisp()
	{//ギミック拡大
		AudioController.Play("アップ");
		gimmic_up_flg = true;
		toolB.GimmicDisp();
		GimmicUpCollider.SetActive(true);
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
		}
	}
	public void GimmicUnDisp()
	{//ギミック縮小
		AudioController.Play("ボタン");
		gimmic_up_flg = false;
		GimmicUpCollider.SetActive(false);
		toolB.GimmicUnDisp();
		// The redisplay check runs before the group is shrunk, so it sees the state of the
		// still-zoomed gimmick.
		bool invalid = gimmic_group.RedisplayCheck();
		gimmic_group.GimmicUnDisp();
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}

		// When a redisplay is needed, the gimmick is shown again with its collider, and GimmicName
		// is kept.
		if (invalid) {
			gimmic_group.Redisplay();
			GimmicUpCollider.SetActive(true);
		} else {
			// 再表示する必要がないので
			Singleton<GM_Base>.Instance.GimmicUnDisp(Singleton<GM_Base>.Instance.GimmicName );
			// Clearing the name matters because GimmicItemUnDisp reopens the gimmick whenever
			// GimmicName is non-empty.
			Singleton<GM_Base>.Instance.GimmicName = string.Empty;
		}
	}
	//強制縮小
	public void GimmicForcingUnDisp()
	{
		// Same teardown as GimmicUnDisp, but with no sound and no redisplay check, and GM_Base's
		// GimmicName is left as it is.
		gimmic_up_flg = false;
		GimmicUpCollider.SetActive(false);
		toolB.GimmicUnDisp();
		gimmic_group.GimmicUnDisp();
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
	}
	public void GimmicItemDisp(string ItemBoxName)
	{//ギミックアイテム拡大
		AudioController.Play("アップ");
		gimmic_item_up_flg = true;
		// An item zoom replaces any gimmick zoom, so the gimmick group is shrunk first;
		// gimmic_up_flg is not cleared here.
		gimmic_group.GimmicUnDisp();//ギミックは強制縮小
		gimmic_item_group.GimmicItemDisp(ItemBoxName);//ギミックアイテム名
		toolB.GimmicUnDisp();//ギミック削除ボタン非表示
		toolB.GimmicItemDisp();//ギミック削除ボタン表示
		GimmicItemUpCollider.SetActive(true);// ギミックアイテム用の当たり判定を有効に
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
		}
	}
	public void GimmicItemUnDisp()
	{//ギミックアイテム縮小
		AudioController.Play("ボタン");
		gimmic_item_up_flg = false;
		gimmic_item_group.GimmicItemUnDisp();//ギミックは強制縮小
		toolB.GimmicItemUnDisp();//ギミック削除ボタン表示
		GimmicItemUpCollider.SetActive(false);//ギミックアイテム用の当たり判定を無効に
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}

		// A non-empty GimmicName means the item was opened over a zoomed gimmick, so that gimmick
		// is zoomed again, which also re-swaps the banners and plays the zoom sound.
		if(Singleton<GM_Base>.Instance.GimmicName != string.Empty)
		{//ギミックが表示したままになっているので
			gimmic_group.GimmicDisp(Singleton<GM_Base>.Instance.GimmicName );
			GimmicDisp();
		}	
	}
	public void GimmicItemForcingUnDisp()
	{//強制縮小(Singleton<GM>.Instance.ItemBoxColliderFlaseがTextに対応できていないので苦肉の策)
		gimmic_item_up_flg = false;
		gimmic_item_group.GimmicItemUnDisp();//ギミックは強制縮小
		toolB.GimmicItemUnDisp();//ギミック削除ボタン表示
		GimmicItemUpCollider.SetActive(false);//ギミックアイテム用の当たり判定を無効に
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
	}
	//--------------------------------------------------
	//フレーバーテキスト用処理
	public void TextDisp(int TextNo){
		toolB.TextDisp(TextNo);
		TextCollider.SetActive(true);
	}
	public void TextUnDisp(){
		// Closing text also closes whatever zoom sits under it.
		if(gimmic_up_flg)
		{//ギミック拡大中(ギミックはそのままにしておく)
			bool invalid = gimmic_group.RedisplayCheck();
			// GimmicUnDisp redisplays the gimmick in this case, so the text is hidden first and
			// the method returns early to leave that redisplay in place.
			if(invalid){
				TextCollider.SetActive(false);
				toolB.TextUnDisp();
				GimmicUnDisp(); // ギミックを再表示しなければいけないので、ギミック縮小
				return;
			}
			else
			{
				// GimmicUnDisp runs its own redisplay check again before shrinking.
				GimmicUnDisp(); // ギミック縮小
			}
		}
		if(gimmic_item_up_flg)
		{//ギミックアイテム拡大中(アイテム削除ボタンを表示する)
			GimmicItemUnDisp();//ギミック削除ボタン表示
		}
		TextCollider.SetActive(false);
		toolB.TextUnDisp();
	}

	//--------------------------------------------------
	//メニュー用処理
	public void MenuDisp()
	{
		// ぶつかり判定を外す
		Singleton<GM_Base>.Instance.ItemBoxColliderFlase();
		AudioController.Play("ボタン");
		// The banner hidden is the one the current view shows, so MenuUnDispEnd can restore the
		// same slot using the same flags.
		if(gimmic_up_flg || gimmic_item_up_flg)
		{//ギミックまたはアイテム拡大中なら
			// アップ画面バナーを隠す
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
		else
		{//どちらでもないなら
			// 下段バナーを隠す
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
		}
		info.MenuDisp();
	}
	public void MenuDispEnd(){
		// The rectangle ad appears only through this separate end call, not in MenuDisp itself.
		if(Singleton<AdManager>.Instance != null && this.adenable == "adon"){
			Singleton<AdManager>.Instance.RectangleShow("メニュー");
		}
	}
	public void MenuUnDisp()
	{
		AudioController.Play("ボタン");
		// 長方形を隠す
		if(Singleton<AdManager>.Instance != null && this.adenable == "adon"){
			Singleton<AdManager>.Instance.RectangleHide("メニュー");
		}
		info.MenuUnDisp();

	}
	public void MenuUnDispEnd(){
		// ぶつかり判定を有効に
		Singleton<GM_Base>.Instance.ItemBoxColliderTrue();

		// Mirrors MenuDisp: the flags, unchanged while the menu was open, pick the banner to bring
		// back.
		if(gimmic_up_flg || gimmic_item_up_flg)
		{//ギミックまたはアイテム拡大中なら
			// アップ画面バナーを表示する
			Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
		}
		else
		{//どちらでもないなら
			// 下段バナーを表示する
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
		}
	}
	
	//----------------------------------------------------------
	public void StageArrow(string vectol)
	{
		AudioController.Play("移動音");
		Singleton<GM_Base>.Instance.StageArrow(vectol);
		toolB.StageArrow(vectol);
	}

	//----------------------------------------------------------
	public void ItemGet(string GetItemName)
	{//アイテム獲得
		AudioController.Play("アイテムゲット");
		toolT.ItemGet(GetItemName);
	}
	public void ItemDelete(string UseItemName)
	{//アイテム削除
		toolT.ItemDelete(UseItemName);
	}
	public void GimmicItemName(string ItemBoxName)
	{//ギミックのアイテムの名前
		toolT.GimmicItemUnDisp(ItemBoxName);
	}
	//アイテム使用
	public void UseItem(string ItemBoxName)
	{
		// Only the last character of the box name is parsed as the item number, e.g. "ItemBox3"
		// gives 3.
		int itemNo = int.Parse(ItemBoxName.Substring(ItemBoxName.Length - 1));
		toolT.UseItem(itemNo);
	}

	//----------------------------------------------------------
	//ヒントの有効化
	public void HintDisp()
	{//ヒントを表示
		AudioController.Play("ボタン");
		HintObj.SetActive(true);
		// A hint hides the top banner and the menu rectangle, and HintUnDisp shows both again in
		// the same order.
		Singleton<AdManager>.Instance.BannerHide("上段バナー");
		if(Singleton<AdManager>.Instance != null && this.adenable == "adon"){
			Singleton<AdManager>.Instance.RectangleHide("メニュー");
		}
		toolT.HintDisp();
	}
	public void HintUnDisp()
	{//ヒントを非表示
		AudioController.Play("ボタン");
		HintObj.SetActive(false);
		Singleton<AdManager>.Instance.BannerShow("上段バナー");
		if(Singleton<AdManager>.Instance != null && this.adenable == "adon"){
			Singleton<AdManager>.Instance.RectangleShow("メニュー");
		}
		
		toolT.HintUnDisp();
	}
	
	//----------------------------------------------------------

	public void ClearBtnPush()
	{

	}

	public void RectangleDisp(){
		Rectangle.SetActive(true);
	}
	public void RectangleUnDisp(){
		Rectangle.SetActive(false);
	}

	public void MoreAppBtnPush(){
		AudioController.Play("ボタン");
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.MoreAppShow();
		}
	}

	public void BtnReportPush(){
		AudioController.Play("ボタン");
		string recipient = "bugreport@mail.example"; // 送り先メールアドレス
		string subject = "海底神殿からの脱出：不具合報告"; // 件名
		// UTF8で文字コード変換し、16進数表記（%XX）に変換
		subject = WWW.EscapeURL(subject).Replace("+", "%20");
		subject += "ver102";
		Application.OpenURL("mailto:" + recipient + "?subject=" + subject);
	}
	public void BtnAsobiPush(){
		AudioController.Play("ボタン");
		string url = "http://link.example/app";
		Application.OpenURL(url);
	}
	public void BtnLinePush(){
		AudioController.Play("ボタン");
		// The share text puts the stored "lineurl" value in the middle; if that key is unset,
		// PlayerPrefs returns an empty string and only the two text parts remain.
		string linemasseage = "脱出ゲーム『海底神殿からの脱出』→" + PlayerPrefs.GetString("lineurl") + "海賊の地図に記された海底神殿の財宝を探し出そう！";
		string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(linemasseage);
		Application.OpenURL(url);
	}
	public void ReviewPush(){
		AudioController.Play("ボタン");
		// The "ReviewFin" flag is written before the store URL opens, so it is recorded even if
		// the URL is empty.
		PlayerPrefs.SetString("ReviewFin","Fin");
		string url = PlayerPrefs.GetString("reviewurl");
		Application.OpenURL(url);
	}

	public void SceneHome(){
		AudioController.Play("ボタン");
		string scene_name = "Title";
		this.SceneChange(scene_name);
	}
	public void SceneSelect(){
		AudioController.Play("ボタン");
		string scene_name = "StageSelect";
		this.SceneChange(scene_name);
	}
	public void SceneRetry(){
		AudioController.Play("ボタン");
		// Stage scenes are named "st" plus a number, so "st12" gives 12 after dropping two
		// characters; Retry reloads "st12".
		int level = int.Parse(Application.loadedLevelName.Substring(2));
		string scene_name = "st" + level.ToString();
		this.SceneChange(scene_name);
	}
	public void SceneNext(){
		AudioController.Play("ボタン");
		int level = int.Parse(Application.loadedLevelName.Substring(2));
		// Next adds one, so from "st12" the next scene is "st13".
		level += 1;
		string scene_name = "st" + level.ToString();
		this.SceneChange(scene_name);
	}

	public void SceneChange(string scene_name){
		// The fade overlay has to be active before the coroutine colors it.
		this.Fead.SetActive(true);
		StartCoroutine(this.FeadInAnime(scene_name));
	}

	IEnumerator FeadInAnime(string scene_name){
		// Time is measured from level load, so after 0.2 seconds alpha is 0.5; Lerp clamps, so the
		// last pass past 0.4 seconds sets it to 1.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.4f;
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0.0f,1.0f,diff/interval);
			FeadBG.SetColor(alpha);
			yield return null;
		}
		// The extra frame lets the fully opaque overlay render before the level loads.
		yield return null;
		Application.LoadLevel(scene_name);
	}

	void OnApplicationPause(bool Pause)
	{
		// Pause false means the app is resuming; an interstitial is shown only for the two
		// recognized mode values.
		if(Pause == false){
			if(Singleton<AdManager>.Instance != null && this.adenable == "adon"){
				if(interstitialmode_ == "nend"){
					Singleton<AdManager>.Instance.NendInterstitialShow();
				}
				if(interstitialmode_ == "goodad"){
					Singleton<AdManager>.Instance.GoodAdShow();
				}
			}
		}
	}
}
