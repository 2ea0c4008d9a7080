/*
 * Pulses the alpha of the Image on the same GameObject along a sine wave while keeping its
 * starting RGB. Start caches the Image and its color, and each Update advances an angle in degrees
 * and maps its sine into the range MinUpAndDown to 1.
 */
using Assets.Game.UI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Assets.Game.UI.Animations
{
    public class ColorAnimation : MonoBehaviour
    {
        #region Paramters

        /// <summary>
        /// Degrees per second the phase advances; at 100, one full pulse takes 3.6 seconds.
        /// </summary>
        public float Speed = 100;

        public float MinUpAndDown = 0.9f;

        #endregion

        #region Props

        private float angle = 0;

        private Image _img;

        private Color _beginColor;

        /// <summary>
        /// Pi over 180, which turns the degree angle into radians for Mathf.Sin.
        /// </summary>
        private float toDegrees = 0.017453292f;

        #endregion

        #region Mono

        private void Start()
        {
            _img = gameObject.GetComponent<Image>();
            _beginColor = _img.color;
        }

        private void Update()
        {
            angle += Speed * Time.deltaTime;
            if (angle > 360) angle -= 360;

            // The sine is remapped from -1..1 to 0..1 and then into MinUpAndDown..1; with 0.9, a
            // sine of 0 gives 0.9 + 0.5 * 0.1 = 0.95.
            var resultY = (1 + Mathf.Sin(angle * toDegrees)) / 2;
            resultY = MinUpAndDown + resultY * (1 - MinUpAndDown);
            _img.color = new Color(_beginColor.r, _beginColor.g, _beginColor.b, resultY);
        }

        #endregion
    }
}
