/*
 * Runs one puzzle stage. Start binds tap handlers on the stage, gimmick and item-gimmick groups to
 * the private methods below. Picking up the knife lets the player cut the rope off the box, which
 * opens the box and lets a gem be placed to reveal a hint. Nine keypad buttons toggle gray
 * overlays, and the right set of five opens the stairs. Rope.enabled, the gem's collider and the
 * Gray[] flags hold the stage state that the handlers read.
 */
using UnityEngine;
using System.Collections;

public class GM_St17 : GM_Base {

	
	[SerializeField]private SpriteRenderer[] Item;					// items
	[SerializeField]private SpriteRenderer Stairs;					// ダミーの階段
	[SerializeField]private SpriteRenderer[] StairsUpObj;			// 階段アップの画像
	[SerializeField]private SpriteRenderer TenkeyObj;				// 暗号表示の画像
	[SerializeField]private SpriteRenderer Rope;					// ロープ
	[SerializeField]private GameObject[] BoxUpObj;					// 箱アップの画像
	[SerializeField]private SpriteRenderer BoxObj;					// 置く用の箱の画像
	[SerializeField]private Sprite BoxSprite;						// 箱のスプライト画像
	[SerializeField]private GameObject[] CoffinObj;					// 小箱アップの画像
	[SerializeField]private GameObject[] KnifeObj;					// ナイフアップの画像
	[SerializeField]private SpriteRenderer GemObj;					// 配置する宝石
	[SerializeField]private SpriteRenderer[] HintFlash;				// ヒントを見れるタイミングからの画像
	[SerializeField]private GameObject[] Btn;						// ボタン
	[SerializeField]private SpriteRenderer[] Gray;					// 灰色の画像
	[SerializeField]private SpriteRenderer StairsOpen;				// 階段開いた画像
	[SerializeField]private SpriteRenderer InputSpritre;			// インプットした時の画像

	/// <summary>
	/// Rebuilt on every keypad tap from the indices of the gray buttons, in ascending index order.
	/// </summary>
	private string[] Solvestring = new string[5]{"","","","","",};	// 回答用の配列
	/// <summary>
	/// Compared position by position with Solvestring, so the gray buttons must be exactly indices
	/// 1, 2, 4, 6 and 8.
	/// </summary>
	private string[] AnswerString = new string[5]{"1","2","4","6","8",};// 答えの配列
	/// <summary>
	/// Number of gray buttons needed to check the answer; it equals the length of both arrays, so
	/// the fill loop in BtnTap cannot overrun Solvestring.
	/// </summary>
	private int ClearNum = 5;										// クリアに必要なボタンを押した数

