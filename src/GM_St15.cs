/*
 * Runs the tap, tilt and item events of one stage screen. Start wires each tap target to a handler
 * and hides the collectable if PlayerPrefs already records it. There are two item chains. In the
 * first, the starfish is picked up and a keypad pattern is set, and then the starfish is placed to
 * open the box. In the second, the buckie is picked up and the device is tilted right, left and
 * level, so Item2 fades in. Tapping Item2 gives the key and re-enables the door. The key opens the
 * door, and the door animation ending enables the hidden clear collider that starts StageClear.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ＧＭ_ＳＴ 15
/// </summary>
public class GM_St15 : GM_Base {	////マップ画面のイベント関連

	[SerializeField] private Animation	Door;					//扉
	[SerializeField] private Collider2D	DoorClear;				//クリア判定用扉（見えない）
	[SerializeField] private SpriteRenderer[]	Item;			//アイテム
	[SerializeField] private Collider2D	DoorHint;				//ヒント（奥の扉）
	[SerializeField] private GameObject[]	StarObj;			//イベント用ヒトデオブジェクト
	[SerializeField] private SpriteRenderer[]	Btn;			//テンキーパズルボタン
	[SerializeField] private GameObject[]	BoxUpObj;			//箱オブジェクト（上から）
	[SerializeField] private SpriteRenderer	BoxObj;				//箱オブジェクト
	[SerializeField] private Sprite	BoxSprite;					//箱スプライト画像
	[SerializeField] private SpriteRenderer	Face;				//扉が開いた時のスプライト画像用
	[SerializeField] private Sprite	FaceSprite;					//扉が開いた時のスプライト画像
	[SerializeField] private SpriteRenderer	DummyStar;			//ダミーヒトデ
	/// <summary>
	/// Set only by BtnTap when the buttons currently form the answer, and cleared again at the
	/// start of every keypad tap; StarTenkeyTap reads it.
	/// </summary>
	private bool StarTenekey;									//ヒトデを置くイベント発生フラグ
	/// <summary>
	/// While true, Update polls the accelerometer. Picking up or selecting the buckie sets it, and
	/// deselecting the buckie clears it.
	/// </summary>
	private bool Buckieflg;										//ブキー見つけた時オンになるフラグ
	/// <summary>
	/// Latches once all three tilt positions have been seen; nothing in this class clears it, so
	/// Item2Disp starts at most once per scene instance.
	/// </summary>
	private bool Roteflg;										//ブキー変化してアイテムが出たフラグ
	private bool Clear;											//クリアフラグ

	/// <summary>
	/// These three tilt flags are recorded independently and in any order; deselecting the buckie
	/// resets all three.
	/// </summary>
	private bool leftrote;										//左に向けたフラグ
	private bool rightrote;										//右に向けたフラグ
	private bool centerrote;									//足と頭が水平になったフラグ
	private Vector3	Dir;										//上下左右ベクトル

	/// <summary>
	/// BtnTap refills this with the indices of the unlit buttons in ascending order and compares it
	/// slot by slot with AnswerString; ClearNum is both the required lit count and the answer
	/// length.
	/// </summary>
	private string[] Solvestring = {"", "", ""};
	private string[] AnswerString = {"1", "3", "4"};
	private int ClearNum = 3;

	public override void Awake () {								//初期化１
		base.Awake();
	}

	public override void Start () {								//初期化２
		base.Start();
		////mapイベント
		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;													// 「扉」タップでDoorTap関数へ
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;										// 「扉のクリア判定用」タップでDoorClearTap関数へ
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;													// 「箱」タップでBoxUp関数へ
		stage_group.GetGimmicEvent("Tubo").DownEvent = TuboUp;													// 「壺」タップでTuboUp関数へ
		stage_group.GetGimmicEvent("Hint").DownEvent = HintUp;													// 「ヒント」タップでHintUp関数へ


		////ヒトデイベント
		gimmic_item_group.GetGimmicEvent("Star0").DownEvent = StarTap0;											// 「ヒトデ上」タップでStarTap0関数へ
		gimmic_group.GetGimmicEvent("StarTenkey").DownEvent = StarTenkeyTap;									// 「テンキー上」タップでStarTenkeyTap関数へ

		////テンキーパズル
		gimmic_item_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0;											// 「テンキー」タップでBtnTap関数へ
		gimmic_item_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1;											// 「テンキー」タップでBtnTap関数へ
		gimmic_item_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2;											// 「テンキー」タップでBtnTap関数へ
		gimmic_item_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3;											// 「テンキー」タップでBtnTap関数へ
		gimmic_item_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4;											// 「テンキー」タップでBtnTap関数へ
		gimmic_item_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5;											// 「テンキー」タップでBtnTap関数へ

		////矢印
		stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;												// 「戻る矢印」タップでGoBtn3Tap関数へ
		stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;												// 「次矢印」タップでGoBtn4Tap関数へ

		////アイテムイベント
		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;												// 「アイテム１」タップでItemGet0関数へ
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;												// 「アイテム２」タップでItemGet1関数へ
		gimmic_item_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;											// 「アイテム３」タップでItemGet2関数へ
		stage_group.GetGimmicEvent("Item3").DownEvent = ItemGet3;												// 「アイテム４」タップでItemGet3関数へ

		// PlayerPrefs persists between sessions and ItemGet3 writes this key, so once collected
		// the item stays hidden on later visits.
		if(PlayerPrefs.GetString("Collection3") == "get") {														// もし「コレクション」取得かプレイヤープリファスで調べて、
			Item[3].gameObject.SetActive(false);																// アイテムを非表示
		}
		toolB.ForcingStageMove(4);																				// 強制マップ移動フラグオン
	}

	public override void StartFeadEnd () {										//アイテム取得時に右スライドのフェードアウトイベント
	}

	public override void TextUnDisp (int OldTextNo) {							//テキストごとの個別処理
	}

	/// <summary>
	/// 開く扉アニメーション終了時
	/// </summary>
	public override void DoorAnimeEnd () {
		DoorClear.enabled = true;												// クリア判定用扉を表示
	}

	/// <summary>
	/// クリア用扉処理
	/// </summary>
	private void DoorClearTap() {
		// The collider is turned off before the coroutine starts, so a second tap cannot start
		// StageClear again.
		DoorClear.enabled = false;												// クリア判定用扉を非表示
		StartCoroutine(StageClear());											// クリア処理呼び出し
	}

	/// <summary>
	/// 扉 Tap時処理
	/// </summary>
	private void DoorTap () {
		var keyFlag = false;
		
		//各アイテムをアイテムボックスから探す
		for (var i = 0; i < toolT.ItemBox.Length; i++) {
			if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_up_key_s") {
				keyFlag = true;
			}
		}
		
		if (keyFlag) {																							// 鍵があった時
			AudioController.Play("鍵");																		// サウンド再生
			AudioController.Play("ドア開ける");																	// サウンド再生
			Singleton<NGUIManager>.Instance.ItemDelete("item_up_key_s");										// アイテム削除
			// With the door collider off, further door taps are ignored; DoorAnimeEnd later
			// enables DoorClear, which is the only route to StageClear.
			Door.GetComponent<Collider2D>().enabled = false;													// クリック判定なくす
			Door.Play();																						// 開けるアニメ再生
			Face.sprite = FaceSprite;																			// スプライト画像差し替え
		} else {
			Singleton<NGUIManager>.Instance.TextDisp(13);														// 足りない時なにか調べる文言
		}
	}

	/// <summary>
	/// GoBtn3 タップ処理
	/// </summary>
	private void GoBtn3Tap() {
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn3");													// ステージ矢印処理
	}

	/// <summary>
	/// GoBtn4 タップ処理
	/// </summary>
	private void GoBtn4Tap() {
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");													// ステージ矢印処理
	}

	////マップイベント

	/// <summary>
	/// box処理
	/// </summary>
	private void BoxUp() {
		//どうでもいい処理
	}

	/// <summary>
	/// StarTenkey処理
	/// </summary>
	private void StarTenkeyTap() {
		bool itemflg = false;

		//各アイテムをアイテムボックスから探す
		for (int cnt = 0; cnt < toolT.ItemBox.Length; cnt++) {
			if( toolT.ItemPushFlg[cnt] && toolT.SpriteName[cnt] == "item_st15_starfish_s") {
				itemflg = true;
			}
		}

		// Both conditions are needed: the starfish must be in the item box and the last keypad tap
		// must have left the correct pattern.
		if (itemflg && StarTenekey) {
			Singleton<NGUIManager>.Instance.ItemDelete("item_st15_starfish_s");									// アイテム削除
			AudioController.Play("箱開ける");
			BoxUpObj[0].SetActive (false);
			BoxUpObj[1].SetActive (true);
			BoxObj.sprite = BoxSprite;
			DummyStar.enabled = true;
		}
	}

	/// <summary>
	/// tubo処理
	/// </summary>
	private void TuboUp() {
		//どうでもいい処理
	}

	/// <summary>
	/// hint処理
	/// </summary>
	private void HintUp() {
			Singleton<NGUIManager>.Instance.TextDisp(54);														// ヒントテキスト表示
	}

	/// <summary>
	/// マップHitdeTap処理
	/// </summary>
	private void StarTap0 () {
		AudioController.Play("アップ");																			// サウンド再生
		StarObj[0].SetActive(false);																			// Hitdeオブジェクト
		StarObj[1].SetActive(true);																				// Hitdeオブジェクト（アイテムボックスへ）
		//---------------------------------------------------------------------
		//もしアイテムを持った状態で調べた時、エラー等でコメント文がそのまましゃべる。
		//その対策です。調べた場合のコメントキャンセル文です。
		if (toolB.Text.gameObject.activeSelf) {																	// もしテキストオンの時、
			TextForcingClose("ItemUp");																			// 強制テキストクローズ処理
		}
		//---------------------------------------------------------------------
	}

	/// <summary>
	/// Toggles the tapped button, then checks the whole panel. For example, with buttons 1, 3 and 4
	/// unlit, three are lit; the unlit indices collected in order are "1","3","4", all three match
	/// AnswerString, and StarTenekey becomes true.
	/// </summary>
	private void BtnTap(int No) {
		AudioController.Play("テンキー");
		// Cleared first, so a wrong tap after a correct pattern withdraws permission to place the
		// starfish.
		StarTenekey = false;
		
		for (int i = 0; i < Btn.Length; i++) {
			//タップ時の処理
			if (No == i) {
				if (Btn[i].enabled) {
					Btn[i].enabled = false;
				} else {
					Btn[i].enabled = true;
				}
			}
			
		}
		// Earlier results are wiped, so slots from a previous check never leak into this
		// comparison.
		for(int i=0;i<Solvestring.Length;i++)
		{
			Solvestring[i] = string.Empty;
		}
		
		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;
		for (int i = 0; i < Btn.Length; i++) {
			if (Btn[i].enabled) {
				GrayFlgCnt++;
			}
		}
		
		// The unlit indices are only gathered when exactly ClearNum buttons are lit; any other lit
		// count leaves StarTenekey false.
		if (GrayFlgCnt == ClearNum) {
			for (int i = 0; i < Btn.Length; i++) {
				if (!Btn[i].enabled) {
					Solvestring[SolveStringCnt] = i.ToString();
					SolveStringCnt++;
				}
			}
			
			// The position-by-position comparison is sound because the indices were collected in
			// ascending order.
			if (SolveStringCnt == ClearNum) {
				for (int i = 0; i < Solvestring.Length; i++) {
					if (Solvestring[i] == AnswerString[i]) {
						StringMatchCnt++;
					}
				}
			}
			
			if (StringMatchCnt == ClearNum) {
				StarTenekey = true;
			}
		}
		
	}
	private void BtnTap0 () {
		BtnTap(0);
	}
	private void BtnTap1 () {
		BtnTap(1);
	}
	private void BtnTap2 () {
		BtnTap(2);
	}
	private void BtnTap3 () {
		BtnTap(3);
	}
	private void BtnTap4 () {
		BtnTap(4);
	}
	private void BtnTap5 () {
		BtnTap(5);
	}

	private void Update () {
		if (Buckieflg) {
			if (!Roteflg) {
				// Only the x component is used; thresholds of ±0.9 mark a strong sideways tilt and
				// ±0.1 marks roughly level.
				Dir = Input.acceleration;
				
				if (Dir.x > 0.9f) {
					rightrote = true;
				}
				
				if (Dir.x < -0.9f) {
					leftrote = true;
				}
				
				if (Dir.x > -0.1f && Dir.x < 0.1f) {
					centerrote = true;
				}
				
				// The three positions can be reached in any order. For example, right, then level,
				// then left triggers the reveal, and that happens on the frame the last one is
				// seen.
				if (rightrote && leftrote && centerrote) {
					Roteflg = true;
					StartCoroutine(Item2Disp());
				}
			}
		}
	}
	
	/// <summary>
	/// Fades Item2 in and slides it down over about 0.5 seconds. At diff 0.25, alpha is 0.5 and y
	/// is −1.0. Mathf.Lerp clamps its t, so the final pass past 0.5 lands exactly on alpha 1 and y
	/// −1.4.
	/// </summary>
	private IEnumerator Item2Disp() {																	// 親イベントのアイテム表示
		float starttime = Time.timeSinceLevelLoad;														// 開始時間保管
		float diff = Time.timeSinceLevelLoad - starttime;												// 差分は現在ロード時間 - 開始時間
		float interval = 0.5f;																			// 実行時間（０．５秒）
		Vector3 pos = Item[2].transform.localPosition;													// ポジション取得
		while(diff <= interval) {																		// 差分が実行時間できるまでループ
			diff = Time.timeSinceLevelLoad - starttime;													// 差分再度更新
			float alpha0 = Mathf.Lerp(0.0f, 1.0f, diff/interval);										// アジャストカラー調整
			float move = Mathf.Lerp(-0.6f, -1.4f, diff/interval);											// 座標移動
			Item[2].color = new Color(1.0f, 1.0f, 1.0f, alpha0);										// カラー適用
			Item[2].transform.localPosition = new Vector3(pos.x, move, pos.z);							// 座標適用
			yield return null;																			// 次フレーム
		}
		// The collider is only enabled after the fade, so Item2 cannot be tapped while it is still
		// appearing.
		Item[2].GetComponent<Collider2D>().enabled = true;												// ヒットを出して終了
	}

	/// <summary>
	/// ギミックアイテム選択時
	/// </summary>
	/// <param name="Name">Name</param>
	public override void GimmicItemDisp (string Name) {
		GimmicItemName = Name;
		// Choosing the starfish only shows a text; placing it happens in StarTenkeyTap.
		if (Name == "item_st15_starfish_s") {
			Singleton<NGUIManager>.Instance.TextDisp(56);
		}
		if (Name == "item_st15_buckie_s") {
			Buckieflg = true;
		}
	}

	/// <summary>
	/// ギミックアイテム非選択時
	/// </summary>
	/// <param name="Name">Name</param>
	public override void GimmicItemUnDisp (string Name) {
		GimmicItemName = string.Empty;
		if (Name == "item_st15_starfish_s") {
			// Undoes the object swap done in StarTap0.
			StarObj[0].SetActive(true);
			StarObj[1].SetActive(false);
		}
		if (Name == "item_st15_buckie_s") {
			// The tilt progress is reset on deselect, so all three positions must be reached again
			// while the buckie is selected; Roteflg is left unchanged.
			Buckieflg = false;
			rightrote = false;
			leftrote = false;
			centerrote = false;
		}
	}

	/// <summary>
	/// アイテム１タップ処理
	/// </summary>
	private void ItemGet0 () {
		Item[0].gameObject.SetActive(false);																	// アイテムオブジェクトを非表示
		Singleton<NGUIManager>.Instance.ItemGet("item_st15_starfish_s");										// アイテムボックスへ表示
		Singleton<NGUIManager>.Instance.TextDisp (30);														// テキストプレハブ表示
	}

	/// <summary>
	/// アイテム２タップ処理
	/// </summary>
	private void ItemGet1 () {
		Item[1].gameObject.SetActive(false);																	// アイテムオブジェクトを非表示
		Singleton<NGUIManager>.Instance.ItemGet("item_st15_buckie_s");											// アイテムボックスへ表示
		Singleton<NGUIManager>.Instance.TextDisp (55);														// テキストプレハブ表示
		// Set on pickup as well as on selection, so tilt polling starts straight away.
		Buckieflg = true;
	}

	/// <summary>
	/// アイテム３タップ処理
	/// </summary>
	private void ItemGet2 () {
		Item[2].gameObject.SetActive(false);																	// アイテムオブジェクトを非表示
		// The hint collider is turned off and the door collider turned on together, so from here
		// door taps go to DoorTap's key check.
		DoorHint.enabled = false;																				// コライダー
		Door.GetComponent<Collider2D>().enabled = true;															// コライダー
		// The buckie is exchanged for the key that DoorTap looks for.
		Singleton<NGUIManager>.Instance.ItemDelete("item_st15_buckie_s");										// アイテムボックスから削除
		Singleton<NGUIManager>.Instance.ItemGet("item_up_key_s");												// アイテムボックスへ表示
		Singleton<NGUIManager>.Instance.TextDisp (16);														// テキストプレハブ表示
	}

	/// <summary>
	/// アイテム４タップ処理
	/// </summary>
	private void ItemGet3 () {
		AudioController.Play("アイテムゲット");																	// サウンド再生
		// Writes the flag that Start checks, hiding this item on later loads.
		PlayerPrefs.SetString("Collection3", "get");															// プリファスに「コレクション」取得セット
		Item[3].gameObject.SetActive(false);																	// アイテムオブジェクトを非表示
		Singleton<NGUIManager>.Instance.TextDisp(1);														// テキストプレハブ表示
	}
}
