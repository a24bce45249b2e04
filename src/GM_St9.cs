/*
 * Runs a stage where placing the starfish drops three strings, and pulling them in the order
 * 2,1,0,0,2 plays a long sequence ending with Clear set. Pulls are stored in Solvestring at
 * SolveCnt. A full wrong sequence resets both and shows text 32. Clear gates DoorTap, which then
 * follows the animation, DoorClear and StageClear path.
 */
using UnityEngine;
using System.Collections;

public class GM_St9 : GM_Base
{
	[SerializeField] Animation Door;
	[SerializeField] Collider2D DoorClear;
	[SerializeField] SpriteRenderer[] Item;
	[SerializeField] SpriteRenderer Star;
	[SerializeField] Sprite StarSprite;
	[SerializeField] SpriteRenderer Hint;
	[SerializeField] Sprite HintSprite;

	//ヒモ配列
	[SerializeField] SpriteRenderer[] Himo;
	//タップした位置
	int SolveCnt = 0;
	[SerializeField] SpriteRenderer[] Hole;
	[SerializeField] SpriteRenderer Ball;

	/// <summary>
	/// Set only at the very end of HoleAnime, so the door keeps showing text 13 even after its
	/// collider is re-enabled mid-sequence.
	/// </summary>
	bool Clear = false;

	[SerializeField] SpriteRenderer Face;
	[SerializeField] Sprite FaceSprite;

	[SerializeField] GameObject Mask;

	//正解ボタンフラグ
	string[] Solvestring = new string[5]{ string.Empty,string.Empty,string.Empty,string.Empty,string.Empty };

	string[] AnswerString = new string[5]{ "2","1","0","0","2" };

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		stage_group.GetGimmicEvent( "Door" ).DownEvent = DoorTap;
		stage_group.GetGimmicEvent( "DoorClear" ).DownEvent = DoorClearTap;

		stage_group.GetGimmicEvent( "GoBtn1" ).DownEvent = GoBtn1Tap;
		stage_group.GetGimmicEvent( "GoBtn2" ).DownEvent = GoBtn2Tap;
		stage_group.GetGimmicEvent( "GoBtn3" ).DownEvent = GoBtn3Tap;
		stage_group.GetGimmicEvent( "Hint" ).DownEvent = HintUp;

		gimmic_group.GetGimmicEvent( "Star" ).DownEvent = StarTap;

		gimmic_group.GetGimmicEvent( "Himo0" ).DownEvent = HimoTap0;
		gimmic_group.GetGimmicEvent( "Himo1" ).DownEvent = HimoTap1;
		gimmic_group.GetGimmicEvent( "Himo2" ).DownEvent = HimoTap2;

		stage_group.GetGimmicEvent( "Item0" ).DownEvent = ItemGet0;

