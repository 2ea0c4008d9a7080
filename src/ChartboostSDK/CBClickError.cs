namespace ChartboostSDK
{
	/**
	 * Errors associated with the timing of notifyInterstitialClick calls.
	 */
	public enum CBClickError
	{
		/// <summary>
		/// Values 0 to 3 are implicit; UriInvalid is 0, so a default value reads as UriInvalid.
		/// </summary>
		UriInvalid, //notifyInterstitialClick was called with an invalid URI, meaning the click did not result in an application opening a new web page
		UriUnrecognized, //notifyInterstitialClick was called with a valid URI, but the device cannot recognize it (both on iOS and Android) or there was an inability to find a Google Play account (Android only)
		AgeGateFailure, //notifyInterstitialClick was called where age gate evaluated to true
		Internal	//internal error, could be error in the SDK's sanity-check or from the external services we use (ex. Google Play). Ideally, we should never see this error
	}
}