	// Awake is called when the script instance is being loaded.
	public override void Awake () {
		base.Awake ();
	}
	// Start is called just before any of the Update methods is called the first time.
	public override void Start () {
		base.Start ();
		
		// =====ステージ状のギミックはステージ名のあとにギミック名を追加して記述=====
		stage_group.GetGimmicEvent("GoBtn3").DownEvent					= GoBtn3Tap;
		stage_group.GetGimmicEvent("GoBtn4").DownEvent					= GoBtn4Tap;
		stage_group.GetGimmicEvent("GoBtn5").DownEvent					= GoBtn5Tap;
		stage_group.GetGimmicEvent("GoBtn6").DownEvent					= GoBtn6Tap;
		stage_group.GetGimmicEvent("Box").DownEvent						= BoxUp;
		stage_group.GetGimmicEvent("Coffin").DownEvent					= CoffinUp;
		stage_group.GetGimmicEvent("Hint").DownEvent					= HintUp;
		stage_group.GetGimmicEvent("Stairs").DownEvent					= StairsUp;
		gimmic_group.GetGimmicEvent("Coffin0").DownEvent 				= Coffin0Tap;
		gimmic_group.GetGimmicEvent("Box0").DownEvent 					= Box0Tap;
		gimmic_group.GetGimmicEvent("Box1").DownEvent 					= Box1Tap;
		gimmic_group.GetGimmicEvent("Gem").DownEvent 					= GemTap;
		gimmic_group.GetGimmicEvent("Stairs0").DownEvent 				= TenkeyUp;
		gimmic_group.GetGimmicEvent("Btn0").DownEvent 					= BtnTap0;
		gimmic_group.GetGimmicEvent("Btn1").DownEvent 					= BtnTap1;
		gimmic_group.GetGimmicEvent("Btn2").DownEvent 					= BtnTap2;
		gimmic_group.GetGimmicEvent("Btn3").DownEvent 					= BtnTap3;
		gimmic_group.GetGimmicEvent("Btn4").DownEvent 					= BtnTap4;
		gimmic_group.GetGimmicEvent("Btn5").DownEvent 					= BtnTap5;
		gimmic_group.GetGimmicEvent("Btn6").DownEvent 					= BtnTap6;
		gimmic_group.GetGimmicEvent("Btn7").DownEvent 					= BtnTap7;
		gimmic_group.GetGimmicEvent("Btn8").DownEvent 					= BtnTap8;
		gimmic_group.GetGimmicEvent("Stairs1").DownEvent 				= Stairs1Tap;
		// ===== アイテムに関するものはギミック名の後に_itemnameを記述=====
		gimmic_group.GetGimmicEvent("Item0").DownEvent 					= ItemGet0;
		gimmic_item_group.GetGimmicEvent("Knife0").DownEvent 			= ItemGet1;
		// Runs after every handler above has been registered.
		toolB.ForcingStageMove(6);
	}
	public override void StartFeadEnd(){
	}
	public override void TextUnDisp(int OldTextNo ){
	}
	private void GoBtn3Tap(){
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn3");
	}
	private void GoBtn4Tap(){
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");
	}
	private void GoBtn5Tap(){
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn5");
	}
	private void GoBtn6Tap(){
		Singleton<NGUIManager>.Instance.StageArrow("GoBtn6");
	}
	private void BoxUp(){
		// Text 61 is shown only while the rope still ties the box.
		if(Rope.enabled){
			Singleton<NGUIManager>.Instance.TextDisp(61);
		}
	}
	/// <summary>
	/// Fades the rope out over 0.4 s. The box collider is off during the fade so the box cannot be
	/// tapped again. At diff 0.2, alpha is 0.5. On the last frame diff can pass 0.4, but Mathf.Lerp
	/// clamps t to 1, so alpha ends at 0.
	/// </summary>
	private IEnumerator RopeUnDisp(){
		BoxUpObj[0].GetComponent<Collider2D>().enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff= Time.timeSinceLevelLoad-starttime;
		float interval= 0.4f;
		while(diff<=interval){
			diff= Time.timeSinceLevelLoad-starttime;
			//現在時間が●秒までいったら終了させる
			float alpha = Mathf.Lerp (1.0f, 0.0f, diff/interval);
			Rope.color = new Color(1.0f,1.0f,1.0f,alpha);
			yield return null;
		}
		BoxUpObj[0].GetComponent<Collider2D>().enabled = true;
		// Turning the rope off switches Box0Tap to its box-opening branch.
		Rope.enabled = false;
		Singleton<NGUIManager>.Instance.TextDisp(63);
	}
	private void Box0Tap(){
		if(Rope.enabled){
			bool itemCheck = false;
			// Scans every slot with no early exit. A slot counts only if it is selected
			// (ItemPushFlg) and holds the knife. If the rope is present and no knife is selected,
			// the tap does nothing.
			for(int a = 0; a < toolT.ItemBox.Length;a++){
				if(toolT.ItemPushFlg[a] && toolT.SpriteName[a] == "item_st17_knife_s"){
					itemCheck = true;
				}
			}
			if(itemCheck){
				AudioController.Play("ナイフ");
				StartCoroutine(RopeUnDisp());
			}
		}else{
			// The rope is gone, so this branch opens the box. It swaps the closed view for the
			// open one and changes the placed box's sprite.
			AudioController.Play("箱開ける");
			BoxUpObj[0].SetActive(false);
			BoxUpObj[1].SetActive(true);
			BoxObj.sprite = BoxSprite;
			Singleton<NGUIManager>.Instance.TextDisp(62);	
		}
	}
	private void Box1Tap(){
		AudioController.Play("アップ");
		BoxUpObj[1].SetActive(false);
		BoxUpObj[2].SetActive(true);
		// The gem collider stays enabled until a gem is placed, so text 64 prompts only before
		// that.
		if(GemObj.GetComponent<Collider2D>().enabled){
			Singleton<NGUIManager>.Instance.TextDisp(64);	
		}
	}
	private void GemTap(){
		bool itemCheck = false;
		for(int a = 0; a < toolT.ItemBox.Length;a++){
			if(toolT.ItemPushFlg[a] && toolT.SpriteName[a] == "item_st17_gem_s"){
				itemCheck = true;
			}
		}
		if(itemCheck){
			AudioController.Play("石置く");
			Singleton<NGUIManager>.Instance.ItemDelete("item_st17_gem_s");
			GemObj.enabled = true;
			// Disabling the collider marks the gem as placed, which stops Box1Tap from showing its
			// prompt again.
			GemObj.GetComponent<Collider2D>().enabled = false;
			StartCoroutine(FlashAnime());
		}else{
			Singleton<NGUIManager>.Instance.TextDisp(65);	
		}
	}
	/// <summary>
	/// Blocks the text-close button and raises FeadCollider while HintFlash[0] fades in over 1 s
	/// after a 0.5 s delay. Input is restored only after HintFlash[1] is shown.
	/// </summary>
	private IEnumerator FlashAnime(){
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("光");
		FeadCollider.SetActive(true);
		Singleton<NGUIManager>.Instance.TextUnDisp();
		// ヒント表示
		float starttime = Time.timeSinceLevelLoad;
		float diff= Time.timeSinceLevelLoad-starttime;
		float interval= 1.0f;
		while(diff<=interval){
			diff= Time.timeSinceLevelLoad-starttime;
			//現在時間が●秒までいったら終了させる
			float alpha = Mathf.Lerp (0.0f, 1.0f, diff/interval);
			HintFlash[0].color = new Color(1.0f,1.0f,1.0f,alpha);
			yield return null;
		}
		HintFlash[1].enabled = true;
		FeadCollider.SetActive(false);
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
	}
	private void CoffinUp(){
		
	}
	private void HintUp(){
		
	}
	private void StairsUp(){
		
	}
	private void Coffin0Tap(){
		AudioController.Play("箱開ける");
		CoffinObj[0].SetActive(false);
		CoffinObj[1].SetActive(true);
	}
	private void TenkeyUp(){
	}
	/// <summary>
	/// Each tap toggles one gray overlay and then re-evaluates the whole keypad from scratch, so
	/// tap order does not matter. For example, with 1, 2, 4, 6 and 8 gray, Solvestring becomes
	/// {"1","2","4","6","8"} and all 5 entries match. With six buttons gray, GrayFlgCnt is 6 and
	/// nothing is checked.
	/// </summary>
	private void BtnTap(int No){
		AudioController.Play("テンキー");
		if(Gray[No].enabled){
			Gray[No].enabled = false;
		}else{
			Gray[No].enabled = true;
		}
		//解答の空文字列化
		for(int a = 0; a < Solvestring.Length; a++){
			Solvestring[a] = string.Empty;
		}
		int GrayFlgCnt = 0;
		int SolveStringCnt = 0;
		int StringMatchCnt = 0;
		//灰色の数がクリア候補数に達した
		for(int a = 0; a < Gray.Length; a++){
			if(Gray[a].enabled){
				GrayFlgCnt++;
			}
		}
		if(GrayFlgCnt == ClearNum){
			//灰色配列を解答配列に入れる
			for(int a = 0; a < Gray.Length; a++){
				if(Gray[a].enabled){
					Solvestring[SolveStringCnt] = a.ToString();
					SolveStringCnt++;
				}
			}
			//解答の配列数に達した
			if(SolveStringCnt == ClearNum){
				//解答配列数と正解配列が一致するか見る
				for(int a = 0; a < Solvestring.Length; a++){
					if(Solvestring[a] == AnswerString[a]){
						StringMatchCnt++;
					}
				}
			}
			//一致数が指定した数値と一致した
			if(StringMatchCnt == ClearNum){
				AudioController.Play("クリア");
				// All buttons are locked on success, so the solved pattern can no longer be
				// toggled away.
				for(int a = 0; a < Btn.Length; a++){
					Btn[a].GetComponent<Collider2D>().enabled = false;
				}
				Singleton<NGUIManager>.Instance.TextDisp(8);
				StartCoroutine(TenkeyClear());
			}
		}
	}
	/// <summary>
	/// Locks both close buttons, waits 0.5 s, closes the "Up" text and the gimmick view, then
	/// crossfades over 1 s. The keypad and closed-stairs images fade out while the open-stairs
	/// images fade in.
	/// </summary>
	private IEnumerator TenkeyClear(){
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		StairsUpObj[0].GetComponent<Collider2D>().enabled = false;
		TextForcingClose("Up");
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		float starttime = Time.timeSinceLevelLoad;
		float diff= Time.timeSinceLevelLoad-starttime;
		float interval= 1.0f;
		while(diff<=interval){
			diff= Time.timeSinceLevelLoad-starttime;
			//現在時間が●秒までいったら終了させる
			float alpha = Mathf.Lerp (0.0f, 1.0f, diff/interval);
			float alph1 = Mathf.Lerp (1.0f, 0.0f, diff/interval);
			TenkeyObj.color = new Color(1.0f,1.0f,1.0f,alph1);
			StairsUpObj[0].color = new Color(1.0f,1.0f,1.0f,alph1);
			StairsUpObj[1].color = new Color(1.0f,1.0f,1.0f,alpha);
			Stairs.color = new Color(1.0f,1.0f,1.0f,alpha);
			yield return null;
		}
		StairsOpen.enabled = true;
		InputSpritre.enabled = false;
		// This collider is what makes Stairs1Tap reachable, so it is enabled only after the
		// crossfade ends.
		StairsUpObj[1].GetComponent<Collider2D>().enabled = true;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;
		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
	}
	/// <summary>
	/// Each of the nine wrappers passes its button index to BtnTap, matching the Btn0–Btn8 names
	/// bound in Start.
	/// </summary>
	private void BtnTap0(){
		BtnTap(0);
	}
	private void BtnTap1(){
		BtnTap(1);
	}
	private void BtnTap2(){
		BtnTap(2);
	}
	private void BtnTap3(){
		BtnTap(3);
	}
	private void BtnTap4(){
		BtnTap(4);
	}
	private void BtnTap5(){
		BtnTap(5);
	}
	private void BtnTap6(){
		BtnTap(6);
	}
	private void BtnTap7(){
		BtnTap(7);
	}
	private void BtnTap8(){
		BtnTap(8);
	}
	public override void GimmicUnDisp(string Name){
		// When the box close-up closes while the gem view is shown, it resets to the open-box view
		// so the next visit starts there.
		if(Name == "BoxUp"){
			if(BoxUpObj[2].activeSelf){
				BoxUpObj[1].SetActive(true);
				BoxUpObj[2].SetActive(false);
			}
		}
	}
	private void Stairs1Tap(){
		// Disabled first so repeated taps cannot start StairsAnime more than once.
		StairsUpObj[1].GetComponent<Collider2D>().enabled = false;
		StartCoroutine(StairsAnime());
	}
	private void ItemGet0(){
		// Gives the knife that Box0Tap looks for.
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_st17_knife_s");
		Singleton<NGUIManager>.Instance.TextDisp(19);	
	}
	private void ItemGet1(){
		// Tapping the knife in the item view swaps its images and gives the gem that GemTap
		// consumes.
		KnifeObj[0].SetActive(false);
		KnifeObj[1].SetActive(true);
		Singleton<NGUIManager>.Instance.ItemGet("item_st17_gem_s");
		Singleton<NGUIManager>.Instance.TextDisp(60);
	}
}
