/*
 * Builds the menu side of the scene in code: a main camera, a UI camera, then one canvas object
 * carrying FrameCanvasSystem whose children are the frames, each created inactive and named after
 * its FrameTypes value, then each frame's components, texts and buttons, and last the screen fade.
 * Build fills the frames array first, and each per-frame builder takes its frame from that array
 * by FrameTypes index, so a frame's object exists before any builder touches it. The gifts frame
 * and the level-locked frame are built before the frames that hold references to them. GameCamera
 * and PointBar are statics filled during Build for use outside this class.
 */
using Assets.Game.Contracts.Animations;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.Quests.Controls;
using Assets.Game.UI;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using UnityEngine;
using UnityEngine.UI;
using static Player.Kit;

namespace Player
{
    /// <summary>
    /// The cameras, the FrameCanvasSystem with its 16 frames (children named as FrameTypes), the
    /// combo text and the screen fade, as the scene holds them.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// Null until Build runs; it is then set from the main camera's Camera component, which
        /// Build creates with CameraShake and Modifier in one GameObject constructor.
        /// </summary>
        public static Camera GameCamera;
        /// <summary>
        /// Null until Build runs; BuildGame assigns it when it creates the game frame's score bar.
        /// </summary>
        public static PointBar PointBar;

        public static void Build(Transform scene)
        {
            var mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(CameraShake), typeof(Modifier));
            mainCamera.tag = "MainCamera";
            mainCamera.transform.SetParent(scene, false);
            GameCamera = mainCamera.GetComponent<Camera>();
            // Add with a parent and a name goes through Obj, so this camera's object has a
            // RectTransform, unlike the main camera built with a plain constructor.
            var uiCamera = Add<Camera>(scene, "UiCamera");

            var canvasObject = Obj(scene, "FrameCanvasSystem");
            ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            var canvas = Add<Canvas>(canvasObject);
            var system = Add<FrameCanvasSystem>(canvasObject);
            var root = canvasObject.transform;
            system.GameCamera = GameCamera;
            system.UiCamera = uiCamera;
            system.GameCanvas = canvas;

            // One slot per FrameTypes value below Max, so frames[(int)t] is the child named
            // t.ToString(); each starts inactive because Obj gets active = false.
            var frames = new Transform[(int)FrameTypes.Max];
            for (var i = 0; i < frames.Length; i++)
                frames[i] = Obj(root, ((FrameTypes)i).ToString(), false).transform;
            // The four frames FrameCanvasSystem holds by field; GetGiftFrame takes the object at
            // TakeGiftFrame. The builders below add components to these same objects.
            system.GiftsFrame = frames[(int)FrameTypes.GiftsFrame].gameObject;
            system.LoadingVideoFrame = frames[(int)FrameTypes.LoadingVideoFrame].gameObject;
            system.GetGiftFrame = frames[(int)FrameTypes.TakeGiftFrame].gameObject;
            system.HeartsLossFrame = frames[(int)FrameTypes.HeartsLossFrame].gameObject;
            // Waves, BackGround and TopFrame are created active, unlike the frames, and are not in
            // the frames array.
            system.WavesObject = Obj(root, "Waves").gameObject;
            system.BackGround = Obj(root, "BackGround").gameObject;
            system.TopFrame = Obj(root, "TopFrame").gameObject;
            // The heart count text is untranslated: Text without translated adds no TextMargin.
            Add<HeartBar>(system.TopFrame).CountText = Text(system.TopFrame.transform, "HeartsText");

            // This one object is passed to the splash, win and lose builders as their GiftFrame,
            // so all three refer to the same gifts frame.
            var giftsFrame = system.GiftsFrame;
            Add<GiftsFrame>(giftsFrame);
            Text(giftsFrame.transform, "Menu_Gift", "Menu_Gift", true);

            // Pegi3 is an Image with a RotateButton set to Speed 30; it gets no sprite, unlike a
            // Picture.
            var pegi = Add<PegiFrame>(frames[(int)FrameTypes.PegiFrame].gameObject);
            Add<RotateButton>(Image(pegi.transform, "Pegi3").gameObject).Speed = 30;

