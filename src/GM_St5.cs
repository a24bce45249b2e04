/*
 * Runs one stage's puzzle: two statues toggle between two positions, and how many are toggled on
 * sets how dark a black overlay gets and whether the stairs appear and can be tapped. The stairs
 * are then opened by tapping them with the knife item selected, which uses it up and cross-fades
 * the closed and open stair sprites. Both tap handlers and Mawaru_Flash share mawaru_r_flg and
 * mawaru_l_flg, so each flag is flipped before its coroutines start.
 */
using UnityEngine;
using System.Collections;

public class GM_St5 : GM_Base {

	[SerializeField]
	private SpriteRenderer[] Item;
	
	[SerializeField]
	private GameObject[] BoxUpObj;

	[SerializeField]
	private SpriteRenderer BoxObj;

	[SerializeField]
	private Sprite BoxSprite;

	[SerializeField]
	private SpriteRenderer BlackBg;

	[SerializeField]
	private SpriteRenderer Mawaru_R;

	[SerializeField]
	private SpriteRenderer Mawaru_L;

	[SerializeField]
	private SpriteRenderer Flash_R;

	[SerializeField]
	private SpriteRenderer Flash_L;

	[SerializeField]
	private SpriteRenderer Stairs;

	[SerializeField]
	private SpriteRenderer[] StairsUp;

	[SerializeField]
	private SpriteRenderer StairsOpen;

	[SerializeField]
	private SpriteRenderer Knife;

	/// <summary>
	/// True while the right statue is toggled on; Mawaru_Flash reads it together with mawaru_l_flg
	/// to count how many statues are on.
	/// </summary>
	bool mawaru_r_flg;
	bool mawaru_l_flg;

	public override void Awake () {
		base.Awake();
	}
	// Use this for initialization
	public override void Start () {
		base.Start();
		// Each name is looked up in stage_group or gimmic_group, and the assigned method runs when
		// that object is pressed.
		stage_group.GetGimmicEvent("GoBtn1").DownEvent = GoBtn1Tap;
		stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;
		stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;
		stage_group.GetGimmicEvent("GoBtn5").DownEvent = GoBtn5Tap;
		stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;
		gimmic_group.GetGimmicEvent("Box0").DownEvent = BoxTap0;
		stage_group.GetGimmicEvent("Mawaru_R").DownEvent = Mawaru_RTap;
		stage_group.GetGimmicEvent("Mawaru_L").DownEvent = Mawaru_LTap;
		stage_group.GetGimmicEvent("Stairs").DownEvent = StairsTap;
		gimmic_group.GetGimmicEvent("Stairs0").DownEvent = Stairs0Tap;
		gimmic_group.GetGimmicEvent("Stairs1").DownEvent = Stairs1Tap;
		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		// ItemGet1 stores this value, so once the collectible is taken it stays hidden on later
		// loads.
		if(PlayerPrefs.GetString("Collection1") == "get"){
			Item[1].gameObject.SetActive(false);
		}
		//強制的にシーン遷移
		toolB.ForcingStageMove(5);
	}
    
	public override void StartFeadEnd () {
	}
	public override void TextUnDisp (int OldTextNo) {
	}


	void GoBtn1Tap(){
		NGUIManager.Instance.StageArrow("GoBtn1");
	}
	void GoBtn2Tap(){
		NGUIManager.Instance.StageArrow("GoBtn2");
	}
	void GoBtn4Tap(){
		NGUIManager.Instance.StageArrow("GoBtn4");
	}
	void GoBtn5Tap(){
		NGUIManager.Instance.StageArrow("GoBtn5");
	}

	void BoxUp(){
	}
	void BoxTap0(){
		AudioController.Play("箱開ける");
		BoxUpObj[0].SetActive(false);
		BoxUpObj[1].SetActive(true);		
		BoxObj.sprite = BoxSprite;
	}

