/*
 * Slides an in-game menu frame open and closed with timed coroutines, switching the menu, a
 * collider found by tag and the menu button around each slide. Settings read from PlayerPrefs in
 * Awake decide whether opening the menu may also show an interstitial ad. MenuDisp and MenuUnDisp
 * each start one coroutine, and that coroutine tells NGUIManager when it has finished.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Info : MonoBehaviour
{
	
	[SerializeField]
	private GameObject Menu;
	private GameObject MenuCollider;
	
	[SerializeField]
	private GameObject DummyMenuFrame;
	private Vector3 InitMenuFramePos;
	
	[SerializeField]
	private GameObject MenuFrame;
	
	[SerializeField]
	private UISprite MenuBtn;
	
    [SerializeField]
    private BoxCollider2D[] Buttons;

    private int interstitialmenurate = 0;

    private string adenable = string.Empty;
    private string interstitialmode_ = string.Empty;
	
    private bool first = true;

    void Awake()
    {
        this.MenuCollider = GameObject.FindGameObjectWithTag("MenuCollider");
        this.MenuCollider.SetActive(false);

        //広告表示ON/OFF情報取得
        this.adenable = PlayerPrefs.GetString("adenable","adon");

        //インタースティシャル広告出現確率取得
        this.interstitialmenurate = PlayerPrefs.GetInt("interstitialmenurate",15);

        // The saved mode is a comma-separated string, and only its second field is kept; for
        // example "x,nend" gives "nend". With no comma the mode stays empty, and the ad check
        // below then never passes.
        string str = PlayerPrefs.GetString("interstitialmode", string.Empty);
        if (str.IndexOf(",") >= 0)
        {
            string[] info = str.Split(',');
            this.interstitialmode_ = info[1];
        }
    }

    public void MenuDisp()
    {
        this.Menu.SetActive(true);
        this.MenuCollider.SetActive(true);
        StartCoroutine(MenuDispAnime());
    }
	
	IEnumerator MenuDispAnime()
	{
		// The frame's resting position is captured once, before its first slide, and the close
		// animation returns the frame there.
		if(first)
		{
			first = false;
			this.InitMenuFramePos = this.MenuFrame.transform.localPosition;
		}
		this.DummyMenuFrame.SetActive(false);
		
		// The menu button's sprite and collider stay off during the slide, and MenuUnDispAnime
		// turns them back on.
		MenuBtn.enabled = false;
		this.MenuBtn.GetComponent<BoxCollider2D>().enabled = false;
		
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		const float interval = 0.3f;
        Vector3 pos = this.MenuFrame.transform.localPosition;
        // Mathf.Lerp clamps its fraction to 1, so the last pass runs after diff has passed 0.3 and
        // puts the frame exactly at y = 26.
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
			float value = Mathf.Lerp(pos.y, 26, diff / interval);
			this.MenuFrame.transform.localPosition = new Vector3(pos.x, value, pos.z);
			yield return null;
        }
		
        // Menu buttons become clickable only after the slide has finished.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = true;
        }

        //インタースティシャル広告表示
        // Random.Range with ints excludes the maximum, so the result is 0..99. With the default
        // rate of 15, an ad shows on about 15% of opens.
        int _rand = Random.Range(0,100);
        // All four checks must pass, and a mode other than nend or goodad shows nothing.
        if( (_rand < this.interstitialmenurate) && (Singleton<AdManager>.Instance != null) && (this.adenable == "adon") && (this.interstitialmode_ != string.Empty) )
        {
            if(interstitialmode_ == "nend")
            {
                Singleton<AdManager>.Instance.NendInterstitialShow();
            }
            if(interstitialmode_ == "goodad")
            {
                Singleton<AdManager>.Instance.GoodAdShow();
            }
        }

        Singleton<NGUIManager>.Instance.MenuDispEnd();
	}
	
	public void MenuUnDisp()
	{
		StartCoroutine(MenuUnDispAnime());
	}
	
	IEnumerator MenuUnDispAnime()
	{
		// Buttons are disabled before the slide back, so they can't be pressed during the
		// animation.
		for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].enabled = false;
        }
		
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		const float interval = 0.3f;
		// Slides from y = 26 back to the saved start y, keeping the saved x and z.
		Vector3 pos = this.InitMenuFramePos; 
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
			float value = Mathf.Lerp(26, pos.y, diff / interval);
			this.MenuFrame.transform.localPosition = new Vector3(pos.x, value, pos.z);
			yield return null;
        }
		
		this.MenuBtn.GetComponent<BoxCollider2D>().enabled = true;
		MenuBtn.enabled = true;
		
		this.DummyMenuFrame.SetActive(true);
        this.Menu.SetActive(false);
        this.MenuCollider.SetActive(false);
		
		Singleton<NGUIManager>.Instance.MenuUnDispEnd();
	}
}