            BuildSplash(frames[(int)FrameTypes.SplashFrame], giftsFrame);
            BuildWin(frames[(int)FrameTypes.WinFrame], giftsFrame);
            BuildLose(frames[(int)FrameTypes.LoseFrame], giftsFrame);
            // BuildLevels needs the LevelBlockWarningFrame component this returns, so the order of
            // these two calls matters.
            var locked = BuildLevelLocked(frames[(int)FrameTypes.LevelLockedFrame]);
            BuildLevels(frames[(int)FrameTypes.LevelsFrame], locked);
            BuildGame(frames[(int)FrameTypes.GameFrame]);
            BuildLanguage(frames[(int)FrameTypes.LanguageFrame]);
            BuildShop(frames[(int)FrameTypes.ShopFrame]);
            BuildTutor(frames[(int)FrameTypes.TutorFrame]);
            BuildSettings(frames[(int)FrameTypes.SettingsFrame]);
            BuildQuests(frames[(int)FrameTypes.QuestsFrame]);
            // These objects are the ones already stored in system.GetGiftFrame and
            // system.HeartsLossFrame, so the builders add components to the referenced objects.
            BuildGetGift(frames[(int)FrameTypes.TakeGiftFrame]);
            BuildHeartsLoss(frames[(int)FrameTypes.HeartsLossFrame]);
            var loading = Add<LoadingVideoFrame>(frames[(int)FrameTypes.LoadingVideoFrame].gameObject);
            loading.LoadingText = Text(loading.transform, "LoadingText");

