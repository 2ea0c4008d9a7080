/*
 * Drives one booster button of type Bomb, Electro or Multy on the game screen. OnEnable caches the
 * transform and the child Count text, registers the button in the static field for its Type, and
 * shows the stored count from GamePrefs, or "+" when none remain. A click hides the booster
 * buttons and then either freezes the ball field and opens the shop when the count is zero, or
 * hands the matching special type to QueueBoard and shows the cancel button. ButtonAnimation moves
 * the button through ButtonTr and fades it with SetAlpha.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Contracts;
using Assets.Game.Queue;
using Assets.Game.UI.Frames;

namespace Assets.Game.UI.Controls
{
    public class BombButton : MonoBehaviour
    {
        #region Props
        /// <summary>
        /// Set in OnEnable, one per Type; a later enabled button of the same Type replaces the
        /// earlier one.
        /// </summary>
        public static BombButton FireButton;

        public static BombButton ElectroButton;

        public static BombButton MultyButton;

        private TextMeshProUGUI _countText;

        public SpecState Type;

        /// <summary>
        /// Hidden in the Inspector and filled with the button's own transform on the first
        /// OnEnable; ButtonAnimation moves it.
        /// </summary>
        [HideInInspector]
        public Transform ButtonTr;
        /// <summary>
        /// Graphics whose alpha SetAlpha overwrites while keeping their RGB.
        /// </summary>
        public Image[] AlphaRenderer;
        public TextMeshProUGUI[] AlphaTexts;
        #endregion

        #region Methods
        private void OnEnable()
        {
            if (ButtonTr == null)
                ButtonTr = gameObject.transform;
            if (_countText == null)
                _countText = gameObject.transform.FindChild("Count").GetComponent<TextMeshProUGUI>();
            switch (Type)
            {
                case SpecState.Bomb: FireButton = this; break;
                case SpecState.Electro: ElectroButton = this; break;
                case SpecState.Multy: MultyButton = this; break;
            }
            // Refreshed on every enable, so the label matches the GamePrefs counts at the moment
            // the button is shown.
            RefreshCount();
        }

        public void SetAlpha(float alpha)
        {
            for (var i = 0; i < AlphaRenderer.Length; i++)
            {
                var item = AlphaRenderer[i];
                item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
            }
            for (var i = 0; i < AlphaTexts.Length; i++)
            {
                var item = AlphaTexts[i];
                item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
            }
        }

        /// <summary>
        /// Zero shows "+", matching OnBombClick, which opens the shop at zero; other values show
        /// the count. A Type outside the three leaves the text unchanged.
        /// </summary>
        public void RefreshCount()
        {
            switch (Type)
            {
                case SpecState.Multy:
                    {
                        if (GamePrefs.MultyCount == 0)
                            _countText.text = "+";
                        else
                            _countText.text = GamePrefs.MultyCount.ToString();
                        break;
                    }
                case SpecState.Bomb:
                    {
                        if (GamePrefs.BombCount == 0)
                            _countText.text = "+";
                        else
                            _countText.text = GamePrefs.BombCount.ToString();
                        break;
                    }
                case SpecState.Electro:
                    {
                        if (GamePrefs.ElectroCount == 0)
                            _countText.text = "+";
                        else
                            _countText.text = GamePrefs.ElectroCount.ToString();
                        break;
                    }
            }
        }

        private void ShowShop()
        {
            BallCollection.SetFreeze(true);
            FrameCanvasSystem.Instanse.ShowShopFromGame();
        }
        public void OnBombClick()
        {
            // Set before any check, so it is also set on clicks that end in the shop.
            QueueBoard.Instanse.SkipClick = true;
            GameFrame.Instanse.HideBombButtons();

            if (Type == SpecState.Multy)
            {
                if (GamePrefs.MultyCount == 0)
                {
                    ShowShop();
                    return;
                }
            }
            else if (Type == SpecState.Electro)
            {
                if (GamePrefs.ElectroCount == 0)
                {
                    ShowShop();
                    return;
                }
            }
            else if (Type == SpecState.Bomb)
            {
                if (GamePrefs.BombCount == 0)
                {
                    ShowShop();
                    return;
                }
            }

            // Electro and Bomb map to their Spec variants, and Multy is passed unchanged; for
            // example, a Bomb click with BombCount 3 sets SpecBomb on QueueBoard.
            var specType = Type;

            switch (Type)
            {
                case SpecState.Electro: { specType = SpecState.SpecElectro; break; }
                case SpecState.Bomb: { specType = SpecState.SpecBomb; break; }
            }

            QueueBoard.Instanse.SetCurrentSpecType(specType);
            GameFrame.Instanse.ShowCancelButton();
        }
        #endregion
    }
}
