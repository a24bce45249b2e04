/*
 * Base manager for a stage scene. Awake finds the stage, gimmick, toolbar, info, fade and input
 * objects by tag, so each of those tagged objects must exist. Start shows both banners and runs
 * FeadOut, which clears FeadBG, hides the fade objects, then calls InputObj.InitEnd and the
 * StartFeadEnd hook. StairsAnime darkens the screen and chains into StageClear, which saves, hides
 * the banners and shows the clear display, while AllClearFead whitens the screen and loads Result.
 * Many message handlers are empty virtual hooks, while the gimmick ones record the name being
 * shown.
 */
using UnityEngine;
using System.Collections;

//ゲーム全体に関わる処理を管理していくスクリプト
public class GM_Base : Singleton<GM_Base> {

// 各ステージの処理
////////////////////////////////////////////////////////////
	// ステージデータ
	public StageGroup stage_group;

	// ギミックデータ
	public GimmicGroup gimmic_group;

	// 所持品ギミックデータ
	public GimmicItemGroup gimmic_item_group;

	// NGUIデータ
	//上部ツールバー
	public NGUI_Toolbar_T toolT;
	//下部ツールバー
	public NGUI_Toolbar_B toolB;
	//詳細情報コンポ
	public NGUI_Info info;
	//フェードアウトデータ
	public GameObject FeadCollider;
	public UISprite FeadBG;
	//インプットデータ
	//タッチデータ
	private InputEventTrigger InputObj;
////////////////////////////////////////////////////////////

	//動的編集データ
	public string GimmicName = string.Empty;
	/// <summary>
	/// These hold the name last passed to GimmicDisp and GimmicItemDisp; GimmicItemUnDisp resets
	/// the item name to empty whatever name it is given.
	/// </summary>
	public string GimmicItemName = string.Empty;

	//覚醒
	public virtual void Awake () {
		//ステージデータ
		stage_group = GameObject.FindGameObjectWithTag ("StageGroup").GetComponent<StageGroup>();

		// ギミックデータ
		gimmic_group = GameObject.FindGameObjectWithTag ("GimmicGroup").GetComponent<GimmicGroup>();

		// 所持品ギミックデータ
		gimmic_item_group = GameObject.FindGameObjectWithTag ("GimmicItemGroup").GetComponent<GimmicItemGroup>();
		
		//上部ツールバー
		toolT = GameObject.FindGameObjectWithTag ("Toolbar_T").GetComponent<NGUI_Toolbar_T> ();
		//下部ツールバー
		toolB = GameObject.FindGameObjectWithTag ("Toolbar_B").GetComponent<NGUI_Toolbar_B> ();
		//詳細情報
		info = GameObject.FindGameObjectWithTag ("Info").GetComponent<NGUI_Info> ();

		//フェードアウトデータ
		FeadCollider = GameObject.FindGameObjectWithTag("FeadCollider");
		FeadBG = GameObject.FindGameObjectWithTag("FeadBG").GetComponent<UISprite>();

		//インプットデータ
		InputObj = GameObject.FindGameObjectWithTag("Input").GetComponent<InputEventTrigger>();
	}

	//初期化
	public virtual void Start () {
		//バナー表示
		if (Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
		}

		//フェード
		StartCoroutine(FeadOut());
	}

	//開始フェードが終わった時のメッセージ
	public virtual void StartFeadEnd(){
	}

	//テキストの背景が不要になった時のメッセージ
	public virtual void TextUnDisp(int OldTextNo){
	}
	
	//階段アニメ
	public virtual IEnumerator StairsAnime(){

		//フェードアウトの処理
		FeadCollider.SetActive(true);
		FeadBG.SetActive(true);
		
		// diff starts at 0 and is recomputed before each lerp, so at 0.75 s alpha0 is 0.35, and
		// the last pass, with diff past 1.5, has t clamped to 1 and ends at exactly 0.7.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.5f;
		
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha0 = Mathf.Lerp(0f, 0.7f, diff/interval);
			
			FeadBG.color = new Color(0f, 0f, 0f, alpha0);
			
			yield return null;
		}

