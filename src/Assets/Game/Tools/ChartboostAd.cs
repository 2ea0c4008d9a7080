/*
 * Runs the same two-flag load cycle as AdmobAd, for Chartboost interstitials at one location.
 */
using ChartboostSDK;

namespace Assets.Game.Tools
{
    public class ChartboostAd : AdBase
    {
        private CBLocation _location;
        private bool _isLoaded;
        private bool _isNeedLoadAds;

        public ChartboostAd(CBLocation location)
        {
            _location = location;
        }

        public override bool IsLoaded()
        {
            return _isLoaded;
        }

        public override void Init()
        {
            Chartboost.didCacheInterstitial -= AdLoaded;
            Chartboost.didCacheInterstitial += AdLoaded;

            Chartboost.didFailToLoadInterstitial -= FailedAdLoaded;
            Chartboost.didFailToLoadInterstitial += FailedAdLoaded;

            // Init requests nothing itself: an ad already cached counts as loaded, and otherwise
            // the first RetriveAds call issues the cache request.
            if (Chartboost.hasInterstitial(_location))
            {
                _isNeedLoadAds = false;
                _isLoaded = true;
            }
            else
            {
                _isNeedLoadAds = true;
                _isLoaded = false;
            }
        }

        public override bool ShowNext()
        {
            if (!_isLoaded)
            {
                _isNeedLoadAds = true;
                return false;
            }

            // Showing consumes the cached ad, so a fresh cache is flagged as due.
            Chartboost.showInterstitial(_location);
            _isLoaded = false;
            _isNeedLoadAds = true;
            return true;
        }

        public override void RetriveAds()
        {
            if (_isNeedLoadAds)
            {
                LoadAds();
            }
        }

        /// <summary>
        /// Clearing both flags before caching keeps RetriveAds from sending a second request while
        /// this one is pending.
        /// </summary>
        private void LoadAds()
        {
            _isLoaded = false;
            _isNeedLoadAds = false;

            Chartboost.cacheInterstitial(_location);
        }

        /// <summary>
        /// A failure sets the reload flag, so AdHelper retries on its next pass, at most once every
        /// 50 s.
        /// </summary>
        private void FailedAdLoaded(CBLocation location, CBImpressionError error)
        {
            _isLoaded = false;
            _isNeedLoadAds = true;
        }

        private void AdLoaded(CBLocation location)
        {
            _isLoaded = true;
            _isNeedLoadAds = false;
        }
    }
}
