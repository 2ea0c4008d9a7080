/*
 * Tracks one AdMob interstitial with two flags: _isLoaded says an ad is ready, and _isNeedLoadAds
 * says a new request is due on the next RetriveAds. LoadAds clears both while a request is
 * pending, and the controller's loaded or failed events set them. Showing an ad, or trying to show
 * one that is not loaded, marks a reload as due.
 */
namespace Assets.Game.Tools
{
    public class AdmobAd : AdBase
    {
        private bool _isLoaded;
        private bool _isNeedLoadAds;

        public override bool IsLoaded()
        {
            return _isLoaded;
        }

        public override void Init()
        {
            // Unsubscribing first keeps Init from doubling the handlers if it is called again.
            SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded -= OnAdmobLoaded;
            SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnAdmobLoaded;

            SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading -= OnAdmobFailedLoaded;
            SA_Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading += OnAdmobFailedLoaded;

            SA_Singleton<AndroidAdMobController>.Instance.Init(string.Empty, "ADMOB_INTERSTITIAL_AD_UNIT_ID");

            LoadAds();
        }

        public override bool ShowNext()
        {
            if (!_isLoaded)
            {
                _isNeedLoadAds = true;
                return false;
            }

            SA_Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
            // Each loaded ad is shown once; the next one must be requested again.
            _isNeedLoadAds = true;
            _isLoaded = false;
            return true;
        }

        public override void RetriveAds()
        {
            if (_isNeedLoadAds)
            {
                LoadAds();
            }
        }

        private void LoadAds()
        {
            _isLoaded = false;
            _isNeedLoadAds = false;

            SA_Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
        }

        private void OnAdmobLoaded()
        {
            _isLoaded = true;
            _isNeedLoadAds = false;
        }

        private void OnAdmobFailedLoaded()
        {
            _isLoaded = false;
            _isNeedLoadAds = true;
        }
    }
}
