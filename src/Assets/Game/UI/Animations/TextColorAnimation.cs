/*
 * Pulses the alpha of the TextMeshProUGUI on the same GameObject along a sine wave, keeping its
 * starting RGB. Start caches the text and its color, and each Update advances an angle in degrees
 * and maps its sine into the range MinUpAndDown to 1.
 */
using Assets.Game.UI;
using UnityEngine;
using TMPro;

namespace Assets.Game.UI.Animations
{
    public class TextColorAnimation : MonoBehaviour
    {
        #region Paramters

        public float Speed = 100;

        public float MinUpAndDown = 0.9f;

        #endregion

        #region Props

        private float angle = 0;

        private TextMeshProUGUI _text;

        private Color _beginColor;

        /// <summary>
        /// Pi over 180, converting the degree angle to radians for Mathf.Sin.
        /// </summary>
        private float toDegrees = 0.017453292f;

        #endregion

        #region Mono

        private void Start()
        {
            _text = gameObject.GetComponent<TextMeshProUGUI>();
            _beginColor = _text.color;
        }

        private void Update()
        {
            angle += Speed * Time.deltaTime;
            if (angle > 360) angle -= 360;

            // At a sine peak of 1 the alpha is 1; at a trough of -1 it is MinUpAndDown, 0.9 by
            // default.
            var resultY = (1 + Mathf.Sin(angle * toDegrees)) / 2;
            resultY = MinUpAndDown + resultY * (1 - MinUpAndDown);
            _text.color = new Color(_beginColor.r, _beginColor.g, _beginColor.b, resultY);
        }

        #endregion
    }
}
