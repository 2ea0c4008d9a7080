/*
 * Pools the Digit components of its child objects and shows one on request. Start hides every
 * child and stores it, and AppendDigit reuses the first hidden digit. The number of children
 * therefore caps how many scores can show at once.
 */
using System.Collections.Generic;
using Assets.Game.Enviroments;
using UnityEngine;

namespace Assets.Game.Queue
{
    public class DigitContainer : MonoBehaviour
    {
        public static DigitContainer Instanse;

        private List<Digit> _digits = new List<Digit>();

        private void Start()
        {
            Instanse = this;
            // The pool is built only while it is empty, so running Start again adds no duplicates.
            if (_digits.Count == 0)
            {
                foreach (Transform item in gameObject.transform)
                {
                    var digit = item.GetComponent<Digit>();
                    digit.gameObject.SetActive(false);
                    _digits.Add(digit);
                }
            }
        }

        public void AppendDigit(Vector2 pos, int score, Color color)
        {
            // If every digit is already active, the loop ends without showing the score.
            for (int i = 0; i < _digits.Count; i++)
            {
                var digit = _digits[i];
                if (digit.gameObject.activeSelf)
                {
                    continue;
                }
                digit.gameObject.SetActive(true);
                digit.SetScore(pos, score, color);
                break;
            }
        }
    }
}
