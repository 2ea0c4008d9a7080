/*
 * Checks two end-of-game rules through GamePrefs and PurchaseHelper, each on a fresh prefs file:
 * only losing the last heart sets the 25-minute refill time, and a restorehearts purchase refills
 * hearts only when BillingService.Pays is set.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Tests
{
    public class EndRuleTests
    {
        [Fact]
        public void TheHeartTimerStartsOnlyWhenTheLastHeartGoes()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // Starting at 2 hearts means the first removal leaves one heart and the second takes
            // the last.
            ObscuredPrefs.SetInt("CurrentHearts", 2);

            GamePrefs.RemoveHeart();
            // With a heart still left, the refill time stays in the past.
            Assert.True(GamePrefs.GetTimeToHealthUp() < DateTime.Now);

            var lost = DateTime.Now;
            GamePrefs.RemoveHeart();
            Assert.Equal(0, GamePrefs.GetCurrentHearts());
            // The refill time must fall 25 minutes after a moment between just before and just
            // after the removal.
            Assert.InRange(GamePrefs.GetTimeToHealthUp(), lost.AddMinutes(25), DateTime.Now.AddMinutes(25));
        }

        [Fact]
        public void RestoreHeartsRefillsTheHeartsOnlyWhenPaid()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            ObscuredPrefs.SetInt("CurrentHearts", 0);
            PurchaseHelper.OpenStore();

            // The purchase goes unpaid, so the hearts stay at 0.
            PurchaseHelper.Purchase(PurchaseType.restorehearts);
            Assert.Equal(0, GamePrefs.GetCurrentHearts());
            try
            {
                BillingService.Pays = true;
                PurchaseHelper.Purchase(PurchaseType.restorehearts);
            }
            finally
            {
                // Pays is a static flag, so it is reset even if the purchase throws; otherwise
                // later tests would see paying billing.
                BillingService.Pays = false;
            }

            Assert.Equal(5, GamePrefs.GetCurrentHearts());
            // The refill is granted, but the purchase is not recorded as owned.
            Assert.False(PurchaseHelper.IsPurchased(PurchaseType.restorehearts));
        }
    }
}
