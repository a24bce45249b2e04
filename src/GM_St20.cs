/*
 * Runs a stage in which Start binds named gimmicks to handlers and hides the collection item if
 * PlayerPrefs already records it. A coffin opens in two taps to expose the ring item. A keypad
 * numbered 1 to 9 cross-fades into open stairs once exactly 4, 5 and 7 are lit. IsekiUp and
 * GimmicUnDisp set and clear UpForm, which Update combines with Form.BtnOn to stop or restart the
 * particle systems.
 */
using UnityEngine;
using System.Collections;
public partial class GM_St20 : GM_Base
{
	[SerializeField]
	private SpriteRenderer[] Item;
	[SerializeField]
	private GameObject[] CoffinUpObj;
	/// <summary>
	/// Its BtnOn is polled every frame by Update.
	/// </summary>
	[SerializeField]
	private st20_form Form;
	[SerializeField]
	private ParticleSystem[] FormObj;
	/// <summary>
	/// UpForm is true from IsekiUp until GimmicUnDisp receives "IsekiUp".
	/// </summary>
	private bool UpForm;
	/// <summary>
	/// Records that Update has stopped the particles, so Update acts only when the state changes.
	/// </summary>
	private bool SwicthForm;
	[SerializeField]
	private SpriteRenderer Stairs;
	[SerializeField]
	private SpriteRenderer[] StairsUpObj;
	[SerializeField]
	private SpriteRenderer TenkeyObj;
	[SerializeField]
	private GameObject[] Btn;
	[SerializeField]
	private SpriteRenderer[] Gray;
	[SerializeField]
	private GameObject[] BoxUpObj;
	[SerializeField]
	private SpriteRenderer BoxObj;
	[SerializeField]
	private Sprite BoxSprite;
	[SerializeField]
	private SpriteRenderer StairsOpen;
	[SerializeField]
	private SpriteRenderer InputSpritre;

