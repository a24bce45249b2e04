/*
 * Runs a stage where Update moves the raver object upward each frame while its back flag is set
 * and its BtnOn flag is not. It spreads two hand objects apart in proportion to how far the raver
 * sits below the top. Once raver.back turns false, the hands are disabled, the door becomes
 * tappable and Clear stops further updates. Using the coral item on RaverGomi sets GomiFlg, which
 * widens the hand spread, and the door leads through DoorClear to the stage clear.
 */
using UnityEngine;

public class GM_St3 : GM_Base
{
    [SerializeField]
    Animation Door;

    [SerializeField]
    Collider2D DoorClear;

    [SerializeField]
    SpriteRenderer[] Item;

    public bool GomiFlg;

    [SerializeField]
    GameObject[] KanokeObj;

    [SerializeField]
    GameObject[] Clock;

    /// <summary>
    /// Number of Clock objects shown so far by Kanoke0Tap.
    /// </summary>
    int ClockCnt;

    [SerializeField]
    GameObject RaverGomi;

    [SerializeField]
    st3_Raver raver;

    [SerializeField]
    GameObject[] HandObj;

    [SerializeField]
    SpriteRenderer Face;

    [SerializeField]
    Sprite FaceSprite;

    bool Clear;


    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
        stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
        stage_group.GetGimmicEvent("GoBtn1").DownEvent = GoBtn1Tap;
        stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;
        stage_group.GetGimmicEvent("Sekihi").DownEvent = SekihiUp;
        stage_group.GetGimmicEvent("Kanoke").DownEvent = KanokeUp;
        stage_group.GetGimmicEvent("Hand_L").DownEvent = HandTap;
        stage_group.GetGimmicEvent("Hand_R").DownEvent = HandTap;
        gimmic_group.GetGimmicEvent("Kanoke0").DownEvent = Kanoke0Tap;
        gimmic_group.GetGimmicEvent("RaverGomi").DownEvent = RaverGomiTap;
        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;

        toolB.ForcingStageMove(2);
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
        AudioController.Play("ドア開ける");
        DoorClear.enabled = false;
        StartCoroutine(StageClear());
    }

    void DoorTap()
    {
        Door.GetComponent<Collider2D>().enabled = false;
        Door.Play();
    }

    void GoBtn1Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn1");
    }

    void GoBtn2Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn2");
    }

    void SekihiUp()
    {
    }

    void KanokeUp()
    {
    }


    /// <summary>
    /// The first two taps show Clock[0] and Clock[1] with a hit sound, so Clock needs at least two
    /// entries. From the third tap on, ClockCnt stays at 2 and the coffin opens.
    /// </summary>
    void Kanoke0Tap()
    {
        if(ClockCnt == 2)
        {
            AudioController.Play("箱開ける");
            KanokeObj[0].SetActive(false);
            KanokeObj[1].SetActive(true);
        }
        else
        {
            AudioController.Play("殴る");
            Clock[ClockCnt].SetActive(true);
            ClockCnt += 1;
        }
    }

    void HandTap()
    {
        Singleton<NGUIManager>.Instance.TextDisp(12);
    }

    /// <summary>
    /// If the coral is the selected inventory item, it is consumed, RaverGomi is hidden and GomiFlg
    /// is set; otherwise text 11 is shown.
    /// </summary>
    void RaverGomiTap()
    {
        bool itemflg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st_3_coral_s")
                { itemflg = true; }
            }
        }

        if (itemflg)
        {
            AudioController.Play("ボタン");
            Singleton<NGUIManager>.Instance.ItemDelete("item_st_3_coral_s");
            RaverGomi.SetActive(false);
            Singleton<NGUIManager>.Instance.TextDisp(10);
            GomiFlg = true;
        }
        else
        { Singleton<NGUIManager>.Instance.TextDisp(11); }
    }


    private void Update()
    {
        if (Clear)
        { return; }

        Vector3 raverPos = raver.transform.localPosition;

        // The upward step is written first, then clamped to [-0.85, 0.85] and written again, so
        // the raver never rests outside that range.
        if (raver.back && !raver.BtnOn)
        {
            raverPos.x = 0f;
            raverPos.z = -0.1f;
            raverPos.y += 0.002f;
            raver.transform.localPosition = raverPos;

            raverPos.y = Mathf.Clamp(raver.transform.localPosition.y, -0.85f, 0.85f);

            raver.transform.localPosition = raverPos;
        }

        float HandOffset = 0f;

        // The hand offset is the raver's distance below the top divided by 5, or by 3 once GomiFlg
        // is set. Example: at y -0.85 the distance is 1.7, giving 0.34 or about 0.57; at y 0.85
        // both hands sit at 3.25.
        if (!GomiFlg)
        {
            HandOffset =(0.85f - raverPos.y)/5;
        }
        else
        {
            HandOffset = (0.85f - raverPos.y) / 3;
        }

        HandObj[0].transform.localPosition = new Vector3(3.25f- HandOffset, 3.6f, -0.1f);
        HandObj[1].transform.localPosition = new Vector3(3.25f + HandOffset, 3.6f, -0.1f);

        // Setting Clear makes Update return early from the next frame, so this completion runs
        // once.
        if (!raver.back)
        {
            HandObj[0].GetComponent<Collider2D>().enabled = false;
            HandObj[1].GetComponent<Collider2D>().enabled = false;
            Door.GetComponent<Collider2D>().enabled = true;
            Face.sprite = FaceSprite;
            Clear = true;
        }
    }

    void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st_3_coral_s");
        Singleton<NGUIManager>.Instance.TextDisp(9);
    }
}
