using UnityEngine;

/// <summary>
/// The scene's one object of type T. A subclass counts, so Singleton<GM_Base>.Instance is the
/// stage's GM_StN; it is null where the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			// An object of a scene that is gone compares equal to null, so it is looked up again.
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