	string[] Solvestring = { string.Empty , 
							 string.Empty , 
							 string.Empty 
								};
	/// <summary>
	/// Button numbers, not array indices: BtnTap stores k+1, so this needs Gray[3], Gray[4] and
	/// Gray[6] lit and no others.
	/// </summary>
	string[] AnswerString = { "4" ,
							  "5" , 
							  "7"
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
		stage_group.GetGimmicEvent("Coffin").DownEvent   = CoffinUp;
		gimmic_group.GetGimmicEvent("Coffin0").DownEvent = CoffinTap0;
		gimmic_group.GetGimmicEvent("Coffin1").DownEvent = CoffinTap1;
		stage_group.GetGimmicEvent("Iseki").DownEvent    = IsekiUp;
		stage_group.GetGimmicEvent("Stairs").DownEvent   = StairsUp;
		gimmic_group.GetGimmicEvent("Stairs0").DownEvent = TenkeyUp;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent    = BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent    = BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent    = BtnTap3;
		gimmic_group.GetGimmicEvent("Btn4").DownEvent    = BtnTap4;
		gimmic_group.GetGimmicEvent("Btn5").DownEvent    = BtnTap5;
		gimmic_group.GetGimmicEvent("Btn6").DownEvent    = BtnTap6;
		gimmic_group.GetGimmicEvent("Btn7").DownEvent    = BtnTap7;
		gimmic_group.GetGimmicEvent("Btn8").DownEvent    = BtnTap8;
		gimmic_group.GetGimmicEvent("Btn9").DownEvent    = BtnTap9;
		stage_group.GetGimmicEvent("GoBtn2").DownEvent   = GoBtn2Tap;
		stage_group.GetGimmicEvent("GoBtn4").DownEvent   = GoBtn4Tap;
		stage_group.GetGimmicEvent("Box").DownEvent      = BoxUp;
		gimmic_group.GetGimmicEvent("Box0").DownEvent    = Box0Tap;
		gimmic_group.GetGimmicEvent("Stairs1").DownEvent = Stairs1Tap;
		gimmic_group.GetGimmicEvent("Item0").DownEvent   = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent   = ItemGet1;
		// Collection4 persists through PlayerPrefs, so once ItemGet1 has stored "get", the
		// collection item stays hidden on later loads.
		if(PlayerPrefs.GetString("Collection4") == "get"){
			Item[1].gameObject.SetActive(false);
		}
		toolB.ForcingStageMove(4);
	}
	public	override	void	StartFeadEnd()
	{
	}
	public	override	void	TextUnDisp(int OldTextNo)
	{
	}
	void GoBtn2Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn2");
	}
	void GoBtn4Tap()
	{
		NGUIManager.Instance.StageArrow("GoBtn4");
	}
	void BoxUp()
	{
	}
	void Box0Tap()
	{
		AudioController.Play("箱開ける");
		BoxUpObj[0].SetActive(false);
		BoxUpObj[1].SetActive(true);
		BoxObj.sprite = BoxSprite;
	}
	void CoffinUp()
	{
	}
	void CoffinTap0()
	{
		AudioController.Play("箱開ける");
		CoffinUpObj[0].SetActive(false);
		CoffinUpObj[1].SetActive(true);
	}
	void CoffinTap1()
	{
		// The second tap hides the open coffin's sprite, shows the third object and makes Item[0]
		// both visible and tappable, so the ring can be taken.
		CoffinUpObj[1].GetComponent<SpriteRenderer>().enabled = false;
		CoffinUpObj[2].SetActive(true);
		Item[0].GetComponent<Collider2D>().enabled = true;
		Item[0].enabled = true;
	}
	void IsekiUp()
	{
		UpForm = true;
		// Only FormObj[2] is started here; Update's restart branch plays only FormObj[0] and
		// FormObj[1].
		FormObj[2].Play();
	}
	void Update()
	{
		// Stops all three systems on the frame Form.BtnOn and UpForm are both true. When either
		// later turns false, FormObj[0] and FormObj[1] play again, and SwicthForm keeps each
		// branch from repeating every frame.
		if(Form.BtnOn && UpForm){
			if(!SwicthForm){
				SwicthForm = true;
				FormObj[0].Stop();
				FormObj[1].Stop();
				FormObj[2].Stop();
			}
		}else{
			if(SwicthForm){
				SwicthForm = false;
				FormObj[0].Play();
				FormObj[1].Play();
			}
		}
	}
	void StairsUp()
	{
	}
	void TenkeyUp()
	{
	}
	void BtnTap(int No)
	{
		AudioController.Play("テンキー");
		// Buttons are numbered from 1, so No-1 indexes Gray: BtnTap4 toggles Gray[3].
		if(Gray[No-1].enabled){
			Gray[No-1].enabled = false;
		}else{
			Gray[No-1].enabled = true;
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
		if(GrayFlgCnt == ClearNum){
			for(int k = 0; k < Gray.Length; k++){
				if(Gray[k].enabled){
					// k+1 turns the index back into the button number so it can be compared with
					// AnswerString.
					Solvestring[SolveStringCnt] = (k+1).ToString();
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
			// With 4, 5 and 7 lit, the slots read 4, 5, 7 and all three match; every button is
			// then locked before the stairs sequence starts.
			if(StringMatchCnt == ClearNum){
				AudioController.Play("クリア");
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
		// Both close buttons stay locked through the wait and the 1 s fade and are released only
		// at the end, so the view cannot be closed halfway.
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		// StairsUpObj[0]'s collider is turned off before it fades out, so it cannot be tapped
		// during or after the fade.
		StairsUpObj[0].GetComponent<Collider2D>().enabled = false;
		TextForcingClose("Up");
		NGUIManager.Instance.GimmicUnDisp();
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;
		// Over 1 s, TenkeyObj and StairsUpObj[0] fade out while StairsUpObj[1] and Stairs fade in.
		// At 0.5 s all four sit at alpha 0.5, and Lerp's clamping leaves 0 and 1 on the last
		// frame.
		while(diff <= interval)
		{
		diff = Time.timeSinceLevelLoad - starttime;
		float alpha = Mathf.Lerp(0f, 1f, diff / interval);
		float alph1 = Mathf.Lerp(1f, 0f, diff / interval);
		TenkeyObj.color = new Color(1f, 1f, 1f, alph1);
		StairsUpObj[0].color = new Color(1f, 1f, 1f, alph1);
		StairsUpObj[1].color = new Color(1f, 1f, 1f, alpha);
		Stairs.color = new Color(1f, 1f, 1f, alpha);
		yield return null;
		}
		StairsOpen.enabled = true;
		InputSpritre.enabled = false;
		// Turning on StairsUpObj[1]'s collider lets Stairs1Tap run, and Stairs1Tap turns it off
		// again before starting StairsAnime so that starts only once.
		StairsUpObj[1].GetComponent<Collider2D>().enabled = true;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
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
	void BtnTap9()
	{
		BtnTap(9);
	}
	public override void GimmicUnDisp(string Name)
	{
		// Closing the gimmick named "IsekiUp" drops UpForm, letting Update restart the particles
		// it stopped.
		if(Name == "IsekiUp"){
			UpForm = false;
		}
	}
	void Stairs1Tap()
	{
		StairsUpObj[1].GetComponent<Collider2D>().enabled = false;
		StartCoroutine( StairsAnime() );
	}
	void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st20_ring_s");
		NGUIManager.Instance.TextDisp(74);
	}
	void ItemGet1()
	{
		AudioController.Play("アイテムゲット");
		// Written before the item is hidden so the check in Start hides it on the next load.
		PlayerPrefs.SetString("Collection4","get");
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.TextDisp(1);
	}
}
