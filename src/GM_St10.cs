/*
 * Runs a stage whose door opens only after a four-dial code is set. Tapping the first coffin
 * animates a push, and CoffinMoveEnd re-enables it after each push. When CoffinMoveEnd sees the
 * third push, it slides the coffin aside and enables the second coffin and the hint. The public
 * SandSwipeOk starts a fade that sets swipe, which lets HintUp show its text. Each dial tap moves
 * one digit through 0–3. When all four digits equal AnswerInt, Clear is set, and DoorTap plays the
 * door instead of showing text 13.
 */
using UnityEngine;
using System.Collections;

public class GM_St10 : GM_Base
{
	[SerializeField] private Animation Door;
	[SerializeField] private Collider2D DoorClear;
	[SerializeField] private SpriteRenderer[] Item;
	[SerializeField] private SpriteRenderer[] Coffin;
	/// <summary>
	/// Incremented once per tap on Coffin[0]; CoffinMoveEnd compares it to 3.
	/// </summary>
	private int CoffinTapCnt;

	[SerializeField] private GameObject[] Kanoke;

	[SerializeField] private SpriteRenderer HintObj;
	[SerializeField] private SpriteRenderer HintUpObj;

	[SerializeField] private GameObject[] Btn;
	/// <summary>
	/// Local y position of a dial for each digit. Its length, 4, sets how many values a dial cycles
	/// through, and DummyBtnPos gives the matching y for the paired object at the same index.
	/// </summary>
	private float[] BtnPos = new float[] {1.5f, 0.4f, -0.7f, -1.8f};
	[SerializeField] private GameObject[] DummyBtn;
	private float[] DummyBtnPos = new float[] {0.32f, 0.175f, 0.03f, -0.115f};
	/// <summary>
	/// Current digit per dial, all starting at 0; the code is solved when each equals AnswerInt at
	/// the same index.
	/// </summary>
	private int[] SolveInt = new int[4];
	private int[] AnswerInt = new int[] {0, 1, 3, 2};
	[SerializeField] private Collider2D Sekihi;
	[SerializeField] private SpriteRenderer Face;
	[SerializeField] private Sprite FaceSprite;

	private bool Clear;

	private bool swipe;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent("GoBtn1").DownEvent = GoBtn1Tap;
		stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;
		stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;
		stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;
		stage_group.GetGimmicEvent("Coffin0").DownEvent = CoffinTap0;
		stage_group.GetGimmicEvent("Coffin1").DownEvent = Coffin1Up;
		stage_group.GetGimmicEvent("Sekihi").DownEvent = SekihiUp;

        gimmic_group.GetGimmicEvent("Kanoke0").DownEvent = KanokeTap; 

        stage_group.GetGimmicEvent("Hint").DownEvent = HintUp;

        gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3;

		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;

		if(PlayerPrefs.GetString("Collection2") == "get")
		{
			Item[0].gameObject.SetActive(false);
		}

