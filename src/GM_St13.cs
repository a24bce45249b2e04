/*
 * Runs a stage built on a chain of item uses. Item0 gives chalice_02. Using it on the sand fades
 * the sand out, grants chalice_01 and enables the hint. Using chalice_01 on the statue sets
 * ChaliceClear, which unlocks four rotating pieces whose sprite indices are kept in SolveInt. When
 * SolveInt equals AnswerInt, the pieces lock, Clear is set and the door can open. The door
 * animation's end enables DoorClear, whose tap starts StageClear. StageArrow and StageArrowEnd
 * hide RightBtn when leaving view 0 by the left button and restore it on arriving at view 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St13 : GM_Base
{
    [SerializeField]
    private Animation Door = null;
    [SerializeField]
    private Collider2D DoorClear = null;
    [SerializeField]
    private SpriteRenderer[] Item = null;
    [SerializeField]
    private SpriteRenderer Sand = null;
    [SerializeField]
    private Collider2D Hint = null;
    [SerializeField]
    private SpriteRenderer Statue = null;
    [SerializeField]
    private Sprite StatueSprite = null;
    [SerializeField]
    private SpriteRenderer Flash = null;
    [SerializeField]
    private SpriteRenderer[] MawaruObj = null;
    [SerializeField]
    private Sprite[] MawaruSprite = null;

    /// <summary>
    /// Set only by StatueUp. Until then, MawaruTap and MawaruTapC show text 46 instead of rotating.
    /// </summary>
    private bool ChaliceClear = false;
    /// <summary>
    /// Set when the four pieces match. DoorTap plays the door only after this.
    /// </summary>
    private bool Clear = false;
    [SerializeField]
    private SpriteRenderer Face = null;
    [SerializeField]
    private Sprite FaceSprite = null;

    /// <summary>
    /// Per-piece sprite index, all starting at 0, indexed in the same order as MawaruObj.
    /// </summary>
    private int[] SolveInt = new int[4];
    private int[] AnswerInt = { 2, 1, 3, 2 };

    public override void Awake()
    {
        base.Awake();
    }
    public override void Start() //最初に1回 -----------------------------------------------------------------------
    {
        base.Start();

        stage_group.GetGimmicEvent("Door").DownEvent = DoorTap; //ドア1
        stage_group.GetGimmicEvent("DoorClear").DownEvent = DoorClearTap; //ドア1
        stage_group.GetGimmicEvent("Statue").DownEvent = StatueUp; //石像
        stage_group.GetGimmicEvent("Sand").DownEvent = SandTap; //砂時計
        stage_group.GetGimmicEvent("Hint").DownEvent = HintUp; //石像左ヒント
        stage_group.GetGimmicEvent("Mawaru0").DownEvent = MawaruTap0; //回転
        stage_group.GetGimmicEvent("Mawaru1").DownEvent = MawaruTap1; //回転
        stage_group.GetGimmicEvent("Mawaru2").DownEvent = MawaruTap2; //回転
        stage_group.GetGimmicEvent("Mawaru3").DownEvent = MawaruTap3; //回転
        stage_group.GetGimmicEvent("MawaruC").DownEvent = MawaruTapC; //回転

        stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0; //アイテム0
    }
    public override void StartFeadEnd()
    {
    }
    public override void TextUnDisp(int OldTextNo)
    {
    }

    public override void DoorAnimeEnd()
    {
        // The clear collider becomes tappable only after the opening animation has finished.
        DoorClear.enabled = true;
    }

    private void DoorClearTap()
    {
        // Disabled before the coroutine starts, so StageClear runs once even if tapped again.
        DoorClear.enabled = false;
        StartCoroutine(StageClear());
    }

    private void DoorTap()
    {
        if (Clear)
        {
            AudioController.Play("ドア開ける");
            Door.GetComponent<Collider2D>().enabled = false;
            Door.Play();
        }
        else NGUIManager.Instance.TextDisp(13);
    }

    private void HintUp()
    {
        NGUIManager.Instance.TextDisp(45);
    }

    private void SandTap()
    {
        // Looks for a selected inventory slot holding chalice_02. Without one, the tap shows text
        // 43.
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st13_chalice_02_s") flg = true;
            }
        }

        if (flg)
        {
            // The sand collider goes off before the fade so the chalice cannot be used on it
            // twice.
            Sand.GetComponent<Collider2D>().enabled = false;
            NGUIManager.Instance.ItemDelete("item_st13_chalice_02_s");
            StartCoroutine(SandUnDisp());
        }
        else NGUIManager.Instance.TextDisp(43);
    }

    private IEnumerator SandUnDisp()
    {
        // Alpha falls from 0.88 to 0 over 1 s; at diff 0.5 it is 0.44. Only after the fade does
        // the player receive chalice_01, and the hint becomes tappable.
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 1.0f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.88f, 0.0f, diff / interval);
            Sand.color = new Color(1.0f, 1.0f, 1.0f, alpha);
            yield return null;
        }

        AudioController.Play("アイテムゲット");
        toolT.FirstItemGet("item_st13_chalice_01_s");
        Hint.enabled = true;
    }

    private void StatueUp()
    {
        bool flg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st13_chalice_01_s") flg = true;
            }
        }

        // Unlike SandTap, tapping the statue without chalice_01 gives no text.
        if (flg)
        {
            AudioController.Play("光");
            Statue.GetComponent<Collider2D>().enabled = false;
            NGUIManager.Instance.ItemDelete("item_st13_chalice_01_s");
            Statue.sprite = StatueSprite;
            Flash.enabled = true;
            ChaliceClear = true;
            NGUIManager.Instance.TextDisp(48);
        }
    }


    private void MawaruTap(int No)
    {
        if (!ChaliceClear)
        {
            NGUIManager.Instance.TextDisp(46);
            return;
        }

        AudioController.Play("像回転");

        // Same stepping and wrapping as a single rotating statue. Each piece keeps its own
        // counter.
        SolveInt[No]++;
        if (SolveInt[No] == MawaruSprite.Length) SolveInt[No] = 0;
        MawaruObj[No].sprite = MawaruSprite[SolveInt[No]];

        if (SolveInt[No] == 3) MawaruObj[No].flipX = true;
        if (SolveInt[No] == 0) MawaruObj[No].flipX = false;

        // Every tap rechecks all four pieces. From the start, taps of 2, 1, 3 and 2 on pieces 0 to
        // 3 solve it, provided there are at least four sprites, and piece 2, at index 3, is then
        // drawn mirrored.
        int AnswerCnt = 0;
        for (int i = 0; i < AnswerInt.Length; i++)
        {
            if (AnswerInt[i] == SolveInt[i]) AnswerCnt++;
        }

        if (AnswerCnt == AnswerInt.Length)
        {
            AudioController.Play("クリア");
            // Locking every piece keeps the solved arrangement from being turned away again.
            for (int i = 0; i < MawaruObj.Length; i++)
            {
                MawaruObj[i].GetComponent<Collider2D>().enabled = false;
            }
            Clear = true;
            Face.sprite = FaceSprite;
            NGUIManager.Instance.TextDisp(8);
        }
    }

    private void MawaruTap0()
    {
        MawaruTap(0);
    }

    private void MawaruTap1()
    {
        MawaruTap(1);
    }

    private void MawaruTap2()
    {
        MawaruTap(2);
    }
    private void MawaruTap3()
    {
        MawaruTap(3);
    }

    private void MawaruTapC()
    {
        // The centre piece never rotates. It only shows text 46 before ChaliceClear and text 47
        // after.
        if(!ChaliceClear) NGUIManager.Instance.TextDisp(46);
        else NGUIManager.Instance.TextDisp(47);

    }

    //----------------------------------------------------------------------
    public override void StageArrow(string vectol)
    {
        // Leaving view 0 by the left button hides and disables RightBtn.
        if (vectol == "LeftBtn" && toolB.StageState == 0)
        {
            toolB.RightBtn.GetComponent<Collider2D>().enabled = false;
            toolB.RightBtn.GetComponent<UISprite>().enabled = false;
        }
    }

    //変移終了
    public override void StageArrowEnd()
    {
        // When the move ends on view 1, text 44 is shown and RightBtn is restored.
        if (toolB.StageState == 1)
        {
            NGUIManager.Instance.TextDisp(44);
            toolB.RightBtn.GetComponent<Collider2D>().enabled = true;
            toolB.RightBtn.GetComponent<UISprite>().enabled = true;
        }
    }

    private void ItemGet0()
    {
        // Hides the pickup and adds chalice_02, the item SandTap checks for.
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_st13_chalice_02_s");
        NGUIManager.Instance.TextDisp(26);
    }
}
