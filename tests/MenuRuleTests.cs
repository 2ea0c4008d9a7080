/*
 * Checks level-page locks, shop purchases, ad suppression, language switching, volumes and the
 * system-language default. Most tests run in this process against the player's scene, which Scene
 * builds once into the static _scene. Each action is followed by Frame so the scene can react
 * before anything is asserted. ShopFromAGameGoesBackToTheGame instead drives the separate player
 * process with a script and reads its printed frames.
 */
using System.Globalization;
using System.Linq;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Billing;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Page locks, purchases and languages; the screens through the player's scene, built once here.
    public class MenuRuleTests
    {
        /// <summary>
        /// Shared by every test that calls Scene; only the first call builds it.
        /// </summary>
        private static Transform _scene;

        // Fresh prefs, and the scene built and started on first use.
        private static void Scene()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            if (_scene == null)
            {
                _scene = new GameObject("MenuRuleScene").transform;
                // The root stays inactive until Menu and Board are both built, with Board wired to
                // Menu's camera and point bar. It is then activated and stepped.
                _scene.gameObject.SetActive(false);
                Player.Menu.Build(_scene);
                Player.Board.Build(_scene, Player.Menu.GameCamera, Player.Menu.PointBar);
                _scene.gameObject.SetActive(true);
                Frame();
            }
        }

        private static void Frame()
        {
            // Two 0.02 s engine frames; every press and show in these tests is followed by them.
            EngineLoop.Frame(0.02f);
            EngineLoop.Frame(0.02f);
        }

        private static Transform Find(string path)
        {
            // Paths are taken relative to the frame canvas, such as "LevelsFrame/RightButton".
            return FrameCanvasSystem.Instanse.transform.FindChild(path);
        }

        private static void Press(string path)
        {
            Find(path).GetComponent<Button>().Press();
            Frame();
        }

        [Fact]
        public void PagesNeedStarsAndAShortPageSendsBackToTheLastLevelBelowThree()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            // All levels start at 0 stars. The first 16 get 3, except indices 9 and 12, which get
            // 1.
            var levels = new byte[GamePrefs.LevelCount];
            for (var i = 0; i < 16; i++)
                levels[i] = 3;
            levels[9] = 1;
            levels[12] = 1;
            GamePrefs.SetLevels(levels);

            // The stars needed for pages 0 to 3 are 44, 45, 46 and 44.
            Assert.Equal(new[] { 44, 45, 46, 44 }, Enumerable.Range(0, 4).Select(GamePrefs.GetNeedStarsCount));
            Assert.Equal(16, GamePrefs.GetFirstNotPlayedLevel(levels));
            // Page 0 holds 14 × 3 + 1 + 1 = 44 stars, which meets the 44 needed, so level 16 on
            // the next page is allowed.
            Assert.Equal(16, GamePrefs.GetSafeSelectedLevelIndex());
            // Dropping level 13 to 2 stars leaves 43, short of 44. The selection goes back to the
            // last level on the page with fewer than three stars: among 9, 12 and 13, that is 13.
            levels[13] = 2;
            GamePrefs.SetLevels(levels);
            Assert.Equal(13, GamePrefs.GetSafeSelectedLevelIndex());
            // The safe index is also stored as the selected level.
            Assert.Equal(13, GamePrefs.SelectedLevel);
        }

        [Fact]
        public void LockedPageOpensOnlyWhenPaid()
        {
            Scene();
            // Sixteen levels at 2 stars make 32 of the 44 needed, which the stars text shows.
            GamePrefs.SetLevels(Enumerable.Repeat((byte)2, 16).ToArray());
            FrameCanvasSystem.Instanse.ShowLevels();
            Frame();
            Assert.EndsWith("32</color> / 44", Find("LevelsFrame/StarsCountText").GetComponent<TextMeshProUGUI>().text);

            // Moving to the short next page opens the locked frame instead.
            Press("LevelsFrame/RightButton");
            Assert.True(Find("LevelLockedFrame").gameObject.activeSelf);
            // Unpaid, the selection stays on 15, the last level of the open page.
            Press("LevelLockedFrame/UnblockButton");
            Assert.Equal(15, GamePrefs.SelectedLevel);
            try
            {
                BillingService.Pays = true;
                Press("LevelLockedFrame/UnblockButton");
            }
            finally
            {
                BillingService.Pays = false;
            }

            // A paid unlock selects level 16, gives it 1 star and starts the game.
            Assert.Equal(16, GamePrefs.SelectedLevel);
            Assert.Equal(1, GamePrefs.GetLevels()[16]);
            Assert.True(Find("GameFrame").gameObject.activeSelf);
        }

        [Fact]
        public void PaidPacksAreGrantedOnceAndAdsStop()
        {
            Scene();
            FrameCanvasSystem.Instanse.ShowShop();
            Frame();
            var sold = Find("ShopFrame/BombPackButton/Sold").GetComponent<Image>();
            // A fresh prefs file starts with the bomb pack not sold out and ads enabled.
            Assert.False(sold.enabled || GamePrefs.IsDisabledAds);
            try
            {
                BillingService.Pays = true;
                // Each paid press raises bomb, electro and multy counts by the same amount to 8,
                // 18, 48 and 108. The fifth press leaves them at 108.
                foreach (var count in new[] { 8, 18, 48, 108, 108 })
                {
                    Press("ShopFrame/BombPackButton");
                    Assert.Equal(new[] { count, count, count }, new[] { GamePrefs.BombCount, GamePrefs.ElectroCount, GamePrefs.MultyCount });
                }
                Press("ShopFrame/DisableAdsButton");
            }
            finally
            {
                BillingService.Pays = false;
            }
            // Checking the first pack again grants nothing more.
            GamePrefs.CheckPurchase(PurchaseType.bombpack5);

            Assert.Equal(108, GamePrefs.BombCount);
            Assert.True(PurchaseHelper.IsPurchased(PurchaseType.bombpack60) && sold.enabled);
            Assert.True(Find("ShopFrame/DisableAdsButton/Sold").GetComponent<Image>().enabled);
            // Long past the last show, only the purchase keeps the interstitial back; then now again.
            ObscuredPrefs.SetLong("PrevAdsShowTime", 1);
            AdHelper.Init();
            Assert.False(AdHelper.ShowInterstetial());
            // The last-show time is reset to now and the helper re-initialised, so later tests do
            // not start from the long-past value.
            GamePrefs.UpdatePrevAdsShowTime();
            AdHelper.Init();
        }

        // With no bombs the FireButton opens the shop over the frozen game: Back returns to it,
        // MenuButton leaves it as Escape does, so Play resumes the same board and shoots.
        [Fact]
        public void ShopFromAGameGoesBackToTheGame()
        {
            var prefs = PlayerProcess.NewPrefs();
            // The prefs file is seeded before the run: tutorial off and no fire bombs, so
            // FireButton opens the shop.
            System.IO.File.WriteAllText(prefs, "bool IsFirstTutor false\nint FireBombCount 0\n");
            // Splitting on "frames:" makes shows[i] the i-th show's output.
            var shows = PlayerProcess.Run("wait 4; click PlayButton; wait 3; show; click MenuButton; click FireButton; wait 1; click BackButton; wait 1; show; "
                + "click MenuButton; click FireButton; wait 1; show; click MenuButton; wait 1; show; click PlayButton; wait 2; show; tap 48 560; wait 2; show", prefs)
                .Split("frames:").Skip(1).ToList();
            // The board line from the first show is kept for comparison.
            var board = shows[0].Split('\n').Single(l => l.StartsWith("  board:"));

            Assert.StartsWith(" GameFrame", shows[1]);
            Assert.StartsWith(" ShopFrame", shows[2]);
            Assert.StartsWith(" SplashFrame", shows[3]);
            // The resumed game shows the same board; after the tap it has changed.
            Assert.Contains(board, shows[4]);
            Assert.DoesNotContain(board, shows[5]);
            Assert.Contains("board: 27 balls", shows[5]);
        }

        [Fact]
        public void LanguagesWrapAtBothEndsAndEveryFrameSwitches()
        {
            Scene();
            TranslateHelper.ChangeLanguage(LanguageCode.en);
            FrameCanvasSystem.Instanse.ShowSettings();
            Frame();
            var description = Find("SettingsFrame/LangDescription").GetComponent<TextMeshProUGUI>();

            // From English, the left button wraps around to the last language.
            Press("SettingsFrame/LeftButton");
            Assert.Equal("TUR", description.text);
            // The splash frame's text changes too, not just the settings frame.
            Assert.Equal("Oyna", Find("SplashFrame/PlayButton/Menu_Play").GetComponent<TextMeshProUGUI>().text);
            // The right button wraps back around to English.
            Press("SettingsFrame/RightButton");
            Assert.Equal(LanguageCode.en, GamePrefs.GetLanguage());
            Assert.Equal("ENG", description.text);
        }

        [Fact]
        public void VolumesAreKeptAndMusicPlaysLower()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            AudioHelper.Init();
            // A fresh prefs file gives a default sound volume of 0.5.
            Assert.Equal(0.5f, AudioHelper.SoundVolume);
            AudioHelper.SoundVolume = 0.8f;
            AudioHelper.MusicVolume = 0.9f;
            AudioHelper.SaveAndRefreshVolumes();

            // The same file is set again and the helper re-initialised, so the 0.8 below must come
            // from what was saved.
            ObscuredPrefs.FilePath = ObscuredPrefs.FilePath;
            AudioHelper.Init();

            Assert.Equal(0.8f, AudioHelper.SoundVolume);
            // The last AudioSystem root is the one created by the latest Init.
            var sources = GameObject.Roots.Last(r => r.name == "AudioSystem").GetComponents<AudioSource>();
            // The music clip plays at 0.55, below the saved music volume of 0.9, while hit clips
            // use the sound volume as saved.
            Assert.Equal(0.55f, sources.Single(s => s.clip.name == "Fon").volume, 3);
            Assert.All(sources.Where(s => s.clip.name == "Hit"), s => Assert.Equal(0.8f, s.volume));
        }

        [Fact]
        public void LanguageFollowsTheSystemAndFallsBackToEnglish()
        {
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
                // With no stored language, the UI culture decides.
                CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
                Assert.Equal(LanguageCode.ru, GamePrefs.GetLanguage());
                CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
                Assert.Equal(LanguageCode.en, GamePrefs.GetLanguage());
                // A stored value that is not a known language also falls back to English.
                ObscuredPrefs.SetString("Language", "xx");
                Assert.Equal(LanguageCode.en, GamePrefs.GetLanguage());
            }
            finally
            {
                // The culture is process-wide, so it is restored even when an assertion fails.
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
