/*
 * Tracks the score of a game against a target and shows it as text and as a fill bar. A game
 * begins through BeginGame or Deserialize, and the score can be written back with SerializeTo.
 * AppendScore adds points, redraws the text and reports whether the target is reached. Update
 * moves the bar fills toward their targets at 0.1 of the bar per second. Both entry points run
 * CheckCaches, and Update does nothing before that.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Contracts.Serialize;
using TMPro;

namespace Assets.Game.UI.Controls
{
    public class PointBar : MonoBehaviour
    {
        private Image[] _values;
        public int MaxBallCount;
        private bool _isFromLevels;
        public int Score;
        public float MaxScore;
        public TextMeshProUGUI ScoreText;
        public TextMeshProUGUI TimeText;

        public void Deserialize(SaveGameInfo info)
        {
            _isFromLevels = info.IsFromLevels;
            CheckCaches();
            MaxBallCount = info.MaxBallCount;
            MaxScore = info.MaxScore;
            Score = info.Score;
            // The main bar jumps straight to the saved progress instead of filling up over time.
            float per = ((float)Score) / MaxScore;
            _values[1].fillAmount = 0;
            _values[0].fillAmount = per;
            // Adding zero only redraws the score text.
            AppendScore(0);
        }

        public void SerializeTo(SaveGameInfo info)
        {
            // The ball count is always saved as 0.
            info.BallCount = 0;
            info.IsFromLevels = _isFromLevels;
            info.MaxBallCount = MaxBallCount;
            info.MaxScore = MaxScore;
            info.Score = Score;
        }

        private void CheckCaches()
        {
            if (_values == null)
            {
                _values = new Image[]
                {
                    base.gameObject.transform.FindChild("Value_0").GetComponent<Image>(),
                    base.gameObject.transform.FindChild("Value_1").GetComponent<Image>()
                };
            }
        }

        public void BeginGame(int ballCount, int maxScore, bool isFromLevels)
        {
            _isFromLevels = isFromLevels;
            CheckCaches();
            this.MaxBallCount = ballCount;
            this.Score = 0;
            this.MaxScore = maxScore;
            AppendScore(0);
        }

        /// <summary>
        /// Three stars at or above MaxScore and two within one seventh below it, otherwise one;
        /// never zero. With MaxScore 700, the two-star threshold is 600, so 650 gives two.
        /// </summary>
        public byte StarCount
        {
            get
            {
                if (Score >= MaxScore)
                {
                    return 3;
                }
                else if (Score >= (MaxScore - MaxScore / 7))
                {
                    return 2;
                }
                return 1;
            }
        }

        public bool AppendScore(int score)
        {
            Score += score;
            // Once the target is reached, the text shows a mark and the score instead of
            // score/target.
            if (Score >= MaxScore)
            {
                ScoreText.text = string.Format("<color=#00ff00>V</color> <color=#DB8D00>{0}</color>", this.Score);
                return true;
            }
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color>/{1}", this.Score, this.MaxScore);
            return false;
        }

        void Update()
        {
            // Returns until BeginGame or Deserialize has cached the images.
            if (_values == null) return;
            float m = MaxScore;
            float per = ((float)Score) / m;
            int z = 0;

            if (_values[1].fillAmount != z)
            {
                _values[1].fillAmount += Time.deltaTime * 0.1f;
                if (_values[1].fillAmount > z) _values[1].fillAmount = z;
            }
            if (_values[0].fillAmount != per)
            {
                // Fills at 0.1 per second, so going from 0 to a ratio of 0.5 takes 5 seconds. A
                // fill above the target is set to it at once.
                _values[0].fillAmount += Time.deltaTime * 0.1f;
                if (_values[0].fillAmount > per) _values[0].fillAmount = per;
            }
        }
    }
}
