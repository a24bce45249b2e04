/*
 * Runs a puzzle stage with three parts. Picking up the sand item and then tilting the device while
 * it is shown up close turns it into a gem. Using the gem reveals three sliding hint tiles, and
 * lighting exactly the right three panel buttons opens the door. Start binds each named gimmick to
 * a handler, and progress is held in ShakeFlg, the Gray toggles and the door colliders. The door
 * then runs in order: DoorTap plays the animation, DoorAnimeEnd enables DoorClear, and
 * DoorClearTap starts StageClear.
 */
using UnityEngine;
using System.Collections;

public class GM_St8 : GM_Base
{
	[SerializeField] Animation Door;
	[SerializeField] Collider2D DoorClear;
	[SerializeField] Collider2D DoorTenkey;
	[SerializeField] SpriteRenderer[] Item;
	[SerializeField] SpriteRenderer SandItem;
	[SerializeField] SpriteRenderer[] ColorGem;
	[SerializeField] SpriteRenderer[] HintObj;
	[SerializeField] GameObject[] Btn;
	[SerializeField] SpriteRenderer[] Gray;
	[SerializeField] SpriteRenderer Face;
	[SerializeField] Sprite FaceSprite;

	/// <summary>
	/// ShakeFlg is true only while the sand item is shown up close. ShakeCompleteFlg latches after
	/// the first qualifying tilt, so Item1Disp runs once.
	/// </summary>
	bool ShakeFlg;
	bool ShakeCompleteFlg;

	//正解ボタンフラグ
	string[] Solvestring = new string[3]{ string.Empty,string.Empty,string.Empty };

	string[] AnswerString = new string[3]{ "0","1","5" };

	//押したボタン数
	int ClearNum = 3;

	//固定位置
	float[] HintPos = new float[4]{ 0,-0.88f,0,0.88f };

	//現在位置
	int[] HintPosCnt = new int[3];

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		stage_group.GetGimmicEvent( "Door" ).DownEvent = DoorTap;
		stage_group.GetGimmicEvent( "DoorClear" ).DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent( "DummyDoor" ).DownEvent = DummyDoorTap;
		stage_group.GetGimmicEvent( "Sekihi" ).DownEvent = SekihiUp;
		gimmic_group.GetGimmicEvent( "Hint" ).DownEvent = HintTap;

		gimmic_group.GetGimmicEvent( "Hint0" ).DownEvent = HintTap0;
		gimmic_group.GetGimmicEvent( "Hint1" ).DownEvent = HintTap1;
		gimmic_group.GetGimmicEvent( "Hint2" ).DownEvent = HintTap2;

		gimmic_group.GetGimmicEvent( "Btn0" ).DownEvent = BtnTap0;
		gimmic_group.GetGimmicEvent( "Btn1" ).DownEvent = BtnTap1;
		gimmic_group.GetGimmicEvent( "Btn2" ).DownEvent = BtnTap2;
		gimmic_group.GetGimmicEvent( "Btn3" ).DownEvent = BtnTap3;
		gimmic_group.GetGimmicEvent( "Btn4" ).DownEvent = BtnTap4;
		gimmic_group.GetGimmicEvent( "Btn5" ).DownEvent = BtnTap5;

		stage_group.GetGimmicEvent( "GoBtn1" ).DownEvent = GoBtn1Tap;
		stage_group.GetGimmicEvent( "GoBtn2" ).DownEvent = GoBtn2Tap;

		stage_group.GetGimmicEvent( "DoorTenkey" ).DownEvent = DoorTenkeyUp;

		stage_group.GetGimmicEvent( "Item0" ).DownEvent = ItemGet0;
		gimmic_item_group.GetGimmicEvent( "Item1" ).DownEvent = ItemGet1;

