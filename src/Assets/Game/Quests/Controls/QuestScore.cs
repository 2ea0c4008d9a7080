/*
 * Quest-level bar that animates the quest point total from the last shown value up to the current
 * one. OnEnable loads both totals from QuestPrefs. Each time the throttle fires, Update adds
 * _appendPoint until the shown value reaches the real one, redrawing the level, in-level points
 * and fill; it then saves the shown value so the next opening starts there. Entering a new level
 * plays the level-up effects, guarded by a static field shared by all instances.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using Assets.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class QuestScore : MonoBehaviour
    {
        #region Members
        public static QuestScore LastQuestScore;

        /// <summary>
        /// Stays at -1 until OnEnable reads the saved shown total.
        /// </summary>
        int _points = -1;
        int _currentPoints;
        int _appendPoint;
        int _levelPoints;
        int _allPoints;
        int _prevLevel = -1;
        
        bool _isEnded;

        CheckWait _wait = new CheckWait(50);

        public TextMeshProUGUI QuestLevelText;
        public TextMeshProUGUI QuestPointText;
        public Animator QuestLevelAnimator;
        public ParticleSystem QuestLevelParticle;

        public Image Value;

        #endregion
        #region Static_Members

        /// <summary>
        /// Kept static so a level-up already played is not played again by another instance or
        /// after re-enabling.
        /// </summary>
        static int _playedLevel = -1;

        #endregion
        #region Methods

        public void OnEnable()
        {
            LastQuestScore = this;
            _points = QuestPrefs.GetShowedQuestsPoints();
            _currentPoints = QuestPrefs.GetQuestsPoints();
            SetLevelState();
            RefreshScores();
        }

        void OnDisable()
        {
            // If disabled mid-animation, the points reached so far are still saved.
            if (!_isEnded)
            {
                EndAppendScore();
            }
        }

        void Update()
        {
            if (!_wait.Check())
            {
                return;
            }
            if (_currentPoints > _points)
            {
                _points += _appendPoint;
                // Clamped so the last step cannot overshoot the real total.
                _points = Math.Min(_points, _currentPoints);
                AudioHelper.PlayQuestPointsStart();
                SetLevelState();
                _isEnded = false;
            }
            else if (!_isEnded)
            {
                EndAppendScore();
            }
        }

        public void OnShowButtonClick()
        {
            AdHelper.ShowChartboostVideo();
        }

        public void RefreshScores()
        {
            _currentPoints = QuestPrefs.GetQuestsPoints();
            // The step size aims for about 30 steps, plus more steps for each full 1000 points of
            // gap, and is never below 1. A gap of 600 gives tmp 1 and a step of 20; a gap of 3000
            // gives tmp 3 and a step of 3000/30/3 = 33, which is about 91 steps.
            int tmp = Math.Max(1, (_currentPoints - _points) / 1000);
            _appendPoint = Math.Max(1, (_currentPoints - _points) / 30 / tmp);
        }

        void EndAppendScore()
        {
            QuestPrefs.SetShowedQuestsPoints(_points);
            AudioHelper.PlayQuestPointsEnd();
            _isEnded = true;
        }

        void PlayAnimation()
        {
            if (QuestLevelAnimator != null)
            {
                QuestLevelAnimator.Play("LevelAddAnimation");
            }
            if (QuestLevelParticle != null)
            {
                if (!QuestLevelParticle.isPlaying)
                {
                    QuestLevelParticle.Play();
                }
            }
            AudioHelper.PlaySound(SoundType.QuestLevelUp);
            // SetLevelState calls this before updating _prevLevel, so this records the level being
            // left, which its _prevLevel > _playedLevel test compares against.
            _playedLevel = _prevLevel;
        }
        
        void SetLevelState()
        {
            int level = QuestPrefs.GetQuestLevel(_points);
            // Level data is reloaded on the first call or whenever the level changes. Effects only
            // play on a real change, not on the first call.
            if (_prevLevel == -1 || _prevLevel != level)
            {
                _levelPoints = QuestPrefs.GetQuestLevelPoints(level);
                _allPoints = QuestPrefs.GetQuestLevelAllPoints(level);
                if (_prevLevel != -1)
                {
                    if (_prevLevel > _playedLevel)
                    {
                        PlayAnimation();
                    }
                }
            }
            _prevLevel = level;
            // _allPoints is the cumulative total through this level, so |_points - _allPoints| is
            // what is still missing. With level 0 needing 1000 and 300 points, this gives |1000 -
            // 700| = 300 out of 1000.
            int points = Math.Abs(_levelPoints - Math.Abs(_points - _allPoints));
            QuestPointText.text = (string.Format("<color=#DB8D00>{0}</color>/{1}", points, _levelPoints));
            Value.fillAmount = Math.Min(1, points / (float)_levelPoints);
            if (QuestLevelText != null)
            {
                QuestLevelText.text = (level + 1).ToString();
            }
        }

        #endregion
    }
}
