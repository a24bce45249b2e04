/*
 * Runs one escape-room stage: a door opened with a key item, four pickups, and a chess-piece
 * puzzle whose solution opens a box. Start binds tap handlers to named gimmick events. Picking up
 * an item adds it to the inventory. Tapping a puzzle slot while a piece is selected in toolT
 * places that piece at the rotation chosen in the item view. When T4, B5 and V5 are filled and the
 * rotation indices equal AnswerInt, TenkeyClear locks the puzzle and opens the box. Closing a
 * piece's hint text reopens whichever puzzle view was open, using flags that GimmicItemDisp sets.
 */
using System.Collections;
using UnityEngine;

public class GM_St24 : GM_Base
{
    /// <summary>
    /// Played when the key is used; its own Collider2D is disabled at that point so the door cannot
    /// be tapped again.
    /// </summary>
    [SerializeField] private Animation Door;
    /// <summary>
    /// Exit collider. It is enabled only after the door animation ends and is disabled on the first
    /// tap, so StageClear starts once.
    /// </summary>
    [SerializeField] private Collider2D DoorClear;

    /// <summary>
    /// Scene pickups: indices 0 to 2 are the three chess pieces and index 3 is the key. Each is
    /// hidden by its own ItemGet handler.
    /// </summary>
    [SerializeField] private SpriteRenderer[] Item;

    /// <summary>
    /// Two renderers that Update spins in opposite directions.
    /// </summary>
    [SerializeField] private SpriteRenderer[] Gear;

    //ギミック

    //テンキー
    [SerializeField] private SpriteRenderer st24BoxTenkey;
    [SerializeField] private Sprite st24BoxTenkeySprite;
    /// <summary>
    /// When the box opens, element 0 is hidden and element 1 is shown, so the array needs at least
    /// two entries.
    /// </summary>
    [SerializeField] private GameObject[] BoxUpObj;
    [SerializeField] private SpriteRenderer BoxObj;
    [SerializeField] private Sprite BoxSprite;

    /// <summary>
    /// Slot colliders, all disabled at once in TenkeyClear so no piece can be moved after the
    /// puzzle is solved.
    /// </summary>
    [SerializeField] private Collider2D[] Pazzle;

    /// <summary>
    /// Slot renderers whose enabled flag doubles as "a piece sits here"; the clear check reads only
    /// T4, B5 and V5.
    /// </summary>
    [SerializeField] private SpriteRenderer V4;
    [SerializeField] private SpriteRenderer V5;
    [SerializeField] private SpriteRenderer T4;
    [SerializeField] private SpriteRenderer B4;
    [SerializeField] private SpriteRenderer B5;

    [SerializeField] private Sprite QueenSprite;
    [SerializeField] private Sprite KnightSprite;
    [SerializeField] private Sprite BishopSprite;

    [SerializeField] private GameObject QueenObj;
    [SerializeField] private GameObject KnightObj;
    [SerializeField] private GameObject BishopObj;

    /// <summary>
    /// Z-axis angles in degrees, indexed by the per-piece counters. Even indices (0°, 180°) are
    /// accepted by the T and B slots; odd ones (-90°, 90°) by the V slot.
    /// </summary>
    private int[] RotePazzule = { 0, -90, 180, 90 };

    [SerializeField] private GameObject PazzuleBoxUp;
    [SerializeField] private GameObject PazzuleTenkeyUp;

    /// <summary>
    /// Set by GimmicItemDisp when a piece hint opens over the box or keypad view; TextUnDisp
    /// consumes it to reopen that view.
    /// </summary>
    private bool PazzuleBoxUpFlg;
    private bool PazzuleTenkeyUpFlg;

    /// <summary>
    /// Indices into RotePazzule, always 0 to 3, advanced by the rotation taps in the item view.
    /// </summary>
    private int QueenCnt;
    private int KnightCnt;
    private int BishopCnt;

    /// <summary>
    /// Target indices for queen, knight and bishop in that order; {2,1,0} means 180°, -90° and 0°.
    /// </summary>
    private int[] AnswerInt = { 2, 1, 0 };

    [SerializeField] private SpriteRenderer Face;
    [SerializeField] private Sprite FaceSprite;

