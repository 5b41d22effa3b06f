// Stand-in for the game's ad and analytics services (AdMob, Flurry; not their code): they record
// what they were asked and show nothing.
using System.Collections.Generic;
using UnityEngine;

public class AdmobAdManager : MonoBehaviour
{
	public static AdmobAdManager instance;

	public bool bannerShown;  // stand-in only

	void Awake()
	{
		instance = this;
	}

	public void ShowBanner()
	{
		bannerShown = true;
	}
}

public class AdAndIAPManager : MonoBehaviour
{
	public static AdAndIAPManager instance;

	public bool bannerShown;                                // stand-in only
	public readonly List<string> loggedEvents = new List<string>();  // stand-in only

	void Awake()
	{
		instance = this;
	}

	public void ShowBannerAd()
	{
		bannerShown = true;
	}

	public void HideBannerAd()
	{
		bannerShown = false;
	}

	public void LogFlurryEvent(string eventName, Dictionary<string, string> parameters)
	{
		loggedEvents.Add(eventName);
	}
}
