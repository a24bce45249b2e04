// Stand-ins for the ad services (AdManager), the cross-promotion views (ActPackage,
// AdEscapeBaner) and the native install-check plug-in (InstallCheckPlugin). No ad is fetched:
// AdManager keeps which banners and rectangles show and counts the full-screen ads.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
	public readonly HashSet<string> Banners = new HashSet<string>();
	public readonly HashSet<string> Rectangles = new HashSet<string>();
	public int Interstitials;
	public int MoreApps;

	static void Print(string call, string name) { Console.WriteLine("ad: " + call + " " + name); }

	public void BannerShow(string name) { Banners.Add(name); Print("BannerShow", name); }
	public void BannerHide(string name) { Banners.Remove(name); Print("BannerHide", name); }
	public void RectangleShow(string name) { Rectangles.Add(name); Print("RectangleShow", name); }
	public void RectangleHide(string name) { Rectangles.Remove(name); Print("RectangleHide", name); }
	public void NendInterstitialShow() { Interstitials++; Print("Interstitial", "nend"); }
	public void GoodAdShow() { Interstitials++; Print("Interstitial", "goodad"); }
	public void MoreAppShow() { MoreApps++; Print("MoreApp", string.Empty); }
}

public class ActPackage : MonoBehaviour
{
	public bool Enabled;
	public bool Shown;
	public bool EnableDisplay() { return Enabled; }
	public void Display() { Shown = true; Console.WriteLine("ad: ActPackage"); }
}

public class AdEscapeBaner : MonoBehaviour
{
	public bool Created;
	public void AdEscapeBanerCreate() { Created = true; Console.WriteLine("ad: AdEscapeBaner"); }
}

public class InstallCheckPlugin { }
