using UnityEngine;

/// <summary>
/// Caches the transform so the scale can be read and written without a lookup each time.
/// </summary>
public class BaseObject : MonoBehaviour
{
	Transform cachetransform;

	protected virtual void Awake()
	{
		cachetransform = transform;
	}

	public Vector3 LocalScale
	{
		get { return cachetransform.localScale; }
		set { cachetransform.localScale = value; }
	}
}
