/*
 * Runs one stage's puzzles, with Start binding each tappable object's down event to a handler here
 * by name. Taking the pot and using it on the Sekihi sets Potflg, and StageArrowEnd then swaps the
 * pot sprite and unlocks the stone item. Placing the stone on the scales cross-fades them, changes
 * the face and enables the door, whose animation end enables DoorClear to finish the stage.
 * Separately, nine toggle buttons open the box once exactly the five answer buttons are lit.
 */
using UnityEngine;
using System.Collections;

public class GM_St19 : GM_Base
{
	[SerializeField]
	private Animation Door;
	[SerializeField]
	private Collider2D DoorClear;
	[SerializeField]
	private Collider2D DoorHint;
	[SerializeField]
	private SpriteRenderer[] Item;

	[SerializeField]
	private SpriteRenderer[] ScalesObj;
	[SerializeField]
	private GameObject[] BoxUpObj;
	[SerializeField]
	private SpriteRenderer BoxObj;
	[SerializeField]
	private Sprite BoxSprite;
	[SerializeField]
	private Collider2D st19BoxTenkey;
	
	[SerializeField]
	private GameObject[] Btn;
	[SerializeField]
	private SpriteRenderer[] Gray;
	[SerializeField]
	private GameObject Tako;
	[SerializeField]
	private Collider2D Sekihi;
	[SerializeField]
	private SpriteRenderer Pot;
	[SerializeField]
	private Sprite PotSprite;
	private bool Potflg;
	[SerializeField]
	private SpriteRenderer Face;
	[SerializeField]
	private Sprite FaceSprite;
	/// <summary>
	/// Rebuilt from scratch on every button tap with the indices of the lit Gray overlays, in
	/// ascending order. Five slots are enough because it is only filled when exactly ClearNum
	/// overlays are lit.
	/// </summary>
	string[] Solvestring = { string.Empty , 
							 string.Empty , 
							 string.Empty ,
							 string.Empty , 
							 string.Empty 
								};
	/// <summary>
	/// The lit set that solves the keypad, compared slot by slot in ascending order, so tap order
	/// does not matter: lighting 8, 1, 4, 2, 7 still yields 1, 2, 4, 7, 8.
	/// </summary>
	string[] AnswerString = { "1" ,
							  "2" , 
							  "4" ,
							  "7" , 
							  "8" 
								};
	/// <summary>
	/// Number of lit buttons required; it must equal the length of both arrays above, since BtnTap
	/// writes and compares that many slots.
	/// </summary>
	int ClearNum = 5;