    [SerializeField] private SpriteRenderer DummyTenkey;
    [SerializeField] private Sprite DummyTenkeySprite;

    /// <summary>
    /// Gear angles in degrees: cnt[0] goes down and cnt[1] goes up by one each frame.
    /// </summary>
    private int[] cnt = new int[2];

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        //ナビボタン
        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
        stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap;

        stage_group.GetGimmicEvent("GoBtn2").DownEvent = GoBtn2Tap;
        stage_group.GetGimmicEvent("GoBtn3").DownEvent = GoBtn3Tap;
        stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;

        stage_group.GetGimmicEvent("Chess0").DownEvent = Chess0Up;
        stage_group.GetGimmicEvent("Chess1").DownEvent = Chess1Up;
        stage_group.GetGimmicEvent("Chess2").DownEvent = Chess2Up;

        stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;

        //ギミック情報
        gimmic_group.GetGimmicEvent("st24BoxTenkey").DownEvent = st24BoxTenkeyUp;
        // Each puzzle slot has a single handler that both places a piece and picks it back up.
        gimmic_group.GetGimmicEvent("Pazzle_T").DownEvent = Pazzle_TTap;
        gimmic_group.GetGimmicEvent("Pazzle_B").DownEvent = Pazzle_BTap;
        gimmic_group.GetGimmicEvent("Pazzle_V").DownEvent = Pazzle_VTap;

        //アイテム情報
        gimmic_item_group.GetGimmicEvent("Queen").DownEvent = QueenTap;
        gimmic_item_group.GetGimmicEvent("Knight").DownEvent = KnightTap;
        gimmic_item_group.GetGimmicEvent("Bishop").DownEvent = BishopTap;

        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
        gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
        gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;
        gimmic_group.GetGimmicEvent("Item3").DownEvent = ItemGet3;