		toolB.ForcingStageMove(4);
	}

	public override void StartFeadEnd()
	{
	}

	public override void TextUnDisp(int OldTextNo)
	{

	}

	public override void DoorAnimeEnd()
	{
		DoorClear.enabled = true;
	}

	void DoorClearTap()
	{
		DoorClear.enabled = false;

		StartCoroutine(StageClear());
	}

	void DoorTap()
	{
		if(Clear == true)
		{
			AudioController.Play("ドア開ける");

			Door.GetComponent<Collider2D>().enabled = false;

			Door.Play();
		}
		else
		{
			NGUIManager.Instance.TextDisp(13);
		}
	}

	void GoBtn1Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn1");
	}
	void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn2");
	}
	void GoBtn3Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn3");
	}
	void GoBtn4Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn4");
	}

	void SekihiUp()
	{

	}

	void CoffinTap0()
	{
		AudioController.Play("石置く");

		CoffinTapCnt++;

		// The collider stays off while the push animation plays, and CoffinMoveEnd decides whether
		// it comes back.
		Coffin[0].GetComponent<Collider2D>().enabled = false;

		Coffin[0].GetComponent<Animation>().Play();
	}

	void Coffin1Up()
	{

	}

	/// <summary>
	/// Stops the push animation. After the first two pushes it re-enables the coffin; on the third
	/// it starts CoffinMove instead, so Coffin[0] is left untappable.
	/// </summary>
	public void CoffinMoveEnd()
	{
		Coffin[0].GetComponent<Animation>().Stop();

		if(CoffinTapCnt != 3)
		{
			Coffin[0].GetComponent<Collider2D>().enabled = true;
		}
		else
		{
			StartCoroutine(CoffinMove());
		}
	}

	IEnumerator CoffinMove()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.3f;

		Vector3 pos = Coffin[0].transform.localPosition;
		// Slides to local (1.0, 2.5) while rotating 0→59.5 degrees about z over 0.3 s; at diff
		// 0.15 the angle is 29.75.
		Vector3 targetpos = new Vector3(1.0f, 2.5f, pos.z);
		float rote = 59.5f;

		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float x = Mathf.Lerp(pos.x, targetpos.x, diff/interval);
			float y = Mathf.Lerp(pos.y, targetpos.y, diff/interval);
			float z = Mathf.Lerp(0, rote, diff/interval);

			Coffin[0].transform.localPosition = new Vector3(x, y, pos.z);
			Coffin[0].transform.localRotation = Quaternion.Euler(0, 0, z);


			yield return null;
		}

		// The second coffin and the hint become tappable only after the slide ends.
		Coffin[1].GetComponent<Collider2D>().enabled = true;

		HintObj.GetComponent<Collider2D>().enabled = true;
	}

	void KanokeTap()
	{
		AudioController.Play("箱開ける");

		Kanoke[0].SetActive(false);
		Kanoke[1].SetActive(true);
	}

	public void SandSwipeOk()
	{
		StartCoroutine(SandSwipeAnime());
	}

	void HintUp()
	{
		if(swipe == true)
		{
			NGUIManager.Instance.TextDisp(6);
		}
	}

	public IEnumerator SandSwipeAnime()
	{
		// swipe is set before the fade starts, so HintUp shows text 6 as soon as the swipe is
		// accepted.
		swipe = true;

		HintUpObj.GetComponent<Collider2D>().enabled = false;

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0f, diff/interval);

			HintUpObj.color = new Color(1.0f,1.0f,1.0f,alpha);

			yield return null;
		}

		NGUIManager.Instance.TextDisp(34);
	}

	void BtnTap(int No)
	{
		AudioController.Play("テンキー");

		// Steps the digit and wraps after 3: from 3 the count reaches 4, which equals
		// BtnPos.Length, so it resets to 0.
		SolveInt[No]++;

		if(SolveInt[No] == BtnPos.Length)
		{
			SolveInt[No] = 0;
		}

		Vector3 pos = Btn[No].transform.localPosition;

		pos.y = BtnPos[SolveInt[No]];

		Btn[No].transform.localPosition = pos;


		// The paired dummy object moves in step, using the same digit as its index into
		// DummyBtnPos.
		Vector3 pos2 = DummyBtn[No].transform.localPosition;

		pos2.y = DummyBtnPos[SolveInt[No]];

		DummyBtn[No].transform.localPosition = pos2;


		// Counts the dials that match AnswerInt. SolveInt {0,1,3,2} gives cnt 4 and solves it:
		// dial 1 needs one tap, dial 2 three and dial 3 two.
		int cnt = 0;

		for(int i = 0; i < SolveInt.Length; i++)
		{
			if(SolveInt[i] == AnswerInt[i])
			{
				cnt++;
			}
		}

		if(cnt == AnswerInt.Length)
		{
			AudioController.Play("クリア");

			// Locks every dial so the solved code cannot change, then sets Clear and disables the
			// Sekihi collider.
			for(int i = 0; i < Btn.Length; i++)
			{
				Btn[i].GetComponent<Collider2D>().enabled = false;
			}

			Clear = true;

			Sekihi.enabled = false;

			Face.sprite = FaceSprite;

			NGUIManager.Instance.TextDisp(8);
		}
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
	
	void ItemGet0()
	{
		AudioController.Play("アイテムゲット");

		PlayerPrefs.SetString("Collection2", "get");

		Item[0].gameObject.SetActive(false);
		
		NGUIManager.Instance.TextDisp(1);
	}
}
