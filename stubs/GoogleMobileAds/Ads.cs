// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): request, size, event args and an interstitial that never has an ad.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	/// <summary>No ad is ever available here: LoadAd answers with OnAdFailedToLoad, IsLoaded is false, Show only logs.</summary>
	public class InterstitialAd
	{
#pragma warning disable 0067 // loaded and closed never happen here
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore 0067

		private string _adUnitId;

		public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			if (OnAdFailedToLoad != null)
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad available: this build has no ad service (" + _adUnitId + ")" });
		}

		public bool IsLoaded() { return false; }

		public void Show() { Debug.Log("InterstitialAd.Show: no ad loaded, nothing shown"); }

		public void Destroy() { }
	}
}