		toolB.ForcingStageMove( 3 );
	}
	public override void StartFeadEnd(){}
	public override void TextUnDisp( int OldTextNo ){}

	public override void DoorAnimeEnd()
	{
		DoorClear.enabled = true;
	}

	private void DoorClearTap()
	{
		DoorClear.enabled = false;
		StartCoroutine( StageClear() );
	}

	private void DoorTap()
	{
		if( Clear == true )
		{
			AudioController.Play( "ドア開ける" );
			Door.GetComponent<Collider2D>().enabled = false;
			Door.Play();
		}
		else
		{
			NGUIManager.Instance.TextDisp( 13 );
		}
	}

	private void GoBtn1Tap()
	{
		NGUIManager.Instance.StageArrow( "GoBtn1" );
	}
	private void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow( "GoBtn2" );
	}
	private void GoBtn3Tap()
	{
		NGUIManager.Instance.StageArrow( "GoBtn3" );
	}

	private void HintUp()
	{
	}

	private void StarTap()
	{
		bool flg = false;
		for( int i = 0; i < toolT.ItemBox.Length; i++ )
		{
			if( toolT.ItemPushFlg[ i ] )
			{
				if( toolT.SpriteName[ i ] == "item_st9_starfish_s" )
				{
					flg = true;
				}
			}
		}
		if( flg == true )
		{
			AudioController.Play( "石置く" );
			Star.sprite = StarSprite;
			NGUIManager.Instance.ItemDelete( "item_st9_starfish_s" );
			StartCoroutine( HimoDisp() );
		}
	}

	IEnumerator HimoDisp()
	{
		// The close button is off while strings drop.
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;

		for( int i = 0; i < Himo.Length; i++ )
		{
			Himo[ i ].enabled = true;
		}

		// All three strings take their start y from Himo[0] and are placed at fixed x values
		// -1.89, 0 and 1.89. Himo[1] and Himo[2] therefore take that y from the first frame.
		Vector3 HimoPos = Himo[ 0 ].transform.localPosition;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float move = Mathf.Lerp( HimoPos.y,0.8f,diff / interval );
			Himo[ 0 ].transform.localPosition = new Vector3( -1.89f,move,-0.01f );
			Himo[ 1 ].transform.localPosition = new Vector3( 0f,move,-0.01f );
			Himo[ 2 ].transform.localPosition = new Vector3( 1.89f,move,-0.01f );
			yield return null;
		}
		// The hint sprite changes, and strings take taps only after dropping.
		Hint.sprite = HintSprite;
		for( int i = 0; i < Himo.Length; i++ )
		{
			Himo[ i ].GetComponent<Collider2D>().enabled = true;
		}
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;

	}



	//クリックしたひもの長さを変更
	//解答配列に入れる
	//問題があったら0にリセット
	//位置復元
	private void HimoTap0(){ StartCoroutine( HimoTap( 0 ) ); }
	private void HimoTap1(){ StartCoroutine( HimoTap( 1 ) ); }
	private void HimoTap2(){ StartCoroutine( HimoTap( 2 ) ); }

	IEnumerator HimoTap( int No )
	{
		// Closes any open message, such as text 32 from a wrong sequence, before the next pull.
		if( toolB.Text.gameObject.activeSelf == true )
		{
			TextForcingClose( "Up" );
		}

		// All strings lock until this pull's animation ends, so pulls never overlap. After a
		// correct sequence they stay locked, so SolveCnt never passes the five slots.
		for( int i = 0; i < Himo.Length; i++ )
		{
			Himo[ i ].GetComponent<Collider2D>().enabled = false;
		}
		AudioController.Play( "石置く" );
		//クリックしたひもの長さを変更
		//解答配列に入れる
		Solvestring[ SolveCnt ] = No.ToString();
		SolveCnt++;

		int clearnum = 0;
		string clear = string.Empty;
		// clear stays empty below five pulls. It becomes "true" on a full match, or "false" with a
		// reset. For example, pulls 2,1,0,0,1 give clearnum 4, so SolveCnt returns to 0 and text
		// 32 shows after the animation.
		if( SolveCnt == Solvestring.Length )
		{
			for( int i = 0; i < Solvestring.Length; i++ )
			{
				if( Solvestring[ i ] == AnswerString[ i ] )
				{
					clearnum++;
				}

			}
			if( clearnum == AnswerString.Length )
			{
				clear = "true";
			}
			else
			{
				clear = "false";
				SolveCnt = 0;
				for( int i = 0; i < Solvestring.Length; i++ )
				{
					Solvestring[ i ] = string.Empty;
				}
			}
		}


		//クリックしたひもの長さを変更
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.2f;
		Vector3 HimoPos = Himo[ No ].transform.localPosition;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			// Lowers the string to y 0.33 over 0.2 seconds, pauses 0.02 seconds, then returns it
			// to its captured y. The outcome is applied after this motion.
			float move = Mathf.Lerp( HimoPos.y,0.33f,diff / interval );

			Himo[ No ].transform.localPosition = new Vector3( HimoPos.x,move,-0.01f );
			yield return null;
		}
		yield return new WaitForSeconds( 0.02f );
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float move = Mathf.Lerp( 0.33f,HimoPos.y,diff / interval );
			Himo[ No ].transform.localPosition = new Vector3( HimoPos.x,move,-0.01f );
			yield return null;
		}

		if( clear != "true" )
		{
			for( int i = 0; i < Himo.Length; i++ )
			{
				Himo[ i ].GetComponent<Collider2D>().enabled = true;
			}
			if( clear == "false" )
			{
				NGUIManager.Instance.TextDisp( 32 );
			}
		}
		if( clear == "true" )
		{
			AudioController.Play( "クリア" );
			NGUIManager.Instance.TextDisp( 8 );
			StartCoroutine( HoleAnime() );
		}

	}

	//メッセージを閉じ穴に球がおちる
	//画面が次のステージに、その後、球が真ん中に行く
	//本当に解いたらドア開く
	IEnumerator HoleAnime()
	{
		// Holds the text close button off for half a second, then dismisses success text 8 itself.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds( 0.5f );
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		NGUIManager.Instance.TextUnDisp();
		// FeadCollider stays active until the last fade ends, spanning both screen changes.
		FeadCollider.SetActive( true );
		FeadBG.SetActive( true );
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.2f;
		// FeadBG fades in over 0.2 seconds before ForcingStageMove(0), then fades out, so the
		// switch happens under cover.
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 0.0f,1.0f,diff / interval );
			FeadBG.SetColor( alpha );
			yield return null;
		}
		toolB.ForcingStageMove( 0 );
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 0.2f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 1.0f,0.0f,diff / interval );
			FeadBG.SetColor( alpha );
			yield return null;
		}
		FeadBG.SetActive( false );

		yield return new WaitForSeconds( 1.0f );
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 1.0f;

		// The ball moves from its current spot to (3.78, 1.97), turning 0 to 270 degrees over one
		// second. It is then hidden, Hole[1] is shown, and Hole[0] fades out over 1.5 seconds.
		Vector3 pos = Ball.transform.localPosition;
		Ball.enabled = true;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float move = Mathf.Lerp( pos.x,3.78f,diff / interval );
			float move1 = Mathf.Lerp( pos.y,1.97f,diff / interval );
			float rote = Mathf.Lerp( 0.0f,270.0f,diff / interval );
			Ball.transform.localPosition = new Vector3( move,move1,-0.02f );
			Ball.transform.localRotation = Quaternion.Euler( 0,0,rote );
			yield return null;
		}
		Hole[ 1 ].enabled = true;
		Ball.enabled = false;
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 1.5f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 1f,0f,diff / interval );
			Hole[ 0 ].color = new Color( 1.0f,1.0f,1.0f,alpha );
			yield return null;
		}

		// The door takes taps from here, but DoorTap still refuses until Clear is set below.
		Door.GetComponent<Collider2D>().enabled = true;
		Face.sprite = FaceSprite;
		Mask.SetActive( true );
		yield return new WaitForSeconds( 1.0f );
		FeadBG.SetActive( true );
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 0.2f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 0.0f,1.0f,diff / interval );
			FeadBG.SetColor( alpha );
			yield return null;
		}
		// Returns to screen 3, the one Start forces on entry, under a second covered fade.
		toolB.ForcingStageMove( 3 );
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 0.2f;
		while( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 1.0f,0.0f,diff / interval );
			FeadBG.SetColor( alpha );
			yield return null;
		}
		FeadBG.SetActive( false );
		FeadCollider.SetActive( false );
		Clear = true;
		NGUIManager.Instance.TextDisp( 33 );

	}



	void ItemGet0()
	{
		// Deactivating the pickup grants the starfish once; StarTap later consumes it.
		Item[ 0 ].gameObject.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_st9_starfish_s" );
		NGUIManager.Instance.TextDisp( 30 );
	}

}
