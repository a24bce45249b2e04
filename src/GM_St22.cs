/*
 * Runs a stage whose puzzle is a sequence of turtle-arm taps: each tap is recorded after a short
 * pressed-sprite delay, and after five entries the sequence is compared with R, L, R, R, L. A
 * match disables the turtle, changes its face and enables the door; a miss clears the entries and
 * shows texts 32 then 80. Tapping the enabled door plays its animation, DoorAnimeEnd arms
 * DoorClear, and tapping that starts StageClear. Update spins two gears each frame.
 */
using UnityEngine;
using System.Collections;

public class GM_St22 : GM_Base
{
	string[] Solvestring = {string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
	string[] AnswerString = {"R","L","R","R","L"};
	/// <summary>
	/// Rotation counters for Gear[0] and Gear[1], one degree per frame in opposite directions.
	/// </summary>
	int[] cnt = new int[2];
	// アニメーション
	[SerializeField]
	private Animation Door;
	// 中の敵
	[SerializeField]
	private Collider2D DoorClear;
	// 歯車
	[SerializeField]
	private SpriteRenderer[] Gear;
	[SerializeField]
	private SpriteRenderer LeftArm;
	[SerializeField]
	private SpriteRenderer RightArm;
	[SerializeField]
	private Sprite[] TurtleArm;
	// 亀曲げる用の
	[SerializeField]
	private Collider2D TurtleObj;

	/// <summary>
	/// Next free slot in Solvestring; runs from 0 up to the answer length.
	/// </summary>
	int SolveCnt;

	[SerializeField]
	private SpriteRenderer Face;
	[SerializeField]
	private Sprite FaceSprite;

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

		stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;

		stage_group.GetGimmicEvent("Turtle").DownEvent = TurtleUp;

		gimmic_group.GetGimmicEvent("LeftArm").DownEvent = ArmTapL;
		gimmic_group.GetGimmicEvent("RightArm").DownEvent = ArmTapR;

		stage_group.GetGimmicEvent("Tako").DownEvent = TakoTap;

		stage_group.GetGimmicEvent("Iseki0").DownEvent = Iseki0Up;
		stage_group.GetGimmicEvent("Iseki1").DownEvent = Iseki1Up;
		stage_group.GetGimmicEvent("Iseki2").DownEvent = Iseki2Up;


		toolB.ForcingStageMove(2);
	}

	public override void StartFeadEnd()
	{

	}

	public override void TextUnDisp(int OldTextNo)
	{
		
	}

	public override void DoorAnimeEnd()
	{
		// DoorClear becomes tappable only after the door animation reports its end.
		DoorClear.enabled = true;
	}

	void DoorClearTap()
	{
		// Turned off first so a second tap cannot start StageClear twice.
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}

	void DoorTap()
	{
		AudioController.Play("ドア開ける");
		// Turned off before playing so a second tap cannot restart the door animation.
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}

	void Iseki0Up()
	{
		NGUIManager.Instance.TextDisp(79);
	}
	
	void Iseki1Up()
	{
		NGUIManager.Instance.TextDisp(79);
	}
	
	void Iseki2Up()
	{
		NGUIManager.Instance.TextDisp(79);
	}

	void TakoTap()
	{
		AudioController.Play("アップ");
		NGUIManager.Instance.TextDisp(70);

	}

	void TurtleUp()
	{
		NGUIManager.Instance.TextDisp(79);
	}

	private IEnumerator ArmTap(string Vectol)
	{
		AudioController.Play("テンキー");

		if(Vectol == "L")
		{
			LeftArm.sprite = TurtleArm[1];
			LeftArm.GetComponent<Collider2D>().enabled = false;
		}
		else
		{
			RightArm.sprite = TurtleArm[1];
			RightArm.GetComponent<Collider2D>().enabled = false;
		}
		
		yield return new WaitForSeconds(0.25f);
		
		// SolveCnt resets to 0 after a wrong fifth entry, and no arm can be tapped after a right
		// one, so it stays within the five slots.
		Solvestring[SolveCnt] = Vectol;
		SolveCnt++;
		
		// Example: R,L,R,R,R fills the fifth slot with four matches, so clear is 4 and the entries
		// reset.
		if(SolveCnt == AnswerString.Length)
		{
			int clear = 0;
			for(int i = 0;i < Solvestring.Length;i++)
			{
				if(Solvestring[i] == AnswerString[i])
				{
					clear++;
				}
			}
			
			if(clear == AnswerString.Length)
			{
				AudioController.Play("クリア");
				NGUIManager.Instance.TextDisp(8);
				
				TurtleObj.enabled = false;
				
				// ドア起動
				Door.GetComponent<Collider2D>().enabled = true;

				Face.sprite = FaceSprite;
				LeftArm.sprite = TurtleArm[0];
				// The fifth answer is L, so the left collider was already turned off above; this
				// turns off the right one while the left arm returns to rest.
				RightArm.GetComponent<Collider2D>().enabled = false;
				// On success the coroutine ends before the restore code. Both arms keep their
				// colliders off, and the puzzle stays finished.
				yield break;
			}
			else
			{
				for(int i = 0;i < Solvestring.Length;i++)
				{
					Solvestring[i] = string.Empty;
				}
				
				SolveCnt = 0;
				NGUIManager.Instance.TextDisp(32);
				// The tapped arm keeps its pressed sprite through this pause before both arms are
				// restored below.
				yield return new WaitForSeconds(0.5f);
				NGUIManager.Instance.TextDisp(80);
			}
		}
		
		LeftArm.sprite  = TurtleArm[0];
		RightArm.sprite = TurtleArm[0];
		
		LeftArm.GetComponent<Collider2D>().enabled = true;
		RightArm.GetComponent<Collider2D>().enabled = true;
	}

	void ArmTapL()
	{
		StartCoroutine(ArmTap("L"));
	}
	
	void ArmTapR()
	{
		StartCoroutine(ArmTap("R"));
	}

	void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn2");
	}

	void Update()
	{
		cnt[0]--;
		cnt[1]++;
		
		// Frame-rate dependent: one degree per frame, opposite directions.
		Gear[0].transform.localRotation = Quaternion.Euler(0f,0f,cnt[0]);
		Gear[1].transform.localRotation = Quaternion.Euler(0f,0f,cnt[1]);
	}
}
