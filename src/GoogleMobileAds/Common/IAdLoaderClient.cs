using System;
using UnityEngine;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Load results arrive only through these events, so subscribe before calling LoadAd.
    /// </summary>
    internal interface IAdLoaderClient
    {
        // Called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when an custom native template ads request loaded.
        event EventHandler<CustomNativeEventArgs> onCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
