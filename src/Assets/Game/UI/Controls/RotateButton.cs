/*
 * Spins a transform about its z axis at Speed degrees per second. If IsChangeDirection is set, the
 * spin reverses after each period of more than 5 seconds. Start can give the object a random
 * starting angle in 45-degree steps, and it sets up the direction and the timer that Update relies
 * on.
 */
using UnityEngine;
using Assets.Game.Enums;
using System;

namespace Assets.Game.UI.Controls
{
    public class RotateButton : MonoBehaviour
    {
        public float Speed;
        public bool IsChangeDirection;
        public bool SetRandomRotation;
        
        private float _speedDirection;
        private DateTime _dt;
        private Transform _tr;

        void Start()
        {
            _tr = base.gameObject.transform;
            if (SetRandomRotation)
            {
                // The integer Range excludes 5, so the angle is 0, 45, 90, 135 or 180 degrees.
                _tr.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 5) * 45);
            }
            // Set to -1 so that the flip in ChangeDirection starts the spin in the positive
            // direction and also starts the timer.
            _speedDirection = -1;
            ChangeDirection();
        }

        private void ChangeDirection()
        {
            if (_speedDirection < 0)
            {
                _speedDirection = 1;
            }
            else
            {
                _speedDirection = -1;
            }
            _dt = DateTime.Now;
        }
        void Update()
        {
            if (IsChangeDirection)
            {
                // Measured with wall-clock time, so the reversal period does not depend on
                // Time.timeScale, while the rotation speed does.
                if ((DateTime.Now - _dt).TotalSeconds > 5)
                {
                    ChangeDirection();
                }
            }
            _tr.Rotate(0, 0, Speed * Time.deltaTime * _speedDirection);
        }
    }
}
