// Stand-in for the NGUI user-interface kit's widgets that the game uses: they keep their colour,
// depth, enabled state, sprite and text; UIAnchor keeps its pixel offset. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
}
