/*
 * Holds one flag for each native ad format: custom template, app install and content.
 */
namespace GoogleMobileAds.iOS
{
    #pragma warning disable 0169, 1591

    public struct NativeAdTypes
    {
        public bool customTemplateAd;

        public bool appInstallAd;

        public bool contentAd;
    }
}
