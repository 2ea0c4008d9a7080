// Stands in for the Chartboost SDK (namespace ChartboostSDK): interstitials and rewarded videos.
// The enums CBClickError, CBLevelType and CBStatusBarBehavior of this namespace are in src/ChartboostSDK/.
// A plain stand-in: every ad is cached at once and shown at once, a rewarded video is watched to
// the end at once (didCompleteRewardedVideo), and each show is printed. Only the members the game calls.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        /// <summary>
        /// Raised with the reward; the game ignores the amount.
        /// </summary>
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static bool hasInterstitial(CBLocation location)
        {
            return true;
        }

        public static void cacheInterstitial(CBLocation location)
        {
            if (didCacheInterstitial != null)
                didCacheInterstitial(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            Console.WriteLine("[ads] Chartboost interstitial shown (" + location + ")");
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return true;
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Console.WriteLine("[ads] Chartboost rewarded video shown and completed (" + location + ")");
            if (didCompleteRewardedVideo != null)
                didCompleteRewardedVideo(location, 1);
        }
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// Why a load failed. The stand-in never fails one, so it names no error.
    /// </summary>
    public enum CBImpressionError
    {
    }
}
