/*
 * Level-complete screen. OnRefresh passes the point bar's star count to SetStars. SetStars caches
 * its child lookups, dims both buttons and shows the level number. While the static IsBegin is
 * set, the win is recorded: quest points, quest state, the level result, the star effect, the
 * score panel and analytics. IsBegin is then cleared, so later refreshes only redraw the star text
 * and button colours. RefreshColors highlights Next for three stars and Replay for fewer. Buttons
 * lead to services, other frames, a replay or the store page.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Contracts.Animations;
using Assets.Game.Helpers;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using System;
using Assets.Helpers;
using StarsBlinkEffect = Assets.Game.Contracts.Animations.StarsBlinkEffect;

namespace Assets.Game.UI.Frames
{
    public class WinFrame : FrameBase
    {
        /// <summary>
        /// SetStars clears this after recording a win, so the recording runs once for each time the
        /// flag is set.
        /// </summary>
        public static bool IsBegin;
        private TextMeshProUGUI _levelText;
        private TextMeshProUGUI _replayButtonText;
        private TextMeshProUGUI _playButtonText;
        private Image _replayButtonImage;
        private Image _playButtonImage;
        /// <summary>
        /// Holds the star count passed to SetStars. RefreshColors compares it with 3.
        /// </summary>
        private byte _starsCount;
        private DateTime _prevStarTime;
        private const string ReplayButton = "ReplayButton";
        private const string NextButton = "NextButton";
        public Color ActiveColor;
        public Color NotActiveColor;
        public Color ActiveTextColor;
        public Color NotActiveTextColor;

        public Sprite ActiveButtonSprite;
        public Sprite NotActiveButtonSprite;
        public StarsBlinkEffect StarEffect;
        public QuestScore Score;

        public GameObject GiftFrame;
        public GiftButton GiftButton;
        private const int StarDelayMs = 600;

        public override void OnRefresh()
        {
            SetStars(BallContainer.Instanse.PointBar.StarCount);
        }

        /// <summary>
        /// Exactly three stars makes Next active and Replay inactive; any other count does the
        /// reverse. For example, 2 stars leaves Replay active. In the recording branch, SetStars
        /// leaves both buttons dimmed and does not call this.
        /// </summary>
        public void RefreshColors()
        {
            if (_starsCount == 3)
            {
                _playButtonImage.sprite = ActiveButtonSprite;
                _playButtonText.color = ActiveTextColor;

                _replayButtonImage.sprite = NotActiveButtonSprite;
                _replayButtonText.color = NotActiveTextColor;
            }
            else
            {
                _playButtonImage.sprite = NotActiveButtonSprite;
                _playButtonText.color = NotActiveTextColor;

                _replayButtonImage.sprite = ActiveButtonSprite;
                _replayButtonText.color = ActiveTextColor;
            }
        }

        private void SetStars(byte starCount)
        {
            if (_playButtonImage == null)
            {
                _playButtonImage = transform.FindChild("NextButton/ButtonImage").GetComponent<Image>();
            }
            if (_playButtonText == null)
            {
                _playButtonText = transform.FindChild("NextButton/Menu_Next").GetComponent<TextMeshProUGUI>();
            }

            if (_replayButtonImage == null)
            {
                _replayButtonImage = transform.FindChild("ReplayButton/ButtonImage").GetComponent<Image>();
            }
            if (_replayButtonText == null)
            {
                _replayButtonText = transform.FindChild("ReplayButton/Menu_Replay").GetComponent<TextMeshProUGUI>();
            }

            if(_levelText == null)
            {
                _levelText = transform.FindChild("LevelText").GetComponent<TextMeshProUGUI>();
            }

            // Both buttons start dimmed on every refresh, before the branch below decides what
            // follows.
            _playButtonImage.sprite = NotActiveButtonSprite;
            _playButtonText.color = NotActiveTextColor;

            _replayButtonImage.sprite = NotActiveButtonSprite;
            _replayButtonText.color = NotActiveTextColor;

            _prevStarTime = DateTime.Now.AddMilliseconds(200);

            _starsCount = starCount;

            // Shows the 1-based level number: SelectedLevel 4 is shown as 5.
            _levelText.text = TranslateHelper.GetTextValue("Menu_EndLevel") + " " + (GamePrefs.SelectedLevel + 1);

            if(IsBegin)
            {
                // The score is added to the quest points before the quest state is told about the
                // change.
                QuestPrefs.AppendQuestsPoints(BallContainer.Instanse.PointBar.Score);
                QuestPrefs.GetQuestsState().OnScoreChanged(BallContainer.Instanse.PointBar.Score);
                // Stores this level's result with its star count for the selected level.
                GamePrefs.OnWinGame(GamePrefs.SelectedLevel, _starsCount);
                // The point bar's MaxScore is converted to int for the effect, next to the score
                // and stars.
                StarEffect.Show(_starsCount, BallContainer.Instanse.PointBar.Score, Convert.ToInt32(BallContainer.Instanse.PointBar.MaxScore));
                IsBegin = false;

                Score.RefreshScores();

                Tools.GooglePlayAnalitics.LogGameWin(GamePrefs.SelectedLevel, _starsCount);
            }else
            {
                StarEffect.RefreshStarText();
                RefreshColors();
            }
        }

        public override void OnButtonClick(ButtonBehaviour button)
        {
            switch (button.Name)
            {
                case "LeaderboardButton":
                    GooglePlayServicesHelper.ShowLeaderboards(Enums.LeaderBoardType.Points);
                    break;
                case "QuestButton":
                    FrameCanvasSystem.Instanse.ShowQuests();
                    break;
                case "GiftButton":
                    if (QuestPrefs.IsGiftNotReady())
                    {
                        GiftFrame.SetActive(true);
                    }else
                    {
                        FrameCanvasSystem.Instanse.GetGiftFrame.gameObject.SetActive(true);
                    }
                    break;
                case "ExitButton":
                    Application.Quit();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case NextButton:
                    // Next does not start a level. It sets the selection to
                    // GetSafeSelectedLevelIndex and opens the level list.
                    GamePrefs.SelectedLevel = GamePrefs.GetSafeSelectedLevelIndex();
                    FrameCanvasSystem.Instanse.ShowLevels();
                    break;
                case ReplayButton:
                    BallContainer.Instanse.BeginGame(true);
                    break;
                case "RateUsButton":
                    RateUs();
                    break;
            }
        }

        /// <summary>
        /// Tries the store app link first and then the web page. It returns true as soon as one
        /// OpenURL call returns without throwing, and false only if both throw. The caller ignores
        /// the result.
        /// </summary>
        private bool RateUs()
        {
            try
            {
                Application.OpenURL("market://details?id=com.weltelin.neonballs");
                return true;
            }
            catch
            {
                // ignored
            }

            try
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.weltelin.neonballs");
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
