/*
 * Runs a door stage. Start binds tap handlers and records each panel's starting local position.
 * Placing the board item reveals a stack of four panels that are reordered by tapping two in turn
 * to swap them. Once the panels read 3, 0, 1, 2 from top to bottom, the door collider is enabled
 * and DoorTenkey is disabled. Tapping the door plays its animation, DoorAnimeEnd enables
 * DoorClear, and tapping that starts StageClear.
 */
using UnityEngine;

public class GM_St18 : GM_Base {

	[SerializeField]private Animation Door;						// ドアのアニメーション
	[SerializeField]private Collider2D DoorClear;				// 扉のコライダー
	[SerializeField]private Collider2D DoorTenkey;				// 扉の暗号板
	[SerializeField]private SpriteRenderer[] Item;				// items
	[SerializeField]private SpriteRenderer Board;				// 板
	[SerializeField]private SpriteRenderer Face;				// 仮面
	[SerializeField]private Sprite FaceSprite;					// 仮面スプライト
	[SerializeField]private SpriteRenderer[] Panel;				// スライド
	private Vector3[] PanelPos;									// 元からある位置情報
	private Vector3 StorePos;									// クリックしたオブジェクトの位置情報
	/// <summary>
	/// True after the first tap of a swap pair; StoreNo and StorePos hold that tap's panel index
	/// and pre-nudge position.
	/// </summary>
	private bool PanelChoice;									// 1つ目に選択したのかどうか？
	[SerializeField]private SpriteRenderer DummyBoard;			// 大広間の板
	private string StoreNo = string.Empty;						// クリックしたオブジェクトの情報
	private int[] SolveInt = new int[4];						// 解答用
	private int[] AnswerInt = new int[4]{3,0,1,2};				// 答え

