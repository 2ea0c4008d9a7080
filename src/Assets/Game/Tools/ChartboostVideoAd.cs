/*
 * Shows a rewarded video from Vungle if one is available, otherwise from Chartboost. If neither is
 * available, it starts a Chartboost cache request behind a loading frame. Both networks'
 * completion events lead to the same reward in ShowedVideo. SDK setup and event wiring happen
 * lazily on the first ShowNext.
 */
using Assets.Game.Quests;
using Assets.Game.UI.Frames;
using ChartboostSDK;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Tools
{
    public class ChartboostVideoAd
    {
        public static bool IsInited = false;

        const int MaxLoadCount = 3;
        private int _tryLoadCount = 0;

        public static DateTime LastViewTime = DateTime.MinValue;

        /// <summary>
        /// Set while a cache request started by ShowNext is pending. Within this class only the two
        /// Show methods clear it, and until one of them runs, ShowNext returns false.
        /// </summary>
        public bool LoadingProgress = false;

        public bool ShowNext()
        {
            if (LoadingProgress)
                return false;

            if (!IsInited)
            {
                Chartboost.didFailToLoadRewardedVideo -= FailLoadedVideo;
                Chartboost.didFailToLoadRewardedVideo += FailLoadedVideo;
                Chartboost.didCompleteRewardedVideo -= ShowedVideo;
                Chartboost.didCompleteRewardedVideo += ShowedVideo;

                Vungle.init("VUNGLE_APP_ID", string.Empty, string.Empty);

                Vungle.onAdFinishedEvent -= OnVungleCompleteRewardedVideo;
                Vungle.onAdFinishedEvent += OnVungleCompleteRewardedVideo;

                IsInited = true;
            }

            // Vungle takes priority over Chartboost; true is returned only when one of them was
            // asked to play.
            if (IsVungleVideoLoaded)
            {
                ShowVungleRewardedVideo();
            }
            else if (IsChartboostVideoLoaded)
            {
                ShowChartboostRewardedVide();
            }
            else
            {
                LoadingProgress = true;
                FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(true);
                // Resetting the count gives each loading attempt the full retry budget in
                // FailLoadedVideo.
                _tryLoadCount = 0;
                Chartboost.cacheRewardedVideo(CBLocation.Default);
                return false;
            }

            return true;
        }

        public void ShowVungleRewardedVideo()
        {
            LoadingProgress = false;

            FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(false);
            var options = new Dictionary<string, object>();
            options["incentivized"] = true;
            // A failure to turn off sound is swallowed so that the ad still plays.
            try
            {
                Vungle.setSoundEnabled(false);
            }
            catch
            {
                //eat all
            }
            Vungle.playAdWithOptions(options);
        }

        public void ShowChartboostRewardedVide()
        {
            LoadingProgress = false;

            FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(false);

            Chartboost.showRewardedVideo(CBLocation.Default);
            _tryLoadCount = 0;
        }

        public bool IsVungleVideoLoaded
        {
            get
            {
                return Vungle.isAdvertAvailable();
            }
        }

        public bool IsChartboostVideoLoaded
        {
            get
            {
                return Chartboost.hasRewardedVideo(CBLocation.Default);
            }
        }

        /// <summary>
        /// A quest in progress gets the video credit; otherwise the player gets a heart.
        /// rewardCount is not used, so the 70 passed from the Vungle path does not change the
        /// reward.
        /// </summary>
        void ShowedVideo(CBLocation location, int rewardCount)
        {
            if (QuestPrefs.GetQuestsState() != null)
            {
                QuestPrefs.GetQuestsState().OnVideoShowed();
            }
            else
            {
                GamePrefs.AppendHeart();
            }

            GooglePlayAnalitics.OnVideoShow(GamePrefs.SelectedLevel);

            LoseFrame.CheckNeedMoreHearts();
        }

        void FailLoadedVideo(CBLocation location, CBImpressionError error)
        {
            if (LoadingProgress)
            {
                // At most 3 retries follow the first request, so 4 cache attempts in all. After
                // that the loading frame stays up and no further request is made.
                if (_tryLoadCount < ChartboostVideoAd.MaxLoadCount)
                {
                    _tryLoadCount++;
                    Chartboost.cacheRewardedVideo(CBLocation.Default);
                }
            }
        }

        private void OnVungleCompleteRewardedVideo(AdFinishedEventArgs obj)
        {
            // Skipped Vungle views give no reward.
            if (obj.IsCompletedView)
            {
                ShowedVideo(CBLocation.Default, 70);
            }
        }
    }
}
