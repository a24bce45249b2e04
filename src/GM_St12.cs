/*
 * Runs one puzzle stage. Start links each named tap target from stage_group and gimmic_group to a
 * handler, then moves the view to stage 6. Tapping the right statue steps MawaruCnt through
 * MawaruSprite, which shows and hides a hint object along the way. Using the red item picked up
 * from Item0 on the left statue fades in the stairs and swaps the two StairsUp objects. A
 * nine-button keypad toggles Gray overlays. When exactly overlays 2, 3 and 8 are lit, the buttons
 * lock and TenkeyClear opens the box after two timed waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St12 : GM_Base
{
    [SerializeField]
    private SpriteRenderer[] Item = null;
    [SerializeField]
    private SpriteRenderer Stairs = null;
    [SerializeField]
    private SpriteRenderer[] StairsUp = null;
    [SerializeField]
    private GameObject[] BoxUpObj = null;
    [SerializeField]
    private SpriteRenderer BoxObj = null;
    [SerializeField]
    private Sprite BoxSprite = null;
    [SerializeField]
    private Collider2D st12BoxTenkey = null;
    [SerializeField]
    private GameObject[] Btn = null;
    [SerializeField]
    private SpriteRenderer[] Gray = null;
    [SerializeField]
    private SpriteRenderer Mawaru_R = null;
    [SerializeField]
    private Sprite[] MawaruSprite = null;
    [SerializeField]
    private GameObject MawaruHint = null;
    [SerializeField]
    private SpriteRenderer Zoo_L = null;
    [SerializeField]
    private SpriteRenderer StairsOpen = null;

    /// <summary>
    /// Index of the sprite currently shown on the right statue. It starts at 0 and goes back to 0
    /// after the last entry of MawaruSprite.
    /// </summary>
    private int MawaruCnt = 0;
    /// <summary>
    /// Scratch buffer that BtnTap rebuilds on every tap from the lit overlay indices, in ascending
    /// order. Its length must be at least ClearNum.
    /// </summary>
    private string[] Solvestring = { string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// Compared slot by slot with Solvestring, so the entries must stay in ascending index order to
    /// ever match.
    /// </summary>
    private string[] AnswerString = { "2", "3", "8" };
    /// <summary>
    /// Number of lit overlays the keypad needs before the answer is checked at all.
    /// </summary>
    private int ClearNum = 3;

    public override void Awake()
    {
        base.Awake();
    }
    public override void Start() //最初に1回 -----------------------------------------------------------------------
    {
        base.Start();

        // Each assignment replaces any earlier DownEvent on that target, so assigning a target
        // twice leaves only the last handler.
        stage_group.GetGimmicEvent("GoBtn1").DownEvent = GoBtn1Tap; //左に行く
        stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap; //右に行く
        stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap; //矢印
        stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap; //左に行く
        stage_group.GetGimmicEvent("GoBtn5").DownEvent = GoBtn5Tap; //右に行く
        stage_group.GetGimmicEvent("GoBtn6").DownEvent = GoBtn6Tap; //右に行く
        stage_group.GetGimmicEvent("Box").DownEvent = BoxUp; //黒い箱
        gimmic_group.GetGimmicEvent("st12BoxTenkey").DownEvent = st12BoxTenkeyUp; //テンキー台
        gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0; //ボタン0
        gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1; //ボタン1
        gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2; //ボタン2
        gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3; //ボタン3
        gimmic_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4; //ボタン4
        gimmic_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5; //ボタン5
        gimmic_group.GetGimmicEvent("Btn6").DownEvent = BtnTap6; //ボタン6
        gimmic_group.GetGimmicEvent("Btn7").DownEvent = BtnTap7; //ボタン7
        gimmic_group.GetGimmicEvent("Btn8").DownEvent = BtnTap8; //ボタン8
        stage_group.GetGimmicEvent("Stairs").DownEvent = StairsTap; //階段
        gimmic_group.GetGimmicEvent("Stairs1").DownEvent = Stairs1Tap; //階段
        stage_group.GetGimmicEvent("Panel0").DownEvent = PanelUp0; //ナビ
        stage_group.GetGimmicEvent("Panel1").DownEvent = PanelUp1;
        stage_group.GetGimmicEvent("Panel2").DownEvent = PanelUp2;
        stage_group.GetGimmicEvent("Mawaru_R").DownEvent = Mawaru_RTap; //ナビ右
        stage_group.GetGimmicEvent("MawaruHint").DownEvent = MawaruHintUp; //ナビ左
        stage_group.GetGimmicEvent("Mawaru_L").DownEvent = Mawaru_LTap;


        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0; //アイテム0

        // Runs after every handler is wired, so the stage opens on view 6 with all taps live.
        toolB.ForcingStageMove(6);
    }

    public override void StartFeadEnd()
    {
    }
    public override void TextUnDisp(int OldTextNo)
    {
    }
    private void GoBtn1Tap()
    {
        // Passes the tapped target's own name to StageArrow. GoBtn2 through GoBtn6 do the same
        // with their names.
        NGUIManager.Instance.StageArrow("GoBtn1");
    }
    private void GoBtn2Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn2");
    }
    private void GoBtn3Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn3");
    }

    private void GoBtn4Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn4");
    }
    private void GoBtn5Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn5");
    }
    private void GoBtn6Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn6");
    }
    private void BoxUp()
    {
    }

    private void st12BoxTenkeyUp()
    {
    }

    private void StairsTap()
    {
        // Responds only while StairsUp[0] is still active, that is, before StairsFlash has swapped
        // in StairsUp[1].
        if (StairsUp[0].gameObject.activeSelf) NGUIManager.Instance.TextDisp(42);
    }
    private void PanelUp0()
    {
        // All three panels show the same text entry, 6.
        NGUIManager.Instance.TextDisp(6);
    }
    private void PanelUp1()
    {
        NGUIManager.Instance.TextDisp(6);
    }
    private void PanelUp2()
    {
        NGUIManager.Instance.TextDisp(6);
    }

    private void MawaruHintUp()
    {
        NGUIManager.Instance.TextDisp(41);
    }


    private void Mawaru_RTap()
    {
        AudioController.Play("像回転");

        // Advances one step and wraps. With four sprites, successive taps give 1, 2, 3, then 0
        // again.
        MawaruCnt++;
        if (MawaruCnt == MawaruSprite.Length) MawaruCnt = 0;
        Mawaru_R.sprite = MawaruSprite[MawaruCnt];

        // Step 2 reveals the hint object. Step 3 hides it again and mirrors the sprite, and step 0
        // removes the mirroring.
        if (MawaruCnt == 2) MawaruHint.SetActive(true);
        if (MawaruCnt == 3)
        {
            MawaruHint.SetActive(false);
            Mawaru_R.flipX = true;
        }
        if (MawaruCnt == 0) Mawaru_R.flipX = false;
    }

    private void Mawaru_LTap()
    {
        // Searches every inventory slot for one flagged in ItemPushFlg whose sprite name is the
        // red item. Any number of matches just sets flg.
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st12_red_s") flg = true;
            }
        }

        // Without that item the tap does nothing. With it, the item is used up, Zoo_L is shown and
        // the stairs fade starts.
        if (flg)
        {
            NGUIManager.Instance.ItemDelete("item_st12_red_s");
            Zoo_L.enabled = true;
            StartCoroutine(StairsFlash());
        }
    }

    private IEnumerator StairsFlash()
    {
        // The stairs stay untappable while they fade, and become tappable again only after the
        // swap below.
        Stairs.GetComponent<Collider2D>().enabled = false;

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.5f;
        // Alpha rises from 0 to 1 over 0.5 s of level time; at diff 0.25 it is 0.5. Lerp clamps
        // its t value, so the final frame, where diff is just over 0.5, draws alpha 1.
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha0 = Mathf.Lerp(0.0f, 1.0f, diff / interval);
            Stairs.color = new Color(1.0f, 1.0f, 1.0f, alpha0);
            yield return null;
        }
        // After this swap, StairsTap no longer responds, and Stairs1Tap on StairsUp[1] becomes the
        // path forward.
        StairsUp[0].SetActive(false);
        StairsUp[1].SetActive(true);

        Stairs.GetComponent<Collider2D>().enabled = true;
        StairsOpen.enabled = true;
    }


    /// <summary>
    /// Flips overlay No, then rebuilds the candidate answer from scratch, so nothing from earlier
    /// taps carries over.
    /// </summary>
    private void BtnTap(int No)
    {
        AudioController.Play("テンキー");
        if (Gray[No].enabled) Gray[No].enabled = false;
        else Gray[No].enabled = true;

        for (int i = 0; i < Solvestring.Length; i++) Solvestring[i] = string.Empty;

        int GrayFlgCnt = 0;
        int SolveStringCnt = 0;
        int StringMatchCnt = 0;

        for (int i = 0; i < Gray.Length; i++)
        {
            if (Gray[i].enabled) GrayFlgCnt++;
        }
        // With any count other than 3 lit, the answer is not checked.
        if (GrayFlgCnt == ClearNum)
        {
            // Collects the lit indices in ascending order. Lit 2, 3, 8 gives "2", "3", "8", which
            // matches all three slots. Lit 2, 3, 7 matches only two, so no clear.
            for (int i = 0; i < Gray.Length; i++)
            {
                if (Gray[i].enabled)
                {
                    Solvestring[SolveStringCnt] = i.ToString();
                    SolveStringCnt++;
                }
            }
            // Both loops count the same enabled flags, so this equals GrayFlgCnt inside this
            // branch.
            if (SolveStringCnt == ClearNum)
            {
                for (int i = 0; i < Solvestring.Length; i++)
                {
                    if (Solvestring[i] == AnswerString[i]) StringMatchCnt++;
                }

            }
            if (StringMatchCnt == ClearNum)
            {
                AudioController.Play("クリア");
                // Turning off every button collider freezes the overlays in their solved state.
                for (int i = 0; i < Btn.Length; i++)
                {
                    Btn[i].GetComponent<Collider2D>().enabled = false;
                }
                NGUIManager.Instance.TextDisp(8);
                StartCoroutine(TenkeyClear());
            }
        }
    }

    private IEnumerator TenkeyClear()
    {
        // The keypad and both close buttons are turned off first. The text close comes back after
        // 0.5 s, and the view close only after the box has swapped to its open state.
        st12BoxTenkey.enabled = false;
        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
        toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(0.5f);
        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
        NGUIManager.Instance.TextUnDisp();
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("箱開ける");
        BoxUpObj[0].SetActive(false);
        BoxUpObj[1].SetActive(true);
        BoxObj.sprite = BoxSprite;
        toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// DownEvent handlers take no arguments, so each wrapper fixes one index into Gray.
    /// </summary>
    private void BtnTap0() { BtnTap(0); }
    private void BtnTap1() { BtnTap(1); }
    private void BtnTap2() { BtnTap(2); }
    private void BtnTap3() { BtnTap(3); }
    private void BtnTap4() { BtnTap(4); }
    private void BtnTap5() { BtnTap(5); }
    private void BtnTap6() { BtnTap(6); }
    private void BtnTap7() { BtnTap(7); }
    private void BtnTap8() { BtnTap(8); }

    private void Stairs1Tap()
    {
        // The collider goes off before StairsAnime starts, so a repeated tap cannot start a second
        // run.
        StairsUp[1].GetComponent<Collider2D>().enabled = false;
        StartCoroutine(StairsAnime());
    }

    private void ItemGet0()
    {
        // Hides the pickup and adds the red item, which Mawaru_LTap later checks for and consumes.
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_st12_red_s");
        NGUIManager.Instance.TextDisp(40);
    }
}
