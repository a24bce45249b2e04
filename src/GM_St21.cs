/*
 * Runs one puzzle stage. Start binds each named gimmick to a handler and restores collected
 * markers from PlayerPrefs, and StartFeadEnd plays the collection animation, which ends in either
 * a return button or a full-screen clear effect. Placing the gear item shows text 77; closing that
 * text makes TextUnDisp play the door, DoorAnimeEnd arms DoorClear, and tapping it starts
 * StageClear. A nine-button keypad toggles gray marks and opens the box once exactly the answer
 * set is lit. Update spins two gears every frame, and arm taps only flash a sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St21 : GM_Base
{
	// テンキーのソケット
	string[] Solvestring = { string.Empty, string.Empty, string.Empty };
	/// <summary>
	/// BtnTap fills the guess with lit button indices in ascending order, so this answer must be
	/// listed in ascending order and the order of taps never matters.
	/// </summary>
	string[] AnswerString = {"1", "5", "6" };
	/// <summary>
	/// Exact number of lit buttons that triggers a check; with four lit, no comparison runs until
	/// one is turned off again.
	/// </summary>
	int ClearNum = 3;
	// アニメーション
	[SerializeField]
	private Animation Door;
	// 中の敵
	[SerializeField]
	private Collider2D DoorClear;
	// アイテム
	[SerializeField]
	private SpriteRenderer[] Item;
	// 箱のスプライト
	[SerializeField]
	private GameObject[] BoxUpObj;
	[SerializeField]
	private SpriteRenderer BoxObj;
	[SerializeField]
	private Sprite BoxSprite;
	// テンキー
	[SerializeField]
	private Collider2D st21BoxTenkey;
	// テンキーのボタン
	[SerializeField]
	private GameObject[] Btn;
	[SerializeField]
	private SpriteRenderer[] Gray;
	// 歯車
	[SerializeField]
	private SpriteRenderer[] Gear;
	// 亀
	[SerializeField]
	private SpriteRenderer Face;
	[SerializeField]
	private Sprite FaceSprite;
	[SerializeField]
	private SpriteRenderer LeftArm;
	[SerializeField]
	private SpriteRenderer RightArm;
	[SerializeField]
	private Sprite[] TurtleArm;
	// ダミーテンキー
	[SerializeField]
	private GameObject DummyTenkey;
	/// <summary>
	/// Per-frame rotation counters for the two spinning gears, in degrees: slot 0 counts down, slot
	/// 1 counts up.
	/// </summary>
	private int[] cnt = new int[2];
	//アイテム
	[SerializeField]
	private GameObject Toolbar;
	[SerializeField]
	private GameObject Toolbar_T;
	[SerializeField]
	private GameObject Toolbar_B;
	[SerializeField]
	private UISprite GoBtn;
	//エンド
	[SerializeField]
	private GameObject CollectionObj;
	[SerializeField]
	private SpriteRenderer[] Collections;
	[SerializeField]
	private SpriteRenderer[] CollectionPos;
	/// <summary>
	/// Number of stored markers found in Start; CollectionAnimation branches on whether it equals
	/// 5.
	/// </summary>
	int collectioncnt;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		// ギミックイベント
		stage_group.GetGimmicEvent("Door").DownEvent  = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;
		gimmic_group.GetGimmicEvent("st21BoxTenkey").DownEvent = st21BoxTenkeyUp;

		gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3;
		gimmic_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4;
		gimmic_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5;
		gimmic_group.GetGimmicEvent("Btn6").DownEvent = BtnTap6;
		gimmic_group.GetGimmicEvent("Btn7").DownEvent = BtnTap7;
		gimmic_group.GetGimmicEvent("Btn8").DownEvent = BtnTap8;

		stage_group.GetGimmicEvent("Gear").DownEvent = GearTap;
		stage_group.GetGimmicEvent("Turtle").DownEvent = TurtleUp;

		gimmic_group.GetGimmicEvent("LeftArm").DownEvent  = ArmTap0;
		gimmic_group.GetGimmicEvent("RightArm").DownEvent = ArmTap1;

		stage_group.GetGimmicEvent("Iseki0").DownEvent = Iseki0Up;
		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;

		Toolbar_T.SetActive(false);
		Toolbar_B.SetActive(false);

		//収集したやつをPrefから読み出す
		for(int i = 0;i < Collections.Length;i++)
		{
			// A marker counts only when its key holds exactly "get"; a missing key yields the
			// default and is skipped.
			if(PlayerPrefs.GetString("Collection" + i,string.Empty) == "get")
			{
				Collections[i].enabled = true;
				collectioncnt++;
			}
		}

		// Reparenting under Toolbar makes GoBtn follow the toolbar's transform and active state.
		GoBtn.transform.parent = Toolbar.transform;
	}

	IEnumerator CollectionAnimation()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad - starttime;
		float interval  = 0.5f;
		AudioController.Play("光");

		// Start positions are captured once so each frame lerps from a fixed origin; the array is
		// sized by CollectionPos but filled per entry of Collections, so CollectionPos must hold
		// at least as many entries.
		Vector3[] CollectionDafaPos = new Vector3[CollectionPos.Length];
		for(int i = 0;i < Collections.Length;i++)
		{
			CollectionDafaPos[i] = Collections[i].transform.localPosition;
		}

		//回収済み集めてきた
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;

			for(int i = 0;i < Collections.Length;i++)
			{
				// Mathf.Lerp clamps t to 0..1, so at diff 0.25 a marker is halfway, and the last
				// pass, where diff has just passed 0.5, puts it exactly on its target.
				float x = Mathf.Lerp(CollectionDafaPos[i].x,CollectionPos[i].transform.localPosition.x,diff / interval);
				float y = Mathf.Lerp(CollectionDafaPos[i].y,CollectionPos[i].transform.localPosition.y,diff / interval);
				Collections[i].transform.localPosition = new Vector3(x,y,-0.02f);
			}

			yield return null;
		}

		// ステージセレクトに戻るボタンを出す
		if(collectioncnt != 5)
		{
			// For any count other than five, only the return button fades in; its collider is
			// enabled after the fade, so it cannot be pushed while still faint.
			starttime = Time.timeSinceLevelLoad;
			diff      = Time.timeSinceLevelLoad - starttime;
			interval  = 0.5f;

			//だんだん表示
			while(diff <= interval)
			{
				diff = Time.timeSinceLevelLoad - starttime;

				float alpha = Mathf.Lerp(0f, 1f, diff / interval);
				GoBtn.color = new Color(1f, 1f, 1f, alpha);

				yield return null;
			}

			GoBtn.GetComponent<Collider2D>().enabled = true;
		}
		else
		{
			// クリア演出
			yield return new WaitForSeconds(0.3f);
			// The color is set before activation so the layer starts white and transparent instead
			// of showing its previous color for a frame.
			FeadBG.color = new Color(1f,1f,1f,0f);
			FeadBG.SetActive(true);

			starttime = Time.timeSinceLevelLoad;
			diff      = Time.timeSinceLevelLoad - starttime;
			interval  = 1.5f;

			// 光を画面全体に
			while(diff <= interval)
			{
				diff = Time.timeSinceLevelLoad - starttime;

				float alpha = Mathf.Lerp(0f, 1f, diff / interval);
				FeadBG.color = new Color(1f, 1f, 1f, alpha);

				yield return null;
			}

			// The toolbars appear and the markers hide while the screen is fully white, so the
			// swap is not seen.
			Toolbar_T.SetActive(true);
			Toolbar_B.SetActive(true);
			CollectionObj.SetActive(false);

			// 光が全体に行ってから待機
			yield return new WaitForSeconds(0.3f);

			//光が引く
			starttime = Time.timeSinceLevelLoad;
			diff = Time.timeSinceLevelLoad - starttime;

			// interval is still 1.5 from the fade-in, so the fade-out takes just as long.
			while(diff <= interval)
			{
				diff = Time.timeSinceLevelLoad - starttime;

				float alpha = Mathf.Lerp(1f, 0f, diff / interval);
				FeadBG.color = new Color(1f, 1f, 1f, alpha);

				yield return null;
			}

			FeadBG.SetActive(false);
			// Leaves the layer black and transparent, the color CollectionAnimeEnd fades toward.
			FeadBG.color = new Color(0f,0f,0f,0f);
		}
	}

	public void GoBtnPush()
	{
		AudioController.Play("ボタン");
		// Disabling the collider first keeps repeated pushes from starting a second fade and scene
		// load.
		GoBtn.GetComponent<Collider2D>().enabled = false;

		StartCoroutine(CollectionAnimeEnd());
	}

	IEnumerator CollectionAnimeEnd()
	{
		FeadBG.SetActive(true);
		
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, diff / interval);
			// Fades to opaque black over one second before StageSelect loads; Lerp clamps alpha at
			// 1 on the final pass.
			FeadBG.color = new Color(0f, 0f, 0f, alpha);
			
			yield return null;
		}
		
		// シーン移動
		Application.LoadLevel("StageSelect");
	}

	public override void StartFeadEnd()
	{
		StartCoroutine(CollectionAnimation());
	}

	public override void TextUnDisp(int OldTextNo)
	{
		// テンキー消して「ドアを開ける」が出た瞬間
		if(OldTextNo == 77)
		{
			// Text 77 is the message GearTap shows after the gear is placed, so the door opens
			// only once that message is closed.
			AudioController.Play("ドア開ける");
			Face.sprite = FaceSprite;
			Door.Play();
		}
	}

	public override void DoorAnimeEnd()
	{
		// DoorClear stays untappable until the door animation reports its end, so StageClear
		// cannot start mid-animation.
		DoorClear.enabled = true;
	}

	void DoorClearTap()
	{
		// Turned off before the coroutine starts so a second tap cannot start StageClear twice.
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}

	void DoorTap()
	{
		// ドアを開ける
		AudioController.Play("アップ");
		NGUIManager.Instance.TextDisp(13);
	}

	void DummyDoorTap()
	{
		// ドアを開ける
		AudioController.Play("アップ");
		NGUIManager.Instance.TextDisp(13);
	}

	void BoxUp()
	{

	}

	void st21BoxTenkeyUp()
	{

	}

	void BtnTap(int No)
	{
		AudioController.Play("テンキー");
		// Each button toggles its gray mark; the lit marks form the guess, so tapping a lit button
		// removes it from the guess.
		if(Gray[No].enabled)
			Gray[No].enabled = false;
		else
			Gray[No].enabled = true;


		// The guess is rebuilt from scratch on every tap, never appended to.
		for(int i = 0;i < Solvestring.Length;i++)
		{
			Solvestring[i] = string.Empty;
		}

		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;

		// 正解の数だけ表示されているなら
		for(int i = 0;i < Gray.Length;i++)
		{
			if(Gray[i].enabled)
				GrayFlgCnt++;
		}

		if(GrayFlgCnt == ClearNum)
		{
			// 正答に入れる
			for(int i = 0;i < Gray.Length;i++)
			{
				if(Gray[i].enabled)
				{
					// Indices are written in ascending order: lighting 6, then 1, then 5 gives
					// "1","5","6", which matches.
					Solvestring[SolveStringCnt] = i.ToString();
					SolveStringCnt++;
				}
			}

			// 正答数だけ入っているなら
			if(SolveStringCnt == ClearNum)
			{
				for(int i = 0;i < Solvestring.Length;i++)
				{
					if(Solvestring[i] == AnswerString[i])
						StringMatchCnt++;
				}
			}

			//正解なら
			if(StringMatchCnt == ClearNum)
			{
				AudioController.Play("クリア");
				// Once solved, every button stops responding, so the keypad cannot be untoggled
				// during TenkeyClear.
				for(int i = 0;i < Btn.Length;i++)
				{
					Btn[i].GetComponent<Collider2D>().enabled = false;
				}

				NGUIManager.Instance.TextDisp(8);

				StartCoroutine(TenkeyClear());
			}
		}
	}

	IEnumerator TenkeyClear()
	{
		st21BoxTenkey.enabled = false;
		// Both close buttons are held off during the first wait so the view cannot be left
		// mid-sequence; the text close button returns before the forced close, the up close button
		// only after the box is open.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		TextForcingClose("Up");
		NGUIManager.Instance.GimmicUnDisp();

		yield return new WaitForSeconds(0.5f);

		#region 箱開ける

		AudioController.Play("箱開ける");

		BoxUpObj[0].SetActive(false);
		BoxUpObj[1].SetActive(true);
		
		BoxObj.sprite = BoxSprite;
		
		// Only x is zeroed; y and z keep their scene values.
		Vector3 pos = DummyTenkey.transform.localPosition;
		pos.x = 0f;
		DummyTenkey.transform.localPosition = pos;
		#endregion
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;
	}

	void BtnTap0()
	{
		BtnTap(0);
	}
	
	void BtnTap1()
	{
		BtnTap(1);	
	}

	void BtnTap2()
	{
		BtnTap(2);
	}

	void BtnTap3()
	{
		BtnTap(3);
	}

	void BtnTap4()
	{
		BtnTap(4);
	}

	void BtnTap5()
	{
		BtnTap(5);
	}

	void BtnTap6()
	{
		BtnTap(6);
	}

	void BtnTap7()
	{
		BtnTap(7);
	}

	void BtnTap8()
	{
		BtnTap(8);
	}

	private IEnumerator ArmTap(int No)
	{
		AudioController.Play("テンキー");
		if(No == 0)
		{
			// The tapped arm shows the pressed sprite for 0.25 s with its collider off, but the
			// other arm stays tappable meanwhile.
			LeftArm.sprite = TurtleArm[1];
			LeftArm.GetComponent<Collider2D>().enabled = false;
		}
		else
		{
			RightArm.sprite = TurtleArm[1];
			RightArm.GetComponent<Collider2D>().enabled = false;
		}
		
		yield return new WaitForSeconds(0.25f);

		// Both arms are restored whichever was tapped, so overlapping taps end with both at rest.
		LeftArm.sprite  = TurtleArm[0];
		RightArm.sprite = TurtleArm[0];
		
		LeftArm.GetComponent<Collider2D>().enabled = true;
		RightArm.GetComponent<Collider2D>().enabled = true;
	}

	void ArmTap0()
	{
		StartCoroutine(ArmTap(0));
	}
	
	void ArmTap1()
	{
		StartCoroutine(ArmTap(1));
	}

	void TurtleUp()
	{
		NGUIManager.Instance.TextDisp(80);
	}

	void Iseki0Up()
	{
		NGUIManager.Instance.TextDisp(79);
	}

	void Update()
	{
		// One degree per frame in opposite directions, so spin speed follows the frame rate;
		// Gear[2] turns even while its renderer is still off.
		cnt[0]--;
		cnt[1]++;
		
		Gear[1].transform.localRotation = Quaternion.Euler(0f,0f,cnt[0]);
		Gear[2].transform.localRotation = Quaternion.Euler(0f,0f,cnt[1]);
	}

	void GearTap()
	{
		bool flg = false;
		// Any selected slot holding the gear sets flg; ItemPushFlg and SpriteName are indexed up
		// to ItemBox.Length, so they must be at least that long.
		for(int i = 0; i < toolT.ItemBox.Length; i++)
		{
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_st21_gear_s")
			{
				flg = true;
			}
		}
		if(flg)
		{
			AudioController.Play("石置く");
			NGUIManager.Instance.ItemDelete("item_st21_gear_s");
			// The gear target and the door both stop taking taps, so DoorTap's text cannot appear
			// while the door opens through text 77 and TextUnDisp.
			Gear[0].GetComponent<Collider2D>().enabled = false;

			Gear[2].enabled = true;
			
			Door.GetComponent<Collider2D>().enabled = false;
			
			NGUIManager.Instance.TextDisp(77);
		}
		else
		{
			AudioController.Play("アップ");
			NGUIManager.Instance.TextDisp(78);
		}
	}

	void ItemGet0()
	{
		// Deactivating the pickup keeps it from being collected twice.
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st21_cloth_s");
		NGUIManager.Instance.TextDisp(75);
	}

	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st21_gear_s");
		NGUIManager.Instance.TextDisp(76);
	}
}
