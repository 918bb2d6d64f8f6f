namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interface representing a generic in-app purchase. In order to intercept and handle an in-app
    /// purchase create a new class that implements <see cref="ICustomInAppPurchase"/>.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// The product ID being purchased.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Record the resolution of the in-app purchase.
        /// </summary>
        /// <param name="resolution">Whether the in-app purchase succeeded.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
