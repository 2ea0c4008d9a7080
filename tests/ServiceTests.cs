/*
 * Tests services around the game. Cloud save and restore is checked across two player runs and in
 * process through CloudInfo. A rewarded video on the no-hearts screen is checked, and so is
 * AdHelper's interstitial timing. The process tests read printed screens and log lines. The
 * in-process tests use a fresh ObscuredPrefs file, and the ad test captures console output to
 * learn which provider showed each ad.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Serialization;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void CloudSaveOfOnePrefsFileIsRestoredIntoAFreshOne()
        {
            var prefs = PlayerProcess.NewPrefs();
            // 1500 points lie between 1000 and 2200, so GetQuestLevel gives 1, and the quest
            // screen later reads 2.
            File.WriteAllText(prefs, "int CurrentHearts 2\nint QuestsPoints 1500\nint ShowedQuestsPoints 1500\n");
            // "choose new" makes a new cloud save, and its printed name is captured for the next
            // run.
            var saved = PlayerProcess.Run("wait 4; click CloudButton; choose new", prefs);
            var name = Regex.Match(saved, @"Play Games: saved (\d+_\d+_\d+)").Groups[1].Value;
            try
            {
                // The second run starts with its own empty prefs and picks the save by name, so 2
                // hearts and the quest level can only come from the restore.
                var output = PlayerProcess.Run("wait 4; click CloudButton; choose " + name + "; wait 0.2; show; click QuestButton; wait 0.5; show");

                Assert.Matches("Play Games: saved games: .*" + name, output);
                Assert.Contains("text HeartsText: 2", output);
                Assert.DoesNotContain("error", output);
                Assert.Contains("text QuestScore/QuestLevelText: 2", output);
            }
            finally
            {
                // The save lives in the SavedGames folder beside the test binaries, and it is
                // removed even when an assert fails.
                File.Delete(Path.Combine(AppContext.BaseDirectory, "SavedGames", name + ".sav"));
            }
        }

        [Fact]
        public void RewardedVideoOnTheNoHeartsScreenGivesAHeartBack()
        {
            // Lost the last heart a moment ago (a lost level cannot yet be played to the end here).
            var prefs = PlayerProcess.NewPrefs();
            // Zero hearts with a loss time of now opens the no-hearts frame at start.
            File.WriteAllText(prefs, "int CurrentHearts 0\nlong HeartsLossTime " + DateTime.Now.Ticks + "\n");

            var output = PlayerProcess.Run("wait 4; show; click FreeHeartButton; wait 0.5; show", prefs);

            Assert.Contains("frames: SplashFrame, HeartsLossFrame", output);
            Assert.Contains("[ads] Vungle video shown and completed", output);
            Assert.Contains("Analytics: event Ads Video Level 1 1", output);
            // Once the video completes, hearts go from 0 to 1.
            Assert.Matches(@"frames: SplashFrame\r?\n(.*\r?\n)*  text HeartsText: 1", output);
        }

        // The last show so many seconds ago (Init reads it back), then a level begins.
        private static bool ShowInterstitialAfter(int seconds)
        {
            // The last-show time is written before Init reads it, so each call sees the gap it was
            // given.
            ObscuredPrefs.SetLong("PrevAdsShowTime", DateTime.Now.AddSeconds(-seconds).Ticks);
            AdHelper.Init();
            return AdHelper.ShowInterstetial();
        }

        [Fact]
        public void InterstitialWaits180SecondsIsReloadedAfter120AndNeverAfterDisableAds()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                // 179 s is under the 180 s wait and 181 s is over it. A second show straight after
                // fails, and the next one after 181 s uses the other loaded ad.
                Assert.False(ShowInterstitialAfter(179));
                Assert.True(ShowInterstitialAfter(181));
                Assert.False(AdHelper.ShowInterstetial());
                Assert.True(ShowInterstitialAfter(181));
                // Both are used up and none is loaded again within 120 s of the show.
                AdHelper.RetriveAds(DateTime.Now.AddSeconds(119));
                Assert.False(ShowInterstitialAfter(181));
                AdHelper.RetriveAds(DateTime.Now.AddSeconds(121));
                Assert.True(ShowInterstitialAfter(181));
                ObscuredPrefs.SetBool("DisableAds", true);
                // Once DisableAds is set, no interstitial shows even when the wait has passed.
                Assert.False(ShowInterstitialAfter(181));
            }
            finally
            {
                Console.SetOut(console);
            }
            // The second word of each "[ads]" line names the provider, and only the three
            // successful shows print one.
            var shown = printed.ToString().Split('\n').Where(l => l.StartsWith("[ads]")).Select(l => l.Split(' ')[1]);
            Assert.Equal(new[] { "AdMob", "Chartboost", "AdMob" }, shown);
        }

        [Fact]
        public void CloudInfoCarriesTheProgressIntoAnotherPrefsFile()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // Progress is spread over stars, a level score, hearts, language, bombs, the selected
            // level, a completed quest, a gift and quest points, so each one is checked after the
            // restore.
            var levels = GamePrefs.GetLevels();
            levels[0] = 3;
            levels[1] = 2;
            GamePrefs.SetLevels(levels);
            GamePrefs.SaveLevelScore(1, 480);
            GamePrefs.RemoveHeart();
            GamePrefs.SaveLanguage(LanguageCode.fr);
            GamePrefs.BombCount = 7;
            GamePrefs.SelectedLevel = 2;
            QuestPrefs.GetQuestsState().Reload();
            QuestPrefs.GetQuestsState().BombUsedQuest.SetFromObjectives(1);
            QuestPrefs.OnGiftGet();
            QuestPrefs.AppendQuestsPoints(1500);
            var giftTime = QuestPrefs.GetLastGiftTime();
            // Serializing and deserializing the CloudInfo means ApplyCloudInfo works on a copy, as
            // it would on data from the cloud.
            var data = SerializeHelper.Serialize(CloudInfo.CreateCloudInfo());

            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            CloudInfo.ApplyCloudInfo(SerializeHelper.DeSerializeOne<CloudInfo>(data));
            ObscuredPrefs.FilePath = ObscuredPrefs.FilePath;

            // The third level was never set, so it stays at 0 stars.
            Assert.Equal(new byte[] { 3, 2, 0 }, GamePrefs.GetLevels().Take(3));
            Assert.Equal(480, GamePrefs.GetLevelScore(1));
            // The single RemoveHeart call leaves 4 hearts, and that count is restored.
            Assert.Equal(4, GamePrefs.GetCurrentHearts());
            Assert.Equal(LanguageCode.fr, GamePrefs.GetLanguage());
            Assert.Equal(7, GamePrefs.BombCount);
            Assert.Equal(2, GamePrefs.SelectedLevel);
            Assert.True(QuestsState.Load().BombUsedQuest.IsCompleted());
            // The gift time is carried over exactly, so the gift streak continues in the new file.
            Assert.Equal(giftTime, QuestPrefs.GetLastGiftTime());
            Assert.Equal(1500, QuestPrefs.GetQuestsPoints());
        }
    }
}
