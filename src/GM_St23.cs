/*
 * Runs a stage with a three-row stone counter puzzle and a two-step octopus item exchange. Each
 * stone tap advances that row's counter, wrapping to zero, redraws the row to show the counter
 * plus one stones, and checks all rows against 3, 0, 2; a match enables the door and locks the
 * stones. The octopus first takes the spear to fade in ink, then takes the first panel item and
 * gives the second. Update spins two gears every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St23 : GM_Base
{
	/// <summary>
	/// Each entry is the index of the last lit stone in its row; the starting value 4 is advanced
	/// by the first tap like any other.
	/// </summary>
	int[] SolveInt  = {4,4,4};
	/// <summary>
	/// Target index per row: row 0 must show four stones, row 1 one, row 2 three.
	/// </summary>
	int[] AnswerInt = {3,0,2};
	int[] cnt = new int[2];
	// アニメーション
	[SerializeField]
	private Animation Door;
	// 中の敵
	[SerializeField]
	private Collider2D DoorClear;

	// アイテム
	[SerializeField]
	private SpriteRenderer[] Item;
	[SerializeField]
	private SpriteRenderer[] Gear;

	// タコ
	[SerializeField]
	private  Collider2D Tako;
	[SerializeField]
	private SpriteRenderer Ink;
	/// <summary>
	/// False until InkDisp finishes; selects which item TakoTap accepts and which text it shows.
	/// </summary>
	bool Inkdisp;
	
	[SerializeField]
	private SpriteRenderer[] Stone0;
	[SerializeField]
	private SpriteRenderer[] Stone1;
	[SerializeField]
	private SpriteRenderer[] Stone2;

	[SerializeField]
	private SpriteRenderer Face;
	[SerializeField]
	private Sprite FaceSprite;
	
	/// <summary>
	/// Set only when the stones match; DoorTap plays the door only after that.
	/// </summary>
	bool Clear;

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
		stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;

		stage_group.GetGimmicEvent("Tako").DownEvent = TakoTap;

		stage_group.GetGimmicEvent("Stone0").DownEvent = StoneTap0;
		stage_group.GetGimmicEvent("Stone1").DownEvent = StoneTap1;
		stage_group.GetGimmicEvent("Stone2").DownEvent = StoneTap2;

		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		stage_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		
		toolB.ForcingStageMove(3);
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
		if(Clear)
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

	void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn2");
	}

	void GoBtn3Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn3");
	}

	void StoneTap(int No)
	{
		AudioController.Play("石置く");
		SolveInt[No]++;
		
		// The wrap uses Stone0.Length for every row, so Stone1 and Stone2 must hold at least as
		// many sprites.
		if(SolveInt[No] == Stone0.Length)
		{
			SolveInt[No] = 0;
		}

		if(No == 0)
		{
			for(int i = 0;i < Stone0.Length;i++)
			{
				Stone0[i].enabled = false;
			}
			
			// Lights stones 0 through SolveInt inclusive: a value of 2 shows three stones.
			for(int i = 0;i <= SolveInt[No];i++)
			{
				Stone0[i].enabled = true;
			}
		}

		if(No == 1)
		{
			for(int i = 0;i < Stone1.Length;i++)
			{
				Stone1[i].enabled = false;
			}
			
			for(int i = 0;i <= SolveInt[No];i++)
			{
				Stone1[i].enabled = true;
			}
		}

		if(No == 2)
		{
			for(int i = 0;i < Stone2.Length;i++)
			{
				Stone2[i].enabled = false;
			}
			
			for(int i = 0;i <= SolveInt[No];i++)
			{
				Stone2[i].enabled = true;
			}
		}

		int cnt = 0;
		// Every row is checked on each tap, so the puzzle clears on whichever tap brings the last
		// row to its target.
		for(int i = 0;i < SolveInt.Length;i++)
		{
			if(SolveInt[i] == AnswerInt[i])
			{
				cnt++;
			}
		}
		
		if(cnt == AnswerInt.Length)
		{
			AudioController.Play("クリア");
			NGUIManager.Instance.TextDisp(8);
			
			// ドア起動
			Door.GetComponent<Collider2D>().enabled = true;

			Face.sprite = FaceSprite;

			// 石がクリックできないようにする
			Stone0[0].GetComponent<Collider2D>().enabled = false;
			Stone1[0].GetComponent<Collider2D>().enabled = false;
			Stone2[0].GetComponent<Collider2D>().enabled = false;
			// Set after the door collider is enabled, so DoorTap switches from text 13 to opening
			// the door.
			Clear = true;
		}
	}

	void StoneTap0()
	{
		StoneTap(0);
	}

	void StoneTap1()
	{
		StoneTap(1);
	}

	void StoneTap2()
	{
		StoneTap(2);
	}

	void TakoTap()
	{
		bool flg = false;

		// The accepted item depends on the ink state: the spear before it, the first panel after.
		string UseItemName = string.Empty;
		if(!Inkdisp)
		{
			UseItemName = "item_st23_spear_s";
		}
		else
		{
			UseItemName = "item_st23_panel_01_s";
		}

		// Any selected slot holding that item counts; the item is then deleted by name.
		for(int i = 0; i < toolT.ItemBox.Length; i++)
		{
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == UseItemName)
			{
				flg = true;
			}
		}
		if(flg)
		{
			NGUIManager.Instance.ItemDelete(UseItemName);
			
			if(!Inkdisp)
			{
				AudioController.Play("刺す");
				StartCoroutine(InkDisp());
			}
			else
			{
				// After the ink, the first panel is swapped for the second.
				NGUIManager.Instance.ItemGet("item_st23_panel_02_s");
				NGUIManager.Instance.TextDisp(84);
			}
		}
		else
		{
			if(!Inkdisp)
			{
				NGUIManager.Instance.TextDisp(70);
			}
			else
			{
				NGUIManager.Instance.TextDisp(83);
			}
		}
	}

	IEnumerator InkDisp()
	{
		// FeadCollider is active only while the ink fades in.
		FeadCollider.SetActive(true);

		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad - starttime;
		float interval  = 0.5f;

		// インクを表示
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;

			float alpha = Mathf.Lerp(0f, 1f, diff / interval);

			Ink.color = new Color(1f, 1f, 1f, alpha);

			yield return null;
		}

		// Inkdisp flips only after the fade, so TakoTap keeps the spear branch until then.
		Inkdisp = true;

		FeadCollider.SetActive(false);
		NGUIManager.Instance.TextDisp(83);
	}

	void Update()
	{
		cnt[0]--;
		cnt[1]++;
		
		Gear[0].transform.localRotation = Quaternion.Euler(0f,0f,cnt[0]);
		Gear[1].transform.localRotation = Quaternion.Euler(0f,0f,cnt[1]);
	}

	public override void GimmicItemDisp(string Name)
	{
		// The shown item's name is stored first; names other than the two panels only update
		// GimmicItemName.
		GimmicItemName = Name;

		// タコ（穴を掘る前）の場合
		if(Name == "item_st23_panel_01_s")
		{
			NGUIManager.Instance.TextDisp(81);
		}

		// タコ（穴を掘ったあと）の場合
		if(Name == "item_st23_panel_02_s")
		{
			NGUIManager.Instance.TextDisp(80);
		}
	}

	void ItemGet0()
	{
		// Hiding the pickup keeps it from being taken twice.
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st23_panel_01_s");
		NGUIManager.Instance.TextDisp(57);
	}

	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st23_spear_s");
		NGUIManager.Instance.TextDisp(82);
	}
}
