/*
 * Bobs the GameObject up and down around its starting local position along a sine wave. Start
 * records that position, and each Update advances an angle by Speed degrees per second and offsets
 * Y by MaxUpAndDown times its sine.
 */
using UnityEngine;
using Assets.Game.Contracts;

namespace Assets.Game.UI.Animations
{
    /// <summary>
    /// Анимация движения спрайта голда вверх-вниз
    /// </summary>
    public class LoseCoinAnimation : MonoBehaviour
    {
        #region Paramters
        public float MaxUpAndDown = 2;
        public float Speed = 200;

        #endregion

        #region Props

        private float angle = 0;

        private Vector3 _beginPos;

        private Transform _tr;

        float toDegrees = 0.017453292f;

        #endregion

        #region Mono

        private void Start()
        {
            _tr = gameObject.transform;
            _beginPos = _tr.localPosition;
        }

        private void Update()
        {
            angle += Speed * Time.deltaTime;
            if (angle > 360) angle -= 360;

            // The offset stays within plus or minus MaxUpAndDown; at 90 degrees with the default
            // 2, the object sits 2 units above its start.
            var resultY = MaxUpAndDown * Mathf.Sin(angle * toDegrees);
            _tr.localPosition = _beginPos + new Vector3(0, resultY);
        }

        #endregion
    }
}