		toolB.ForcingStageMove( 2 );
	}

	public override void StartFeadEnd(){}
	public override void TextUnDisp( int OldTextNo ){}

	public override void DoorAnimeEnd()
	{
		// Enabling DoorClear here, rather than in DoorTap, keeps the clear tap unavailable until
		// the door animation override runs.
		DoorClear.enabled = true;
	}



	private void DoorClearTap()
	{
		DoorClear.enabled = false;
		StartCoroutine( StageClear() );
	}
	private void DoorTap()
	{
		AudioController.Play( "ドア開ける" );
		// The door collider goes off so the animation plays once; only a solved button panel turns
		// it on.
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}
	private void DummyDoorTap()
	{
		NGUIManager.Instance.TextDisp( 35 );
	}
	private void DoorTenkeyUp()
	{

	}

	private void SekihiUp()
	{
		NGUIManager.Instance.TextDisp( 6 );
	}

	private void HintTap()
	{
		bool flg = false;
		// Looks for a slot that is both pressed and holds the gem. ItemPushFlg and SpriteName are
		// indexed by ItemBox positions, so both must be at least that long. With no gem selected,
		// the tap does nothing.
		for( int i = 0; i < toolT.ItemBox.Length; i++ )
		{
			if( toolT.ItemPushFlg[ i ] )
			{
				if( toolT.SpriteName[ i ] == "item_st8_gem_01_s" )
				{
					flg = true;
				}
			}
		}
		if( flg == true )
		{
			AudioController.Play( "ボタン" );
			NGUIManager.Instance.ItemDelete( "item_st8_gem_01_s" );

			HintObj[ 3 ].GetComponent<Collider2D>().enabled = false;
			StartCoroutine( HintDisp() );
		}
	}

	IEnumerator HintDisp()
	{
		ColorGem[ 0 ].enabled = true;
		ColorGem[ 1 ].enabled = true;
		// Both close buttons stay off through the fade, so the view cannot be left before the
		// tiles appear and text 29 shows.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpItemCloseBtn.GetComponent<Collider2D>().enabled = false;

		yield return new WaitForSeconds( 0.5f );
		// Mathf.Lerp clamps t to 0..1, so the last pass, where diff already exceeds interval, sets
		// alpha to exactly 1; at diff 0.25 alpha is 0.5.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha0 = Mathf.Lerp( 0.0f,1.0f,diff / interval );
			float alpha1 = Mathf.Lerp( 1.0f,0.0f,diff / interval );

			HintObj[ 0 ].color = new Color( 1.0f,1.0f,1.0f,alpha0 );
			HintObj[ 1 ].color = new Color( 1.0f,1.0f,1.0f,alpha0 );
			HintObj[ 2 ].color = new Color( 1.0f,1.0f,1.0f,alpha0 );
			yield return null;
		}
		// Tiles take taps only after the fade, so HintTap0-2 never move a half-visible tile.
		HintObj[ 0 ].GetComponent<Collider2D>().enabled = true;
		HintObj[ 1 ].GetComponent<Collider2D>().enabled = true;
		HintObj[ 2 ].GetComponent<Collider2D>().enabled = true;
		NGUIManager.Instance.TextDisp( 29 );

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		toolB.UpItemCloseBtn.GetComponent<Collider2D>().enabled = true;
	}


	private void GoBtn1Tap()
	{
		NGUIManager.Instance.StageArrow( "GoBtn1" );
	}
	private void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow( "GoBtn2" );
	}

	private void BtnTap( int No )
	{
		AudioController.Play( "テンキー" );
		// Each tap toggles one button. Solvestring is rebuilt below from the current lit set, so
		// press order does not matter.
		if( Gray[ No ].enabled == true )
		{
			Gray[ No ].enabled = false;
		}
		else
		{
			Gray[ No ].enabled = true;
		}


		for( int i = 0; i < Solvestring.Length; i++ )
		{
			Solvestring[ i ] = string.Empty;
		}

		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;
		for( int i = 0; i < Gray.Length; i++ )
		{
			if( Gray[ i ].enabled == true )
			{
				GrayFlgCnt++;
			}
		}
		// With fewer or more than three lit, nothing is compared; e.g. lit {0,1,5} gives
		// Solvestring "0","1","5" and a match, while {0,1,4} gives StringMatchCnt of 2.
		if( GrayFlgCnt == ClearNum )
		{
			for( int i = 0; i < Gray.Length; i++ )
			{
				if( Gray[ i ].enabled == true )
				{
					Solvestring[ SolveStringCnt ] = i.ToString();
					SolveStringCnt++;
				}
			}
			if( SolveStringCnt == ClearNum )
			{
				for( int i = 0; i < Solvestring.Length; i++ )
				{
					if( Solvestring[ i ] == AnswerString[ i ] )
					{
						StringMatchCnt++;
					}
				}
			}
			if( StringMatchCnt == ClearNum )
			{
				AudioController.Play( "クリア" );
				// On success every panel button locks, freezing the pattern. The door becomes
				// tappable, DoorTenkey turns off and the face sprite swaps.
				for( int i = 0; i < Btn.Length; i++ )
				{
					Btn[ i ].GetComponent<Collider2D>().enabled = false;
				}
				Door.GetComponent<Collider2D>().enabled = true;
				DoorTenkey.enabled = false;
				Face.sprite = FaceSprite;
				NGUIManager.Instance.TextDisp( 8 );
			}
		}
	}

	private void BtnTap0(){ BtnTap( 0 ); }
	private void BtnTap1(){ BtnTap( 1 ); }
	private void BtnTap2(){ BtnTap( 2 ); }
	private void BtnTap3(){ BtnTap( 3 ); }
	private void BtnTap4(){ BtnTap( 4 ); }
	private void BtnTap5(){ BtnTap( 5 ); }


	/// <summary>
	/// Slides tile No to the next of four x positions by cycling HintPosCnt[No]. From count 3 (x
	/// 0.88), a tap wraps to 0 and moves the tile to x 0.
	/// </summary>
	IEnumerator	HintTap( int No )
	{
		AudioController.Play( "テンキー" );
		HintPosCnt[ No ]++;
		if( HintPosCnt[ No ] == HintPos.Length )
		{
			HintPosCnt[ No ] = 0;
		}

		Vector3 mypos = HintObj[ No ].transform.localPosition;
		// The collider is off for the 0.2 second slide, so a second tap cannot start a competing
		// move from a midpoint.
		HintObj[ No ].GetComponent<Collider2D>().enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.2f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float move = Mathf.Lerp( mypos.x,HintPos[ HintPosCnt[ No ] ],diff / interval );
			HintObj[ No ].transform.localPosition = new Vector3( move,mypos.y,mypos.z );
			yield return null;
		}
		HintObj[ No ].GetComponent<Collider2D>().enabled = true;

	}

	private void HintTap0(){ StartCoroutine( HintTap(0) ); }
	private void HintTap1(){ StartCoroutine( HintTap(1) ); }
	private void HintTap2(){ StartCoroutine( HintTap(2) ); }




	private void Update()
	{
		// A y acceleration above 0.5 g, checked every frame, triggers Item1Disp only while the
		// sand is shown and only once.
		if( ShakeFlg == true && ShakeCompleteFlg == false )
		{
			if( Input.acceleration.y > 0.5 )
			{
				ShakeCompleteFlg = true;
				StartCoroutine( Item1Disp() );
			}
		}

	}

	IEnumerator Item1Disp()
	{
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpItemCloseBtn.GetComponent<Collider2D>().enabled = false;

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha0 = Mathf.Lerp( 0.0f,1.0f,diff / interval );
			float alpha1 = Mathf.Lerp( 1.0f,0.0f,diff / interval );

			// Item[1] fades in as SandItem fades out, and becomes tappable only afterward.
			Item[ 1 ].color = new Color( 1.0f,1.0f,1.0f,alpha0 );
			SandItem.color = new Color( 1.0f,1.0f,1.0f,alpha1 );
			yield return null;
		}
		Item[ 1 ].GetComponent<Collider2D>().enabled = true;
		NGUIManager.Instance.TextDisp( 28 );

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		toolB.UpItemCloseBtn.GetComponent<Collider2D>().enabled = true;
	}

	public override void GimmicItemDisp( string Name )
	{
		// Only the sand item arms the tilt check; other names leave ShakeFlg as it was.
		GimmicItemName = Name;
		if( GimmicItemName == "item_st8_sand_s" )
		{
			ShakeFlg = true;
		}
	}

	public override void GimmicItemUnDisp( string Name )
	{
		GimmicItemName = string.Empty;
		if( Name == "item_st8_sand_s" )
		{
			ShakeFlg = false;
		}
	}

	void ItemGet0()
	{
		Item[ 0 ].gameObject.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_st8_sand_s" );
		NGUIManager.Instance.TextDisp( 26 );
	}

	void ItemGet1()
	{
		// Swaps the sand for the gem that HintTap later consumes.
		Item[ 1 ].gameObject.SetActive( false );
		NGUIManager.Instance.ItemDelete( "item_st8_sand_s" );
		NGUIManager.Instance.ItemGet( "item_st8_gem_01_s" );
		NGUIManager.Instance.TextDisp( 27 );
	}

}
