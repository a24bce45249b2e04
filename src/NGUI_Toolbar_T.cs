/*
 * Keeps the item slots as two parallel arrays, sprite names and selection flags, with an empty
 * name for a free slot, and redraws every slot from them after each change. A gained item fills
 * the first free slot, a returned item goes in front and a deleted one closes its gap, so held
 * items stay packed from slot 0. Slot presses report "ItemBox" plus the slot index to GM_Base and
 * NGUIManager.
 */
using UnityEngine;

/// <summary>
/// Top toolbar: the item slots, kept packed from the first, and the stage's hint.
/// </summary>
public class NGUI_Toolbar_T : MonoBehaviour
{
	//アイテム枠
	public UISprite[] ItemBox;
	//アイテム枠のボタン
	public GameObject[] UseItemBox;
	//選択中の枠
	[SerializeField] private UISprite[] ItemPush;
	//ヒント
	[SerializeField] private AdWebViewHint Hint;

	public string[] SpriteName;
	public bool[] ItemPushFlg;

	void Awake()
	{
		SpriteName = new string[ItemBox.Length];
		ItemPushFlg = new bool[ItemBox.Length];
		for (int i = 0; i < ItemBox.Length; i++)
		{
			SpriteName[i] = string.Empty;
		}
		ItemBoxUpdate();
	}

	//枠の表示を所持品に合わせる
	void ItemBoxUpdate()
	{
		for (int i = 0; i < ItemBox.Length; i++)
		{
			ItemBox[i].spriteName = SpriteName[i];
			ItemBox[i].enabled = SpriteName[i] != string.Empty;
			ItemPush[i].enabled = ItemPushFlg[i];
		}
	}

	//アイテム獲得(空いている最初の枠へ)
	public void ItemGet(string Name)
	{
		for (int i = 0; i < ItemBox.Length; i++)
		{
			if (SpriteName[i] == string.Empty)
			{
				SpriteName[i] = Name;
				break;
			}
		}
		ItemBoxUpdate();
	}

	//置いたアイテムを取り戻す(最初の枠へ)
	public void FirstItemGet(string Name)
	{
		// Copying from the end downward reads each item before its slot is overwritten: slots A,
		// B, empty become Name, A, B.
		for (int i = ItemBox.Length - 1; i > 0; i--)
		{
			SpriteName[i] = SpriteName[i - 1];
			ItemPushFlg[i] = ItemPushFlg[i - 1];
		}
		SpriteName[0] = Name;
		ItemPushFlg[0] = false;
		ItemBoxUpdate();
	}

	//アイテム削除(後ろのアイテムを詰める)
	public void ItemDelete(string Name)
	{
		// Only the first slot with that name is removed, and the later items move forward: A, B, C
		// without B becomes A, C, empty.
		int no = System.Array.IndexOf(SpriteName, Name);
		if (no < 0)
			return;
		for (int i = no; i < ItemBox.Length - 1; i++)
		{
			SpriteName[i] = SpriteName[i + 1];
			ItemPushFlg[i] = ItemPushFlg[i + 1];
		}
		SpriteName[ItemBox.Length - 1] = string.Empty;
		ItemPushFlg[ItemBox.Length - 1] = false;
		ItemBoxUpdate();
	}

	//枠を押した時
	public void UseItem(int no)
	{
		if (SpriteName[no] == string.Empty)
			return;

		// Pressing the slot that is already selected opens its item view instead of selecting it
		// again.
		if (ItemPushFlg[no])
		{
			Singleton<NGUIManager>.Instance.GimmicItemDisp("ItemBox" + no);
			return;
		}

		AudioController.Play("ボタン");
		// Every other selected slot is cleared and reported first, so at most one slot stays
		// selected.
		for (int i = 0; i < ItemBox.Length; i++)
		{
			if (ItemPushFlg[i])
			{
				ItemPushFlg[i] = false;
				Singleton<GM_Base>.Instance.GimmicItemUnUse("ItemBox" + i);
			}
		}
		ItemPushFlg[no] = true;
		Singleton<GM_Base>.Instance.GimmicItemUse("ItemBox" + no);
		ItemBoxUpdate();
	}

	//アイテム拡大を閉じた枠は選択を外す
	public void GimmicItemUnDisp(string ItemBoxName)
	{
		// The index is the last character of the name, so "ItemBox3" gives 3.
		int no = int.Parse(ItemBoxName.Substring(ItemBoxName.Length - 1));
		ItemPushFlg[no] = false;
		Singleton<GM_Base>.Instance.GimmicItemUnUse(ItemBoxName);
		ItemBoxUpdate();
	}

	public void HintDisp()
	{
		int stage = int.Parse(Application.loadedLevelName.Substring(2));
		Hint.HintShow(stage);
		Hint.SetVisibilityOn();
	}

	public void HintUnDisp()
	{
		Hint.SetVisibilityOff();
	}
}
