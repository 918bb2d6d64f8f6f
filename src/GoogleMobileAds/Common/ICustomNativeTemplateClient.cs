using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Keys passed to GetText, GetImageByteArray and PerformClick are asset names such as those
    /// listed by GetAvailableAssetNames.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        // Returns the image used in the custom native ad as a byte array.
        byte[] GetImageByteArray(string key);

        // Returns a list of availble asset names in ad
        List<string> GetAvailableAssetNames();

        // Gets the text for a given key
        string GetText(string key);

        // Simulates a click on the advert
        void PerformClick(string assetName);

        // Records an impression sent from the UIView.
        void RecordImpression();
    }
}
