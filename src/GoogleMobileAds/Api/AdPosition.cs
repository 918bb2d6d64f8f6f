namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Screen position of a banner ad.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The explicit numbers keep each position's integer value fixed if members are reordered.
        /// </summary>
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }
}