	/// <summary>
	/// Slides the right statue along x over one second to 4.8 when vectol is true or 5.5 when
	/// false. Its collider is off during the slide. Mathf.Lerp clamps t, and the loop runs one
	/// frame past the interval, so the statue ends exactly on the target.
	/// </summary>
	IEnumerator Mawaru_RMove(bool vectol){
		Mawaru_R.GetComponent<Collider2D>().enabled = false;
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;

		Vector3 pos = Mawaru_R.transform.localPosition;
		float targetpos = vectol ? 4.8f : 5.5f;
		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float move = Mathf.Lerp(pos.x, targetpos, diff / interval);
			Mawaru_R.transform.localPosition = new Vector3(move, pos.y, pos.z);
			yield return null;
		}
		Mawaru_R.GetComponent<Collider2D>().enabled = true;
	}
	void Mawaru_RTap(){
		AudioController.Play("像回転");
		// The flag flips before the coroutines start, because both of them and the statue count
		// read the new state.
		if(!mawaru_r_flg){
			mawaru_r_flg = true;
		}else{
			mawaru_r_flg = false;
		}
		StartCoroutine(Mawaru_Flash("Right", mawaru_r_flg));
		StartCoroutine(Mawaru_RMove(mawaru_r_flg));
	}

	/// <summary>
	/// Fades this side's flash in over 1 s when flg is true, or out over 0.5 s when false, and
	/// steps BlackBg between alpha 0, 0.29 and 0.58.
	/// </summary>
	IEnumerator Mawaru_Flash(string vectol, bool flg){
		SpriteRenderer Flash = null;
		if(vectol == "Left"){
			Flash = Flash_L;
		}
		if(vectol == "Right"){
			Flash = Flash_R;
		}
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = flg ? 1.0f : 0.5f;

		// flashcnt counts the statues that are on after the flip.
		int flashcnt = 0;
		if(mawaru_l_flg){
			flashcnt++;
		}
		if(mawaru_r_flg){
			flashcnt++;
		}

		// Turning off with flashcnt 1 means one statue is still on: the overlay goes from 0.58 to
		// 0.29 and the stairs fade out and lose their collider. With flashcnt 0 it goes from 0.29
		// to 0.
		if(!flg){
			float s = flashcnt == 1 ? 0.58f : 0.29f;
			float e = flashcnt == 1 ? 0.29f : 0.0f;
			while(diff <= interval){
				diff = Time.timeSinceLevelLoad - starttime;	
				float alpha = Mathf.Lerp(1f, 0f, diff / interval);
				float alphabg = Mathf.Lerp(s, e, diff / interval);
				Flash.color = new Color(1f, 1f, 1f, alpha);
				BlackBg.color = new Color(0f, 0f, 0f, alphabg);
				if(flashcnt == 1){
					Stairs.color = new Color(1f, 1f, 1f, alpha);
				}
				yield return null;
			}
			if(flashcnt == 1){
				Stairs.GetComponent<Collider2D>().enabled = false;
			}
		}else{
			// Turning on with flashcnt 1 takes the overlay from 0 to 0.29. With flashcnt 2 both
			// statues are on, so it goes from 0.29 to 0.58 and the stairs fade in and become
			// tappable.
			float s = flashcnt == 1 ? 0.0f : 0.29f;
			float e = flashcnt == 1 ? 0.29f : 0.58f;
			while(diff <= interval){
				diff = Time.timeSinceLevelLoad - starttime;	
				float alpha = Mathf.Lerp(0f, 1f, diff / interval);
				float alphabg = Mathf.Lerp(s, e, diff / interval);
				Flash.color = new Color(1f, 1f, 1f, alpha);
				BlackBg.color = new Color(0f, 0f, 0f, alphabg);
				if(flashcnt == 2){
					Stairs.color = new Color(1f, 1f, 1f, alpha);
				}
				yield return null;
			}
			if(flashcnt == 2){
				Stairs.GetComponent<Collider2D>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Same slide for the left statue, with targets 1.6 (on) and 0.9 (off).
	/// </summary>
	IEnumerator Mawaru_LMove(bool vectol){
		Mawaru_L.GetComponent<Collider2D>().enabled = false;
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;

		Vector3 pos = Mawaru_L.transform.localPosition;
		float targetpos = vectol ? 1.6f : 0.9f;
		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float move = Mathf.Lerp(pos.x, targetpos, diff / interval);
			Mawaru_L.transform.localPosition = new Vector3(move, pos.y, pos.z);
			yield return null;
		}
		Mawaru_L.GetComponent<Collider2D>().enabled = true;
	}
	void Mawaru_LTap(){
		AudioController.Play("像回転");
		if(!mawaru_l_flg){
			mawaru_l_flg = true;
		}else{
			mawaru_l_flg = false;
		}
		StartCoroutine(Mawaru_Flash("Left", mawaru_l_flg));
		StartCoroutine(Mawaru_LMove(mawaru_l_flg));
	}

	void StairsTap(){
	}
	/// <summary>
	/// Hides the close button, waits 0.5 s, then over 0.5 s turns the knife from 0 to -40 degrees
	/// while fading it and the closed stairs out and the open stairs in. Afterwards StairsUp[1] and
	/// StairsOpen are enabled.
	/// </summary>
	IEnumerator StairsFade(){
		StairsUp[0].GetComponent<Collider2D>().enabled = false;
		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		//開始時間
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		while(diff <= interval){
			diff = Time.timeSinceLevelLoad - starttime;	
			float alpha0 = Mathf.Lerp(0f, 1f, diff / interval);
			float alpha1 = Mathf.Lerp(1f, 0f, diff / interval);
			
			float rote = Mathf.Lerp(0, -40, diff / interval);
			Knife.transform.localRotation = Quaternion.Euler(0, 0, rote);
			Knife.color = new Color(1f, 1f, 1f, alpha1);
			StairsUp[0].color = new Color(1f, 1f, 1f, alpha1);
			StairsUp[1].color = new Color(1f, 1f, 1f, alpha0);
			yield return null;
		}
		toolB.UpCloseBtn.SetActive(true);
		StairsUp[1].GetComponent<Collider2D>().enabled = true;
		StairsOpen.enabled = true;
	}
	void Stairs0Tap(){
		// The knife counts only if it is the pushed (selected) inventory slot.
		bool itemflg = false;
		for(int i = 0; i < toolT.ItemBox.Length; i++){
			if(toolT.ItemPushFlg[i] == true && toolT.SpriteName[i] == "item_st5_knife_s"){
				itemflg = true;
			}	
		}
		if(itemflg){
			AudioController.Play("クリア");
			NGUIManager.Instance.ItemDelete("item_st5_knife_s");
			Knife.enabled = true;
			StartCoroutine(StairsFade());
		}
	}
	void Stairs1Tap(){
		// StairsUp[1]'s collider is disabled before StairsAnime starts, so taps on it stop
		// reaching this handler.
		StairsUp[1].GetComponent<Collider2D>().enabled = false;
		StartCoroutine(StairsAnime());
	}
	void ItemGet0(){
		Item[0].gameObject.SetActive(false);
		// This is the item name that Stairs0Tap checks for and consumes.
		NGUIManager.Instance.ItemGet("item_st5_knife_s");
		NGUIManager.Instance.TextDisp(19);
	}
	void ItemGet1(){
		AudioController.Play("アイテムゲット");
		PlayerPrefs.SetString("Collection1", "get");
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.TextDisp(1);
	}
}
