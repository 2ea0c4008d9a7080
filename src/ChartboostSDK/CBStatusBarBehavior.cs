namespace ChartboostSDK
{
	/**
	 * Status Bar Behavior
	 * 
	 * This value controls the ad view behavior with respect to the status bar.
	 * 
	 * Ignore: The ad view will treat the status bar as if it does not exist;
	 *   in particular, the ad will extend completely behind the status bar if
	 *   it is present making the *entire* ad clickable.
	 * 
	 * Respect: The ad view will respect the space occupied by the status bar; making it
	 *   clickable at ALL times. For example this means that for a full screen
	 *   interstitial ad, if the status bar is visible, the Chartboost close button
	 *   will also be made visible; if the status bar is NOT visible the Chartboost
	 *   close button will also be disappear.
	 * 
	 * RespectButtons: Same behavior as "respect" except that the Chartboost close
	 *   button will ALWAYS be visible even if the status bar is NOT visible.
	 */
	public enum CBStatusBarBehavior
	{
		/// <summary>
		/// Ignore is 0, the default. RespectButtons is 1 and Respect is 2, not the order described
		/// above.
		/// </summary>
		Ignore,
		RespectButtons,
		Respect
	}
}
