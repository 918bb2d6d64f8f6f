namespace ChartboostSDK {
	public enum CBLevelType {
		/// <summary>
		/// Values start at 1, so the members that follow are 2 through 5.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA,
		CHARACTER_LEVEL,
		OTHER_SEQUENTIAL,
		OTHER_NONSEQUENTIAL,
	} ;

	public enum CBStatusBarBehavior { // AD HOC HACK, iOS only
		Ignore, // Always ignore status bar, possibly double rotation events for a given interface change
		// with no UI reorientation, will be deprecated shortly. Fix on website.
		RespectButtons, // Assume status bar as a button canceling impressions, will be deprecated soon too. Publisher fixable.
		Respect // Respect status bar, no restrictions
	} ;

	public enum CBClickError {
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	} ;
}
