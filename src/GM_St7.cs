/*
 * Runs a stage whose door is raised by a lever. The chain item, attached at RaverBase, links the
 * lever to the door, and the stone item, placed on Swicth, pulls the lever down. Taking the stone
 * back raises the lever; if the chain is attached it lifts the door too, after which DoorClear
 * replaces the door's tap and starts StageClear. Each item use requires that item to be the pushed
 * inventory slot.
 */
using UnityEngine;
using System.Collections;

public class GM_St7 : GM_Base {
	[SerializeField]
	private Animation Door;

	[SerializeField]
	private Collider2D DoorClear;

	[SerializeField]
	private SpriteRenderer[] Item;

	[SerializeField]
	private GameObject[] BoxUpObj;
	
	[SerializeField]
	private SpriteRenderer BoxObj;

	[SerializeField]
	private Sprite BoxSprite;
	
	[SerializeField]
	private SpriteRenderer Face;

	[SerializeField]
	private Sprite FaceSprite;
	
	[SerializeField]
	private SpriteRenderer Swicth;
	
	[SerializeField]
	private Sprite[] SwicthSprite;
	
	[SerializeField]
	private SpriteRenderer Stone;
	
	[SerializeField]
	private Collider2D RaverBase;
	
	[SerializeField]
	private SpriteRenderer[] RaverChain;
	
	[SerializeField]
	private GameObject GimmicRaver;

	public override void Awake () {
		base.Awake();
	}
	// Use this for initialization
	public override void Start () {
		base.Start();
		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent("DummyDoor").DownEvent = DummyDoorTap;
		stage_group.GetGimmicEvent("GoBtn1").DownEvent = GoBtn1Tap;
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;
		gimmic_group.GetGimmicEvent("BoxUp0").DownEvent = Box0Tap;
		stage_group.GetGimmicEvent("RaverBase").DownEvent = RaverBaseTap;
		stage_group.GetGimmicEvent("Swicth").DownEvent = SwicthTap;
		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;


		//強制的にシーン遷移
		toolB.ForcingStageMove(1);
	}
    
	public override void StartFeadEnd () {
	}
	public override void TextUnDisp (int OldTextNo) {
	}
    
	void DoorClearTap(){
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}
	void DoorTap(){
		NGUIManager.Instance.TextDisp(13);
	}
	void DummyDoorTap(){
		NGUIManager.Instance.TextDisp(35);
	}
	void GoBtn1Tap(){
		NGUIManager.Instance.StageArrow("GoBtn1");	
	}
	void BoxUp(){
	}
	void Box0Tap(){
		// The box needs the selected key item, which is consumed.
		bool itemflg = false;
		for(int i = 0; i < toolT.ItemBox.Length; i++){
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_up_key_s"){
				itemflg = true;
			}	
		}
		if(itemflg){
			AudioController.Play("鍵");
			AudioController.Play("箱開ける");
			NGUIManager.Instance.ItemDelete("item_up_key_s");
			BoxUpObj[0].SetActive(false);
			BoxUpObj[1].SetActive(true);		
			BoxObj.sprite = BoxSprite;
		}
	}
	void RaverBaseTap(){
		bool itemflg = false;
		for(int i = 0; i < toolT.ItemBox.Length; i++){
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_st7_chain_s"){
				itemflg = true;
			}	
		}
		if(itemflg){
			NGUIManager.Instance.ItemDelete("item_st7_chain_s");
			// RaverUp checks whether RaverChain[0] is enabled to decide if the door rises with the
			// lever.
			RaverChain[0].enabled = true;
			RaverChain[1].enabled = true;
		}
	}
	void SwicthTap(){
		// Stone.enabled doubles as the switch state: hidden means empty, shown means the stone is
		// on it.
		if(!Stone.enabled){
			bool itemflg = false;
			for(int i = 0; i < toolT.ItemBox.Length; i++){
				if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_st7_stone_s"){
					itemflg = true;
				}	
			}
			if(itemflg){
				AudioController.Play("石置く");
				// The switch stays untappable until the lever animation ends, which re-enables it.
				Swicth.GetComponent<Collider2D>().enabled = false;
				NGUIManager.Instance.ItemDelete("item_st7_stone_s");
				Stone.enabled = true;
				Swicth.sprite = SwicthSprite[1];
				StartCoroutine(RaverDown());
			}
		}else{
			AudioController.Play("石置く");
			Swicth.GetComponent<Collider2D>().enabled = false;
			Stone.enabled = false;
			Swicth.sprite = SwicthSprite[0];
			// Puts the stone back in the inventory so it can be placed again.
			toolT.FirstItemGet("item_st7_stone_s");
			StartCoroutine(RaverUp());
		}
	}
	/// <summary>
	/// Lowers the lever from y 0.29 to -0.29 over 0.5 s, then unlocks the switch.
	/// </summary>
	IEnumerator RaverDown(){
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float move = Mathf.Lerp(0.29f, -0.29f, diff / interval);
			GimmicRaver.transform.localPosition = new Vector3(0f, move, -0.1f);
			yield return null;
		}
		Swicth.GetComponent<Collider2D>().enabled = true;
	}	
	/// <summary>
	/// Raises the lever from y -0.29 to 0.29 over 0.7 s. With the chain attached, the door also
	/// slides from y 4.36 to 6 at x 3.25 and the chain from -0.95 to -0.25. Then the switch stays
	/// locked, the door collider gives way to DoorClear and the face changes. Without the chain
	/// only the lever moves and the switch unlocks.
	/// </summary>
	IEnumerator RaverUp(){
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.7f;
		if(RaverChain[0].enabled){
			AudioController.Play("ドア開ける");
		}

		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float move = Mathf.Lerp(-0.29f, 0.29f, diff / interval);
			if(RaverChain[0].enabled){
				float move1 = Mathf.Lerp(4.36f, 6f, diff / interval);
				float move2 = Mathf.Lerp(-0.95f, -0.25f, diff / interval);
				Door.transform.localPosition = new Vector3(3.25f, move1, 0f);
				RaverChain[0].transform.localPosition = new Vector3(0f, move2, -0.01f);
			}
			GimmicRaver.transform.localPosition = new Vector3(0f, move, -0.1f);
			yield return null;
		}
		if(RaverChain[0].enabled){
			Swicth.GetComponent<Collider2D>().enabled = false;
			Face.sprite = FaceSprite;
			Door.GetComponent<Collider2D>().enabled = false;
			DoorClear.enabled = true;
		}else{
			Swicth.GetComponent<Collider2D>().enabled = true;
		}
	}
	void ItemGet0(){
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_up_key_s");
		NGUIManager.Instance.TextDisp(16);
	}
	void ItemGet1(){
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st7_stone_s");
		NGUIManager.Instance.TextDisp(24);
	}
	void ItemGet2(){
		Item[2].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_st7_chain_s");
		NGUIManager.Instance.TextDisp(25);
	}
}
