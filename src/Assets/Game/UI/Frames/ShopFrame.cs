/*
 * Runs the shop screen, whose item buttons stay hidden until the purchase service reports a
 * connection. OnRefresh stores the instance in the static Instanse, hides the shadow overlay,
 * clears IsConnectionChecked and opens the store. Each Update after that hides every
 * ShopItemButton and advances a ConnectionMachine that drives the connection text, until
 * PurchaseHelper.IsConnected becomes true. At that point the machine is marked connected, the flag
 * stops further polling, and OnPurchased shows every button again and has each one check its
 * purchase state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Helpers;
using Assets.Game.Machines;
using Assets.Game.Quests.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class ShopFrame : FrameBase
    {
        /// <summary>
        /// Reassigned on every OnRefresh so other code can reach the shop that is showing, for
        /// example to call ShowShadow or OnPurchased.
        /// </summary>
        public static ShopFrame Instanse;

        private List<ShopItemButton> _buttons;
        private ConnectionMachine _connectionMachine;
        private Image _shadowImg;
        /// <summary>
        /// Stays false while the frame waits for the store connection. Once true, Update only
        /// handles Escape.
        /// </summary>
        public bool IsConnectionChecked;

        private void Update()
        {
            if (UnityEngine.Input.GetKey(KeyCode.Escape))
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }

            if(IsConnectionChecked)
            {
                return;
            }

            // Runs every frame until the store connects, which keeps the buttons hidden. It also
            // builds the button list that OnPurchased walks.
            HideButtons();
            if(_connectionMachine == null)
            {
                _connectionMachine = new ConnectionMachine(transform.FindChild("ConnectionText").GetComponent<TextMeshProUGUI>());
            }
            // Gets the current time so the machine can time its connection text.
            _connectionMachine.OnUpdate(DateTime.Now);
            if (PurchaseHelper.IsConnected)
            {
                _connectionMachine.SetAsConnected();
                IsConnectionChecked = true;
                OnPurchased();
            }
        }
        public override void OnRefresh()
        {
            Instanse = this;
            if (_shadowImg == null)
            {
                _shadowImg = transform.FindChild("ShadowImg").GetComponent<Image>();
            }
            _shadowImg.enabled = false;
            IsConnectionChecked = false;
            PurchaseHelper.OpenStore();
        }

        public override void OnButtonClick(ButtonBehaviour button)
        {
            base.OnButtonClick(button);
            switch (button.Name)
            {
                case "MenuButton":
                    // Opened from a game (its board frozen): the game is left as Escape leaves it.
                    if (BallCollection.IsFreeze)
                    {
                        BallCollection.SetFreeze(false);
                        GameFrame.Instanse.LeaveGame();
                    }
                    else
                        FrameCanvasSystem.Instanse.ShowSplash();
                    break;
            }
        }

        public void ShowShadow()
        {
            _shadowImg.enabled = true;
        }

        private void HideButtons()
        {
            if(_buttons == null)
            {
                List<ShopItemButton> buttons = new List<ShopItemButton>();
                // includeInactive is true so buttons hidden on an earlier visit are still found.
                foreach (var btn in transform.GetComponentsInChildren<ShopItemButton>(true))
                {
                    buttons.Add(btn);
                }
                _buttons = buttons;
            }

            for (int i = 0; i < _buttons.Count; i++)
            {
                var btn = _buttons[i];
                btn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Needs _buttons, which HideButtons fills. An outside caller therefore has to wait until
        /// Update has run HideButtons at least once.
        /// </summary>
        public void OnPurchased()
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                var btn = _buttons[i];
                btn.gameObject.SetActive(true);
                btn.CheckPurchase();
            }
        }
    }
}
