using Assets.Game.Enums;
using Assets.Game.UI.Frames;
using Billing;

namespace Assets.Game.Tools
{
    /// <summary>
    /// In-app purchases through the store's billing service; the product ids are the PurchaseType
    /// names. A bought product is granted by GamePrefs.CheckPurchase, which consumes the
    /// consumables (restorehearts, unblocklevels) through ConsumeProduct.
    /// </summary>
    public static class PurchaseHelper
    {
        public static bool IsConnected
        {
            get
            {
                return BillingService.IsConnected;
            }
        }

        public static void OpenStore()
        {
            BillingService.Connect();
        }

        public static bool IsPurchased(PurchaseType type)
        {
            return BillingService.IsOwned(type.ToString());
        }

        public static void Purchase(PurchaseType type)
        {
            if (!BillingService.Purchase(type.ToString()))
            {
                return;
            }

            GamePrefs.CheckPurchase(type);

            // The open shop shows the new state; IsConnectionChecked means its buttons are found.
            var shop = ShopFrame.Instanse;
            if (shop != null && shop.gameObject.activeInHierarchy && shop.IsConnectionChecked)
            {
                shop.OnPurchased();
            }
        }

        /// <summary>
        /// Uses up a bought consumable and grants it. unblocklevels unlocks the page its warning
        /// frame shows, so it stays owned while there is no such frame.
        /// </summary>
        public static void ConsumeProduct(PurchaseType type)
        {
            if (type == PurchaseType.unblocklevels && LevelBlockWarningFrame.Instance == null)
            {
                return;
            }

            if (!BillingService.Consume(type.ToString()))
            {
                return;
            }

            switch (type)
            {
                case PurchaseType.restorehearts:
                    GamePrefs.RestoreAllHearts();
                    break;
                case PurchaseType.unblocklevels:
                    LevelBlockWarningFrame.Instance.UnblockLevels();
                    break;
            }
        }
    }
}
