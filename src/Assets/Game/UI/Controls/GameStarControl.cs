/*
 * Shows a star filled in proportion to a value in 0..1. The lit image and the child "DisabledStar"
 * image share the fill between them. The child "Particle" effect runs only when the star is full.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class GameStarControl : MonoBehaviour
    {
        private Image _imgValue;
        private Image _disableImgValue;
        private GameObject _particleSystem;

        public void SetValue(float value)
        {
            if (_imgValue == null)
            {
                _imgValue = base.gameObject.GetComponent<Image>();
            }
            if (_disableImgValue == null)
            {
                _disableImgValue = base.gameObject.transform.FindChild("DisabledStar").GetComponent<Image>();
            }
            if (_particleSystem == null)
            {
                _particleSystem = base.gameObject.transform.FindChild("Particle").gameObject;
            }
            // Clamps to 0..1: 1.3 becomes 1 and turns the particles on, while 0.4 gives fills of
            // 0.4 and 0.6.
            value = Math.Max(0, value);
            value = Math.Min(1, value);
            _imgValue.fillAmount = value;
            _disableImgValue.fillAmount = 1 - value;
            _particleSystem.SetActive(value == 1);
        }
    }
}
