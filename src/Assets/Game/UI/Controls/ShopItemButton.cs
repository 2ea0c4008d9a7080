/*
 * One shop button for a purchase type. It shows a localized caption and a "Sold" mark once the
 * item has been bought. CheckPurchase must run first, because it caches the child text and image
 * that RefreshText and the sold mark use. A click either plays a video ad for the free-bombs item
 * or starts a purchase through PurchaseHelper.
 */
using UnityEngine;
using Assets.Game.Enums;
using Assets.Game.Tools;
using UnityEngine.UI;
using TMPro;

namespace Assets.Game.UI.Controls
{
    public class ShopItemButton : MonoBehaviour
    {
        public PurchaseType Type;
        private Image _soldImg;
        private TextMeshProUGUI _text;

        public void CheckPurchase()
        {
            if (_text == null)
            {
                _text = base.gameObject.transform.FindChild("Text").GetComponent<TextMeshProUGUI>();
            }
            if (_soldImg == null)
            {
                _soldImg = base.gameObject.transform.FindChild("Sold").GetComponent<Image>();
            }
            // A type above disableads turns the button into a rolling slot: it takes the first
            // item with underlying value 2 to 5 that is not yet bought. If all of them are bought
            // it stays on bombpack60, which then shows as sold.
            if (Type > PurchaseType.disableads)
            {
                Type = PurchaseType.bombpack60;
                for (var p = 2; p < 6; p++)
                {
                    var pt = (PurchaseType)p;
                    if (!PurchaseHelper.IsPurchased(pt))
                    {
                        Type = (PurchaseType)pt;
                        break;
                    }
                }
            }
            RefreshText();
            _soldImg.enabled = PurchaseHelper.IsPurchased(Type);
        }

        private void RefreshText()
        {
            switch (Type)
            {
                case PurchaseType.disableads:
                    _text.text = TranslateHelper.GetTextValue("Menu_DisableAds");
                    break;
                case PurchaseType.freebombs:
                    _text.text = TranslateHelper.GetTextValue("Menu_Gifts");
                    break;
                case PurchaseType.bombpack5:
                case PurchaseType.bombpack10:
                case PurchaseType.bombpack30:
                case PurchaseType.bombpack60:
                    // Pack captions use a key built from the enum name, for example
                    // "iap_bombpack10".
                    _text.text = TranslateHelper.GetTextValue("iap_" + Type);
                    break;
                default:
                    Debug.Log(Type + " not found");
                    break;
            }
        }



        public void OnButtonClick()
        {
            // Free bombs come from a video ad and need no connection check or purchase state.
            if (Type == PurchaseType.freebombs)
            {
                AdHelper.ShowChartboostVideo();
                return;
            }

            // Purchases wait until the shop frame exists and has finished its connection check.
            if (Assets.Game.UI.Frames.ShopFrame.Instanse == null
                || !Assets.Game.UI.Frames.ShopFrame.Instanse.IsConnectionChecked)
                return;
            if (PurchaseHelper.IsPurchased(Type))
            {
                return;
            }
            else
            {
                PurchaseHelper.Purchase(Type);
            }
        }
    }
}
