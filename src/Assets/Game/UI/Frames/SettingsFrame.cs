/*
 * Drives the settings screen. OnRefresh finds the two volume sliders, their fill images and the
 * language label under this frame's transform, and caches each one on first use. It then copies
 * the stored volumes from AudioHelper into the sliders and fills. The slider handlers work the
 * other way: they store the new value and ask AudioHelper to save and reapply the volumes. The
 * left and right buttons step the language index with wrap-around and notify FrameCanvasSystem
 * before the label is redrawn. OnRefresh must run before the handlers or OnLanguageChanged,
 * because they use the cached references.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Helpers;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.Game.Tools;
using Assets.Game.Enums;
using TMPro;

namespace Assets.Game.UI.Frames
{
    public class SettingsFrame : FrameBase
    {
        private Slider _soundSlider;
        private Slider _musicSlider;
        private Image _soundValueImage;
        private Image _musicValueImage;
        private TextMeshProUGUI _langDescription;

        /// <summary>
        /// While Escape is held, the frame is closed through the canvas system's close handler.
        /// </summary>
        private void Update()
        {
            if (UnityEngine.Input.GetKey(KeyCode.Escape))
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }
        public override void OnRefresh()
        {
            // Each lookup runs only while its field is null, so later refreshes reuse the
            // component. The paths are relative to this frame, so a renamed child breaks the
            // lookup.
            if (_soundSlider == null)
            {
                _soundSlider = transform.FindChild("SoundSlider").GetComponent<Slider>();
            }
            if (_musicSlider == null)
            {
                _musicSlider = transform.FindChild("MusicSlider").GetComponent<Slider>();
            }
            if (_soundValueImage == null)
            {
                _soundValueImage = transform.FindChild("SoundSlider/FillImage").GetComponent<Image>();
            }
            if (_musicValueImage == null)
            {
                _musicValueImage = transform.FindChild("MusicSlider/FillImage").GetComponent<Image>();
            }
            if (_langDescription == null)
            {
                _langDescription = transform.FindChild("LangDescription").GetComponent<TextMeshProUGUI>();
            }

            _soundSlider.value = AudioHelper.SoundVolume;
            _musicSlider.value = AudioHelper.MusicVolume;

            // Fills mirror the slider values. fillAmount is limited to 0..1, so a full fill means
            // full volume.
            _soundValueImage.fillAmount = _soundSlider.value;
            _musicValueImage.fillAmount = _musicSlider.value;

            // Redraws the label so it matches the stored language, even if the language was
            // changed on another screen.
            OnLanguageChanged();
        }

        public override void OnButtonClick(ButtonBehaviour button)
        {
            base.OnButtonClick(button);
            // Cases match the name of the clicked button's GameObject.
            switch (button.name)
            {
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "CloudButton":
                    Assets.Helpers.GooglePlayServicesHelper.ShowSavedGames();
                    break;
                case "LangButton":
                    FrameCanvasSystem.Instanse.ShowLanguageForm();
                    break;
                case "LeftButton":
                    // Takes the neighbouring language index. ChangeLanguage wraps values that fall
                    // off either end.
                    ChangeLanguage((int)GamePrefs.GetLanguage() - 1);
                    break;
                case "RightButton":
                    ChangeLanguage((int)GamePrefs.GetLanguage() + 1);
                    break;

            }
        }

        /// <summary>
        /// Wraps the index and then applies it. For example, with LastLanguage at 3, an index of -1
        /// becomes 3 and 4 becomes 0. TranslateHelper switches the language, the canvas system is
        /// told, and this frame's label is redrawn last.
        /// </summary>
        private void ChangeLanguage(int nextLanguage)
        {
            if (nextLanguage < 0)
            {
                nextLanguage = (int)LanguageHelper.LastLanguage;
            }
            else if (nextLanguage > (int)LanguageHelper.LastLanguage)
            {
                nextLanguage = 0;
            }

            TranslateHelper.ChangeLanguage((LanguageCode) nextLanguage);
            FrameCanvasSystem.Instanse.OnLanguageChanged();
            OnLanguageChanged();
        }

        private void OnLanguageChanged()
        {
            // The label shows the enum name for the stored language number cast to
            // LanguageIsoEnum, so both enums must number languages the same way.
            _langDescription.text = ((LanguageIsoEnum)GamePrefs.GetLanguage()).ToString();
        }

        public void OnSoundValueChanged()
        {
            // Stores the volume, updates the fill, then saves and applies both volumes. The music
            // handler below follows the same steps.
            AudioHelper.SoundVolume = _soundSlider.value;
            _soundValueImage.fillAmount = _soundSlider.value;
            AudioHelper.SaveAndRefreshVolumes();
        }

        public void OnMusicValueChanged()
        {
            AudioHelper.MusicVolume = _musicSlider.value;
            _musicValueImage.fillAmount = _musicSlider.value;
            AudioHelper.SaveAndRefreshVolumes();
        }
    }
}
