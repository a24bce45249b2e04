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
		GM_Base.Instance.GimmicItemDisp(ShowName);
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
