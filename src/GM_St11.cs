/*
 * Runs a stage whose door opens after two conditions, met in either order: a three-dial code and
 * the hand mirror placed on its spot. Solving the code fades in the vertical light (FlashAnime0),
 * sets TenkeyFlg and calls FlashAnime1. Placing the mirror sets MirrorFlg and, if TenkeyFlg is
 * already set, calls FlashAnime1 too. FlashAnime1 fades in the horizontal light and sets Clear
 * only when the mirror is placed; otherwise it shows text 39. Clear gates both DoorTap and
 * HandMirrorTap.
 */
using UnityEngine;
using System.Collections;

public class GM_St11 : GM_Base
{
	[SerializeField] private Animation Door;
	[SerializeField] private Collider2D DoorClear;
	[SerializeField] private SpriteRenderer[] Item;
	[SerializeField] private SpriteRenderer Box;
	[SerializeField] private Sprite BoxSprite;
	[SerializeField] private GameObject[] BoxObj;
	[SerializeField] private SpriteRenderer HandMirror;
	[SerializeField] private GameObject[] MirrorUpObj;
	[SerializeField] private SpriteRenderer[] LightV;
	[SerializeField] private SpriteRenderer[] LightH;
	[SerializeField] private SpriteRenderer[] TenkeyBtn;
	[SerializeField] private Sprite[] TenkeyBtnSprite;
	[SerializeField] private SpriteRenderer Face;
	[SerializeField] private Sprite FaceSprite;

	/// <summary>
	/// Set when FlashAnime1 showed text 39 without the mirror, so the later successful run does not
	/// show it again.
	/// </summary>
	private bool FlashFlg;
	private bool TenkeyFlg;
	private bool MirrorFlg;
	private bool Clear;

	/// <summary>
	/// Current sprite index per dial; the code is solved when the dials read {0,5,3}.
	/// </summary>
	private int[] SolveInt = new int[3];
	private int[] AnswerInt = new int[] {0, 5, 3};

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
        stage_group.GetGimmicEvent("GoBtn5").DownEvent = GoBtn5Tap;
        stage_group.GetGimmicEvent("HandMirror").DownEvent = HandMirrorTap;
        stage_group.GetGimmicEvent("Zoo_R").DownEvent = Zoo_RTap;
        stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;

        gimmic_group.GetGimmicEvent("Box0").DownEvent = Box0Tap;

        gimmic_item_group.GetGimmicEvent("Mirror0").DownEvent = Mirror0Tap;
        stage_group.GetGimmicEvent("DoorTenkey").DownEvent = DoorTenkeyUp;

        gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeBtnTap0;
		gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeBtnTap1;
		gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeBtnTap2;

		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;