	// Awake is called when the script instance is being loaded.
	public override void Awake () {
		base.Awake ();
	}
	// Start is called just before any of the Update methods is called the first time.
	public override void Start () {
		base.Start ();
		
		// =====ステージ状のギミックはステージ名のあとにギミック名を追加して記述=====
		stage_group.GetGimmicEvent("Door").DownEvent					= DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent				= DoorClearTap;
		stage_group.GetGimmicEvent("Hand").DownEvent					= HandUp;
		stage_group.GetGimmicEvent("Statue").DownEvent					= StatueUp;
		stage_group.GetGimmicEvent("DoorTenkey").DownEvent				= TenkeyUp;
		gimmic_group.GetGimmicEvent("Board").DownEvent 					= BoardTap;
		gimmic_group.GetGimmicEvent("Panel0").DownEvent 				= PanelTap0;	
		gimmic_group.GetGimmicEvent("Panel1").DownEvent 				= PanelTap1;	
		gimmic_group.GetGimmicEvent("Panel2").DownEvent 				= PanelTap2;	
		gimmic_group.GetGimmicEvent("Panel3").DownEvent 				= PanelTap3;	
		stage_group.GetGimmicEvent("Item0").DownEvent 					= ItemGet0;
		PanelPos = new Vector3[Panel.Length];
		for(int a = 0; a < Panel.Length; a++){
			PanelPos[a] = Panel[a].transform.localPosition;
		}
	}
	public override void StartFeadEnd(){
	}
	public override void TextUnDisp(int OldTextNo ){
	}
	// =============== アニメが終わった ====================
	public override void DoorAnimeEnd(){
		// Enabling DoorClear only in this hook keeps DoorClearTap unreachable before it runs.
		DoorClear.enabled = true;
	}
	private void DoorClearTap(){
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}
	private void DoorTap(){
		AudioController.Play("ドア開ける");
		// Disabled so the door animation cannot be replayed by further taps.
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}
	private void HandUp(){
		AudioController.Play("アップ");
		Singleton<NGUIManager>.Instance.TextDisp(66);
	}
	private void StatueUp(){
		
	}
	private void TenkeyUp(){
	}
	private void PanelTap(int No){
		AudioController.Play("テンキー");
		// On the first tap, the panel is nudged 0.5 right on x only, leaving y unchanged so the
		// row tests below still match exactly.
		if(!PanelChoice){
			PanelChoice = true;
			StoreNo = No.ToString();
			StorePos = Panel[No].transform.localPosition;
			Panel[No].transform.localPosition = new Vector3(StorePos.x + 0.5f,StorePos.y,StorePos.z);
		}else{
			PanelChoice = false;
			// Tapping the same panel again cancels the selection. Otherwise, the first panel takes
			// the second's position and the second takes the first's saved pre-nudge position.
			if(StoreNo == No.ToString()){
				Panel[No].transform.localPosition = StorePos;
			}else{
				Vector3 TweenPos = Panel[No].transform.localPosition;
				Panel[int.Parse(StoreNo)].transform.localPosition  = TweenPos;
				Panel[No].transform.localPosition = StorePos;
				StoreNo = string.Empty;
				StorePos = Vector3.zero;
			}
			// Rows are found by exact float equality on y. This holds only because positions are
			// copied and never computed. Higher rows get higher sortingOrder, and SolveInt records
			// which panel sits in each row, top first.
			for(int a = 0; a < Panel.Length; a++){
				if(Panel[a].transform.localPosition.y == 1.35f){
					Panel[a].sortingOrder = 5;
					SolveInt[0] = a;
				}
				if(Panel[a].transform.localPosition.y == 0.35f){
					Panel[a].sortingOrder = 4;
					SolveInt[1] = a;
				}
				if(Panel[a].transform.localPosition.y == -0.65f){
					Panel[a].sortingOrder = 3;
					SolveInt[2] = a;
				}
				if(Panel[a].transform.localPosition.y == -1.65f){
					Panel[a].sortingOrder = 2;
					SolveInt[3] = a;
				}
			}
			// For example, with panels 3, 0, 1, 2 at y 1.35, 0.35, -0.65 and -1.65, SolveInt
			// equals AnswerInt and count reaches 4.
			int count = 0;
			for(int a = 0; a < SolveInt.Length;a++){
				if(SolveInt[a] == AnswerInt[a]){
					count++;
				}
			}
			if(count == AnswerInt.Length){
				AudioController.Play("クリア");
				// On success, the panels are locked, the door becomes tappable, the keypad
				// collider is turned off and the face sprite changes.
				for(int a = 0; a < Panel.Length; a++){
					Panel[a].GetComponent<Collider2D>().enabled = false;
				}
				Door.GetComponent<Collider2D>().enabled = true;
				DoorTenkey.enabled = false;
				Singleton<NGUIManager>.Instance.TextDisp(8);
				Face.sprite = FaceSprite;
			}
		}
	}
	private void PanelTap0(){
		PanelTap(0);
	}
	private void PanelTap1(){
		PanelTap(1);
	}
	private void PanelTap2(){
		PanelTap(2);
	}
	private void PanelTap3(){
		PanelTap(3);
	}
	private void BoardTap(){
		bool itemCheck = false;
		// Needs the board item both held and selected. If it is not selected, the tap does
		// nothing, with no message.
		for(int a = 0; a < toolT.ItemBox.Length;a++){
			if(toolT.ItemPushFlg[a] && toolT.SpriteName[a] == "item_st18_board_s"){
				itemCheck = true;
			}
		}
		if(itemCheck){
			AudioController.Play("石置く");
			Singleton<NGUIManager>.Instance.ItemDelete("item_st18_board_s");
			Board.enabled = true;
			DummyBoard.enabled = true;
			// Disabled so the board cannot be placed twice; DummyBoard shows it in the hall view
			// too.
			Board.GetComponent<Collider2D>().enabled = false;
			Singleton<NGUIManager>.Instance.TextDisp(67);	
		}
	}
	private void ItemGet0(){
		// Gives the board item that BoardTap consumes.
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_st18_board_s");
		Singleton<NGUIManager>.Instance.TextDisp(57);	
	}
}
