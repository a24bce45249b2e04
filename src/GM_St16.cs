/*
 * Runs the tap events of one stage screen. Start wires each tap target to a handler. There are two
 * chains. In the first, tapping Item0 four times yields the slate, with the first three taps
 * playing a short wobble. In the second, the hook from Item1 is exchanged at Item2 for the key.
 * The keypad panel accepts either of two lit patterns, and solving it locks the buttons and opens
 * the box through a timed coroutine. The key opens the door, and the door animation ending enables
 * the hidden clear collider that starts StageClear.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ＧＭ_ＳＴ 16
/// </summary>
public class GM_St16 : GM_Base {	////マップ画面のイベント関連

	[SerializeField] private Animation	Door;					//扉
	[SerializeField] private Collider2D	DoorClear;				//クリア判定用扉（見えない）
	[SerializeField] private SpriteRenderer[]	Item;			//アイテム
	/// <summary>
	/// Hidden together with Item0 when the slate is finally taken.
	/// </summary>
	[SerializeField] private GameObject	DummyItem0;				//ダミーアイテム
	[SerializeField] private GameObject[] 	BoxUpObj;			//箱オブジェクト（上から）
	[SerializeField] private SpriteRenderer	BoxObj;				//箱オブジェクト
	[SerializeField] private Sprite BoxSprite;					//箱スプライト画像
	[SerializeField] private GameObject[]	SlateObj;			//石板オブジェクト
	[SerializeField] private GameObject[]	Btn;				//テンキーパズルボタン
	[SerializeField] private SpriteRenderer[]	Gray;			//テンキー押下表示
	/// <summary>
	/// Disabled by TenkeyClear once the keypad is solved.
	/// </summary>
	[SerializeField] private Collider2D	st16BoxTenkey;			//テンキーの箱
	/// <summary>
	/// TenkeyClear sets its local x to 0 after the box opens.
	/// </summary>
	[SerializeField] private GameObject	DuumyTenkey;			//ダミーテンキー
	[SerializeField] private SpriteRenderer	Face;				//扉が開いた時のスプライト画像用
	[SerializeField] private Sprite	FaceSprite;					//扉が開いた時のスプライト画像
	/// <summary>
	/// Counts taps on Item0; the fourth tap gives the slate, and it is never reset in this class.
	/// </summary>
	private int Cnt;											//石板押した回数
	
	/// <summary>
	/// Two accepted answers: four lit buttons at 0, 2, 6 and 8, or five lit buttons at 1, 3, 4, 5
	/// and 7. Each Solvestring array is filled with lit indices in ascending order.
	/// </summary>
	private string[] Solvestring = {"", "", "", ""};
	private string[] AnswerString = {"0", "2", "6", "8"}; 
	private string[] Solvestring1 = {"", "", "", "", ""};
	private string[] AnswerString1 = {"1", "3", "4", "5", "7"}; 
	/// <summary>
	/// ClearNum[0] pairs with the four-entry answer and ClearNum[1] with the five-entry one; each
	/// is both the required lit count and that answer's length.
	/// </summary>
	private int[] ClearNum = {4, 5};
	

	public override void Awake () {								//初期化１
		base.Awake();
	}

	public override void Start () {								//初期化２
		base.Start();
		////mapイベント
		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;													// 「扉」タップでDoorTap関数へ
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;										// 「扉のクリア判定用」タップでDoorClearTap関数へ
		stage_group.GetGimmicEvent("DummyItem0").DownEvent = DummyItem0Up;										// 「ダミーアイテム」タップでDummyItem0Up関数へ
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;													// 「箱」タップでBoxUp関数へ

		gimmic_item_group.GetGimmicEvent("Slate0").DownEvent = SlateTap0;										// 「石板」タップでSlateTap関数へ
		
		gimmic_group.GetGimmicEvent("st16BoxTenkey").DownEvent = st16BoxTenkeyUp;								// 「テンキーの箱」タップでst16BoxTenkeyUp関数へ

		////テンキーパズル gimmic = "TenkeyPazzle"
		gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn6").DownEvent = BtnTap6;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn7").DownEvent = BtnTap7;												// 「テンキー」タップでBtnTap関数へ
		gimmic_group.GetGimmicEvent("Btn8").DownEvent = BtnTap8;												// 「テンキー」タップでBtnTap関数へ

		////矢印
		stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;												// 「戻る矢印」タップでGoBtn3Tap関数へ
		stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;												// 「次矢印」タップでGoBtn4Tap関数へ
		stage_group.GetGimmicEvent("GoBtn5").DownEvent = GoBtn5Tap;												// 「次矢印」タップでGoBtn5Tap関数へ

		////アイテムイベント
		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;												// 「アイテム１」タップでItemGet0関数へ
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;												// 「アイテム２」タップでItemGet1関数へ
		stage_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;												// 「アイテム３」タップでItemGet2関数へ

		toolB.ForcingStageMove(5);																				// 強制マップ移動フラグオン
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
		DoorClear.enabled = false;												// クリア判定用扉を非表示
		StartCoroutine(StageClear());											// クリア処理呼び出し
	}
	
	/// <summary>
	/// 扉 Tap時処理
	/// </summary>
	private void DoorTap () {
		var	keyFlag = false;
		for (var i = 0; i < toolT.ItemBox.Length; i++) {
			if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_up_key_s") {
				keyFlag = true;
			}
		}
		
		if (keyFlag) {																							// 鍵があった時
			AudioController.Play("ドア開ける");																	// サウンド再生
			AudioController.Play("鍵");																		// サウンド再生
			Singleton<NGUIManager>.Instance.ItemDelete("item_up_key_s");										// アイテム削除
			Door.GetComponent<Collider2D>().enabled = false;													// クリック判定なくす
			Door.Play();																						// 開けるアニメ再生
			Face.sprite = FaceSprite;																			// スプライト画像差し替え
		} else {
			Singleton<NGUIManager>.Instance.TextDisp(13);														// 足りない時なにか調べる文言
		}
	}

	/// <summary>
	/// ダミー　処理
	/// </summary>
	private void DummyItem0Up() {
		//特になにもない処理
	}
	
	/// <summary>
	/// マップst16Box処理
	/// </summary>
	private void BoxUp() {
		//特になにもない処理
	}
 
	/// <summary>
	/// マップst16BoxTenkey処理
	/// </summary>
	private void st16BoxTenkeyUp() {
		//特になにもない処理
	}
	
	/// <summary>
	/// Unlike a single-answer keypad, this collects the lit indices, not the unlit ones. For
	/// example, lighting 0, 2, 6 and 8 gives GrayFlgCnt 4, Solvestring becomes "0","2","6","8", all
	/// four match, and clearflg is set.
	/// </summary>
	private void BtnTap(int No) {
		AudioController.Play("テンキー");
		for (int i = 0; i < Gray.Length; i++) {
			if (No == i) {
				if (Gray[i].enabled) {
					Gray[i].enabled = false;
				} else {
					Gray[i].enabled = true;
				}
			}
		}
		// One loop clears both arrays; the bounds check stops at the shorter four-entry array.
		for(int i=0;i<Solvestring1.Length;i++) {
			Solvestring1[i] = string.Empty;
			if (i < Solvestring.Length) 
				Solvestring[i] = string.Empty;
		}
		
		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;
		bool clearflg = false;
		for (int i = 0; i < Gray.Length; i++) {
			if (Gray[i].enabled) {
				GrayFlgCnt++;
			}
		}
		
		#region クリア判定
		// GrayFlgCnt cannot equal both counts, so at most one of the two checks runs. That is why
		// SolveStringCnt and StringMatchCnt can be shared between them.
		if (GrayFlgCnt == ClearNum[0]) {
			// Only reached with exactly four lit buttons, so exactly four indices are written and
			// Solvestring cannot overrun.
			for (int i = 0; i < Gray.Length; i++) {
				if (Gray[i].enabled) {
					Solvestring[SolveStringCnt] = i.ToString();
					SolveStringCnt++;
				}
			}
			
			if (SolveStringCnt == ClearNum[0]) {
				for (int i = 0; i < Solvestring.Length; i++) {
					if (Solvestring[i] == AnswerString[i]) {
						StringMatchCnt++;
					}
				}
			}
			
			if (StringMatchCnt == ClearNum[0]) {
				clearflg = true;
			}
		}
		if (GrayFlgCnt == ClearNum[1]) {
			// Same as above for five lit buttons; any count other than four or five leaves
			// clearflg false.
			for (int i = 0; i < Gray.Length; i++) {
				if (Gray[i].enabled) {
					Solvestring1[SolveStringCnt] = i.ToString();
					SolveStringCnt++;
				}
			}
			
			if (SolveStringCnt == ClearNum[1]) {
				for (int i = 0; i < Solvestring1.Length; i++) {
					if (Solvestring1[i] == AnswerString1[i]) {
						StringMatchCnt++;
					}
				}
			}
			
			if (StringMatchCnt == ClearNum[1]) {
				clearflg = true;
			}
		}
		#endregion
		
		if (clearflg) {
			// Every button collider is switched off, so the solved pattern can no longer be
			// changed.
			for (int i = 0; i < Btn.Length; i++) {
				Btn[i].GetComponent<Collider2D>().enabled = false;
			}
			AudioController.Play("クリア");
			Singleton<NGUIManager>.Instance.TextDisp(8);
			StartCoroutine(TenkeyClear());
		}
	}
	
	/// <summary>
	/// The text close button's collider stays off for the whole sequence and is re-enabled at the
	/// end. The two 0.5-second pauses separate closing the keypad view from the box opening.
	/// </summary>
	private IEnumerator TenkeyClear () {								//テンキー処理終了時
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;					// クリック判定リセットでクリック無効
		yield return new WaitForSeconds(0.5f);							// 少しストップ
		Singleton<NGUIManager>.Instance.GimmicUnDisp ();				// ギミック非表示
		// Stops the keypad box from being tapped again after it is solved.
		st16BoxTenkey.enabled = false;
		yield return new WaitForSeconds(0.5f);							// 少しストップ
		AudioController.Play("箱開ける");
		BoxUpObj[0].SetActive (false);
		BoxUpObj[1].SetActive (true);
		BoxObj.sprite = BoxSprite;
		// Only x is changed; y and z keep their current values.
		Vector3 pos = DuumyTenkey.transform.localPosition;
		pos.x = 0.0f;
		DuumyTenkey.transform.localPosition = pos;
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
	}
	
	private void	BtnTap0 () {														// テンキー処理
		BtnTap(0);
	}
	private void	BtnTap1 () {														// テンキー処理
		BtnTap(1);
	}
	private void	BtnTap2 () {														// テンキー処理
		BtnTap(2);
	}
	private void	BtnTap3 () {														// テンキー処理
		BtnTap(3);
	}
	private void	BtnTap4 () {														// テンキー処理
		BtnTap(4);
	}
	private void	BtnTap5 () {														// テンキー処理
		BtnTap(5);
	}
	private void	BtnTap6 () {														// テンキー処理
		BtnTap(6);
	}
	private void	BtnTap7 () {														// テンキー処理
		BtnTap(7);
	}
	private void	BtnTap8 () {														// テンキー処理
		BtnTap(8);
	}



	//矢印処理
	private void GoBtn3Tap() {
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn3");							// ステージ矢印処理
	}
	private void GoBtn4Tap() {
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");							// ステージ矢印処理
	}
	private void GoBtn5Tap() {
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn5");							// ステージ矢印処理
	}

	
	//石板押した時の処理
	private void SlateTap0 () {
		AudioController.Play("アップ");													// サウンド再生
		SlateObj[0].SetActive(false);													// 石板オブジェクト
		SlateObj[1].SetActive(true);													// 石板オブジェクト（アイテムボックスへ）
		Singleton<NGUIManager>.Instance.TextDisp(52);									// テキストプレハブ表示
	}
	
	/// <summary>
	/// Wobbles Item0 in three steps: 0° to −6° over 0.1 s, −6° to 6° over 0.2 s, then back to 0°
	/// over 0.1 s. That is about 0.4 s in all, with each step finishing on its end angle because
	/// Lerp clamps.
	/// </summary>
	private IEnumerator ItemRote0() {
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.1f;
		// Item0's collider is off for the whole wobble and back on at the end, so, as with the
		// door, taps are not taken mid-animation and wobbles do not overlap.
		Item[0].GetComponent<Collider2D>().enabled = false;
		while(diff <= interval) {																		// 差分が実行時間できるまでループ
			diff = Time.timeSinceLevelLoad - starttime;													// 差分再度更新
			float rote = Mathf.Lerp(0.0f, -6.0f, diff/interval);										// 回転角度調整
			Item[0].transform.localRotation = Quaternion.Euler(0.0f,0.0f,rote);							// 回転適用
			yield return null;																			// 次フレーム
		}
		
		// The timer restarts for each step, so the steps run in sequence.
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 0.2f;
		while(diff <= interval) {																		// 差分が実行時間できるまでループ
			diff = Time.timeSinceLevelLoad - starttime;													// 差分再度更新
			float rote = Mathf.Lerp(-6.0f, 6.0f, diff/interval);										// 回転角度調整
			Item[0].transform.localRotation = Quaternion.Euler(0.0f,0.0f,rote);							// 回転適用
			yield return null;																			// 次フレーム
		}
		
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 0.1f;
		while(diff <= interval) {																		// 差分が実行時間できるまでループ
			diff = Time.timeSinceLevelLoad - starttime;													// 差分再度更新
			float rote = Mathf.Lerp(6.0f, 0.0f, diff/interval);											// 回転角度調整
			Item[0].transform.localRotation = Quaternion.Euler(0.0f,0.0f,rote);							// 回転適用
			yield return null;																			// 次フレーム
		}
		Item[0].GetComponent<Collider2D>().enabled = true;
	}
	
	/// <summary>
	/// ギミックアイテム非選択時
	/// </summary>
	/// <param name="Name">Name</param>
	public override void GimmicItemUnDisp (string Name) {
		GimmicItemName = string.Empty;
		// Undoes the object swap done in SlateTap0.
		if (Name == "item_st16_slate_s") {
			SlateObj[0].SetActive(true);
			SlateObj[1].SetActive(false);
		}
	}

	/// <summary>
	/// アイテム１タップ処理
	/// </summary>
	private void ItemGet0 () {
		Cnt++;
		// Taps one to three only wobble and play a sound; the fourth removes both Item0 and the
		// dummy and adds the slate. Later taps cannot happen because Item0 is then inactive.
		if (Cnt == 4) {
			DummyItem0.SetActive(false);
			Item[0].gameObject.SetActive(false);															// アイテムオブジェクトを非表示
			Singleton<NGUIManager>.Instance.ItemGet("item_st16_slate_s");									// アイテムボックスへ表示
			Singleton<NGUIManager>.Instance.TextDisp (57);												// テキストプレハブ表示
		} else {
			AudioController.Play("石置く");																	// サウンド再生
			StartCoroutine(ItemRote0());																	// コルーチン開始
		}
	}
	
	/// <summary>
	/// アイテム２タップ処理
	/// </summary>
	private void ItemGet1 () {
		Item[1].gameObject.SetActive(false);																// アイテムオブジェクトを非表示
		Singleton<NGUIManager>.Instance.ItemGet("item_st16_hook_s");										// アイテムボックスへ表示
		Singleton<NGUIManager>.Instance.TextDisp(58);													// テキストプレハブ表示
	}

	/// <summary>
	/// アイテム３タップ処理
	/// </summary>
	private void ItemGet2 () {
		// Every item slot is scanned; the hook counts if any flagged slot holds its sprite.
		bool itemflg = false;
		//---------------------------------------------------------------------
		//この処理はアイテムボックスにあるアイテムを調べるので、毎回書いてください
		for (var i = 0; i < toolT.ItemBox.Length; i++) {
			if( toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_st16_hook_s") {
				itemflg = true;
			}
		}

		// Without the hook, only text 59 is shown and Item2 stays in place, so it can be tried
		// again.
		if (itemflg) {
			Item[2].gameObject.SetActive(false);															// アイテムオブジェクトを非表示
			Singleton<NGUIManager>.Instance.ItemDelete("item_st16_hook_s");									// アイテムボックスから削除
			// This key is what DoorTap later checks for and consumes.
			Singleton<NGUIManager>.Instance.ItemGet("item_up_key_s");										// アイテムボックスへ表示
			Singleton<NGUIManager>.Instance.TextDisp(16);													// テキストプレハブ表示
		} else {
			Singleton<NGUIManager>.Instance.TextDisp(59);													// テキストプレハブ表示
		}
	}

}
