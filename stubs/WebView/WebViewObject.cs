// Stand-in for the native WebViewObject plug-in: no browser is rebuilt; it keeps the address it
// was told to load, its margins and its visibility, and prints `web: URL` when shown and
// `web: hidden` when hidden.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url;
	public int[] Margins = new int[4];
	public bool Visible;

	public void Init(Action<string> cb) { }
	public void LoadURLWithData(string url) { Url = url; }
	public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
		Console.WriteLine("web: " + (visibility ? Url : "hidden"));
	}
}
