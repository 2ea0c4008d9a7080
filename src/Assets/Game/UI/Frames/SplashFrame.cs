/*
 * Main menu frame, which sends its buttons to other frames, platform services or the start of a
 * game. Start opens the gift frame when a gift is ready; otherwise it checks for heart loss.
 * OnRefresh validates the selected level and writes its 1-based number on the play button. The
 * play button can be stopped by the heart check. On the first run it opens the tutorial marked as
 * first. Otherwise it resumes a saved game or starts a new one, and it falls back to a fresh game
 * if restoring throws.
 */
using UnityEngine;
using SmartLocalization;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using Assets.Helpers;
using TMPro;

namespace Assets.Game.UI.Frames
{
    public class SplashFrame : FrameBase
    {
        private TextMeshProUGUI _levelText;
        private const string PlayButton = "PlayButton";
        private const string ExitButton = "ExitButton";

        public Camera GameCameraObject;
        public Camera SplashCameraObject;
        public GameObject SplashWavesObject;
        public GameObject GiftFrame;
        public GiftButton GiftButton;

        private void Start()
        {
            // The double negative means the gift is ready, so the canvas gift frame opens.
            // Otherwise only heart loss is checked.
            if (!QuestPrefs.IsGiftNotReady())
            {
                FrameCanvasSystem.Instanse.GetGiftFrame.gameObject.SetActive(true);
            }else
            {
                FrameCanvasSystem.Instanse.CheckHeartsLoss();
            }
        }

        /// <summary>
        /// Reads the device's default locale language code through Android Java interop. Any
        /// exception is swallowed and the literal "Error" is returned.
        /// </summary>
        public static string GetLanguage()
        {
            try
            {
                AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale");
                AndroidJavaObject locale = cls.CallStatic<AndroidJavaObject>("getDefault");
                string result = locale.Call<string>("getLanguage");
                return result;
            }
            catch (System.Exception)
            {
                // ignored
            }

            return "Error";
        }
        public override void OnRefresh()
        {
            if (_levelText == null)
            {
                _levelText = transform.FindChild("PlayButton/LevelText").GetComponent<TextMeshProUGUI>();
            }

            // The level is checked before it is shown, so the label never shows an unchecked
            // index.
            GamePrefs.CheckSelectedLevel();
            // SelectedLevel is zero-based, so index 0 is shown as 1.
            _levelText.text = TranslateHelper.GetTextValue("Menu_EndLevel") + " " + (GamePrefs.SelectedLevel + 1);
        }

        public override void OnButtonClick(ButtonBehaviour button)
        {
            switch (button.Name)
            {
                case "CloudButton":
                    Assets.Helpers.GooglePlayServicesHelper.ShowSavedGames();
                    break;
                case "LeaderboardButton":
                    GooglePlayServicesHelper.ShowLeaderboards(Enums.LeaderBoardType.Points);
                    break;
                case "QuestButton":
                    FrameCanvasSystem.Instanse.ShowQuests();
                    break;
                case "GiftButton":
                    // If no gift is ready, this frame's own GiftFrame object opens. If one is
                    // ready, the canvas system's gift frame opens.
                    if (QuestPrefs.IsGiftNotReady())
                    {
                        GiftFrame.SetActive(true);
                    }else
                    {
                        FrameCanvasSystem.Instanse.GetGiftFrame.gameObject.SetActive(true);
                    }
                    break;
                case "StoreButton":
                    FrameCanvasSystem.Instanse.ShowShop();
                    break;
                case "LevelsButton":
                    FrameCanvasSystem.Instanse.ShowLevels();
                    break;
                case "SettingsButton":
                    FrameCanvasSystem.Instanse.ShowSettings();
                    break;
                case "HelpButton":
                    FrameCanvasSystem.Instanse.ShowTutor();
                    break;
                case PlayButton:
                    // When CheckHeartsLoss returns true, the click ends here and no game starts.
                    if (FrameCanvasSystem.Instanse.CheckHeartsLoss())
                    {
                        return;
                    }
                    if (GamePrefs.IsFirstTutor())
                    {
                        // The first flag makes TutorFrame.OnClose record the tutorial as seen and
                        // start a game, instead of just closing.
                        FrameCanvasSystem.Instanse.ShowTutor().IsFirstTutor = true;
                    }else
                    {
                        var saved = GamePrefs.GetSavedGame();
                        if (saved != null)
                        {
                            try
                            {
                                // A save is restored only if it holds more than four balls. With
                                // four or fewer, for example exactly 4, a new game begins.
                                if (saved.Balls.Count > 4)
                                {
                                    BallContainer.Instanse.Deserialize(saved);
                                }
                                else
                                {
                                    BallContainer.Instanse.BeginGame(false);
                                }
                            }
                            catch (System.Exception exp)
                            {
                                // The exception is logged. The game state is then ended before a
                                // new game begins, so a save that fails to restore does not block
                                // play.
                                Debug.LogException(exp);

                                BallContainer.Instanse.OnGameEnd();
                                BallContainer.Instanse.BeginGame(false);
                            }
                        }
                        else
                        {
                            BallContainer.Instanse.BeginGame(false);
                        }
                    }

                    break;
                case ExitButton:
                    Application.Quit();
                    break;
            }
        }
    }
}
