/*
 * Fades the view out, swaps to the win or lose screen while it is covered, then fades back in.
 * ShowWinForm or ShowLoseForm stores which screen to show, enables both EASYFader components and
 * starts easyFader's fade-out. The fade-out handler asks FrameCanvasSystem for that form, resets
 * both fader values and starts easyFaderIn's fade-in, whose handler disables both faders again.
 * Start registers both handlers and publishes the instance through the static Instanse, so it has
 * to run before either Show method.
 */
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class FadeAnimation : MonoBehaviour
    {
        #region Props
        public static FadeAnimation Instanse;

        public EASYFader easyFader;
        public EASYFader easyFaderIn;

        /// <summary>
        /// Set by the last Show call and read when the fade-out completes.
        /// </summary>
        private bool _isWinForm;
        #endregion

        #region Mono

        private void Start()
        {
            Instanse = this;
            // Both faders start disabled and are enabled only for the span of a win or lose
            // transition.
            easyFader.enabled = false;
            easyFaderIn.enabled = false;
            easyFaderIn.OnFadeInComplete(OnFadeInComplete);
            easyFader.OnFadeOutComplete(OnFadeOutComplete);
        }

        #endregion

        #region Methods
        public void ShowWinForm()
        {
            _isWinForm = true;
            easyFader.enabled = true;
            easyFaderIn.enabled = true;
            OnClickFadeOut();
        }

        public void ShowLoseForm()
        {
            _isWinForm = false;
            easyFader.enabled = true;
            easyFaderIn.enabled = true;
            OnClickFadeOut();
        }

        private void OnClickFadeIn()
        {
            easyFaderIn.DoFadeIn();
        }

        private void OnClickFadeOut()
        {
            easyFader.DoFadeOut();
        }

        public void OnFadeInComplete()
        {
            easyFader.enabled = false;
            easyFaderIn.enabled = false;
        }

        public void OnFadeOutComplete()
        {
            if (_isWinForm)
                FrameCanvasSystem.Instanse.ShowWinForm();
			else
				FrameCanvasSystem.Instanse.ShowLoseForm();
			// The fader values are reset before the fade-in, so a later Show call starts both
			// fades from the same values.
			easyFader.value = 0;
			easyFaderIn.value = 1;
			OnClickFadeIn();
        }
        #endregion
    }
}
