/*
 * Pulses the brightness of the Image on the same GameObject by adding one sine offset to all three
 * channels of its starting color. Start caches the Image and its color, and Update advances the
 * angle by speed degrees per second.
 */
using UnityEngine;
using Assets.Game.Contracts;
using UnityEngine.UI;

namespace Assets.Game.UI.Animations
{
    /// <summary>
    /// Анимация пульсации яркости изображения
    /// </summary>
    public class LoseStandColorAnimation : MonoBehaviour
    {
        #region Paramters

        private float maxUpAndDown = 0.18f;
        private float speed = 100;

        #endregion

        #region Props

        private float angle = 0;

        private Vector3 _beginPos;

        private Image _img;

        private Color _beginColor;

        float toDegrees = 0.017453292f;

        #endregion

        #region Mono

        private void Start()
        {
            _img = gameObject.GetComponent<Image>();
            _beginColor = _img.color;
        }

        private void Update()
        {
            angle += speed * Time.deltaTime;
            if (angle > 360) angle -= 360;

            var resultY = maxUpAndDown * Mathf.Sin(angle * toDegrees);
            // Each channel moves up to 0.18 either side of its start, so a start of 0.5 swings
            // between 0.32 and 0.68. No alpha is passed, so the three-argument Color constructor
            // sets alpha to 1.
            _img.color = new Color(_beginColor.r + resultY, _beginColor.g + resultY, _beginColor.b + resultY);
        }

        #endregion
    }
}
