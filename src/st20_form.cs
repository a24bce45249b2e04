using UnityEngine;

/// <summary>
/// Stage 20's button, held down by the player.
/// </summary>
public class st20_form : MonoBehaviour
{
	public bool BtnOn;

	void OnMouseDown()
	{
		BtnOn = true;
	}

	void OnMouseUp()
	{
		BtnOn = false;
	}
}