        //NGUI「toolB・toolT」が切り替わったらNGUIマネージャーの参照情報も更新
        toolB.ForcingStageMove(4);
    }

    public override void StartFeadEnd()
    {
    }

    public override void TextUnDisp(int OldTextNo)
    {
        // Only the three piece hint texts trigger a reopen; when any other text closes, the flags
        // are left untouched.
        if (OldTextNo == 86 || OldTextNo == 87 || OldTextNo == 88)
        {
            // Each flag is cleared as it is consumed, so the recorded view is reopened once per
            // hint. GimmicName is assigned before GimmicDisp is called.
            if (PazzuleBoxUpFlg)
            {
                PazzuleBoxUpFlg = false;
                PazzuleBoxUp.SetActive(true);
                GimmicName = "BoxUp";
                Singleton<NGUIManager>.Instance.GimmicDisp();
            }
            if (PazzuleTenkeyUpFlg)
            {
                PazzuleTenkeyUpFlg = false;
                PazzuleTenkeyUp.SetActive(true);
                GimmicName = "st24BoxTenkeyUp";
                Singleton<NGUIManager>.Instance.GimmicDisp();
            }
        }
    }

    public override void DoorAnimeEnd()
    {
        // Enabled only here, so the exit cannot be tapped while the door is still opening.
        DoorClear.enabled = true;
    }

    private void DoorClearTap()
    {
        // Disabled before the coroutine starts, so a second tap cannot start StageClear twice.
        DoorClear.enabled = false;
        StartCoroutine(StageClear());
    }

    private void DoorTap()
    {
        // Checks every inventory slot; the key counts only when it is the currently selected
        // (pushed) item.
        bool keySelected = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_up_key_s")
            {
                keySelected = true;
            }
        }

        if (keySelected)
        {
            AudioController.Play("鍵");
            AudioController.Play("ドア開ける");
            Singleton<NGUIManager>.Instance.ItemDelete("item_up_key_s");
            // With its collider off the door no longer calls DoorTap, so the key path runs once.
            Door.GetComponent<Collider2D>().enabled = false;
            Door.Play();
            Face.sprite = FaceSprite;
        }
        else
        {
            // Without the key selected, only a message is shown and nothing is consumed.
            Singleton<NGUIManager>.Instance.TextDisp(13);
        }
    }

    private void GoBtn2Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn2");
    }

    private void GoBtn3Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn3");
    }

    private void GoBtn4Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");
    }

    private void Chess0Up()
    {
    }

    private void Chess1Up()
    {
    }

    private void Chess2Up()
    {
    }

    private void BoxUp()
    {
    }

    private void st24BoxTenkeyUp()
    {
    }

    private void TenkeyClearCheck()
    {
        // The placement sound plays on every call, whether or not the puzzle is solved.
        AudioController.Play("石置く");
        // Worked case: queen at index 2 (180°) on T4, knight at index 1 (-90°) on V5 and bishop at
        // index 0 (0°) on B5 satisfy every term.
        if (T4.enabled && B5.enabled && V5.enabled &&
            QueenCnt == AnswerInt[0] && KnightCnt == AnswerInt[1] && BishopCnt == AnswerInt[2])
        {
            AudioController.Play("クリア");
            Singleton<NGUIManager>.Instance.TextDisp(8);
            StartCoroutine(TenkeyClear());
        }
    }

    private IEnumerator TenkeyClear()
    {
        // Slot colliders are disabled first, so no piece can be taken back during the transition.
        for (int i = 0; i < Pazzle.Length; i++)
        {
            Pazzle[i].enabled = false;
        }
        st24BoxTenkey.sprite = st24BoxTenkeySprite;
        st24BoxTenkey.GetComponent<Collider2D>().enabled = false;
        // Both close buttons are blocked for the first half second. The text close button comes
        // back first; the up-view close button returns only after the box has opened.
        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = false;
        toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(0.5f);

        toolB.TextCloseBtn.GetComponent<Collider2D>().enabled = true;
        TextForcingClose("Up");
        Singleton<NGUIManager>.Instance.GimmicUnDisp();

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("箱開ける");
        // Swaps the closed box object for the open one and updates the related sprites in the same
        // step.
        BoxUpObj[0].SetActive(false);
        BoxUpObj[1].SetActive(true);
        BoxObj.sprite = BoxSprite;
        DummyTenkey.sprite = DummyTenkeySprite;
        toolB.UpCloseBtn.GetComponent<Collider2D>().enabled = true;
    }

    private void Pazzle_TTap()
    {
        // An empty slot places a piece; a filled slot returns the queen to the inventory.
        if (!T4.enabled)
        {
            bool queenSelected = false;
            bool otherSelected = false;
            // If the queen is among the selected items it is handled; a knight or bishop alone
            // only produces the wrong-piece message.
            for (int i = 0; i < toolT.ItemBox.Length; i++)
            {
                if (toolT.ItemPushFlg[i])
                {
                    if (toolT.SpriteName[i] == "item_st24_chess_01_s")
                    {
                        queenSelected = true;
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_02_s")
                    {
                        otherSelected = true;
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_03_s")
                    {
                        otherSelected = true;
                    }
                }
            }

            if (queenSelected)
            {
                // Only indices 0 and 2 fit here. For example, QueenCnt 1 (-90°) shows text 89 and
                // the queen stays in the inventory.
                if (QueenCnt == 0 || QueenCnt == 2)
                {
                    Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_01_s");
                    T4.enabled = true;
                    // The slot copies the angle chosen in the item view; QueenCnt 2 turns T4 to
                    // 180°.
                    T4.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[QueenCnt]);
                    TenkeyClearCheck();
                }
                else
                {
                    Singleton<NGUIManager>.Instance.TextDisp(89);
                }
            }
            else if (otherSelected)
            {
                Singleton<NGUIManager>.Instance.TextDisp(89);
            }
        }
        else
        {
            AudioController.Play("アイテムゲット");
            T4.enabled = false;
            // Picking up returns the queen through FirstItemGet; QueenCnt is kept, so the rotation
            // index is unchanged.
            toolT.FirstItemGet("item_st24_chess_01_s");
        }
    }

    private void Pazzle_BTap()
    {
        // B4 and B5 are one slot drawn two ways: B4 for the queen, B5 for the knight or bishop.
        // Placement requires both to be empty, so at most one is on.
        if (!B4.enabled && !B5.enabled)
        {
            bool selected = false;
            string selectedName = string.Empty;
            // Because each match overwrites selectedName, the last selected matching item in
            // ItemBox order is the one that counts.
            for (int i = 0; i < toolT.ItemBox.Length; i++)
            {
                if (toolT.ItemPushFlg[i])
                {
                    if (toolT.SpriteName[i] == "item_st24_chess_01_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_01_s";
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_02_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_02_s";
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_03_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_03_s";
                    }
                }
            }

            if (selected)
            {
                if (selectedName == "item_st24_chess_01_s")
                {
                    // The same even-index rule as the T slot applies: only 0° or 180° are
                    // accepted.
                    if (QueenCnt == 0 || QueenCnt == 2)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_01_s");
                        B4.enabled = true;
                        B4.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[QueenCnt]);
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
                if (selectedName == "item_st24_chess_02_s")
                {
                    if (KnightCnt == 0 || KnightCnt == 2)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_02_s");
                        B5.enabled = true;
                        // B5 takes the placed piece's sprite, which pickup later uses to decide
                        // which piece to return.
                        B5.sprite = KnightSprite;
                        B5.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[KnightCnt]);
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
                if (selectedName == "item_st24_chess_03_s")
                {
                    if (BishopCnt == 0 || BishopCnt == 2)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_03_s");
                        B5.enabled = true;
                        B5.sprite = BishopSprite;
                        B5.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[BishopCnt]);
                        TenkeyClearCheck();
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
            }
        }
        else
        {
            if (B4.enabled)
            {
                B4.enabled = false;
                AudioController.Play("アイテムゲット");
                toolT.FirstItemGet("item_st24_chess_01_s");
            }
            if (B5.enabled)
            {
                B5.enabled = false;
                AudioController.Play("アイテムゲット");
                // The sprite name decides what is returned: a name matching the knight's asset
                // gives back the knight, and any other name gives back the bishop.
                if (B5.sprite.name == "up_st_24_chess_02")
                {
                    toolT.FirstItemGet("item_st24_chess_02_s");
                }
                else
                {
                    toolT.FirstItemGet("item_st24_chess_03_s");
                }
            }
        }
    }

    private void Pazzle_VTap()
    {
        // V mirrors B, with V4 for the queen and V5 for the knight or bishop, but it accepts only
        // odd indices (-90° or 90°).
        if (!V4.enabled && !V5.enabled)
        {
            bool selected = false;
            string selectedName = string.Empty;
            for (int i = 0; i < toolT.ItemBox.Length; i++)
            {
                if (toolT.ItemPushFlg[i])
                {
                    if (toolT.SpriteName[i] == "item_st24_chess_01_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_01_s";
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_02_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_02_s";
                    }
                    if (toolT.SpriteName[i] == "item_st24_chess_03_s")
                    {
                        selected = true;
                        selectedName = "item_st24_chess_03_s";
                    }
                }
            }

            if (selected)
            {
                if (selectedName == "item_st24_chess_01_s")
                {
                    // For example, QueenCnt 3 places V4 at 90°, while QueenCnt 2 shows text 89.
                    if (QueenCnt == 1 || QueenCnt == 3)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_01_s");
                        V4.enabled = true;
                        V4.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[QueenCnt]);
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
                if (selectedName == "item_st24_chess_02_s")
                {
                    if (KnightCnt == 1 || KnightCnt == 3)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_02_s");
                        V5.enabled = true;
                        V5.sprite = KnightSprite;
                        V5.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[KnightCnt]);
                        // A knight at index 1 (-90°) here is the state the clear check expects.
                        TenkeyClearCheck();
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
                if (selectedName == "item_st24_chess_03_s")
                {
                    if (BishopCnt == 1 || BishopCnt == 3)
                    {
                        Singleton<NGUIManager>.Instance.ItemDelete("item_st24_chess_03_s");
                        V5.enabled = true;
                        V5.sprite = BishopSprite;
                        V5.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[BishopCnt]);
                    }
                    else
                    {
                        Singleton<NGUIManager>.Instance.TextDisp(89);
                    }
                }
            }
        }
        else
        {
            if (V4.enabled)
            {
                V4.enabled = false;
                AudioController.Play("アイテムゲット");
                toolT.FirstItemGet("item_st24_chess_01_s");
            }
            if (V5.enabled)
            {
                V5.enabled = false;
                AudioController.Play("アイテムゲット");
                // Uses the same sprite-name rule as B5 to tell the knight from the bishop.
                if (V5.sprite.name == "up_st_24_chess_02")
                {
                    toolT.FirstItemGet("item_st24_chess_02_s");
                }
                else
                {
                    toolT.FirstItemGet("item_st24_chess_03_s");
                }
            }
        }
    }

    private void QueenTap()
    {
        AudioController.Play("ボタン");
        // The counter cycles 0→1→2→3→0; resetting at Length keeps it a valid index into
        // RotePazzule.
        QueenCnt++;
        if (QueenCnt == RotePazzule.Length)
        {
            QueenCnt = 0;
        }
        // For example, from index 3 the counter wraps to 0 and the piece turns back to 0°.
        QueenObj.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[QueenCnt]);
    }

    private void KnightTap()
    {
        AudioController.Play("ボタン");
        // Same cycle as QueenTap, kept in a separate counter per piece.
        KnightCnt++;
        if (KnightCnt == RotePazzule.Length)
        {
            KnightCnt = 0;
        }
        KnightObj.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[KnightCnt]);
    }

    private void BishopTap()
    {
        AudioController.Play("ボタン");
        // Same cycle as QueenTap, kept in a separate counter per piece.
        BishopCnt++;
        if (BishopCnt == RotePazzule.Length)
        {
            BishopCnt = 0;
        }
        BishopObj.transform.localRotation = Quaternion.Euler(0f, 0f, RotePazzule[BishopCnt]);
    }

    public override void GimmicItemDisp(string Name)
    {
        // Records the shown item. For a chess piece, it also flags which puzzle view was open so
        // TextUnDisp can restore that view after the hint closes.
        GimmicItemName = Name;
        if (Name == "item_st24_chess_01_s")
        {
            if (GimmicName == "BoxUp")
            {
                PazzuleBoxUpFlg = true;
            }
            if (GimmicName == "st24BoxTenkeyUp")
            {
                PazzuleTenkeyUpFlg = true;
            }
            Singleton<NGUIManager>.Instance.TextDisp(86);
        }
        // The three piece branches differ only in which hint text they show.
        if (Name == "item_st24_chess_02_s")
        {
            if (GimmicName == "BoxUp")
            {
                PazzuleBoxUpFlg = true;
            }
            if (GimmicName == "st24BoxTenkeyUp")
            {
                PazzuleTenkeyUpFlg = true;
            }
            Singleton<NGUIManager>.Instance.TextDisp(87);
        }
        if (Name == "item_st24_chess_03_s")
        {
            if (GimmicName == "BoxUp")
            {
                PazzuleBoxUpFlg = true;
            }
            if (GimmicName == "st24BoxTenkeyUp")
            {
                PazzuleTenkeyUpFlg = true;
            }
            //駒３のヒントテキスト
            Singleton<NGUIManager>.Instance.TextDisp(88);
        }
    }

    void Update()
    {
        // One degree per frame, so the gears' speed depends on the frame rate.
        cnt[0]--;
        cnt[1]++;
        Gear[0].transform.localRotation = Quaternion.Euler(0, 0, cnt[0]);
        Gear[1].transform.localRotation = Quaternion.Euler(0, 0, cnt[1]);
    }

    private void ItemGet0()
    {
        // Deactivating the scene object stops it from being collected a second time.
        Item[0].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st24_chess_01_s");
        //メッセージ
        Singleton<NGUIManager>.Instance.TextDisp(85);
    }

    private void ItemGet1()
    {
        Item[1].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st24_chess_02_s");
        //メッセージ
        Singleton<NGUIManager>.Instance.TextDisp(85);
    }

    private void ItemGet2()
    {
        Item[2].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st24_chess_03_s");
        //メッセージ
        Singleton<NGUIManager>.Instance.TextDisp(85);
    }

    private void ItemGet3()
    {
        Item[3].gameObject.SetActive(false);
        // The key uses a different message than the three chess pieces.
        Singleton<NGUIManager>.Instance.ItemGet("item_up_key_s");
        //メッセージ
        Singleton<NGUIManager>.Instance.TextDisp(16);
    }
}
