namespace Assets.Game.Enviroments
{
    using System;
    using UnityEngine;

    public class CameraShake : MonoBehaviour
    {
        public static CameraShake CameraShaker;
        public static CameraShake ComboShaker;

        public bool IsShake;

        public bool IsResetLocalPosition;

        public float cduration = 0.5f;
        public float cmagnitude = 5.0f;

        private float elapsed;
        private Vector3 originalCamPos;
        private Transform _tr;

        private float _currentMagnitude;

        private void Start()
        {
            // The role is picked by the GameObject's name, so renaming the object leaves the
            // static unset.
            if (this.gameObject.name == "Main Camera")
            {
                CameraShaker = this;
            }
            else if (this.gameObject.name == "Menu_Combo")
            {
                ComboShaker = this;
            }

            _tr = this.gameObject.transform;
        }

        public void Stop()
        {
            if (!IsShake)
            {
                return;
            }

            IsShake = false;

            // The start position is restored first; IsResetLocalPosition then snaps the object to
            // zero instead.
            _tr.localPosition = originalCamPos;

            if (IsResetLocalPosition)
            {
                _tr.localPosition = UnityEngine.Vector3.zero;
            }
        }

        public void Shake(int comboCount)
        {
            elapsed = 0.0f;

            // A shake started during another shake keeps the first one's base.
            if (!IsShake)
            {
                originalCamPos = _tr.localPosition;
            }

            if (comboCount < 3)
            {
                // Amplitude scales with screen height against an 854-pixel reference, and grows
                // 1.5× at 3–4 combos and 2× at 5 or more.
                _currentMagnitude = cmagnitude*(Screen.height/(float) 854);
            }
            else if (comboCount < 5)
            {
                _currentMagnitude = cmagnitude*1.5f*(Screen.height/(float) 854);
            }
            else
            {
                _currentMagnitude = cmagnitude*2f*(Screen.height/(float) 854);
            }

            IsShake = true;
        }

        private void Update()
        {
            if (!IsShake)
            {
                return;
            }

            // We will loop for cduration seconds
            elapsed += Time.deltaTime;

            // We cut-off the line:
            var cut = elapsed/cduration;

            // goes linearly from 1 to 0, inside the allotted time,
            // and then becomes null but only after.
            float coef = 1.0f - Mathf.Clamp(4.0f*cut - 3.0f, 0.0f, 1.0f);


            // Three waves, highly different from another, to feign randomness
            var x = (float) (Math.Cos(elapsed*20)*0.5 + Math.Cos(elapsed*60)*0.3 + Math.Cos(elapsed*90)*0.1);
            // Offsets are not random, so the same combo always shakes the same way.
            var y = (float) (Math.Sin(elapsed*18)*0.5 + Math.Cos(elapsed*65)*0.3 + Math.Sin(elapsed*92)*0.1);

            float x2 = elapsed - cduration*0.5f;

            // This value is never used.
            var n = -(x2*x2) + cduration;

            // We add the calculated coordinates together, with proportion of magnitude
            var offX = x*_currentMagnitude*elapsed/cduration;
            // Amplitude grows with elapsed time, so the shake starts from zero.
            var offY = y*_currentMagnitude*elapsed/cduration;

            offX *= coef;
            offY *= coef;

            _tr.localPosition = new Vector3(originalCamPos.x + offX, originalCamPos.y + offY, originalCamPos.z);

            // In case we use an ending time:
            if (elapsed >= cduration)
            {
                Stop();
            }
        }


    }
}
