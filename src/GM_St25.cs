/*
 * Runs a stage puzzle in which a picked-up sword is placed on a pedestal, and after two texts this
 * starts a shaking background that keeps dropping stones until a button panel is set to one exact
 * combination. Start wires tap handlers to named gimmicks. TextUnDisp chains the texts and starts
 * the stone loop. BtnTap checks the panel on each tap and, once it is solved, sets Clear, which
 * ends the stone loop and makes the door tappable. The door animation enables DoorClear, which
 * leads to the final fade, while Update spins two gears every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GM_St25 : GM_Base
{
    [SerializeField]
    Camera ui_camera;

    [SerializeField]
    Camera view_camera;

    [SerializeField]
    Transform RadarPos;

    [SerializeField]
    Transform HintUpObj;

    [SerializeField]
    GameObject BG7;

    [SerializeField]
    Animation Door;

    [SerializeField]
    Collider2D DoorClear;

    [SerializeField]
    Collider2D DoorTenkey;

    [SerializeField]
    SpriteRenderer[] Item;

    [SerializeField]
    SpriteRenderer[] Gear;

    [SerializeField]
    GameObject[] CoffinUpObj;

    [SerializeField]
    Animation MoveBG;

    [SerializeField]
    SpriteRenderer DaizaObj;

    [SerializeField]
    Sprite DaizaSprite;

    [SerializeField]
    SpriteRenderer DaizaUpObj;

    [SerializeField]
    Sprite DaizaUpSprite;

    [SerializeField]
    SpriteRenderer StarHint;

    [SerializeField]
    SpriteRenderer[] StoneObj;

    [SerializeField]
    GameObject Mask;

    [SerializeField]
    GameObject[] Btn;

    [SerializeField]
    SpriteRenderer[] Gray;

    /// <summary>
    /// Set once the button combination is solved; MoveBGAnime checks it at the start and end of
    /// each cycle, so the running cycle finishes and no new one begins.
    /// </summary>
    bool Clear;

    /// <summary>
    /// Makes the star hint appear only on the first stone drop.
    /// </summary>
    bool firstmove;

    /// <summary>
    /// Counts stone-drop cycles; StoneObj[2] fades in during the third cycle, and StoneUnDisp fades
    /// it out again only if at least three cycles have run.
    /// </summary>
    int firststone;

    /// <summary>
    /// Rebuilt on each tap with the indices of the enabled Gray overlays in ascending order; it is
    /// filled only when exactly ClearNum overlays are on, so its length must be at least ClearNum.
    /// </summary>
    string[] Solvestring = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

    /// <summary>
    /// The required overlay indices in ascending order, matching how Solvestring is filled, so tap
    /// order does not matter, only which buttons end up on.
    /// </summary>
    string[] AnswerString = new string[] { "0", "1", "3", "4", "6", "9" };

     int ClearNum = 6;

    /// <summary>
    /// Rotation angles in degrees for the two gears; index 0 falls and index 1 rises by one each
    /// frame.
    /// </summary>
    int[] cnt=new int[2];

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
        stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;
        stage_group.GetGimmicEvent("DoorTenkey").DownEvent = DoorTenkeyUp;
        stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;
        stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;
        stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;
        stage_group.GetGimmicEvent("GoBtn7").DownEvent = GoBtn7Tap;
        stage_group.GetGimmicEvent("Coffin").DownEvent = CoffinUp;
        gimmic_group.GetGimmicEvent("Coffin0").DownEvent = CoffinTap0;
        stage_group.GetGimmicEvent("Daiza").DownEvent = DaizaUp;
        gimmic_group.GetGimmicEvent("DaizaUp").DownEvent = DaizaUpTap;
        stage_group.GetGimmicEvent("StarHint").DownEvent = StarHintUp;
        gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0;
        gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1;
        gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2;
        gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3;
        gimmic_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4;
        gimmic_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5;
        gimmic_group.GetGimmicEvent("Btn6").DownEvent = BtnTap6;
        gimmic_group.GetGimmicEvent("Btn7").DownEvent = BtnTap7;
        gimmic_group.GetGimmicEvent("Btn8").DownEvent = BtnTap8;
        gimmic_group.GetGimmicEvent("Btn9").DownEvent = BtnTap9;
        gimmic_group.GetGimmicEvent("Btn10").DownEvent = BtnTap10;
        gimmic_group.GetGimmicEvent("Btn11").DownEvent = BtnTap11;

            gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;

        // DoorTenkey becomes a child of Door so it moves with the door; DoorTap later reparents
        // the door itself under BG7.
        DoorTenkey.transform.parent = Door.transform;

        // Maps the radar marker through the UI camera to screen space, then back into world space
        // through the view camera, so HintUpObj lines up with the marker on screen while keeping
        // its own height.
        Vector3 RadarTemp = ui_camera.WorldToScreenPoint(RadarPos.position);
        Vector3 Temp = view_camera.ScreenToWorldPoint(RadarTemp);
       

        Temp.y = HintUpObj.transform.position.y;
        HintUpObj.transform.position = Temp;

        toolB.ForcingStageMove(7);
    }

    public override void StartFeadEnd()
    {
    }

    /// <summary>
    /// Closing text 91, which DaizaUpTap shows when the sword is placed, opens text 92; closing 92
    /// starts the shaking sound, the background animation and the stone loop.
    /// </summary>
    public override void TextUnDisp(int OldTextNo)
    {
        if (OldTextNo == 91)
        { Singleton<NGUIManager>.Instance.TextDisp(92); }
        if (OldTextNo == 92)
        {
            AudioController.Play("揺れ");
            MoveBG.Play();
            StartCoroutine(MoveBGAnime());
        }
    }

    /// <summary>
    /// DoorClear is enabled only once the door animation end is reported, so the stage cannot be
    /// left mid-animation.
    /// </summary>
    public override void DoorAnimeEnd()
    {
        DoorClear.enabled = true;
    }

    void DoorClearTap()
    {
        AudioController.Play("レクタングル");
        DoorClear.enabled = false;
        StartCoroutine(AllClearFead());
    }

    /// <summary>
    /// The door collider is disabled before playing so the door cannot be tapped again during the
    /// animation.
    /// </summary>
    void DoorTap()
    {
        AudioController.Play("ドア開ける");
        Mask.SetActive(true);
        Door.transform.parent = BG7.transform;

        Door.GetComponent<Collider2D>().enabled = false;

        Door.Play();

        StartCoroutine(StoneUnDisp());
    }

    /// <summary>
    /// Fades StoneObj[2] from opaque to clear over one second, but only when at least three stone
    /// cycles have run, which is when MoveBGAnime faded it in; otherwise it ends at once.
    /// </summary>
    IEnumerator StoneUnDisp()
    {
        if (firststone >= 3)
        {
            float starttime = Time.timeSinceLevelLoad;
            float diff = Time.timeSinceLevelLoad - starttime;
            float interval = 1f;
            while (diff <= interval)
            {
                diff = Time.timeSinceLevelLoad - starttime;

                float alpha = Mathf.Lerp(1f, 0f, diff / interval);

                StoneObj[2].color = new Color(1f, 1f, 1f, alpha);

                yield return null;
            }
        }
        
    }

    void DoorTenkeyUp()
    {

    }


    /// <summary>
    /// One falling-stone cycle: after half a second it picks StoneObj[0] or [1] at random and may
    /// mirror it. Over one second it moves the stone by a random horizontal offset in [-2, 2) to a
    /// random height in [-4, -2). It then fades the stone out in 0.2 seconds, resets it, and starts
    /// the next cycle unless Clear is set.
    /// </summary>
    IEnumerator MoveBGAnime()
    {
        if(Clear)
        { yield break; }

        yield return new WaitForSeconds(0.5f);
        firststone++;

        // Random.Range with int bounds excludes the maximum, so rand and randsprite are each 0 or
        // 1.
        int rand = Random.Range(0, 2);

        int randsprite = Random.Range(0, 2);

        float rand_vectol=Random.Range(-2f, 2f);

        int rand_rote1 = Random.Range(0, 2);

        float rand_rote = rand_rote1 == 0 ? -30f : 30f;


        if (randsprite == 0)
        { StoneObj[rand].flipX = true; }

        if (!firstmove)
        {
            firstmove = true;
            StarHint.enabled = true;
            StarHint.GetComponent<Collider2D>().enabled = true;
        }

        StoneObj[rand].enabled = true;

        Vector3 pos = StoneObj[rand].transform.localPosition;
        Vector3 targetpos = StoneObj[rand].transform.localPosition;
        targetpos.x = targetpos.x + rand_vectol;
        targetpos.y = Random.Range(-4f, -2f);

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 1f;
        while(diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            // Only during the third cycle does StoneObj[2] fade in alongside the falling stone; it
            // then stays visible.
            if (firststone == 3)
            {
                float alpha = Mathf.Lerp(0f, 1f, diff / interval);

                StoneObj[2].color = new Color(1f, 1f, 1f, alpha);
            }
            

            float x = Mathf.Lerp(pos.x, targetpos.x, diff / interval);
            float y = Mathf.Lerp(pos.y, targetpos.y, diff / interval);

            // The rotation factor runs twice as fast as the movement, and Mathf.Lerp clamps it at
            // 1, so the stone reaches its full ±30 degrees at half a second and holds it. Example:
            // at diff 0.25, t is 0.5 and the angle is ±15.
            float rote = Mathf.Lerp(0f, rand_rote, diff / interval*2);


            StoneObj[rand].transform.localPosition = new Vector3(x, y, pos.z);
            StoneObj[rand].transform.localRotation = Quaternion.Euler(0f, 0f, rote);

            yield return null;
        }

        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        interval = 0.2f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;

            float alpha = Mathf.Lerp(1f, 0f, diff / interval);

            StoneObj[rand].color = new Color(1f, 1f, 1f, alpha);

            yield return null;
        }

        // Restores color, position, flip and rotation so a later cycle can reuse the same renderer
        // from its original state.
        StoneObj[rand].color = new Color(1f, 1f, 1f, 1f);
        StoneObj[rand].enabled = false;
        StoneObj[rand].transform.localPosition = pos;
        StoneObj[rand].flipX = false;
        StoneObj[rand].transform.localRotation = Quaternion.Euler(0f, 0f, 0f);


        if (Clear)
        { yield break; }

        // Starts a fresh coroutine instead of looping, so each cycle draws new random values; the
        // chain ends only through the Clear checks.
        StartCoroutine(MoveBGAnime());
    }

    /// <summary>
    /// Toggles the tapped overlay, then checks the whole panel. Only when exactly ClearNum overlays
    /// are on does it list their indices in ascending order and compare them one by one to
    /// AnswerString. Example: with overlays 0, 1, 3, 4, 6 and 9 on, all six match and the panel is
    /// solved; with 0, 1, 3, 4, 6 and 8 on, five match and nothing happens.
    /// </summary>
    void BtnTap(int No)
    {
        AudioController.Play("テンキー");

        if (Gray[No].enabled)
        { Gray[No].enabled = false;}
        else
        {Gray[No].enabled = true;}

        // Cleared on every tap so entries from an earlier check never remain.
        for (int i = 0; i < Solvestring.Length; i++)
        { Solvestring[i] = string.Empty; }

        int GrayFlgCnt = 0;

        int SolveStringCnt = 0;

        int StringMatchCnt=0;

        for (int i = 0; i < Gray.Length; i++)
        {
            if (Gray[i].enabled)
            { GrayFlgCnt++; }
        }

        if (GrayFlgCnt == ClearNum)
        {
            for (int i = 0; i < Gray.Length; i++)
            {
                if (Gray[i].enabled)
                {
                    Solvestring[SolveStringCnt] = i.ToString();
                    SolveStringCnt++;
                }
            }

            // Always true once GrayFlgCnt equals ClearNum, because both loops count the same enabled
            // overlays.
            if (SolveStringCnt == ClearNum)
            {
                for (int i = 0; i < Solvestring.Length; i++)
                {

                    if (Solvestring[i] == AnswerString[i])
                    { StringMatchCnt++; }
                }

            }

            // On solving, it stops the shaking sound and animation and disables every button
            // collider so the panel can no longer change. It then sets Clear to end the stone loop
            // and starts TenkeyClear.
            if (StringMatchCnt == ClearNum)
            {
                AudioController.Stop("揺れ");
                AudioController.Play("クリア");
                for (int i = 0; i < Btn.Length; i++)
                { Btn[i].GetComponent<Collider2D>().enabled = false; }
                Singleton<NGUIManager>.Instance.TextDisp(8);
                MoveBG.Stop();
                Clear = true;
                StartCoroutine(TenkeyClear());

            }
        }
    }

    /// <summary>
    /// Blocks the text close button's collider for half a second after the clear text is shown,
    /// then makes the door tappable.
    /// </summary>
    IEnumerator TenkeyClear()
    {
        DoorTenkey.enabled = false;
        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(0.5f);
        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
        Door.GetComponent<Collider2D>().enabled = true;
    }

    void BtnTap0()
    {
        BtnTap(0);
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

    void BtnTap10()
    {
        BtnTap(10);
    }

    void BtnTap11()
    {
        BtnTap(11);
    }

    void GoBtn2Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn2");
    }

    void GoBtn3Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn3");
    }

    void GoBtn4Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");
    }

    void GoBtn7Tap()

    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn7");
    }

    //棺を開ける
    void CoffinUp()
    {

    }

    /// <summary>
    /// Swaps the closed coffin object for the open one; repeated taps set the same states again.
    /// </summary>
    void CoffinTap0()
    {
        AudioController.Play("箱開ける");
        CoffinUpObj[0].SetActive(false);
        CoffinUpObj[1].SetActive(true);
    }


    void DaizaUp()
    {
    }

    /// <summary>
    /// Places the sword only when it is the selected inventory item, found by scanning the parallel
    /// ItemPushFlg and SpriteName arrays over ItemBox.Length; with no match the tap does nothing.
    /// Placing it removes the sword, swaps both pedestal sprites and shows text 91, whose closing
    /// leads into the shaking phase through TextUnDisp.
    /// </summary>
    void DaizaUpTap()
    {
        bool itemflg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st25_sword_s")
                { itemflg = true; }
            }
        }

        if (itemflg)
        {
            AudioController.Play("石置く");
            Singleton<NGUIManager>.Instance.ItemDelete("item_st25_sword_s");
            Singleton<NGUIManager>.Instance.TextDisp(91);
            DaizaObj.sprite = DaizaSprite;
            DaizaUpObj.sprite = DaizaUpSprite;
        }


    }

    void StarHintUp()
    {
        Singleton<NGUIManager>.Instance.TextDisp(54);
    }

    /// <summary>
    /// Turns the two gears in opposite directions by one degree per frame, so their speed follows
    /// the frame rate.
    /// </summary>
    private void Update()
    {


        cnt[0] -= 1;
        cnt[1] += 1;

        Gear[0].transform.localRotation = Quaternion.Euler(0f, 0f, cnt[0]);
        Gear[1].transform.localRotation = Quaternion.Euler(0f, 0f, cnt[1]);
    }

    /// <summary>
    /// Hides the sword pickup, adds it to the inventory and shows text 90.
    /// </summary>
    void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st25_sword_s");
        Singleton<NGUIManager>.Instance.TextDisp(90);
    }
}
