using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The zoom views. A view opened from inside another view remembers it, so that closing it goes
/// back there.
/// </summary>
public class GimmicGroup : StageGroup
{
	GameObject current;
	GameObject hidden;
	List<GameObject> parents = new List<GameObject>();

	//表示中の拡大画面
	GameObject Showing()
	{
		foreach (Transform view in transform)
		{
			if (view.gameObject.activeSelf)
				return view.gameObject;
		}
		return null;
	}

	// A view that GimmicEventBase opened since the last call was opened from the one hidden just
	// before it, or from the room. The view hidden just before that shows again (an item view took
	// it down) is put back, not opened from itself.
	void Follow()
	{
		GameObject showing = Showing();
		if (showing != null && showing != current)
		{
			if (hidden == null)
				parents.Clear();
			else if (hidden != showing)
				parents.Add(hidden);
			current = showing;
		}
	}

	public void GimmicDisp(string Name)
	{
		Follow();
		foreach (Transform view in transform)
		{
			if (view.name == Name)
			{
				view.gameObject.SetActive(true);
				current = view.gameObject;
			}
		}
	}

	public void GimmicUnDisp()
	{
		Follow();
		GameObject showing = Showing();
		// A view that an item view has taken down stays the one to put back.
		if (showing == null && NGUIManager.Instance.gimmic_item_up_flg)
			return;
		hidden = showing;
		if (hidden != null)
			hidden.SetActive(false);
		current = null;
	}

	// Whether the view being closed now was opened from another view: none is when an item view
	// has taken the zoom view down.
	public bool RedisplayCheck()
	{
		Follow();
		return Showing() != null && parents.Count > 0;
	}

	public void Redisplay()
	{
		GameObject parent = parents[parents.Count - 1];
		parents.RemoveAt(parents.Count - 1);
		parent.SetActive(true);
		current = parent;
		hidden = null;
		GM_Base.Instance.GimmicDisp(parent.name);
		// A zoom view again, with its close button and no arrows; the banners stay as they are.
		NGUIManager.Instance.gimmic_up_flg = true;
		GM_Base.Instance.toolB.GimmicDisp();
	}
}
