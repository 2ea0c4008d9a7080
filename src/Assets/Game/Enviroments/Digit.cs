/*
 * Shows a score number at a world position in a given colour, keeping its own z, then hides its
 * game object once more than 1500 milliseconds of wall-clock time have passed since the latest
 * SetScore.
 */
namespace Assets.Game.Enviroments
{
    using System;
    using TMPro;
    using UnityEngine;

    public class Digit : MonoBehaviour 
    {
	    private Transform _tr;
        private TextMeshPro _text;

        private DateTime _startTime;

        /// <summary>
        /// Before any SetScore the start time is DateTime.MinValue, so the object hides on its
        /// first frame.
        /// </summary>
        private void Update()
        {
            if ((DateTime.Now - _startTime).TotalMilliseconds > 1500)
            {
                this.gameObject.SetActive(false);
            }
        }


        public void SetScore(Vector2 position, int score, Color color)
        {
            if (_tr == null)
            {
                _tr = this.gameObject.transform;
            }

            if (_text == null)
            {
                _text = _tr.GetComponent<TextMeshPro>();
            }
            
            _text.text = score.ToString();
            _text.color = color;

            _tr.position = new Vector3(position.x, position.y, _tr.position.z);

            _startTime = DateTime.Now;
        }
    }
}
