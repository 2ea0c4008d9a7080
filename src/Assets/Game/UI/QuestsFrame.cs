/*
 * Quest list screen. OnRefresh stores the static Instance and redraws the quests and scores at
 * once. RefreshDelay instead restarts a CheckWait and raises a flag, and Update redraws once the
 * wait reports done. Going back plays a sound, closes the frame, hides the loading video frame and
 * clears the video ad's loading flag.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Assets.Game.Contracts.Animations;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.Helpers;
using TMPro;

namespace Assets.Game.UI
{
    public class QuestsFrame : FrameBase
    {
        private int _currentPoints;
        private CheckWait _wait = new CheckWait(2000);
        public static QuestsFrame Instance;

        public QuestContainer Quests;
        private bool _isBeginRefresh;
        public QuestScore Score;

        private void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                OnBack();
            }

            // Until the wait passes, Update stops after the Escape check, and a pending refresh
            // stays queued.
            if (!_wait.Check())
            {
                return;
            }

            // The flag is cleared after the redraw, so each RefreshDelay call leads to one redraw.
            if (_isBeginRefresh)
            {
                OnQuestChanged();
                _isBeginRefresh = false;
            }
        }

        public void RefreshDelay()
        {
            // Restarts the wait before the flag is raised, so the redraw waits a full period from
            // this call.
            _wait.Process();
            _isBeginRefresh = true;
        }
        public override void OnRefresh()
        {
            Instance = this;
            OnQuestChanged();
        }

        private void OnBack()
        {
            AudioHelper.PlayQuestPointsEnd();
            FrameCanvasSystem.Instanse.OnCloseButton();
            FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(false);
            AdHelper.VideoAd.LoadingProgress = false;
        }
        public override void OnButtonClick(ButtonBehaviour button)
        {
            switch (button.name)
            {
                case "LeaderboardButton":
                    GooglePlayServicesHelper.ShowLeaderboards(LeaderBoardType.Points);
                    break;
                case "BackButton":
                    OnBack();
                    break;
            }
        }

        public void OnQuestChanged()
        {
            // Quests are redrawn before the score panel.
            Quests.RefreshQuests();
            Score.RefreshScores();
        }
    }
}
