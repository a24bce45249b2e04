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
	// before it, or from the room.
	void Follow()
	{
		GameObject showing = Showing();
		if (showing != null && showing != current)
		{
			if (hidden != null)
				parents.Add(hidden);
			else
				parents.Clear();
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
		hidden = Showing();
		if (hidden != null)
			hidden.SetActive(false);
		current = null;
	}

	public bool RedisplayCheck()
	{
		Follow();
		return parents.Count > 0;
	}

	public void Redisplay()
	{
		GameObject parent = parents[parents.Count - 1];
		parents.RemoveAt(parents.Count - 1);
		parent.SetActive(true);
		current = parent;
		hidden = null;
		GM_Base.Instance.GimmicDisp(parent.name);
	}
}
