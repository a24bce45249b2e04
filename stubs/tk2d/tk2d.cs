// Stand-in for 2D Toolkit's camera and sprite: they keep the zoom and the sprite name set on them.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;
}

public class tk2dSprite : MonoBehaviour
{
	public string CurrentSprite;
	public void SetSprite(string name) { CurrentSprite = name; }
}