            // The fade sits under the scene, outside the canvas, with two EASYFader children wired
            // to its two fields.
            var fade = Add<FadeAnimation>(scene, "Fade");
            fade.easyFader = Add<EASYFader>(fade.transform, "Fader");
            fade.easyFaderIn = Add<EASYFader>(fade.transform, "FaderIn");
        }

        /// <summary>
        /// Each call builds a separate gift button in the given frame, so the splash, win and lose
        /// frames each get their own. Its ImageButton is the Image that Button adds, and GiftsImage
        /// gets three blank sprites named Gift_0, Gift_1 and Gift_2.
        /// </summary>
        private static GiftButton GiftButton(Transform frame)
        {
            var button = Button(frame, "GiftButton");
            var gift = Add<GiftButton>(button.gameObject);
            gift.ImageButton = button.GetComponent<Image>();
            gift.TimeText = Text(button.transform, "TimeText");
            gift.GiftsImage = Sprites("Gift", 3);
            gift.PlayAnimation = Add<Animator>(button.gameObject);
            return gift;
        }

        /// <summary>
        /// Called for the win and quests frames, each getting its own QuestScore. ShowScoreButton
        /// has no label, and its persistent listener is this instance's OnShowButtonClick.
        /// </summary>
        private static QuestScore QuestScore(Transform frame)
        {
            var score = Add<QuestScore>(frame, "QuestScore");
            score.QuestLevelText = Text(score.transform, "QuestLevelText");
            score.QuestPointText = Text(score.transform, "QuestPointText");
            score.QuestLevelAnimator = Add<Animator>(score.gameObject);
            score.QuestLevelParticle = Add<ParticleSystem>(score.transform, "QuestLevelParticle");
            score.Value = Image(score.transform, "Value");
            Button(score.transform, "ShowScoreButton", null, score.OnShowButtonClick);
            return score;
        }

        private static void BuildSplash(Transform frame, GameObject giftsFrame)
        {
            var splash = Add<SplashFrame>(frame.gameObject);
            splash.GiftFrame = giftsFrame;
            // PlayButton gets a translated Menu_Play label from Button and a second, untranslated
            // LevelText child added here.
            var play = Button(frame, "PlayButton", "Menu_Play");
            Add<ColorAnimation>(play.gameObject);
            Text(play.transform, "LevelText");
            var quest = Button(frame, "QuestButton", "Menu_Quests");
            // QuestImg is the button's own Image, the one Button adds, and it is given the active
            // and not-active sprites.
            var questControl = Add<QuestControl>(quest.gameObject);
            questControl.CountText = Text(quest.transform, "Count");
            questControl.QuestImg = quest.GetComponent<Image>();
            questControl.QuestActiveSprite = Sprite("QuestActive");
            questControl.QuestNotActiveSprite = Sprite("QuestNotActive");
            splash.GiftButton = GiftButton(frame);
            // The remaining buttons carry only a translated label; no listener is wired to them
            // here.
            Button(frame, "LevelsButton", "Menu_Levels");
            Button(frame, "StoreButton", "Menu_Store");
            Button(frame, "SettingsButton", "Menu_Settings");
            Button(frame, "HelpButton", "Menu_Help");
            Button(frame, "CloudButton", "Menu_Cloud");
            Button(frame, "LeaderboardButton", "Menu_Leaderboard");
            Button(frame, "ExitButton", "Menu_Exit");
        }

        private static void BuildWin(Transform frame, GameObject giftsFrame)
        {
            var win = Add<WinFrame>(frame.gameObject);
            win.GiftFrame = giftsFrame;
            win.ActiveTextColor = Color.white;
            win.NotActiveTextColor = Color.gray;
            win.ActiveButtonSprite = Sprite("ButtonActive");
            win.NotActiveButtonSprite = Sprite("ButtonNotActive");
            Text(frame, "Menu_Win", "Menu_Win", true);
            Text(frame, "LevelText");
            // NextButton gets the Menu_Next label and ReplayButton Menu_Replay; both get a
            // ButtonImage child.
            foreach (var name in new[] { "NextButton", "ReplayButton" })
            {
                var button = Button(frame, name, name == "NextButton" ? "Menu_Next" : "Menu_Replay");
                Image(button.transform, "ButtonImage");
            }
            // Three star images, Star_0 to Star_2; the stars effect and the win frame reference
            // each other through RefreshColorsFrame and StarEffect.
            var stars = Add<StarsBlinkEffect>(frame, "Stars");
            stars.EnabledStarSprite = Sprite("StarOn");
            stars.DisabledStarSprite = Sprite("StarOff");
            stars.StarsCollection = new[] { Image(stars.transform, "Star_0"), Image(stars.transform, "Star_1"), Image(stars.transform, "Star_2") };
            stars.StarText = Text(stars.transform, "StarText");
            stars.ScoreText = Text(stars.transform, "ScoreText");
            stars.RefreshColorsFrame = win;
            win.StarEffect = stars;
            // A separate QuestScore from the one built for the quests frame.
            win.Score = QuestScore(frame);
            win.GiftButton = GiftButton(frame);
            Button(frame, "MenuButton", "Menu_Menu");
            Button(frame, "QuestButton", "Menu_Quests");
            Button(frame, "LeaderboardButton", "Menu_Leaderboard");
            Button(frame, "RateUsButton", "Menu_RateUs");
            Button(frame, "ExitButton", "Menu_Exit");
        }

        private static void BuildLose(Transform frame, GameObject giftsFrame)
        {
            var lose = Add<LoseFrame>(frame.gameObject);
            lose.GiftFrame = giftsFrame;
            // The Menu_Lose heading is translated and carries a TextColorAnimation on the same
            // object.
            Add<TextColorAnimation>(Text(frame, "Menu_Lose", "Menu_Lose", true).gameObject);
            Text(frame, "LevelText");
            Add<LoseStandColorAnimation>(Image(frame, "Stand").gameObject);
            Add<LoseCoinAnimation>(Image(frame, "Coin").gameObject);
            // The lose frame keeps the free-heart button's GameObject, not its Button component.
            lose.ShowVideoButton = Button(frame, "FreeHeartButton", "Menu_FreeHeart").gameObject;
            lose.GiftButton = GiftButton(frame);
            Button(frame, "ReplayButton", "Menu_Replay");
            Button(frame, "MenuButton", "Menu_Menu");
            Button(frame, "QuestButton", "Menu_Quests");
            Button(frame, "ExitButton", "Menu_Exit");
        }

        private static LevelBlockWarningFrame BuildLevelLocked(Transform frame)
        {
            var locked = Add<LevelBlockWarningFrame>(frame.gameObject);
            Text(frame, "Menu_LevelLocked", "Menu_LevelLocked", true);
            locked.StarsCountText = Text(frame, "StarsCountText");
            var unblock = Button(frame, "UnblockButton", "Menu_Unblock");
            locked.UnlockButtonImage = unblock.GetComponent<Image>();
            // A Picture, so it gets a blank sprite named UnLockImage, unlike the plain Image
            // fields.
            locked.UnLockImage = Picture(frame, "UnLockImage");
            locked.ActiveButtonSprite = Sprite("ButtonActive");
            locked.DisabledButtonSprite = Sprite("ButtonDisabled");
            // ConnFrame starts inactive, and ConnectionText is its child.
            locked.ConnFrame = Obj(frame, "ConnFrame", false);
            locked.ConnectionText = Text(locked.ConnFrame.transform, "ConnectionText");
            Button(frame, "BackButton", "Menu_Back");
            return locked;
        }

        private static void BuildLevels(Transform frame, LevelBlockWarningFrame locked)
        {
            var levels = Add<LevelsFrame>(frame.gameObject);
            levels.LevelBlockWarningFrame = locked;
            Text(frame, "Menu_Levels", "Menu_Levels", true);
            levels.PageText = Text(frame, "PageText");
            levels.StarsCountText = Text(frame, "StarsCountText");
            var comboBox = Obj(frame, "ComboBox").transform;
            // Sixteen tiles, Level_0 to Level_15, built by hand instead of through Button: each
            // has an Image, a LevelControl and a Button whose one persistent listener is that
            // LevelControl's OnItemClick, so the tiles carry no ButtonBehaviour.
            for (var i = 0; i < 16; i++)
            {
                var tile = Obj(comboBox, "Level_" + i);
                Add<Image>(tile);
                var control = Add<LevelControl>(tile);
                Add<Button>(tile).onClick.AddPersistentListener(control.OnItemClick);
                Picture(tile.transform, "Selected");
                Image(tile.transform, "NotSelected");
                // Four star images per tile, Star_0 to Star_3, each holding an untranslated text
                // named Level.
                for (var s = 0; s < 4; s++)
                    Text(Image(tile.transform, "Star_" + s).transform, "Level");
            }
            // The right button's own Image becomes LockButtonImage; RightImage, LockImage and
            // UnLockImage are its children.
            var right = Button(frame, "RightButton");
            levels.RightImage = Image(right.transform, "RightImage");
            levels.LockButtonImage = right.GetComponent<Image>();
            levels.LockImage = Picture(right.transform, "LockImage");
            levels.UnLockImage = Picture(right.transform, "UnLockImage");
            levels.LockButtonSprite = Sprite("Lock");
            levels.UnLockButtonSprite = Sprite("UnLock");
            Button(frame, "LeftButton");
            Button(frame, "PlayButton", "Menu_Play");
            Button(frame, "MenuButton", "Menu_Menu");
            Button(frame, "BackButton", "Menu_Back");
        }

        private static void BuildGame(Transform frame)
        {
            var game = Add<GameFrame>(frame.gameObject);
            // Sets the static PointBar as a child of the game frame; Value_0 and Value_1 are plain
            // images the code keeps no reference to.
            PointBar = Add<PointBar>(frame, "PointBar");
            Image(PointBar.transform, "Value_0");
            Image(PointBar.transform, "Value_1");
            PointBar.ScoreText = Text(PointBar.transform, "ScoreText");
            PointBar.TimeText = Text(PointBar.transform, "TimeText");

            // Speed 1500, with PoseTo at (200, -380), below the three start points set in the
            // loop.
            var bonuses = Add<ButtonAnimation>(frame, "Bonuses");
            bonuses.Speed = 1500;
            bonuses.PoseTo = Point(bonuses.transform, "PoseTo", 200, -380);
            var types = new[] { SpecState.Bomb, SpecState.Electro, SpecState.Multy };
            var names = new[] { "FireButton", "ElectroButton", "MultyButton" };
            bonuses.Buttons = new BombButton[3];
            bonuses.PosesFrom = new Transform[3];
            // Types, names and start points pair by index: i = 0 is FireButton with SpecState.Bomb
            // at (200, -280), i = 1 ElectroButton with Electro at (200, -190), i = 2 MultyButton
            // with Multy at (200, -100). Built without Button, so these carry no ButtonBehaviour;
            // the listener wired is OnBombClick.
            for (var i = 0; i < 3; i++)
            {
                bonuses.PosesFrom[i] = Point(bonuses.transform, "Pose_" + i, 200, -280 + i * 90);
                var go = Obj(bonuses.transform, names[i]);
                var bomb = Add<BombButton>(go);
                bomb.Type = types[i];
                var image = Add<Image>(go);
                bomb.AlphaRenderer = new[] { image };
                bomb.AlphaTexts = new[] { Text(go.transform, "Count") };
                Add<Button>(go).onClick.AddPersistentListener(bomb.OnBombClick);
                bonuses.Buttons[i] = bomb;
            }
            game.ButtonController = bonuses;

            // Created inactive through active = false and with no label; being made through
            // Button, it has a ButtonBehaviour as well as the OnBoomClick listener.
            var boom = Button(frame, "BoomButton", null, null, false);
            var boomButton = Add<BoomButton>(boom.gameObject);
            boom.onClick.AddPersistentListener(boomButton.OnBoomClick);
            Text(boom.transform, "Text");
            Button(frame, "CancelBombButton", "Menu_Cancel");
            Button(frame, "ExchangeButton", "Menu_Exchange");
            Button(frame, "MenuButton", "Menu_Bonuses");
            Text(frame, "Menu_Score", "Menu_Score", true);

            // Built in one constructor rather than through Text, so the combo text has no
            // TextMargin; it carries a CameraShake of its own.
            var combo = new GameObject("Menu_Combo", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(Animation), typeof(CameraShake), typeof(ComboBehaviour));
            combo.transform.SetParent(frame, false);
            combo.GetComponent<CameraShake>().IsResetLocalPosition = true;

            // Debug groups five unlabeled buttons whose persistent listeners are GameFrame
            // methods.
            var debug = Obj(frame, "Debug").transform;
            Button(debug, "AppendLinesButton", null, game.AppendLines);
            Button(debug, "TestEndGameButton", null, game.TestEndGame);
            Button(debug, "AppendBoomButton", null, game.AppendBoom);
            Button(debug, "AppendElectroButton", null, game.AppendElectro);
            Button(debug, "DestroyAllBoomButton", null, game.DesroyAllBoom);
        }

        private static void BuildLanguage(Transform frame)
        {
            var language = Add<LanguageFrame>(frame.gameObject);
            language.ActiveSprite = Sprite("LangActive");
            language.NotActiveSprite = Sprite("LangNotActive");
            language.ActiveColor = Color.white;
            language.NotActiveColor = Color.gray;
            Text(frame, "Menu_Language", "Menu_Language", true);
            // Inclusive bound: one button per language from 0 through LastLanguage. The same i is
            // cast to LanguageCode for the button and to LanguageIsoEnum for its untranslated
            // label, so i = 0 pairs the first value of each enum.
            for (var i = 0; i <= (int)LanguageHelper.LastLanguage; i++)
            {
                var code = (LanguageCode)i;
                var button = Button(frame, "Lang_" + code);
                var lang = Add<LangButton>(button.gameObject);
                lang.Lang = code;
                button.onClick.AddPersistentListener(lang.OnLanguageClick);
                Image(button.transform, "ButtonImage");
                Text(button.transform, "Text", ((LanguageIsoEnum)i).ToString());
            }
            Button(frame, "BackButton", "Menu_Back");
        }

        private static void BuildShop(Transform frame)
        {
            Add<ShopFrame>(frame.gameObject);
            Text(frame, "Menu_Store", "Menu_Store", true);
            Text(frame, "ConnectionText");
            Picture(frame, "ShadowImg");
            // Purchase types and button names pair by index; each button gets a ShopItemButton
            // with that type, its OnButtonClick as listener, a Text and a Sold picture.
            var items = new[] { PurchaseType.disableads, PurchaseType.freebombs, PurchaseType.bombpack5 };
            var names = new[] { "DisableAdsButton", "FreeBombsButton", "BombPackButton" };
            for (var i = 0; i < items.Length; i++)
            {
                var button = Button(frame, names[i]);
                var item = Add<ShopItemButton>(button.gameObject);
                item.Type = items[i];
                button.onClick.AddPersistentListener(item.OnButtonClick);
                Text(button.transform, "Text");
                Picture(button.transform, "Sold");
            }
            Button(frame, "MenuButton", "Menu_Menu");
            Button(frame, "BackButton", "Menu_Back");
        }

        private static void BuildTutor(Transform frame)
        {
            Add<TutorFrame>(frame.gameObject);
            // The text holders are frame1 to frame4, holding Menu_Tutor_1 to Menu_Tutor_4, while
            // the buttons below are named 0 to 3.
            for (var i = 1; i <= 4; i++)
                Text(Obj(frame, "frame" + i).transform, "Menu_Tutor_" + i, "Menu_Tutor_" + i, true);
            for (var i = 0; i < 4; i++)
                Button(frame, i.ToString());
            Button(frame, "CloseButton", "Menu_Close");
        }

        private static void BuildSettings(Transform frame)
        {
            var settings = Add<SettingsFrame>(frame.gameObject);
            Text(frame, "Menu_Settings", "Menu_Settings", true);
            Text(frame, "Menu_Sound", "Menu_Sound", true);
            Text(frame, "Menu_Music", "Menu_Music", true);
            Text(frame, "Menu_Language", "Menu_Language", true);
            // Each slider's persistent onValueChanged listener is a SettingsFrame handler, one for
            // sound and one for music.
            var sound = Add<Slider>(frame, "SoundSlider");
            Image(sound.transform, "FillImage");
            sound.onValueChanged.AddPersistentListener(settings.OnSoundValueChanged);
            var music = Add<Slider>(frame, "MusicSlider");
            Image(music.transform, "FillImage");
            music.onValueChanged.AddPersistentListener(settings.OnMusicValueChanged);
            Text(frame, "LangDescription");
            Button(frame, "LeftButton");
            Button(frame, "RightButton");
            Button(frame, "LangButton");
            Button(frame, "CloudButton", "Menu_Cloud");
            Button(frame, "MenuButton", "Menu_Menu");
            Button(frame, "BackButton", "Menu_Back");
        }

        private static void BuildQuests(Transform frame)
        {
            var quests = Add<QuestsFrame>(frame.gameObject);
            Text(frame, "Menu_Quests", "Menu_Quests", true);
            var container = Add<QuestContainer>(frame, "Quests");
            // The container is its own scroll view; the cast holds because Add with a parent and a
            // name builds through Obj.
            container.ScrollView = (RectTransform)container.transform;
            container.ScrollBar = Add<Scrollbar>(frame, "ScrollBar");
            container.TimerText = Text(frame, "TimerText");
            // The item prefab is built once here and handed to the container.
            container.QuestItem = QuestItemPrefab();
            quests.Quests = container;
            quests.Score = QuestScore(frame);
            Button(frame, "LeaderboardButton", "Menu_Leaderboard");
            Button(frame, "BackButton", "Menu_Back");
        }

        // The quest item prefab: an active object outside the scene.
        private static GameObject QuestItemPrefab()
        {
            // Each call makes a new inactive Prefabs holder and removes it from GameObject.Roots;
            // the item under it stays active.
            var holder = Obj(null, "Prefabs", false);
            GameObject.Roots.Remove(holder);
            var go = Obj(holder.transform, "QuestItem");
            var item = Add<QuestItem>(go);
            item.Background = (RectTransform)Obj(go.transform, "Background").transform;
            item.XpCountText = Text(go.transform, "XpCountText");
            item.QuestTitle = Text(go.transform, "QuestTitle");
            item.QuestText = Text(go.transform, "QuestText");
            // Both buttons are wired to this item's own handlers, and each keeps its text as a
            // child.
            item.ExecuteButton = Button(go.transform, "ExecuteButton", null, item.OnExecuteClick);
            item.ExecuteText = Text(item.ExecuteButton.transform, "ExecuteText");
            item.CompleteButton = Button(go.transform, "CompleteButton", null, item.OnCompleteClick);
            item.DoneText = Text(item.CompleteButton.transform, "DoneText");
            // Seven potion Pictures, Potion_0 to Potion_6.
            item.Potions = new Image[7];
            for (var i = 0; i < item.Potions.Length; i++)
                item.Potions[i] = Picture(go.transform, "Potion_" + i);
            return go;
        }

        private static void BuildGetGift(Transform frame)
        {
            var gift = Add<GetGiftFrame>(frame.gameObject);
            Text(frame, "Menu_TakeGift", "Menu_TakeGift", true);
            // Kit.Sprite makes a new Sprite on each call, so these three are separate objects from
            // the GiftButton sprites with the same names.
            gift.Gifts = Sprites("Gift", 3);
            gift.GiftImg = Image(frame, "GiftImg");
            Add<Animator>(gift.GiftImg.gameObject);
            gift.GiftText = Text(frame, "GiftText");
        }

        private static void BuildHeartsLoss(Transform frame)
        {
            var loss = Add<HeartsLossFrame>(frame.gameObject);
            Text(frame, "Menu_NoHearts", "Menu_NoHearts", true);
            loss.TimeText = Text(frame, "TimeText");
            // As in the locked frame, ConnFrame starts inactive with ConnectionText inside it.
            loss.ConnFrame = Obj(frame, "ConnFrame", false);
            loss.ConnectionText = Text(loss.ConnFrame.transform, "ConnectionText");
            Button(frame, "FreeHeartButton", "Menu_FreeHeart");
            Button(frame, "RestoreHealthButton", "Menu_RestoreHearts");
            Button(frame, "ExitButton", "Menu_Exit");
        }
    }
}
