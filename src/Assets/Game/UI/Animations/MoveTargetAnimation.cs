/*
 * Once started, moves its GameObject toward Target at Speed units per second, snaps it onto Target
 * when within 0.1, and reports the end through Callback.OnEnd. Update does nothing while
 * _isStarted is false, and it caches the transform on first use.
 */
using UnityEngine;
using Assets.Game.Contracts;
using Assets.Game.UI.Animations.Base;

namespace Assets.Game.UI.Animations
{
    public class MoveTargetAnimation : MonoBehaviour
    {
        #region Props

        public ICallBack Callback;

        public Transform Target;

        public float Speed;

        private bool _isStarted;

        private Transform _tr;

        #endregion

        #region Mono

        private void Update()
        {
            if (!_isStarted)
                return;
            if (_tr == null)
            {
                _tr = gameObject.transform;
            }
            var speed = Speed * Time.deltaTime;
            _tr.position = Vector3.MoveTowards(_tr.position, Target.position, speed);
            // Distance is measured on x and y only, so a gap in z alone does not delay arrival.
            if (Vector2.Distance(_tr.position, Target.position) < 0.1f)
            {
                _tr.position = Target.position;
                // Cleared before the callback, so each move reports its end once.
                _isStarted = false;
                if (Callback != null)
                    Callback.OnEnd(this);
            }
        }
        #endregion
    }
}