	// Use this for initialization
	public	override	void	Awake()
	{
		base.Awake();
	}
	public	override	void	Start ()
	{
		base.Start();
		// Handlers are looked up by object name; the buttons, Item0 and st19BoxTenkey are found in
		// gimmic_group, the rest in stage_group.
		stage_group.GetGimmicEvent("Door").DownEvent          = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent     = DoorClearTap;
		stage_group.GetGimmicEvent("DoorHint").DownEvent      = DoorHintUp;
		stage_group.GetGimmicEvent("Scales0").DownEvent       = ScalesTap;
		stage_group.GetGimmicEvent("Tako").DownEvent          = TakoTap;
		stage_group.GetGimmicEvent("Hint").DownEvent          = HintUp;
		stage_group.GetGimmicEvent("Box").DownEvent           = BoxUp;
		gimmic_group.GetGimmicEvent("st19BoxTenkey").DownEvent = st19BoxTenkeyUp;
		gimmic_group.GetGimmicEvent("Btn0").DownEvent         = BtnTap0;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent         = BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent         = BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent         = BtnTap3;
		gimmic_group.GetGimmicEvent("Btn4").DownEvent         = BtnTap4;
		gimmic_group.GetGimmicEvent("Btn5").DownEvent         = BtnTap5;
		gimmic_group.GetGimmicEvent("Btn6").DownEvent         = BtnTap6;
		gimmic_group.GetGimmicEvent("Btn7").DownEvent         = BtnTap7;
		gimmic_group.GetGimmicEvent("Btn8").DownEvent         = BtnTap8;
		stage_group.GetGimmicEvent("Sekihi").DownEvent        = SekihiTap;
		stage_group.GetGimmicEvent("Pot").DownEvent           = PotTap;
		stage_group.GetGimmicEvent("GoBtn2").DownEvent        = GoBtn2Tap;
		gimmic_group.GetGimmicEvent("Item0").DownEvent        = ItemGet0;
		stage_group.GetGimmicEvent("Item1").DownEvent         = ItemGet1;

		toolB.ForcingStageMove(2);
	}
	public	override	void	StartFeadEnd()
	{
	}
	public	override	void	TextUnDisp(int OldTextNo)
	{
	}
	/// <summary>
	/// Called when the door animation started in DoorTap ends; only then does DoorClear accept the
	/// tap that finishes the stage.
	/// </summary>
	public override void DoorAnimeEnd()
	{
		DoorClear.enabled = true;
	}
	void DoorClearTap()
	{
		// Disabled first so a second tap cannot start StageClear twice.
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}
	void DoorTap()
	{
		AudioController.Play("ドア開ける");
		// Turning the collider off keeps repeated taps from replaying the animation; ScalesAnime
		// is what enables it.
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}
	void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn2");
	}
	void DoorHintUp()
	{
		NGUIManager.Instance.TextDisp(54);
	}
	void TakoTap()
	{
		NGUIManager.Instance.TextDisp(70);
	}
	void HintUp()
	{
		NGUIManager.Instance.TextDisp(72);
	}
	void ScalesTap()
	{
		bool flg = false;
		// Looks for an inventory slot that is both selected and holds the stone. ItemPushFlg and
		// SpriteName are indexed up to ItemBox's length, so they must be at least that long.
		for(int i = 0;i < toolT.ItemBox.Length;i++){
			if(toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_st19_stone_s"){
				flg = true;
			}
		}
		if(flg){
			AudioController.Play("石置く");
			NGUIManager.Instance.ItemDelete("item_st19_stone_s");
			// The scales' collider is turned off so the stone can only be placed once.
			ScalesObj[0].GetComponent<Collider2D>().enabled = false;
			StartCoroutine(ScalesAnime());
		}else{
			AudioController.Play("アップ");
			NGUIManager.Instance.TextDisp(69);
		}
	}
	//	置き換え
	IEnumerator ScalesAnime()
	{
		// FeadCollider is active and the right and bottom buttons' colliders are off only while
		// the cross-fade runs; all three are restored after the loop.
		FeadCollider.SetActive(true);
		toolB.RightBtn.GetComponent<Collider2D>().enabled = false;
		toolB.BottomBtn.GetComponent<Collider2D>().enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		// Cross-fades over 0.5 s, so at diff 0.25 both alphas are 0.5. The loop runs once more
		// after diff passes 0.5, and Mathf.Lerp clamps its t, so the last frame leaves exactly 0
		// and 1.
		while(diff <= interval)
		{
		diff = Time.timeSinceLevelLoad - starttime;
		float alpha0 = Mathf.Lerp(1f, 0f, diff / interval);
		float alpha1 = Mathf.Lerp(0f, 1f, diff / interval);
		ScalesObj[0].color = new Color(1f, 1f, 1f, alpha0);
		ScalesObj[1].color = new Color(1f, 1f, 1f, alpha1);
		yield return null;
		}

		FeadCollider.SetActive(false);

		// With the scales done, the face changes and the door becomes tappable, and DoorHint stops
		// responding so its hint text no longer appears.
		Face.sprite = FaceSprite;
		Door.GetComponent<Collider2D>().enabled = true;
		DoorHint.enabled = false;
		toolB.RightBtn.GetComponent<Collider2D>().enabled = true;
		toolB.BottomBtn.GetComponent<Collider2D>().enabled = true;
	}
	void BoxUp()
	{
	}
	void	st19BoxTenkeyUp()
	{
	}
	void BtnTap(int No)
	{
		AudioController.Play("テンキー");
		// Each tap toggles that button's Gray overlay; the lit overlays are the current selection.
		if(Gray[No].enabled){
			Gray[No].enabled = false;
		}else{
			Gray[No].enabled = true;
		}
		// Cleared first so slots from an earlier tap never leak into this comparison.
		for(int i = 0;i < Solvestring.Length;i++){
			Solvestring[i] = string.Empty;
		}
		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;
		for(int j = 0; j < Gray.Length; j++){
			if(Gray[j].enabled){
				GrayFlgCnt ++;
			}
		}
		// Only exactly ClearNum lit buttons are checked; with more or fewer lit, the tap just
		// toggles.
		if(GrayFlgCnt == ClearNum){
			for(int k = 0; k < Gray.Length; k++){
				if(Gray[k].enabled){
					Solvestring[SolveStringCnt] = k.ToString();
					SolveStringCnt++;
				}
			}
			if(SolveStringCnt == ClearNum){
				for(int m = 0;m < Solvestring.Length;m++){
					if(Solvestring[m] == AnswerString[m]){
						StringMatchCnt++;
					}
				}
			}
			// StringMatchCnt stays 0 unless all five slots were filled, so a partial match never clears.
			if(StringMatchCnt == ClearNum){
				AudioController.Play("クリア");
				// All buttons stop responding so the solved pattern cannot change while
				// TenkeyClear runs.
				for(int l = 0;l < Btn.Length;l++){
					Btn[l].GetComponent<Collider2D>().enabled = false;
				}
				NGUIManager.Instance.TextDisp(08);
				StartCoroutine(TenkeyClear());
			}
		}
	}
	IEnumerator TenkeyClear()
	{
		// st19BoxTenkey is turned off, and both close buttons are locked during the first 0.5 s
		// wait so they cannot cut the sequence short.
		st19BoxTenkey.enabled = false;
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		// TextCloseBtn is restored before the forced close; UpCloseBtn is restored only after the
		// box has switched to its open objects and sprite.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		TextForcingClose("Up");
		NGUIManager.Instance.GimmicUnDisp();
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("箱開ける");
		BoxUpObj[0].SetActive(false);
		BoxUpObj[1].SetActive(true);
		BoxObj.sprite = BoxSprite;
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
	void SekihiTap()
	{
		bool flg = false;
		for(int i = 0;i < toolT.ItemBox.Length;i++){
			if(toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_st19_pot_s"){
				flg = true;
			}
		}
		if(flg){
			NGUIManager.Instance.ItemDelete("item_st19_pot_s");
			Pot.SetActive(true);
			NGUIManager.Instance.TextDisp(71);
			Potflg = true;
		}
	}
	void PotTap()
	{
		// Potflg is true only between placing the pot at the Sekihi and the next move into
		// StageState 2.
		if(Potflg){
			NGUIManager.Instance.TextDisp(71);
		}else{
			NGUIManager.Instance.TextDisp(73);
		}
	}
	public override void StageArrowEnd()
	{
		// Runs after a stage move. The pot changes only when the move reaches StageState 2 while
		// Potflg is set, and clearing Potflg makes this happen once and sends PotTap back to text
		// 73.
		if(toolB.StageState == 2 && Potflg){
			Potflg = false;
			Pot.sprite = PotSprite;
			// Enabling Item[1]'s collider is what lets ItemGet1 hand out the stone.
			Item[1].GetComponent<Collider2D>().enabled = true;
			Tako.SetActive(false);
		}
	}
	void ItemGet0()
	{
		// Hides the pickup and adds the pot to the inventory; SekihiTap later consumes it.
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st19_pot_s");
		NGUIManager.Instance.TextDisp(68);
	}
	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st19_stone_s");
		NGUIManager.Instance.TextDisp(24);
	}
}
