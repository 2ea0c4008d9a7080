using Analytics;
using Assets.Game.Enums;
using UnityEngine;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Hands the game's events to the analytics service: screens, level begin / win / lose,
    /// special balls, ads and exceptions. Nothing is read back.
    /// </summary>
    public static class GooglePlayAnalitics
    {
        private static bool _isBegun;

        /// <summary>
        /// Starts the session once and takes the engine's log, so logged exceptions reach the
        /// service too. GamePrefs.Init calls it on every game start.
        /// </summary>
        public static void Begin()
        {
            if (_isBegun)
            {
                return;
            }

            _isBegun = true;
            AnalyticsService.StartSession();
            Application.RegisterLogCallback(HandleException);
        }

        /// <summary>
        /// Also the engine's log callback, so plain log lines and warnings are passed over.
        /// </summary>
        public static void HandleException(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception && type != LogType.Error && type != LogType.Assert)
            {
                return;
            }

            AnalyticsService.LogException(type + ": " + condition + "\n" + stackTrace);
        }

        public static void ShowFrame(FrameTypes frame)
        {
            AnalyticsService.LogScreen(frame.ToString());
        }

        public static void LogLevelBegin(int levelIndex)
        {
            AnalyticsService.LogEvent("Level", "Begin", LevelLabel(levelIndex), 0);
        }

        public static void LogGameWin(int levelIndex, byte stars)
        {
            AnalyticsService.LogEvent("Level", "Win", LevelLabel(levelIndex), stars);
        }

        public static void LogGameLose(int levelIndex)
        {
            AnalyticsService.LogEvent("Level", "Lose", LevelLabel(levelIndex), 0);
        }

        public static void LogSpecUsing(SpecState spec, int levelIndex)
        {
            AnalyticsService.LogEvent("Spec", spec.ToString(), LevelLabel(levelIndex), 1);
        }

        public static void OnAdsShow(int levelIndex)
        {
            AnalyticsService.LogEvent("Ads", "Interstitial", LevelLabel(levelIndex), 1);
        }

        public static void OnVideoShow(int levelIndex)
        {
            AnalyticsService.LogEvent("Ads", "Video", LevelLabel(levelIndex), 1);
        }

        /// <summary>
        /// Levels are counted from 1 on screen, so the label is too.
        /// </summary>
        private static string LevelLabel(int levelIndex)
        {
            return "Level " + (levelIndex + 1);
        }
    }
}
