/*
 * Drives stage navigation for a scene whose stage group name ends in one of the letters F, U, T, E
 * or R. Arrow and go buttons call StageArrow, which picks the next stage index from per-letter
 * tables and then starts a camera nudge or zoom alongside a fade to black. Once the screen is
 * covered, FeadIn calls StageMove to swap background positions, update the place sprites and
 * radar, and re-enable the arrows allowed for the new stage. FeadOut then clears the fade and
 * notifies GM_Base. The class also shows and hides the text panel and the gimmick close buttons,
 * hiding the arrows while these are open and restoring them with StageArrowChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUI_Toolbar_B : MonoBehaviour
{
    [SerializeField]
    private tk2dCamera ViewCamera;
    [SerializeField]
    private tk2dCamera ViewCamera1;
	
	[SerializeField]
    private NGUI_Info info;
    private NGUI_Text NGUI_text;

    /// <summary>
    /// Wraps one stage background and caches its Transform, so Position reads and writes the world
    /// position through the cached reference.
    /// </summary>
    public class StageBg
    {
        public GameObject obj;

        private Transform cachetransform;
        public StageBg(GameObject _obj) { obj = _obj; cachetransform = obj.transform; }
        public Vector3 Position
        {
            get { return this.cachetransform.position; }
            set { this.cachetransform.position = value; }
        }
    }
    /// <summary>
    /// Indexed by stage number: entry i is the object tagged "BG" + i.
    /// </summary>
    private List<StageBg> stagebg_list = new List<StageBg>();
    private GameObject[] StageBG;
    private Vector3[] StageBGPos;

    /// <summary>
    /// World position of BG0 when the scene loads. StageMove moves whichever background is current
    /// to this spot.
    /// </summary>
    private Vector3 TempCenterPos;

    private UISprite FeadBG;

    private GameObject FeadCollider;
	
	public string StageName = string.Empty;

    public GameObject LeftBtn;
    public GameObject RightBtn;
    public GameObject BottomBtn;

    public GameObject UpCloseBtn;
    public GameObject UpItemCloseBtn;
    public GameObject TextCloseBtn;

    public UILabel Text;
	
    private int StageNum;

    /// <summary>
    /// Current stage index. It also indexes stagebg_list and the Radar array for the stage letter.
    /// </summary>
    public int StageState;

    /// <summary>
    /// Last text number passed to TextDisp. It is handed to GM_Base.TextUnDisp when the text is
    /// closed.
    /// </summary>
    public int OldTextNo;

    [SerializeField]
    private UI2DSprite[] Place;
    [SerializeField]
    private Sprite[] PlaceNoSprite;
    [SerializeField]
    private Sprite[] PlaceAlpahbetSprite;

    [SerializeField]
    private GameObject[] RadarF;
    [SerializeField]
    private GameObject[] RadarU;
    [SerializeField]
    private GameObject[] RadarT;
    [SerializeField]
    private GameObject[] RadarE;
    [SerializeField]
    private GameObject[] RadarR;
	
    void Awake()
    {
        NGUI_text = GameObject.Find("UI Root").GetComponent<NGUI_Text>();

        GameObject stagegroup = GameObject.FindGameObjectWithTag("StageGroup");
        // Only the last character of the StageGroup object's name is kept. For example, a name
        // ending in "T" selects the T tables, and that letter sets the stage count and the
        // Place[0] sprite.
        StageName = stagegroup.name.Substring(stagegroup.name.Length - 1);

        if (StageName == "F")
        {
            StageNum = 7;
            Place[0].sprite2D = this.PlaceNoSprite[1];
        }
        if (StageName == "U")
        {
            StageNum = 7;
            Place[0].sprite2D = this.PlaceNoSprite[2];
        }
        if (StageName == "T")
        {
            StageNum = 7;
            Place[0].sprite2D = this.PlaceNoSprite[3];
        }
        if (StageName == "E")
        {
            StageNum = 6;
            Place[0].sprite2D = this.PlaceNoSprite[4];
        }
        if (StageName == "R")
        {
            StageNum = 8;
            Place[0].sprite2D = this.PlaceNoSprite[5];
        }

        StageBG = new GameObject[StageNum];
        StageBGPos = new Vector3[StageNum];
        // Each background must exist under the tags BG0 to BG{StageNum-1}; for example, E looks up
        // BG0 to BG5 and R looks up BG0 to BG7.
        for (int i = 0; i < StageNum; i++)
        {
            GameObject bg = GameObject.FindGameObjectWithTag("BG" + i.ToString());
            stagebg_list.Add(new StageBg(bg));
        }
		
        TempCenterPos = this.stagebg_list[0].Position;

        this.FeadCollider = GameObject.FindGameObjectWithTag("FeadCollider");

        this.FeadBG = GameObject.FindGameObjectWithTag("FeadBG").GetComponent<UISprite>();

        // The toolbar's anchor offset is 100 pixels plus the value saved under "toolpos", or 0 if
        // that key is absent.
        this.gameObject.GetComponent<UIAnchor>().pixelOffset.y = 100 + PlayerPrefs.GetInt("toolpos", 0);
    }

    /// <summary>
    /// vectol is the name of the pressed button, and any unknown name only plays the sound.
    /// afterstage starts at 0, so a stage with no entry for the direction and letter moves to stage
    /// 0. StageState is set before the coroutines start, so the backgrounds still show the old
    /// stage until FeadIn reaches StageMove, which receives the old index. Example: letter F on
    /// stage 2 with RightBtn gives stage 3.
    /// </summary>
    public void StageArrow(string vectol)
    {
        AudioController.Play("移動音");
        int beforestage = this.StageState;
        int afterstage = 0;

        //-----Right--------
        if (vectol == "RightBtn")
        {
            if (StageName == "F")
            {
                if (beforestage == 2)//2
                    afterstage = 3;
                if (beforestage == 5)//5
                    afterstage = 6;
            }
            if (StageName == "T")
            {
                if (beforestage == 0)//0
                    afterstage = 2;
            }
			
			if (StageName == "E") 
			{
                if (beforestage == 0)//0
                    afterstage = 1;
                if (beforestage == 2)//2
                    afterstage = 3;
                if (beforestage == 4)//4
                    afterstage = 5;
			}
			
            if (StageName == "R")
            {
                if (beforestage == 0)//0
                    afterstage = 1;
                // In R, Right from 5 or 6 lowers the index and Left from 4 or 5 raises it, the
                // reverse of the other entries.
                if (beforestage == 5)//5
                    afterstage = 4;
                if (beforestage == 6)//6
                    afterstage = 5;
            }
            this.StageState = afterstage;

            // The camera nudge (0.21 s) and the fade to black (0.2 s) run at the same time.
            StartCoroutine(this.CameraMove("Right"));
            StartCoroutine(this.FeadIn(beforestage));
            return;
        }
        //-----Left--------
        if (vectol == "LeftBtn")
        {
            if (StageName == "F")
            {
                if (beforestage == 3)//3
                    afterstage = 2;
                if (beforestage == 6)//6
                    afterstage = 5;
            }
            if (StageName == "T")
            {
                if (beforestage == 0)//0
                    afterstage = 1;
            }
			
            if (StageName == "E")
            {
                if (beforestage == 1)//1
                    afterstage = 0;
                if (beforestage == 3)//3
                    afterstage = 2;
                if (beforestage == 5)//5
                    afterstage = 4;
            }
            if (StageName == "R")
            {
                if (beforestage == 1)//1
                    afterstage = 0;
                if (beforestage == 4)//4
                    afterstage = 5;
                if (beforestage == 5)//5
                    afterstage = 6;
            }

            this.StageState = afterstage;

            StartCoroutine(this.CameraMove("Left"));
            StartCoroutine(this.FeadIn(beforestage));
            return;
        }
        //-----Bottom--------
        if (vectol == "BottomBtn")
        {
                // Bottom plays a zoom out instead of a sideways nudge. Several stages can lead to
                // the same one; for example, U stages 1 and 4 both go to 0.
                if (StageName == "F")
                {
                    if (beforestage == 1)
                        afterstage = 0;
                    if (beforestage == 2)
                        afterstage = 1;
                    if (beforestage == 4)
                        afterstage = 2;
                    if (beforestage == 5)
                        afterstage = 4;
                }
                if (StageName == "U")
                {
                    if (beforestage == 1 || beforestage == 4)
                        afterstage = 0;
                    if (beforestage == 2)
                        afterstage = 1;
                    if (beforestage == 3)
                        afterstage = 2;
                    if (beforestage == 5)
                        afterstage = 4;
                    if (beforestage == 6)
                        afterstage = 5;
                }
                if (StageName == "T")
                {
                    if (beforestage == 3)
                        afterstage = 0;
                    if (beforestage == 4)
                        afterstage = 3;
                    if (beforestage == 5)
                        afterstage = 4;
                    if (beforestage == 6)
                        afterstage = 5;
                }
                if (StageName == "E")
                {
                    if (beforestage == 2)
                        afterstage = 0;
                    if (beforestage == 4)
                        afterstage = 2;
                }
                if (StageName == "R")
                {
                    if (beforestage == 2)
                        afterstage = 1;
                    if (beforestage == 3)
                        afterstage = 0;
                    if (beforestage == 4)
                        afterstage = 3;
                    if (beforestage == 7)
                        afterstage = 4;
                }
                this.StageState = afterstage;
                StartCoroutine(this.CameraZoomOut());
                StartCoroutine(this.FeadIn(beforestage));
                return;
        }
        //-----ステージ移動--------
        if (vectol.Length >= 5 && vectol.Substring(0, 5) == "GoBtn")
        {
            afterstage = int.Parse(vectol.Substring(5));

            this.StageState = afterstage;
            StartCoroutine(this.CameraZoomIn());
            StartCoroutine(this.FeadIn(beforestage));
            return;
        }
    }

    /// <summary>
    /// Changes stage at once, with no animation or fade. The argument becomes StageState, and the
    /// current stage is passed to StageMove as the previous one. Example: on stage 2,
    /// ForcingStageMove(5) moves BG2 to BG5's old spot, moves BG5 to the center and shows stage 5's
    /// indicators.
    /// </summary>
    public void ForcingStageMove(int prevstage)
    {
        int nowstage = this.StageState;
        this.StageState = prevstage;
        this.StageMove(nowstage);
    }

    /// <summary>
    /// Swaps two backgrounds: the previous one takes the new stage's position, and the new one
    /// moves to TempCenterPos. If prevstage equals StageState, the background just moves to the
    /// center. All arrows are hidden here, and StageArrowChange at the end re-enables only the ones
    /// the new stage allows.
    /// </summary>
    public void StageMove(int prevstage)
    {
        this.stagebg_list[prevstage].Position = this.stagebg_list[this.StageState].Position;
        this.stagebg_list[this.StageState].Position = this.TempCenterPos;

        if (this.LeftBtn.activeSelf)
            this.LeftBtn.SetActive(false);
        if (this.RightBtn.activeSelf)
            this.RightBtn.SetActive(false);
        if (this.BottomBtn.activeSelf)
            this.BottomBtn.SetActive(false);

		// Place[2] shows an extra alphabet sprite and stays hidden unless a branch below turns it
		// on.
		this.Place[2].enabled = false;
		
        if (this.StageName == "F")
        {
            if (this.StageState <= 1)
                this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState + 1];
            if (this.StageState == 4)
                this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState];
            // F stages 2, 3, 5 and 6 pair a number with a letter. Stages up to 3 use number sprite
            // 3 and later ones use 5, while stages 3 and 6 use letter 1 instead of 0. For example,
            // stage 6 gives PlaceNoSprite[5] with PlaceAlpahbetSprite[1].
            if (this.StageState > 1 && this.StageState != 4)
            {
                int _sprno1 = 3;
                int _sprno2 = 0;
                if (this.StageState > 3)
                    _sprno1 = 5;
                if (this.StageState == 3 || this.StageState == 6)
                    _sprno2 = 1;

                this.Place[1].sprite2D = this.PlaceNoSprite[_sprno1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[_sprno2];
                this.Place[2].enabled = true;
            }
			
			// Only the radar entry for the current stage stays active, so StageState must be a
			// valid index into this array.
			for(int i = 0; i < this.RadarF.Length; i++)
			{
				this.RadarF[i].SetActive(false);
			}
			this.RadarF[this.StageState].SetActive(true);
        }
        if (this.StageName == "U")
        {
            // U shows number sprite StageState + 1; for example, stage 0 shows sprite 1.
            this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState + 1];
			
			for(int i = 0; i < this.RadarU.Length; i++)
			{
				this.RadarU[i].SetActive(false);
			}
			this.RadarU[this.StageState].SetActive(true);
        }
        if (this.StageName == "T")
        {
            if (this.StageState == 0)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[1];
                this.Place[2].enabled = true;
            }
            if (this.StageState == 1)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[0];
                this.Place[2].enabled = true;
            }
            if (this.StageState == 2)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[2];
                this.Place[2].enabled = true;
            }
            // T stages 3 and up show number StageState - 1 with no letter; for example, stage 4
            // shows sprite 3.
            if (this.StageState > 2)
                this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState - 1];
			
			for(int i = 0; i < this.RadarT.Length; i++)
			{
				this.RadarT[i].SetActive(false);
			}
			this.RadarT[this.StageState].SetActive(true);
        }
        if (this.StageName == "E")
        {
            // E stages come in pairs: 0-1, 2-3 and 4-5 use number sprites 1, 2 and 3. The letter
            // is 0 for the even stage and 1 for the odd one, so stage 3 shows number 2 with letter
            // 1.
            if (this.StageState <= 1)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[this.StageState];
                this.Place[2].enabled = true;
            }
            if (this.StageState > 1 && this.StageState <= 3)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[2];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[this.StageState - 2];
                this.Place[2].enabled = true;
            }
            if (this.StageState > 3 && this.StageState <= 5)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[3];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[this.StageState - 4];
                this.Place[2].enabled = true;
            }

			for(int i = 0; i < this.RadarE.Length; i++)
			{
				this.RadarE[i].SetActive(false);
			}
			this.RadarE[this.StageState].SetActive(true);	
        }
        if (this.StageName == "R")
        {
            if (this.StageState <= 1)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[1];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[this.StageState];
                this.Place[2].enabled = true;
            }
            if (this.StageState == 2 || this.StageState == 3)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState];
            }
            if (this.StageState == 7)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[this.StageState - 2];
            }
            // R stages 4 to 6 share number 4, and the letter counts down: stage 4 gives letter 2
            // and stage 6 gives letter 0. Stage 7 shows number 5.
            if (this.StageState >= 4 && this.StageState <= 6)
            {
                this.Place[1].sprite2D = this.PlaceNoSprite[4];
                this.Place[2].sprite2D = this.PlaceAlpahbetSprite[6 - this.StageState];
                this.Place[2].enabled = true;
            }
			
			for(int i = 0; i < this.RadarR.Length; i++)
			{
				this.RadarR[i].SetActive(false);
			}
			this.RadarR[this.StageState].SetActive(true);
        }
        this.StageArrowChange();
    }

    /// <summary>
    /// Only turns buttons on and never hides them, so callers must hide all three arrows first, as
    /// StageMove and the Disp methods do. Example: F stage 2 gets Right (to 3) and Bottom (to 1).
    /// In T, Right from 1 and Left from 2 have no entry in StageArrow, so they reach stage 0
    /// through its default. The activeSelf checks skip SetActive when a button is already on.
    /// </summary>
    public void StageArrowChange()
    {
        if (this.StageName == "F")
        {
            if (this.StageState == 1 || this.StageState == 4)
            {
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
            if (this.StageState == 2 || this.StageState == 5)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
            if (this.StageState == 3 || this.StageState == 6)
            {
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
        }
        // Every U stage except 0 offers only Bottom.
        if (this.StageName == "U")
        {
            if (this.StageState != 0)
            {
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
        }
        if (this.StageName == "T")
        {
            if (this.StageState == 0)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
            if (this.StageState == 1)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
            }
            if (this.StageState == 2)
            {
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
            if (this.StageState >= 3)
            {
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
			
            
        }
        if (this.StageName == "E")
        {
            if (this.StageState == 0)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
            }
            if (this.StageState == 2 || this.StageState == 4)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
            if (this.StageState == 1 || this.StageState == 3 || this.StageState == 5)
            {
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
        }
		if (this.StageName == "R") 
		{
            if (this.StageState == 0 || this.StageState == 6)//0
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
            }
            if (this.StageState == 1)//1
            {
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
            if (this.StageState == 2 || this.StageState == 3 || this.StageState == 7)//2,3,7
            {

                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
            if (this.StageState == 4)
            {
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
                if (!this.BottomBtn.activeSelf)
                    this.BottomBtn.SetActive(true);
            }
            if (this.StageState == 5)
            {
                if (!this.RightBtn.activeSelf)
                    this.RightBtn.SetActive(true);
                if (!this.LeftBtn.activeSelf)
                    this.LeftBtn.SetActive(true);
            }
		}
    }

    /// <summary>
    /// Slides ViewCamera's x from 0 toward 0.15, or -0.15 for "Left", over 0.21 s, then snaps the
    /// camera back to (0, 0, -10). Any other camera position is overwritten.
    /// </summary>
    public IEnumerator CameraMove(string vectol)
    {
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.21f;
		float move = vectol == "Left" ? -0.15f : 0.15f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float value = Mathf.Lerp(0.0f, move, diff / interval);
            this.ViewCamera.transform.position = new Vector3(value, 0.0f, -10.0f);
            yield return null;
        }
        this.ViewCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
    }

    public void EndStageCameraAnime()
    {
        StartCoroutine(this.EndStageCameraZoomIn());
    }

    /// <summary>
    /// Switches rendering to ViewCamera1 and grows its ZoomFactor from 1 to 1.2 over 0.5 s. It then
    /// resets the factor to 1 and switches back to ViewCamera, so the zoom does not last past the
    /// animation.
    /// </summary>
    public IEnumerator EndStageCameraZoomIn()
    {
		this.ViewCamera.gameObject.SetActive(false);
        this.ViewCamera1.gameObject.SetActive(true);
		
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.5f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float zoom = Mathf.Lerp(1.0f, 1.2f, diff / interval);
            this.ViewCamera1.ZoomFactor = zoom;
            yield return null;
        }
        this.ViewCamera1.ZoomFactor = 1.0f;
		
		this.ViewCamera.gameObject.SetActive(true);
        this.ViewCamera1.gameObject.SetActive(false);
    }

    /// <summary>
    /// The same camera swap and zoom as EndStageCameraZoomIn, but over 0.21 s to match the sideways
    /// nudge.
    /// </summary>
    public IEnumerator CameraZoomIn()
    {
		this.ViewCamera.gameObject.SetActive(false);
        this.ViewCamera1.gameObject.SetActive(true);
		
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.21f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float zoom = Mathf.Lerp(1.0f, 1.2f, diff / interval);
            this.ViewCamera1.ZoomFactor = zoom;
            yield return null;
        }
        this.ViewCamera1.ZoomFactor = 1.0f;
		
		this.ViewCamera.gameObject.SetActive(true);
        this.ViewCamera1.gameObject.SetActive(false);
    }

    /// <summary>
    /// Zooms the other way, with ZoomFactor going from 1 to 0.95 over 0.21 s, before resetting it
    /// to 1.
    /// </summary>
    public IEnumerator CameraZoomOut()
    {
		this.ViewCamera.gameObject.SetActive(false);
        this.ViewCamera1.gameObject.SetActive(true);
		
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.21f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float zoom = Mathf.Lerp(1.0f, 0.95f, diff / interval);
            this.ViewCamera1.ZoomFactor = zoom;
            yield return null;
        }
        this.ViewCamera1.ZoomFactor = 1.0f;
		
		this.ViewCamera.gameObject.SetActive(true);
        this.ViewCamera1.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// FeadCollider stays active from the start of this fade until FeadOut ends. Alpha goes from 0
    /// to 1 over 0.2 s, and StageMove swaps the backgrounds only once the overlay is fully opaque.
    /// Any open gimmick, gimmick item or text panel is then closed before the fade out starts.
    /// </summary>
    public IEnumerator FeadIn(int PrevStageState)
    {
        this.FeadCollider.SetActive(true);
        
        this.FeadBG.SetActive(true);

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.2f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
            this.FeadBG.SetColor(alpha);
            yield return null;
        }
        this.StageMove(PrevStageState);

        if (Singleton<GM_Base>.Instance.GimmicName != string.Empty)
        {
            Singleton<GM_Base>.Instance.GimmicName = string.Empty;
            Singleton<NGUIManager>.Instance.GimmicForcingUnDisp();
        }
        if (Singleton<GM_Base>.Instance.GimmicItemName != string.Empty)
        {
            Singleton<GM_Base>.Instance.GimmicItemName = string.Empty;
            Singleton<NGUIManager>.Instance.GimmicItemForcingUnDisp();
        }
        if(this.Text.gameObject.activeSelf)
        {
            this.TextUnDisp();
        }

        StartCoroutine(FeadOut());
    }
    
    /// <summary>
    /// Waits one frame before taking its start time, so the 0.8 s fade from alpha 1 to 0 is timed
    /// from the frame after the stage switch. GM_Base.StageArrowEnd is called only after the
    /// overlay and collider are off, about 1 s after StageArrow.
    /// </summary>
    public IEnumerator FeadOut()
    {
		yield return null;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.8f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);

            this.FeadBG.SetColor(alpha);
            yield return null;
        }
		
        this.FeadCollider.SetActive(false);

        this.FeadBG.SetActive(false);
		
		Singleton<GM_Base>.Instance.StageArrowEnd();
    }

    /// <summary>
    /// Hides all arrows and shows UpCloseBtn, but hides the close button again while the text panel
    /// is open.
    /// </summary>
    public void GimmicDisp()
    {
        this.LeftBtn.SetActive(false);//Left
        this.RightBtn.SetActive(false);//Right
        this.BottomBtn.SetActive(false);//Bottom

        this.UpCloseBtn.SetActive(true);

        if(this.Text.gameObject.activeSelf)
        {
            this.UpCloseBtn.SetActive(false);
        }
    }

    /// <summary>
    /// StageArrowChange brings back the arrows for the current stage.
    /// </summary>
    public void GimmicUnDisp()
    {
        StageArrowChange();

        this.UpCloseBtn.SetActive(false);
    }

    /// <summary>
    /// Unlike GimmicDisp, this closes an open text panel, together with its close button and
    /// NGUIManager's TextCollider. It does so without calling TextUnDisp, so GM_Base is not told.
    /// </summary>
    public void GimmicItemDisp()
    {
        this.LeftBtn.SetActive(false);//Left
        this.RightBtn.SetActive(false);//Right
        this.BottomBtn.SetActive(false);//Bottom

        this.UpItemCloseBtn.SetActive(true);

        if(this.Text.gameObject.activeSelf)
        {
            this.Text.gameObject.SetActive(false);
            this.TextCloseBtn.SetActive(false);
            Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);
        }
    }

    public void GimmicItemUnDisp()
    {
        StageArrowChange();

        this.UpItemCloseBtn.SetActive(false);
    }

    public void TextDispInit()
    {
        this.LeftBtn.SetActive(false);//Left
        this.RightBtn.SetActive(false);//Right
        this.BottomBtn.SetActive(false);//Bottom

        this.Text.text = this.NGUI_text.Line(0);
    }

    public void TextDisp(int TextNo)
    {
        this.TextDispInit();

        this.Text.gameObject.SetActive(true);
        this.TextCloseBtn.SetActive(true);
        this.Text.text = this.NGUI_text.Line(TextNo);

        if (this.UpCloseBtn.activeSelf)
            this.UpCloseBtn.SetActive(false);
        if (this.UpItemCloseBtn.activeSelf)
            this.UpItemCloseBtn.SetActive(false);

        this.OldTextNo = TextNo;
    }

    /// <summary>
    /// Arrows are restored before the text, its collider and its close button are hidden. GM_Base
    /// then gets the number of the text that was shown.
    /// </summary>
    public void TextUnDisp()
    {
        this.StageArrowChange();

        this.Text.gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);
        this.TextCloseBtn.SetActive(false);
        Singleton<GM_Base>.Instance.TextUnDisp(this.OldTextNo);
    }
}
