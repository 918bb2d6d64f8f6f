using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interface that must be implemented by adders to handle advertiser in-app purchase requests.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Call to process this in-app purchase
        /// </summary>
        /// <param name="purchase">The generic in-app purchase</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
