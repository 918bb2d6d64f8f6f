namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interface representing a successful in-app purchase.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// The product ID being purchased.
        /// </summary>
        string ProductId { get; }


        /// <summary>
        /// Finishes the purchase and credits the user for the in-app purchase.
        /// </summary>
        void FinishPurchase();
    }
}
