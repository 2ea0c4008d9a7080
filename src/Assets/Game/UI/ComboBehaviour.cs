/*
 * Shows the combo label with its number and plays a one-shot effect. Start publishes the instance
 * through Instanse. PlayCombo enables and fills the TextMeshProUGUI, and only when the
 * ComboAnimation clip is not already playing does it shake through ComboShaker, play the clip and
 * play the combo sound. Stop hides the label.
 */
using static Assets.Game.Enviroments.CameraShake;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI
{
    public class ComboBehaviour : MonoBehaviour
    {
        #region Props
        public static ComboBehaviour Instanse;

        private TextMeshProUGUI _text;
        #endregion

        #region Methods

        public void Start()
        {
            Instanse = this;
        }

        public void Stop()
        {
            // The text component is fetched lazily, so Stop and PlayCombo both work whichever is
            // called first.
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();
            _text.enabled = false;
        }

        public void PlayCombo(int comboIndex)
        {
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();
            _text.enabled = true;
            _text.text = TranslateHelper.GetTextValue("Menu_Combo") + " " +  comboIndex;

            // While the clip plays, later combos update the number but do not restart the shake,
            // clip or sound.
            if (!animation.IsPlaying("ComboAnimation"))
            {
                ComboShaker.Shake(comboIndex);
                animation.Play("ComboAnimation");
                AudioHelper.PlayCombo(comboIndex);
            }
        }

        #endregion
    }
}
