/*
 * Runs a stage whose door is unlocked by a six-button keypad, with Start binding each named
 * gimmick to its handler here. Picking up the plate and using it on the hint object activates
 * Plate. Toggling exactly buttons 0, 1 and 4 locks the keypad, changes the face and enables the
 * door. Tapping the door plays its animation, whose end enables DoorClear, and tapping that starts
 * StageClear.
 */
using UnityEngine;

public class GM_St2 : GM_Base
{
	[SerializeField]
	private Animation Door;
	[SerializeField]
	private Collider2D DoorClear;
	[SerializeField]
	private Collider2D DoorTenkey;
	[SerializeField]
	private SpriteRenderer[] Item;

	[SerializeField]
	private GameObject[] BoxUp;
	[SerializeField]
	private SpriteRenderer st2Box;
	[SerializeField]
	private Sprite BoxSpritre;
	[SerializeField]
	private Collider2D HintObj; 
	[SerializeField]
	private GameObject Plate;
	[SerializeField]
	private GameObject[] Btn;
	[SerializeField]
	private SpriteRenderer[] Gray;
	[SerializeField]
	private SpriteRenderer Face;
	[SerializeField]
	private Sprite FaceSprite;
	/// <summary>
	/// Rebuilt on each tap from the lit Gray indices in ascending order, so any tap order works.
	/// </summary>
	string[] Solvestring = { string.Empty , 
							 string.Empty , 
							 string.Empty 
								};
	/// <summary>
	/// Button indices that must be the only lit ones; ClearNum and both arrays must share the
	/// length 3.
	/// </summary>
	string[] AnswerString = { "0" ,
							  "1" , 
							  "4"
								};
	int ClearNum = 3;

	// Use this for initialization
	public	override	void	Awake()
	{
		base.Awake();
	}
	public	override	void	Start ()
	{
		base.Start();
		stage_group.GetGimmicEvent("Door").DownEvent          = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent     = DoorClearTap;
		stage_group.GetGimmicEvent("GoBtn1").DownEvent        = GoBtn1Tap;
		stage_group.GetGimmicEvent("st2Box").DownEvent        = st2BoxUp;
		stage_group.GetGimmicEvent("st2Hint").DownEvent       = st2HintUp;
		stage_group.GetGimmicEvent("DoorTenkey").DownEvent    = DoorTenkeyUp;
		gimmic_group.GetGimmicEvent("Box0").DownEvent         = Box0Tap;
		gimmic_group.GetGimmicEvent("Hint").DownEvent         = HintTap;
		gimmic_group.GetGimmicEvent("Btn0").DownEvent         = BtnTap0;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent         = BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent         = BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent         = BtnTap3;
		gimmic_group.GetGimmicEvent("Btn4").DownEvent         = BtnTap4;
		gimmic_group.GetGimmicEvent("Btn5").DownEvent         = BtnTap5;
		gimmic_group.GetGimmicEvent("Item0").DownEvent        = ItemGet0;

		toolB.ForcingStageMove(1);
	}
		public	override	void	StartFeadEnd()
	{
	}
	public	override	void	TextUnDisp(int OldTextNo)
	{
	}
	public override void DoorAnimeEnd()
	{
		// Enabled only after the door animation, so the stage cannot be cleared before the door
		// has opened.
		DoorClear.enabled = true;
	}
	void DoorClearTap()
	{
		// Turned off before StageClear starts so it runs only once.
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}
	void DoorTap()
	{
		AudioController.Play("ドア開ける");
		// Keeps the animation from replaying on repeated taps.
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}
	void GoBtn1Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn1");
	}
	void st2BoxUp()
	{
	}
	void st2HintUp()
	{
		NGUIManager.Instance.TextDisp(06);
	}
	void DoorTenkeyUp()
	{
	}
	void HintTap()
	{
		bool flg = false;
		// True if any selected inventory slot holds the plate; ItemPushFlg and SpriteName are
		// indexed up to ItemBox's length.
		for(int i = 0;i < toolT.ItemBox.Length;i++){
			if(toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_st_2_plate_s"){
				flg = true;
			}
		}
		if(flg){
			NGUIManager.Instance.ItemDelete("item_st_2_plate_s");
			// The hint collider is turned off so the plate can only be used once.
			HintObj.enabled = false;
			Plate.SetActive(true);
		}
	}
	void Box0Tap()
	{
		AudioController.Play("箱開ける");
		BoxUp[0].SetActive(false);
		BoxUp[1].SetActive(true);
		st2Box.sprite = BoxSpritre;
	}
	void BtnTap(int No)
	{
		AudioController.Play("テンキー");
		// Toggles this button's overlay; the lit overlays form the current selection.
		if(Gray[No].enabled){
			Gray[No].enabled = false;
		}else{
			Gray[No].enabled = true;
		}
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
		// With exactly 3 lit, tapping 4, 0, 1 fills the slots as 0, 1, 4 and all three match;
		// lighting 0, 1, 5 matches only two and does nothing.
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
			if(StringMatchCnt == ClearNum){
				// On success every button is locked so the pattern stays solved, the door collider
				// is enabled so DoorTap can run, and DoorTenkey stops responding.
				for(int l = 0;l < Btn.Length;l++){
					Btn[l].GetComponent<Collider2D>().enabled = false;
				}
				AudioController.Play("クリア");
				Door.GetComponent<Collider2D>().enabled = true;
				DoorTenkey.enabled = false;
				Face.sprite = FaceSprite;
				NGUIManager.Instance.TextDisp(08);
			}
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
	void BtnTap4()
	{
		BtnTap(4);
	}
	void BtnTap5()
	{
		BtnTap(5);
	}
	void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st_2_plate_s");
		NGUIManager.Instance.TextDisp(07);
	}
}
