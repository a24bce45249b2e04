/*
 * Wires this stage's tap handlers in Start and runs a puzzle chain. Tapping the barnacle a second
 * time fades it out and unlocks the pearl spot. The pearl spot accepts the selected pearl item,
 * which then fades the statue and enables the door collider. DoorTap plays the door animation;
 * DoorAnimeEnd enables DoorClear, whose tap starts StageClear. The PlayerPrefs key Collection0
 * records the collectible, so Item[0] stays hidden on later loads.
 */
using UnityEngine;
using System.Collections;

public class GM_St1 : GM_Base
{
	[SerializeField] private Animation Door;
	[SerializeField] private Collider2D DoorClear;
	[SerializeField] private SpriteRenderer[] Item;
	[SerializeField] private GameObject ShellObj;
	[SerializeField] private SpriteRenderer Barnacle;
	/// <summary>
	/// Counts barnacle taps: a count of 1 shows text 3, and any later tap starts BarnacleFade and
	/// shows text 4.
	/// </summary>
	private int BarnacleCnt;
	[SerializeField] private SpriteRenderer Pearl;
	[SerializeField] private SpriteRenderer Face;
	[SerializeField] private Sprite FaceSprite;
	[SerializeField] private SpriteRenderer Statue; 

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
		stage_group.GetGimmicEvent("Statue").DownEvent = StatueUp;
		stage_group.GetGimmicEvent("Shell").DownEvent = ShellUp;

        gimmic_group.GetGimmicEvent("Barnacle").DownEvent = BarnacleTap;
		gimmic_group.GetGimmicEvent("Pearl").DownEvent = PearlTap;

		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;

		// ItemGet0 writes this key, so a collectible taken in an earlier session stays hidden.
		if(PlayerPrefs.GetString("Collection0") == "get")
		{
			Item[0].gameObject.SetActive(false);
		}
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
		// DoorClear stays off between DoorAnimeEnd and this tap, so one tap starts StageClear
		// once.
		DoorClear.enabled = false;

		StartCoroutine(StageClear());
	}

	void DoorTap()
	{
		AudioController.Play("ドア開ける");

		// Turning the door collider off keeps repeated taps from replaying the animation.
		Door.GetComponent<Collider2D>().enabled = false;

		Door.Play();
	}

	void StatueUp()
	{

	}

	void ShellUp()
	{

	}

	void BarnacleTap()
	{
		BarnacleCnt++;

		if(BarnacleCnt == 1)
		{
			NGUIManager.Instance.TextDisp(3);
		}
		else
		{
			StartCoroutine(BarnacleFade());

			NGUIManager.Instance.TextDisp(4);
		}
	}

	void PearlTap()
	{
		bool flg = false;

		// flg is set only if a pushed (selected) slot holds the pearl sprite; slots that are not
		// selected are ignored.
		for(int i = 0; i < toolT.ItemBox.Length; i++)
		{
			if(toolT.ItemPushFlg[i] == true)
			{
				if(toolT.SpriteName[i] == "item_st1_pearl_s")
					flg = true;
			}
		}

		if(flg == true)
		{
			Pearl.enabled = true;
			Pearl.GetComponent<Collider2D>().enabled = false;

			Statue.GetComponent<Collider2D>().enabled = false;

			NGUIManager.Instance.ItemDelete("item_st1_pearl_s");

			NGUIManager.Instance.TextDisp(5);

			// Locks both close buttons so text 5 cannot be dismissed; StatueClearFade turns them
			// back on after 0.5 s.
			toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
			toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
			
			StartCoroutine(StatueClearFade());
		}
	}

	IEnumerator StatueClearFade()
	{
		yield return new WaitForSeconds(0.5f);

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
		toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;

		NGUIManager.Instance.TextUnDisp();

		Face.sprite = FaceSprite;

		yield return new WaitForSeconds(0.5f);

		// Fades over 1 s of level time: at diff 0.25 the alpha is Lerp(1,0,0.25)=0.75, and Lerp
		// clamps, so the last pass sets 0.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;
		
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0f, diff/interval);

			Statue.SetColor(alpha);

			yield return null;
		}

		// The door collider is enabled only once the statue has fully faded.
		Door.GetComponent<Collider2D>().enabled = true;
	}

	IEnumerator BarnacleFade()
	{
		// The barnacle collider goes off first so it takes no taps during the 0.4 s fade.
		Barnacle.GetComponent<Collider2D>().enabled = false;

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.4f;

		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1.0f, 0f, diff/interval);

			Barnacle.SetColor(alpha);

			yield return null;
		}

		toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;

		// The pearl spot becomes tappable only after the barnacle fade, so PearlTap follows
		// BarnacleTap.
		Pearl.GetComponent<Collider2D>().enabled = true;
	}

	void ItemGet0()
	{
		AudioController.Play("アイテムゲット");

		// The key is saved before the item is hidden, so Start hides it on every later load.
		PlayerPrefs.SetString("Collection0", "get");

		Item[0].gameObject.SetActive(false);
		
		NGUIManager.Instance.TextDisp(1);
	}
	
	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);

		// The shell goes with the pearl, and the pearl enters the inventory under the sprite name
		// that PearlTap searches for.
		ShellObj.SetActive(false);

		NGUIManager.Instance.ItemGet("item_st1_pearl_s");
		
		NGUIManager.Instance.TextDisp(2);
	}
}
