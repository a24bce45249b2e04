/*
 * Runs a stage whose exit is unlocked by a three-needle dial. Each button advances its needle
 * through twelve angles, and matching all three target positions fades the spear away and makes
 * the door tappable. Tapping the door plays its animation, DoorAnimeEnd enables DoorClear, and
 * tapping DoorClear starts StageClear. Separately, the selected knife item opens a shell whose
 * inner button swaps the spear's sprite and objects.
 */
using UnityEngine;
using System.Collections;

public class GM_St6 : GM_Base {
	[SerializeField]
	private Animation Door;

	[SerializeField]
	private Collider2D DoorClear;

	[SerializeField]
	private SpriteRenderer[] Item;

	[SerializeField]
	private GameObject[] ShellUpObj;
	
	[SerializeField]
	private SpriteRenderer BoxObj;

	[SerializeField]
	private Sprite BoxSprite;
	
	[SerializeField]
	private GameObject[] BoxUpObj;

	[SerializeField]
	private SpriteRenderer Spear;

	[SerializeField]
	private Sprite SpearSprite;

	[SerializeField]
	private GameObject[] SpearObj;

	[SerializeField]
	private SpriteRenderer Face;

	[SerializeField]
	private Sprite FaceSprite;

	[SerializeField]
	private GameObject[] Needle;
	
	[SerializeField]
	private Collider2D[] NeedleBtn;
	
	/// <summary>
	/// Needle angles in degrees, each 30 degrees clockwise of the previous one: index 0 is -90 and
	/// index 9 is 0.
	/// </summary>
	int[] NeedleRoteInt = {-90, -120, -150, 180, 150, 120, 90, 60, 30, 0, -30, -60};
	/// <summary>
	/// Current index into NeedleRoteInt for each needle; all start at 0.
	/// </summary>
	public int[] NeedleStoreInt = new int[3];
	/// <summary>
	/// Target indices, so the targets are needle 0 at 120, needle 1 at 60 and needle 2 at -90
	/// degrees.
	/// </summary>
	int[] NeedleClearCheckInt = {6,8,0};

	public override void Awake () {
		base.Awake();
	}
	// Use this for initialization
	public override void Start () {
		base.Start();
		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent("DummyDoor").DownEvent = DummyDoorTap;
		stage_group.GetGimmicEvent("Ido").DownEvent = IdoUp;
		stage_group.GetGimmicEvent("Clock").DownEvent = ClockUp;
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;
		stage_group.GetGimmicEvent("Spear").DownEvent = SpearUp;
		gimmic_group.GetGimmicEvent("Shell").DownEvent = ShellUp;
		gimmic_group.GetGimmicEvent("ShellUp0").DownEvent = ShellTap0;
		gimmic_group.GetGimmicEvent("ShellUp1").DownEvent = ShellTap1;
		gimmic_group.GetGimmicEvent("Box0").DownEvent = Box0Tap;
		gimmic_group.GetGimmicEvent("NeedleBtn0").DownEvent = NeedleBtn0Tap;
		gimmic_group.GetGimmicEvent("NeedleBtn1").DownEvent = NeedleBtn1Tap;
		gimmic_group.GetGimmicEvent("NeedleBtn2").DownEvent = NeedleBtn2Tap;
		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
	}
    
	public override void StartFeadEnd () {
	}
	public override void TextUnDisp (int OldTextNo) {
	}
    
	/// <summary>
	/// DoorClear is enabled only after the door animation has finished.
	/// </summary>
	public override void DoorAnimeEnd () {
		DoorClear.enabled = true;
	}

	void DoorClearTap(){
		DoorClear.enabled = false;
		StartCoroutine(StageClear());
	}
	void DoorTap(){
		AudioController.Play("ドア開ける");
		Door.GetComponent<Collider2D>().enabled = false;
		Door.Play();
	}
	void DummyDoorTap(){
		NGUIManager.Instance.TextDisp(35);
	}

	void IdoUp(){
	}
	void ClockUp(){
	}
	void BoxUp(){
	}
	void SpearUp(){
		NGUIManager.Instance.TextDisp(23);
	}

	void Box0Tap(){
		AudioController.Play("箱開ける");
		BoxUpObj[0].SetActive(false);
		BoxUpObj[1].SetActive(true);		
		BoxObj.sprite = BoxSprite;
	}
	void ShellUp(){
		if(ShellUpObj[0].activeSelf){
			NGUIManager.Instance.TextDisp(20);
		}
	}
	void ShellTap0(){
		// Only a knife in the pushed inventory slot opens the shell, and it is used up.
		bool itemflg = false;
		for(int i = 0; i < toolT.ItemBox.Length; i++){
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_st5_knife_s"){
				itemflg = true;
			}	
		}
		if(itemflg){
			NGUIManager.Instance.ItemDelete("item_st5_knife_s");
			ShellUpObj[0].SetActive(false);
			ShellUpObj[1].SetActive(true);		
			NGUIManager.Instance.TextDisp(21);
		}
	}
	void ShellTap1(){
		AudioController.Play("ボタン");
		ShellUpObj[1].GetComponent<Collider2D>().enabled = false;
		Spear.sprite = SpearSprite;
		SpearObj[0].SetActive(false);
		SpearObj[1].SetActive(true);		
		NGUIManager.Instance.TextDisp(22);
	}

	/// <summary>
	/// Advances one needle. After index 11 the value reaches 12, the array length, and resets to 0,
	/// so the needle returns to -90 degrees. The clear check runs after every press.
	/// </summary>
	void NeedleBtnTap(int No){
		AudioController.Play("テンキー");
		NeedleStoreInt[No]++;
		if(NeedleStoreInt[No] == NeedleRoteInt.Length){
			NeedleStoreInt[No] = 0;
		}
		Needle[No].transform.localRotation = Quaternion.Euler(0, 0, NeedleRoteInt[NeedleStoreInt[No]]);
		NeedleCleraCheck();
	}

	void NeedleCleraCheck(){
		int cnt = 0;
		for(int i = 0; i < NeedleClearCheckInt.Length; i++){
			if(NeedleClearCheckInt[i] == NeedleStoreInt[i]){
				 cnt++;
			}	
		}
		// All three match: the buttons are locked and the text close button is hidden for the
		// sequence.
		if(cnt == NeedleClearCheckInt.Length){
			for(int j = 0; j < NeedleBtn.Length; j++){
				NeedleBtn[j].enabled = false;
			}
			AudioController.Play("クリア");
			NGUIManager.Instance.TextDisp(8);
			toolB.TextCloseBtn.SetActive(false);
			StartCoroutine(SpearClearFade());
		}
	}
	/// <summary>
	/// Waits 0.5 s, closes the text, fades the spear out over one second, then changes the face
	/// sprite and re-enables the door's collider.
	/// </summary>
	IEnumerator SpearClearFade(){
		Spear.GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds(0.5f);
		NGUIManager.Instance.TextUnDisp();
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;
		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			Spear.SetColor(alpha);
			yield return null;
		}
		Face.sprite = FaceSprite;
		Door.GetComponent<Collider2D>().enabled = true;
	}
	void NeedleBtn0Tap(){
		NeedleBtnTap(0);		
	}
	void NeedleBtn1Tap(){
		NeedleBtnTap(1);		
	}
	void NeedleBtn2Tap(){
		NeedleBtnTap(2);		
	}	
	void ItemGet0(){
		Item[0].gameObject.SetActive(false);
		// This gives the same knife name that ShellTap0 requires.
		NGUIManager.Instance.ItemGet("item_st5_knife_s");
		NGUIManager.Instance.TextDisp(19);
	}
}
