using UnityEngine;

/// <summary>
/// Shows or hides a sprite's object, and fades a sprite by its alpha, keeping its colour.
/// </summary>
public static class WidgetExtension
{
	public static void SetActive(this UISprite sprite, bool active)
	{
		sprite.gameObject.SetActive(active);
	}

	public static void SetActive(this SpriteRenderer sprite, bool active)
	{
		sprite.gameObject.SetActive(active);
	}

	public static void SetColor(this UISprite sprite, float alpha)
	{
		Color color = sprite.color;
		sprite.color = new Color(color.r, color.g, color.b, alpha);
	}

	public static void SetColor(this SpriteRenderer sprite, float alpha)
	{
		Color color = sprite.color;
		sprite.color = new Color(color.r, color.g, color.b, alpha);
	}
}
