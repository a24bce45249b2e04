using System.Collections;
using UnityEngine;

/// <summary>
/// The item views, each named after its item's sprite name.
/// </summary>
public class GimmicItemGroup : StageGroup
{
	string ShowName = string.Empty;

	public void GimmicItemDisp(string ItemBoxName)
	{
		int no = int.Parse(ItemBoxName.Substring(ItemBoxName.Length - 1));
		ShowName = GM_Base.Instance.toolT.SpriteName[no];
		foreach (Transform view in transform)
		{
			view.gameObject.SetActive(view.name == ShowName);
		}
		StartCoroutine(Shown(ShowName));
	}

	// The stage hears of the item a frame later, once the toolbar has taken down what was showing,
	// so a message that it shows for the item stays over it.
	IEnumerator Shown(string Name)
	{
		yield return null;
		GM_Base.Instance.GimmicItemDisp(Name);
	}

	public void GimmicItemUnDisp()
	{
		foreach (Transform view in transform)
		{
			view.gameObject.SetActive(false);
		}
		GM_Base.Instance.GimmicItemUnDisp(ShowName);
	}
}
