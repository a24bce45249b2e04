using UnityEngine;

/// <summary>
/// Touch input of the stage. After the opening fade, a press reaches the gimmick under the finger
/// unless something nearer the camera covers it.
/// </summary>
public class InputEventTrigger : MonoBehaviour
{
	bool initend;
	GimmicEventBase pushgimmic;

	public void InitEnd()
	{
		initend = true;
	}

	void Update()
	{
		if (!initend)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			if (hit != null)
			{
				pushgimmic = hit.GetComponent<GimmicEventBase>();
				if (pushgimmic != null)
					pushgimmic.ButtonDown();
			}
		}
		if (Input.GetMouseButtonUp(0) && pushgimmic != null)
		{
			pushgimmic.ButtonUp();
			pushgimmic = null;
		}
	}
}
