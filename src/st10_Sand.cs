using UnityEngine;

/// <summary>
/// Stage 10's sand over the hint. A finger swiped across it brushes the sand away, once.
/// </summary>
public class st10_Sand : MonoBehaviour
{
	bool swiped;
	float PushX;

	void OnMouseDown()
	{
		PushX = Input.mousePosition.x;
	}

	void OnMouseDrag()
	{
		if (swiped || Mathf.Abs(Input.mousePosition.x - PushX) < 100f)
			return;
		swiped = true;
		GameObject.FindGameObjectWithTag("GameManager").GetComponent<GM_St10>().SandSwipeOk();
	}
}