		toolB.ForcingStageMove(5);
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
	void GoBtn5Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn5");
	}

	void HandMirrorTap()
	{
		// Once cleared, the mirror can no longer be picked up or placed.
		if(Clear == true)
			return;

		// HandMirror.enabled marks a placed mirror. Tapping a placed mirror gives it back through
		// toolT.FirstItemGet and clears MirrorFlg; otherwise a selected inventory mirror is
		// placed.
		if(HandMirror.enabled == true)
		{
			toolT.FirstItemGet("item_st11_mirror_s");

			HandMirror.enabled = false;
			MirrorFlg = false;
		}
		else
		{
			bool flg = false;
			
			for(int i = 0; i < toolT.ItemBox.Length; i++)
			{
				if(toolT.ItemPushFlg[i] == true)
				{
					if(toolT.SpriteName[i] == "item_st11_mirror_s")
						flg = true;
				}
			}

			if(flg == true)
			{
				AudioController.Play("石置く");

				NGUIManager.Instance.ItemDelete("item_st11_mirror_s");

				// Resets MirrorUpObj to the same state that GimmicItemUnDisp restores, since
				// Mirror0Tap may have swapped it.
				MirrorUpObj[0].SetActive(true);
				MirrorUpObj[1].SetActive(false);

				HandMirror.enabled = true;
				MirrorFlg = true;

				// If the code was solved earlier, placing the mirror finishes the horizontal flash
				// now.
				if(TenkeyFlg == true)
				{
					StartCoroutine(FlashAnime1());
				}
			}
		}
	}

	void Zoo_RTap()
	{
		NGUIManager.Instance.TextDisp(37);
	}

	void BoxUp()
	{

	}

	void Box0Tap()
	{
		AudioController.Play("箱開ける");

		BoxObj[0].SetActive(false);
		BoxObj[1].SetActive(true);

		Box.sprite = BoxSprite;
	}

	void Mirror0Tap()
	{
		MirrorUpObj[0].SetActive(false);
		MirrorUpObj[1].SetActive(true);

		NGUIManager.Instance.TextDisp(38);
	}

	void DoorTenkeyUp()
	{

	}

	void TenkeBtnTap(int No)
	{
		AudioController.Play("テンキー");

		SolveInt[No]++;

		// Wraps to 0 after the last sprite, so each dial cycles through TenkeyBtnSprite.Length
		// values; the answer digit 5 is reachable only with at least six sprites.
		if(SolveInt[No] == TenkeyBtnSprite.Length)
		{
			SolveInt[No] = 0;
		}

		TenkeyBtn[No].sprite = TenkeyBtnSprite[SolveInt[No]];


		int cnt = 0;
		
		for(int i = 0; i < SolveInt.Length; i++)
		{
			if(SolveInt[i] == AnswerInt[i])
			{
				cnt++;
			}
		}
		
		// SolveInt {0,5,3} solves it: dial 0 untouched, dial 1 tapped five times and dial 2 three
		// times.
		if(cnt == AnswerInt.Length)
		{
			AudioController.Play("クリア");
			
			for(int i = 0; i < TenkeyBtn.Length; i++)
			{
				TenkeyBtn[i].GetComponent<Collider2D>().enabled = false;
			}

			NGUIManager.Instance.TextDisp(8);

			StartCoroutine(FlashAnime0());
		}
	}

	IEnumerator FlashAnime0()
	{
		// Locks the text close button for 0.5 s so text 8 stays up until the flash hides it.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;

		yield return new WaitForSeconds(0.5f);

		AudioController.Play("光");

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;

		NGUIManager.Instance.TextUnDisp();

		// FeadCollider stays active for the whole fade and is turned off once it ends.
		FeadCollider.SetActive(true);

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.5f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			// Fades in over 1.5 s: at diff 0.75 the alpha is 0.5.
			float alpha = Mathf.Lerp(0f, 1.0f, diff/interval);

			LightV[0].color = new Color(1.0f,1.0f,1.0f,alpha);
			LightV[1].color = new Color(1.0f,1.0f,1.0f,alpha);


			yield return null;
		}

		FeadCollider.SetActive(false);

		// TenkeyFlg lets a later mirror placement in HandMirrorTap start FlashAnime1.
		TenkeyFlg = true;

		StartCoroutine(FlashAnime1());
	}

	IEnumerator FlashAnime1()
	{
		// Without the mirror, only text 39 appears and the horizontal light waits for
		// HandMirrorTap to call this coroutine again.
		if(MirrorFlg == false)
		{
			FlashFlg = true;
			NGUIManager.Instance.TextDisp(39);
		}
		else
		{
			AudioController.Play("光");

			FeadCollider.SetActive(true);
			
			float starttime = Time.timeSinceLevelLoad;
			float diff = Time.timeSinceLevelLoad - starttime;
			float interval = 1.5f;
			
			while(diff <= interval)
			{
				diff = Time.timeSinceLevelLoad - starttime;
				float alpha = Mathf.Lerp(0f, 1.0f, diff/interval);
				
				LightH[0].color = new Color(1.0f,1.0f,1.0f,alpha);
				LightH[1].color = new Color(1.0f,1.0f,1.0f,alpha);

				yield return null;
			}

			AudioController.Play("クリア");

			HandMirror.GetComponent<Collider2D>().enabled = false;

			Clear = true;

			Face.sprite = FaceSprite;

			FeadCollider.SetActive(false);

			// Text 39 is shown only once; it is skipped here if the earlier run without the mirror
			// already showed it.
			if(FlashFlg == false)
			{
				NGUIManager.Instance.TextDisp(39);
			}
		}
	}

	void TenkeBtnTap0()
	{
		TenkeBtnTap(0);
	}

	void TenkeBtnTap1()
	{
		TenkeBtnTap(1);
	}

	void TenkeBtnTap2()
	{
		TenkeBtnTap(2);
	}

	public override void GimmicItemUnDisp(string Name)
	{
		// GimmicItemName is reset for every name, but the mirror view returns to its first state
		// only for the mirror item.
		GimmicItemName = string.Empty;

		if(Name == "item_st11_mirror_s")
		{
			MirrorUpObj[0].SetActive(true);
			MirrorUpObj[1].SetActive(false);
		}
	}

	void ItemGet0()
	{
		// Taking the mirror from the opened box puts it into the inventory under the sprite name
		// that HandMirrorTap looks for.
		Item[0].gameObject.SetActive(false);
		
		NGUIManager.Instance.ItemGet("item_st11_mirror_s");
		
		NGUIManager.Instance.TextDisp(36);
	}
}
