using UnityEngine;

/// <summary>
/// The room's gimmicks. GimmicGroup and GimmicItemGroup find theirs the same way.
/// </summary>
public class StageGroup : MonoBehaviour
{
	//名前からギミックを探す(非表示のものも含む)
	public GimmicEventBase GetGimmicEvent(string Name)
	{
		foreach (GimmicEventBase gimmic in GetComponentsInChildren<GimmicEventBase>(true))
		{
			if (gimmic.name == Name)
				return gimmic;
		}
		return null;
	}
}
