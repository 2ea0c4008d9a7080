/*
 * Rate-limits interstitial ads across an ordered list of providers, AdMob first and Chartboost
 * second, and puts the rewarded video behind a storage permission. Init must run first. With ads
 * disabled, Init leaves the provider list empty, so RetriveAds does nothing and ShowInterstetial
 * returns false. The last show time is kept both in GamePrefs and in _prevShowed, and it drives
 * all three timers.
 */
using Assets.Game.Quests;
using Assets.Game.UI.Frames;
using ChartboostSDK;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class AdHelper
    {
        private const int ShowTimeSeconds = 180;

        public static bool IsShowInterstetial
        {
            get
            {
                // True only during the 10 seconds after the last interstitial was shown.
                return (DateTime.Now - _prevShowed).TotalSeconds < 10;
            }
        }

        private static GameObject _chartBoostGameObject;

        public static ChartboostVideoAd VideoAd = new ChartboostVideoAd();

        private static List<AdBase> _ads = new List<AdBase>();

        private static DateTime _prevShowed;

        private static DateTime _prevResolveDateTime;

        public static void Init()
        {
            _prevShowed = GamePrefs.GetPrevAdsShowTime();

            if (GamePrefs.IsDisabledAds)
                return;

            // The empty-list guard keeps repeated Init calls from adding and wiring the providers
            // twice.
            if (_ads.Count == 0)
            {
                _ads.Add(new AdmobAd());
                _ads.Add(new ChartboostAd(CBLocation.Default));

                foreach (var p in _ads)
                    p.Init();

                _prevResolveDateTime = DateTime.Now;
            }
        }

        public static void RetriveAds(DateTime now)
        {
            if (_ads.Count > 0)
            {
                // No reload requests are made within 120 s of a show, and at most one pass runs
                // every 50 s.
                if ((now - _prevShowed).TotalSeconds < 120)
                {
                    return;
                }

                if ((now - _prevResolveDateTime).TotalSeconds < 50)
                {
                    return;
                }

                // Providers are walked in priority order until one is already loaded. If AdMob is
                // ready, nothing is requested from Chartboost; if only Chartboost is ready, AdMob
                // is asked to reload first.
                for (int i = 0; i < _ads.Count; i++)
                {
                    if (_ads[i].IsLoaded())
                    {
                        break;
                    }
                    _ads[i].RetriveAds();
                }

                _prevResolveDateTime = now;
            }
        }

        public static bool ShowInterstetial()
        {
            if (GamePrefs.IsDisabledAds)
                return false;

            if ((DateTime.Now - _prevShowed).TotalSeconds < ShowTimeSeconds)
            {
                return false;
            }

            // The first provider that actually shows wins. Its time is saved and then read back,
            // so _prevShowed matches the stored value.
            for (int i = 0; i < _ads.Count; i++)
            {
                if (_ads[i].ShowNext())
                {
                    GamePrefs.UpdatePrevAdsShowTime();
                    _prevShowed = GamePrefs.GetPrevAdsShowTime();
                    GooglePlayAnalitics.OnAdsShow(GamePrefs.SelectedLevel);
                    return true;
                }
            }

            return false;
        }

        public static bool ShowChartboostVideo()
        {
            if (!PermissionsManager.IsPermissionGranted(AN_ManifestPermission.WRITE_EXTERNAL_STORAGE))
            {
                // Removing the handler before adding it keeps a single subscription however often
                // this is called.
                PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompletedAfterShowVideo;
                PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompletedAfterShowVideo;
                PermissionsManager.Instance.RequestPermissions(AN_ManifestPermission.WRITE_EXTERNAL_STORAGE);
                return false;
            }

            // Once the permission handler has set this flag, every call stops here at the loading
            // frame and never reaches VideoAd.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("NoRewardedVideo", false))
            {
                FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(true);
                return false;
            }

            return VideoAd.ShowNext();
        }

        private static void HandleActionPermissionsRequestCompletedAfterShowVideo(AN_GrantPermissionsResult res)
        {
            if (PermissionsManager.IsPermissionGranted(AN_ManifestPermission.WRITE_EXTERNAL_STORAGE))
            {
                FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(true);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("NoRewardedVideo", true);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            }
        }
    }
}
