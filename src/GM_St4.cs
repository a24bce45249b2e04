/*
 * Runs a stage where a sieve is found and used on an opened box to reveal sand. The device is then
 * tilted from side to side until the sand turns into the item_up_key_s pickup, which opens the
 * door. Box1Tap swaps the sand objects, and GimmicItemDisp arms shaking only while the sieve is
 * displayed and the sifted sand is active. Update counts tilts, and at five HuruiAnime crossfades
 * the sand into the pickup, whose ItemGet1 trades the sieve for the key. DoorTap needs the key
 * selected, and DoorClear leads to the stage clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GM_St4 : GM_Base
{
    [SerializeField]
    Animation Door;

    [SerializeField]
    Collider2D DoorClear;

    [SerializeField]
    SpriteRenderer[] Item;

    [SerializeField]
    GameObject[] BoxUpObj;

    [SerializeField]
    GameObject[] Sand;

    [SerializeField]
    SpriteRenderer BoxObj;

    [SerializeField]
    Sprite BoxSprite;

    [SerializeField]
    SpriteRenderer Face;

    [SerializeField]
    Sprite FaceSprite;

    /// <summary>
    /// True while the sieve is displayed with the sifted sand active; Update reads acceleration
    /// only while this is set and ShakeCompleteFlg is not.
    /// </summary>
    bool ShakeFlg;

    bool ShakeCompleteFlg;

    /// <summary>
    /// Latch that makes one tilt past 0.5 count once; it rearms only after a tilt below -0.5.
    /// </summary>
    bool ShakeCheckFlg;

    int ShakeCnt;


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
        stage_group.GetGimmicEvent("GoBtn4").DownEvent = GoBtn4Tap;
        stage_group.GetGimmicEvent("Box").DownEvent = BoxUp;
        gimmic_group.GetGimmicEvent("BoxUp0").DownEvent = Box0Tap;
        gimmic_group.GetGimmicEvent("BoxUp1").DownEvent = Box1Tap;
        stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
        gimmic_item_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;

        toolB.ForcingStageMove(4);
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
        DoorClear.enabled = false;
        StartCoroutine(StageClear());
    }

    /// <summary>
    /// Opens the door only when item_up_key_s is the selected item. The key is consumed, the door
    /// collider is disabled to stop repeat taps, and the face sprite changes; otherwise text 13 is
    /// shown.
    /// </summary>
    void DoorTap()
    {
        bool itemflg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_up_key_s")
                { itemflg = true; }
            }
        }

        if (itemflg)
        {
            AudioController.Play("鍵");
            AudioController.Play("ドア開ける");
            Singleton<NGUIManager>.Instance.ItemDelete("item_up_key_s");
            Door.GetComponent<Collider2D>().enabled = false;
            Door.Play();
            Face.sprite = FaceSprite;
        }
        else
        { Singleton<NGUIManager>.Instance.TextDisp(13); }
    }

    void GoBtn1Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn1");
    }

    void GoBtn2Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn2");
    }

    void GoBtn4Tap()
    {
        Singleton<NGUIManager>.Instance.StageArrow("GoBtn4");
    }

    void BoxUp()
    {
    }

    void Box0Tap()
    {
        AudioController.Play("箱開ける");
        BoxUpObj[0].SetActive(false);
        BoxUpObj[1].SetActive(true);
        BoxObj.sprite = BoxSprite;
    }

    /// <summary>
    /// With the sieve selected, the sieve is deleted and added again, and the box collider is
    /// disabled so this runs once. The sand is swapped for the Sand[1] version that GimmicItemDisp
    /// checks; without the sieve, text 14 is shown.
    /// </summary>
    void Box1Tap()
    {
        bool itemflg = false;
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if (toolT.SpriteName[i] == "item_st4_sieve_s")
                { itemflg = true; }
            }
        }
        if (itemflg)
        {
            Singleton<NGUIManager>.Instance.ItemDelete("item_st4_sieve_s");
            BoxUpObj[1].GetComponent<Collider2D>().enabled = false;
            Sand[0].SetActive(false);
            Sand[1].SetActive(true);
            Singleton<NGUIManager>.Instance.ItemGet("item_st4_sieve_s");
            Singleton<NGUIManager>.Instance.TextDisp(17);
        }
        else
        { Singleton<NGUIManager>.Instance.TextDisp(14); }
    }

    private void Update()
    {
        if (ShakeFlg && !ShakeCompleteFlg)
        {
            Vector3 w_acceleration = Input.acceleration;

            // A right tilt counts only while the latch is open. Example: right, left, right, left,
            // right, left, right, left, right gives five counts, and the fifth starts HuruiAnime;
            // staying tilted right counts just once.
            if (w_acceleration.x > 0.5 && !ShakeCheckFlg)
            {
                ShakeCnt++;
                ShakeCheckFlg = true;

                if (ShakeCnt == 5)
                {
                    ShakeCompleteFlg = true;
                    StartCoroutine(HuruiAnime());
                }
            }

            if (w_acceleration.x < -0.5 && ShakeCheckFlg)
            {
                ShakeCheckFlg = false;
            }
        }
    }

    /// <summary>
    /// Over half a second, fades Item[1] in and the sifted sand out, then enables the pickup's
    /// collider so it cannot be taken before it is visible.
    /// </summary>
    IEnumerator HuruiAnime()
    {
        SpriteRenderer SandSpritre = Sand[1].GetComponent<SpriteRenderer>();

        //①現在時刻を記録
        float starttime = Time.timeSinceLevelLoad;

        //②現在時刻から経過時間を計算
        float diff = Time.timeSinceLevelLoad - starttime;

        float interval = 0.5f;

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;

            //②色の変化

            float alpha0 = Mathf.Lerp(0f, 1f, diff / interval);
            float alpha1 = Mathf.Lerp(1f, 0f, diff / interval);


            Item[1].color = new Color(1f, 1f, 1f, alpha0);
            SandSpritre.color = new Color(1f, 1f, 1f, alpha1);

            yield return null;
        }

        Item[1].GetComponent<Collider2D>().enabled = true;
    }


    /// <summary>
    /// Stores the displayed item name and arms shaking only when it is the sieve and Sand[1] is
    /// active, which happens after Box1Tap.
    /// </summary>
    public override void GimmicItemDisp(string Name)
    {
        GimmicItemName = Name;

        if (GimmicItemName == "item_st4_sieve_s")
        {
            if (Sand[1].activeSelf)
            {
                ShakeFlg = true;
            }
        }
    }

    /// <summary>
    /// Clearing ShakeFlg when the sieve is put away stops tilt counting, but ShakeCnt and the latch
    /// keep their values for the next display.
    /// </summary>
    public override void GimmicItemUnDisp(string Name)
    {
        GimmicItemName=string.Empty;
        if (Name == "item_st4_sieve_s")
        {
            ShakeFlg = false;
        }
    }

    void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemGet("item_st4_sieve_s");
        Singleton<NGUIManager>.Instance.TextDisp(15);
    }

    /// <summary>
    /// Hides the revealed pickup, trades the sieve for item_up_key_s in the inventory and shows
    /// text 16.
    /// </summary>
    void ItemGet1()
    {
        Item[1].gameObject.SetActive(false);
        Singleton<NGUIManager>.Instance.ItemDelete("item_st4_sieve_s");
        Singleton<NGUIManager>.Instance.ItemGet("item_up_key_s");
        Singleton<NGUIManager>.Instance.TextDisp(16);

    }
}
