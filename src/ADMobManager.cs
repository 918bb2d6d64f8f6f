using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Full-screen interstitial ads. The first copy survives scene loads, so an ad can be shown right
/// after leaving a scene; any later copy destroys itself.
/// </summary>
public class ADMobManager : MonoBehaviour
{
	public static ADMobManager instance;
	public string interstitialID = string.Empty;

	InterstitialAd _interstitial;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		RequestInterstitial();
	}

	/// <summary>
	/// Loads the next interstitial unless one is already waiting to be shown.
	/// </summary>
	public void RequestInterstitial()
	{
		if (_interstitial != null)
		{
			if (_interstitial.IsLoaded()) return;
			_interstitial.Destroy();
		}
		_interstitial = new InterstitialAd(interstitialID);
		_interstitial.OnAdLoaded += onAdLoaded;
		_interstitial.OnAdFailedToLoad += onAdFailedToLoad;
		_interstitial.OnAdClosed += onAdClosed;
		_interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void showFullAd()
	{
		if (_interstitial != null && _interstitial.IsLoaded())
		{
			_interstitial.Show();
		}
		else
		{
			Debug.Log("no interstitial ad loaded, requesting one");
			RequestInterstitial();
		}
	}

	void onAdLoaded(object sender, EventArgs e)
	{
		Debug.Log("interstitial ad loaded");
	}

	void onAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		Debug.Log("interstitial ad failed to load: " + e.Message);
	}

	/// <summary>
	/// A shown interstitial cannot be shown again, so the next one is requested.
	/// </summary>
	void onAdClosed(object sender, EventArgs e)
	{
		_interstitial.Destroy();
		_interstitial = null;
		RequestInterstitial();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			if (_interstitial != null) _interstitial.Destroy();
		}
	}
}