		//ステージクリア画面を表示する
		StartCoroutine(StageClear());
	}

	//扉のアニメが終わった時の処理
	public virtual void DoorAnimeEnd(){}

	//ステージ移動をするメッセージ
	public virtual void StageArrow(string vectol){}

	//ステージ移動が終わった時のメッセージ
	public virtual void StageArrowEnd(){}

	//クリアフェードイン
	public virtual IEnumerator AllClearFead(){
		
		//フェードアウトの処理
		FeadCollider.SetActive(true);
		// Setting clear white first means this fade does not start from whatever colour or alpha
		// an earlier fade left on FeadBG.
		FeadBG.color = new Color(1f, 1f, 1f, 0f);
		FeadBG.SetActive(true);

		//次のカメラを移動を一回だけに制限する
		toolB.EndStageCameraAnime();
		
		// Over 0.49 s the alpha rises from 0 to 1; the loop's last pass clamps it to fully opaque
		// before the Result scene loads.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.49f;
		
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, diff/interval);
			
			FeadBG.SetColor(alpha);
			
			yield return null;
		}
		
		Application.LoadLevel("Result");
	}

	//ステージクリア画面を表示する
	public virtual IEnumerator StageClear(){

		//フェードアウトの処理
		FeadCollider.SetActive(true);
		FeadBG.SetActive(true);
		
		// The save object is looked up by name on each clear and is sent StageSave before anything
		// else is shown.
		GameObject.Find("SavetoSaver").SendMessage("StageSave");
		
		yield return new WaitForSeconds(0.2f);

		//レクテングル音
		AudioController.Play("レクタングル");

		//スクリーン広告表示
		Singleton<AdManager>.Instance.BannerHide("上段バナー");
		Singleton<AdManager>.Instance.BannerHide("下段バナー");
		
		// A missing adenable key counts as adon, so the clear rectangle ad shows unless the key
		// holds some other value.
		if(PlayerPrefs.GetString("adenable", "adon") == "adon"){
			Singleton<AdManager>.Instance.RectangleShow("クリア");
		}
		
		//アニメーション実行
		Singleton<NGUIManager>.Instance.RectangleDisp();

		// Only FeadBG is hidden here; FeadCollider stays active after the clear display starts.
		FeadBG.SetActive(false);
	}

	//アイテム画像を表示する
	public virtual void GimmicDisp(string Name){
		GimmicName = Name;
	}

	//アイテム画像を非表示にする
	public virtual void GimmicUnDisp(string Name){
	}

	//所持品ギミックを表示
	public virtual void GimmicItemDisp(string Name){
		GimmicItemName = Name;
	}

	//所持品ギミックを非表示
	public virtual void GimmicItemUnDisp(string Name){
		GimmicItemName = string.Empty;
	}

	//所持品ギミックを使用している状態にする
	public virtual void GimmicItemUse(string ItemBoxName){
	}

	//所持品ギミックを使用してない状態にする
	public virtual void GimmicItemUnUse(string ItemBoxName){
	}

	//クリア用の処理
	public virtual IEnumerator FeadIn(){
		
		//フェードアウトの処理
		FeadCollider.SetActive(true);
		FeadBG.SetActive(true);
		
		// This rise to opaque takes 0.5 s and ends without hiding the fade objects or loading a
		// scene.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, diff/interval);
			
			FeadBG.SetColor(alpha);
			
			yield return null;
		}
	}
	
	//フェードアウト
	public virtual IEnumerator FeadOut(){
		
		//フェードアウト
		float starttime = Time.timeSinceLevelLoad;
		// Run from Start, this lowers the alpha from 1 to 0 over 2 s, giving 0.5 at 1 s; the fade
		// objects stay up for the whole fade.
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 2f;

		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1f, 0f, diff/interval);

			FeadBG.SetColor(alpha);
			
			yield return null;
		}

		FeadCollider.SetActive(false);
		FeadBG.SetActive(false);

		// InputObj is set in Awake, which runs before Start, so it is ready here; StartFeadEnd is
		// called only after input is initialised.
		InputObj.InitEnd();

		//フェードアウト終了時の処理
		StartFeadEnd();
	}

	//コライダー全オフ
	public virtual void ItemBoxColliderFlase(){
		for(int i = 0; i < toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = false;
		}
	}
	
	//コライダー全オン
	public virtual void ItemBoxColliderTrue(){
		for(int i = 0; i < toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = true;
		}
	}

	/// <summary>
	/// Does nothing unless the bottom toolbar text is showing. Name then picks which close button
	/// reappears: Up shows UpCloseBtn, ItemUp shows UpItemCloseBtn, and any other value shows
	/// neither.
	/// </summary>
	public void TextForcingClose(string Name){
		if(toolB.Text.gameObject.activeSelf){
			//テキストとボタンを非表示にする
			toolB.Text.gameObject.SetActive(false);
			toolB.TextCloseBtn.gameObject.SetActive(false);

			//テキストコライダー停止
			Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);
			
			if(Name == "Up"){
				toolB.UpCloseBtn.gameObject.SetActive(true);
			}
			
			if(Name == "ItemUp"){
				toolB.UpItemCloseBtn.gameObject.SetActive(true);
			}
		}
	}
}
