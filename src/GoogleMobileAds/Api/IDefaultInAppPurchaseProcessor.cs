namespace GoogleMobileAds.Api
{
    #pragma warning disable 1591

    /// <summary>
    /// Interface for plugging into the default in-app purchase processing system.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Android only - The public key for in app purchases in base64 encoding.
        /// </summary>
        string AndroidPublicKey { get; }


        /// <summary>
        /// Callback fired when an in-app purchase is completed.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);


        /// <summary>
        /// Callback fired to validate the sku being requested.
        /// </summary>
        bool IsValidPurchase(string sku);
    }
    #pragma warning restore 1591
}
