using UnityEngine;

/// <summary>
/// Stage 10's coffin lid. Its clip's end event is forwarded to the object tagged "GameManager".
/// </summary>
public class st10_Coffin : MonoBehaviour
{
	public void CoffinMoveEnd()
	{
		GameObject.FindGameObjectWithTag("GameManager").SendMessage("CoffinMoveEnd");
	}
}
