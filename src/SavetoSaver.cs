using UnityEngine;

/// <summary>
/// Keeps the highest stage cleared.
/// </summary>
public class SavetoSaver : MonoBehaviour
{
	public void StageSave()
	{
		int stage = int.Parse(Application.loadedLevelName.Substring(2));
		if (stage > PlayerPrefs.GetInt("ClearStage", 0))
		{
			PlayerPrefs.SetInt("ClearStage", stage);
		}
	}
}
