using UnityEngine;

/// <summary>
/// Stage 3's lever. It follows the finger down while held; once the clog is gone, a lever pulled
/// to the bottom stays there.
/// </summary>
public class st3_Raver : MonoBehaviour
{
	public bool back = true;
	public bool BtnOn;
	GM_St3 GM;
	float PushY;
	float StartY;

	void Start()
	{
		GM = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GM_St3>();
	}

	float FingerY()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
	}

	void OnMouseDown()
	{
		BtnOn = true;
		PushY = FingerY();
		StartY = transform.localPosition.y;
	}

	void OnMouseDrag()
	{
		if (!back)
			return;
		Vector3 pos = transform.localPosition;
		pos.y = Mathf.Clamp(StartY + FingerY() - PushY, -0.85f, 0.85f);
		transform.localPosition = pos;
		if (GM.GomiFlg && pos.y <= -0.85f)
			back = false;
	}

	void OnMouseUp()
	{
		BtnOn = false;
	}
}
