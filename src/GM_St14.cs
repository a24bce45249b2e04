/*
 * Runs a stage where Start wires handlers across stage_group, gimmic_item_group and gimmic_group,
 * then moves the view to stage 3. The crystal from Item0, used on the hole, runs BG1Disp. BG1Disp
 * fades the dark background out and the flash in, enables Item2 and the hint, and sets Flashflg,
 * which stops StageArrow and StageArrowEnd from changing RightBtn. The two panel halves from Item1
 * and Item2 merge into one item when either half is used on a panel target. A nine-button keypad
 * must have exactly overlays 2, 4, 6 and 8 lit. Solving it sets Clear and swaps the face, after
 * which the door opens and leads to StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St14 : GM_Base
{
    [SerializeField]
    private Animation Door = null;
    [SerializeField]
    private Collider2D DoorClear = null;
    [SerializeField]
    private SpriteRenderer[] Item = null;
    [SerializeField]
    private SpriteRenderer BlackBG = null;
    [SerializeField]
    private Collider2D HintObj = null;
    [SerializeField]
    private Collider2D HoleObj = null;
    [SerializeField]
    private SpriteRenderer Crystal = null;
    [SerializeField]
    private SpriteRenderer Flash = null;

    [SerializeField]
    private Collider2D st14BoxTenkey = null;
    [SerializeField]
    private GameObject[] Btn = null;
    [SerializeField]
    private SpriteRenderer[] Gray = null;

    /// <summary>
    /// Set at the end of BG1Disp. From then on, the RightBtn toggling in StageArrow and
    /// StageArrowEnd is skipped.
    /// </summary>
    private bool Flashflg = false;
    private bool Clear = false;
    [SerializeField]
    private SpriteRenderer Face = null;
    [SerializeField]
    private Sprite FaceSprite = null;

    /// <summary>
    /// Same keypad scheme as the three-digit version but with four slots, rebuilt on every tap.
    /// </summary>
    private string[] Solvestring = { string.Empty, string.Empty, string.Empty, string.Empty };
    private string[] AnswerString = { "2", "4", "6", "8" };
    private int ClearNum = 4;


    public override void Awake()
    {
        base.Awake();
    }
    public override void Start() //最初に1回 -----------------------------------------------------------------------
    {
        base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap; //ドア1
        stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap; //ドア1
        stage_group.GetGimmicEvent("Hole").DownEvent = HoleUp; //水晶を置く
        stage_group.GetGimmicEvent("Hint").DownEvent = HintUp; //ヒント
        stage_group.GetGimmicEvent("st14BoxTenkey").DownEvent = st14BoxTenkeyUp; //箱

        // The two panel targets belong to gimmic_item_group, unlike the keypad buttons in
        // gimmic_group.
        gimmic_item_group.GetGimmicEvent("Panel0").DownEvent = PanelTap0; //パズル
        gimmic_item_group.GetGimmicEvent("Panel1").DownEvent = PanelTap1;
        gimmic_group.GetGimmicEvent("Btn0").DownEvent = BtnTap0; //ボタン0
        gimmic_group.GetGimmicEvent("Btn1").DownEvent = BtnTap1; //ボタン1
        gimmic_group.GetGimmicEvent("Btn2").DownEvent = BtnTap2; //ボタン2
        gimmic_group.GetGimmicEvent("Btn3").DownEvent = BtnTap3; //ボタン3
        gimmic_group.GetGimmicEvent("Btn4").DownEvent = BtnTap4; //ボタン4
        gimmic_group.GetGimmicEvent("Btn5").DownEvent = BtnTap5; //ボタン5
        gimmic_group.GetGimmicEvent("Btn6").DownEvent = BtnTap6; //ボタン6
        gimmic_group.GetGimmicEvent("Btn7").DownEvent = BtnTap7; //ボタン7
        gimmic_group.GetGimmicEvent("Btn8").DownEvent = BtnTap8; //ボタン8
        stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap; //看板

        stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0; //アイテム0
        stage_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
        stage_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;

        toolB.ForcingStageMove(3);
    }

    public override void StartFeadEnd()
    {
    }
    public override void TextUnDisp(int OldTextNo)
    {
    }
    public override void DoorAnimeEnd()
    {
        // The clear collider becomes tappable only after the door animation has finished.
        DoorClear.enabled = true;
    }

    private void DoorClearTap()
    {
        // Disabled first, so StageClear starts only once.
        DoorClear.enabled = false;
        StartCoroutine(StageClear());
    }

    private void DoorTap()
    {
        // Before the keypad is solved, the door only shows text 13.
        if (Clear)
        {
            AudioController.Play("ドア開ける");
            Door.GetComponent<Collider2D>().enabled = false;
            Door.Play();
        }
        else NGUIManager.Instance.TextDisp(13);
    }

    private void GoBtn3Tap()
    {
        NGUIManager.Instance.StageArrow("GoBtn3");
    }

    private void HoleUp()
    {
        // Requires a selected inventory slot holding the crystal. Without one, the tap does
        // nothing.
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st14_crystal_s") flg = true;
            }
        }

        if (flg)
        {
            // The hole is disabled and the crystal consumed, so BG1Disp can start only once.
            HoleObj.GetComponent<Collider2D>().enabled = false;
            NGUIManager.Instance.ItemDelete("item_st14_crystal_s");
            Crystal.enabled = true;
            StartCoroutine(BG1Disp());
        }
    }
    private IEnumerator BG1Disp()
    {
        AudioController.Play("光");
        // RightBtn cannot be used during the fade and comes back when it ends.
        toolB.RightBtn.GetComponent<Collider2D>().enabled = false;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 1.0f;
        // Over 1 s the background alpha falls from 0.78 to 0 while the flash rises from 0 to 1; at
        // diff 0.5 they are 0.39 and 0.5. Lerp clamps its t value, so both end exactly at their
        // targets.
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.78f, 0.0f, diff / interval);
            float alpha1 = Mathf.Lerp(0.0f, 1.0f, diff / interval);
            BlackBG.color = new Color(0.0f, 0.0f, 0.0f, alpha);
            Flash.color = new Color(1.0f, 1.0f, 1.0f, alpha1);
            yield return null;
        }
        // Item2's collider is enabled here, so the second panel half can be picked up only after
        // the flash.
        Item[2].GetComponent<Collider2D>().enabled = true;
        HintObj.GetComponent<Collider2D>().enabled = true;
        toolB.RightBtn.GetComponent<Collider2D>().enabled = true;
        NGUIManager.Instance.TextDisp(51);
        Flashflg = true;
    }

    private void HintUp()
    {
        NGUIManager.Instance.TextDisp(52);
    }

    private void PanelDocking()
    {
        // Both halves are removed and the combined panel is added, followed by text 53.
        NGUIManager.Instance.ItemDelete("item_st14_panel_01_s");
        NGUIManager.Instance.ItemDelete("item_st14_panel_02_s");
        NGUIManager.Instance.ItemGet("item_st14_panel_s");
        NGUIManager.Instance.TextDisp(53);
    }

    /// <summary>
    /// Panel0 reacts only to a selected panel_02 and Panel1 only to a selected panel_01. Either
    /// route calls PanelDocking.
    /// </summary>
    private void PanelTap0()
    {
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st14_panel_02_s") flg = true;
            }
        }
        if (flg) PanelDocking();
    }
    private void PanelTap1()
    {
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st14_panel_01_s") flg = true;
            }
        }
        if (flg) PanelDocking();
    }

    private void st14BoxTenkeyUp()
    {
    }


    /// <summary>
    /// Same toggle-and-rebuild keypad as the three-digit stage, with four lit overlays required.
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
        // Lit 2, 4, 6 gives a count of 3, so it is not checked. Lit 2, 4, 6, 8 fills Solvestring
        // with "2", "4", "6", "8" and matches all four slots.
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
                // Unlike the version that opens a box, clearing here is immediate. The buttons and
                // the keypad target lock, the face changes and Clear lets DoorTap open the door.
                for (int i = 0; i < Btn.Length; i++)
                {
                    Btn[i].GetComponent<Collider2D>().enabled = false;
                }
                st14BoxTenkey.enabled = false;
                NGUIManager.Instance.TextDisp(8);
                Face.sprite = FaceSprite;
                Clear = true;
            }
        }
    }

    private void BtnTap0() { BtnTap(0); }
    private void BtnTap1() { BtnTap(1); }
    private void BtnTap2() { BtnTap(2); }
    private void BtnTap3() { BtnTap(3); }
    private void BtnTap4() { BtnTap(4); }
    private void BtnTap5() { BtnTap(5); }
    private void BtnTap6() { BtnTap(6); }
    private void BtnTap7() { BtnTap(7); }
    private void BtnTap8() { BtnTap(8); }

    //----------------------------------------------------------------------
    public override void StageArrow(string vectol)
    {
        // Before Flashflg is set, leaving view 0 by the left button hides RightBtn. After it is
        // set, this override leaves RightBtn as it is.
        if (vectol == "LeftBtn" && toolB.StageState == 0 && !Flashflg)
        {
            toolB.RightBtn.GetComponent<Collider2D>().enabled = false;
            toolB.RightBtn.GetComponent<UISprite>().enabled = false;
        }
    }

    //変移終了
    public override void StageArrowEnd()
    {
        // Restores RightBtn and shows text 44 on arriving at view 1, but only while Flashflg is
        // still false.
        if (toolB.StageState == 1 && !Flashflg)
        {
            NGUIManager.Instance.TextDisp(44);
            toolB.RightBtn.GetComponent<Collider2D>().enabled = true;
            toolB.RightBtn.GetComponent<UISprite>().enabled = true;
        }
    }

    private void ItemGet0()
    {
        // The crystal is what HoleUp checks for.
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_st14_crystal_s");
        NGUIManager.Instance.TextDisp(49);
    }

    private void ItemGet1()
    {
        // Item1 and Item2 give the two panel halves, both followed by text 50.
        Item[1].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_st14_panel_01_s");
        NGUIManager.Instance.TextDisp(50);
    }
    private void ItemGet2()
    {
        Item[2].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_st14_panel_02_s");
        NGUIManager.Instance.TextDisp(50);
    }
}
