/*
 * Manages the full-screen frames, one child per FrameTypes value, found by the enum name and
 * stored by the enum's integer value. Frames are shown one at a time: ShowForm closes them all,
 * activates and refreshes the chosen one, and sets up the cameras, background and top bar for it.
 * A stack of frame indices drives back navigation. Only some frame types are pushed, and the Show
 * methods either clear the stack or cut it down to its bottom entry. Start must run before
 * anything else, since it sets Instanse and builds the frame array.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using Assets.Game.Contracts;
using Assets.Game.Queue;

namespace Assets.Game.UI.Frames
{
    public class FrameCanvasSystem : MonoBehaviour
    {
        public static FrameCanvasSystem Instanse;
        public GameObject GiftsFrame;
        public GameObject LoadingVideoFrame;
        public GameObject GetGiftFrame;
        public GameObject HeartsLossFrame;
        /// <summary>
        /// Back stack of frame indices; its bottom entry is the root frame that back navigation
        /// returns to.
        /// </summary>
        private Stack<int> _prevStack = new Stack<int>();
        private FrameBase[] _frames;
        public Camera GameCamera;
        public Camera UiCamera;
        public Canvas GameCanvas;
        public GameObject WavesObject;
        public GameObject BackGround;
        public GameObject TopFrame;

        public static bool IsBlocked
        {
            get
            {
                // True while a video ad is loading.
                return AdHelper.VideoAd.LoadingProgress;
            }
        }

        void Start()
        {
            Instanse = this;
            if (_frames == null)
            {
                // Every value below FrameTypes.Max needs a child with the same name that has a
                // FrameBase component.
                FrameBase[] frames = new FrameBase[(int)FrameTypes.Max];
                Transform cachedTr = base.gameObject.transform;
                for (int i = 0; i < (int)FrameTypes.Max; i++)
                {
                    FrameTypes ft = (FrameTypes)i;
                    frames[i] = cachedTr.FindChild(ft.ToString()).GetComponent<FrameBase>();
                }
                _frames = frames;
            }
            OnLanguageChanged();
            // The first frame shown is PegiFrame, and it is not pushed onto the stack.
            ShowForm(FrameTypes.PegiFrame);
        }

        void Update()
        {
            // Polls ad loading every frame, passing the current time.
            AdHelper.RetriveAds(DateTime.Now);
        }

        public void OnLanguageChanged()
        {
            for (int i = 0; i < _frames.Length; i++)
            {
                TranslateHelper.Translate(_frames[i].gameObject, true);
            }
        }

        public bool CheckHeartsLoss()
        {
            // Shows the hearts-loss overlay on top of whatever frame is open and tells the caller
            // to stop.
            if (GamePrefs.GetCurrentHearts() <= 0)
            {
                Instanse.HeartsLossFrame.SetActive(true);
                return true;
            }
            return false;
        }

        private void OnShowShopFromGameFrame()
        {
            // Same setup as GameFrame, applied after ShowForm so the game scene stays visible
            // behind the shop.
            GameCamera.enabled = true;
            UiCamera.enabled = false;
            WavesObject.SetActive(false);
            GameCanvas.worldCamera = GameCamera;
            BackGround.SetActive(true);
            TopFrame.SetActive(false);
        }

        private void OnShowForm(FrameTypes type)
        {
            // Camera render mode is needed for the worldCamera assignments below to take effect.
            GameCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            switch (type)
            {
                // Pegi and tutor frames render with the game camera without the background; only
                // GameFrame turns the background on.
                case FrameTypes.PegiFrame:
                    GameCamera.enabled = true;
                    UiCamera.enabled = false;
                    WavesObject.SetActive(false);
                    GameCanvas.worldCamera = GameCamera;
                    BackGround.SetActive(false);
                    TopFrame.SetActive(false);
                    break;
                case FrameTypes.GameFrame:
                    GameCamera.enabled = true;
                    UiCamera.enabled = false;
                    WavesObject.SetActive(false);
                    GameCanvas.worldCamera = GameCamera;
                    BackGround.SetActive(true);
                    TopFrame.SetActive(false);
                    break;
                case FrameTypes.TutorFrame:
                    GameCamera.enabled = true;
                    UiCamera.enabled = false;
                    WavesObject.SetActive(false);
                    GameCanvas.worldCamera = GameCamera;
                    BackGround.SetActive(false);
                    TopFrame.SetActive(false);
                    break;
                default:
                    // Every other frame renders with the UI camera and shows the waves and the top
                    // bar.
                    GameCamera.enabled = false;
                    UiCamera.enabled = true;
                    WavesObject.SetActive(true);
                    GameCanvas.worldCamera = UiCamera;
                    BackGround.SetActive(false);
                    TopFrame.SetActive(true);
                    break;
            }
        }

        public int CloseAll()
        {
            // Returns the index of the active frame, or -1 when none is active; if several are
            // active, the highest index wins.
            int activeIndex = -1;
            for (int i = 0; i < _frames.Length; i++)
            {
                FrameTypes ft = (FrameTypes)i;
                if (_frames[i].gameObject.activeSelf)
                {
                    _frames[i].gameObject.SetActive(false);
                    activeIndex = i;
                }
            }
            return activeIndex;
        }

        private FrameBase ShowForm(FrameTypes type)
        {
            this.CloseAll();
            GooglePlayAnalitics.ShowFrame(type);
            // Only these types are pushed, so back navigation skips frames such as the shop or
            // language frame.
            switch (type)
            {
                case FrameTypes.WinFrame:
                case FrameTypes.LoseFrame:
                case FrameTypes.SplashFrame:
                case FrameTypes.SettingsFrame:
                    _prevStack.Push((byte)type);
                    break;
            }
            return this.ShowFormFromIndex((byte)type);
        }

        private FrameBase ShowFormFromIndex(int formIndex)
        {
            FrameBase frame = _frames[formIndex];
            frame.gameObject.SetActive(true);
            // The frame is active before OnRefresh runs, and the camera setup comes after it.
            frame.OnRefresh();
            OnShowForm((FrameTypes)formIndex);

            return frame;
        }

        public void ClearStackWithoutFirst()
        {
            // Keeps only the root, so back from a frame opened next returns straight to it.
            while (_prevStack.Count > 1)
            {
                _prevStack.Pop();
            }
        }

        public void OnCloseButton()
        {
            // Example: with the stack [Splash, Settings] and Settings open, Settings is popped,
            // then Splash is popped and shown again by ShowForm, which pushes it back, leaving
            // [Splash].
            int activeIndex = this.CloseAll();
            if (_prevStack.Count > 0)
            {
                // The closed frame is popped only if it is the top entry; frames that were never
                // pushed leave the stack alone, so the top entry is shown again.
                if (activeIndex == _prevStack.Peek())
                {
                    _prevStack.Pop();
                }
                if (_prevStack.Count > 0)
                {
                    FrameTypes ft = (FrameTypes)_prevStack.Pop();
                    this.ShowForm(ft);
                }
            }
            if (BallCollection.IsFreeze)
            {
                BallCollection.SetFreeze(false);
                QueueBoard.Instanse.SkipClick = true;//Если во время заморозки закрыть форму, двигать шары будет нельзя
            }
        }

        public void ShowSplash()
        {
            // Each of these entry points clears the stack, so the frame shown becomes the new
            // root.
            _prevStack.Clear();
            ShowForm(FrameTypes.SplashFrame);
        }

        public void ShowLoseForm()
        {
            _prevStack.Clear();
            ShowForm(FrameTypes.LoseFrame);
            GooglePlayAnalitics.LogGameLose(GamePrefs.SelectedLevel);
        }

        public void ShowGameForm()
        {
            _prevStack.Clear();
            ShowForm(FrameTypes.GameFrame);
        }

        public void ShowWinForm()
        {
            _prevStack.Clear();
            // The flag is set before ShowForm so it is already set when the frame is activated and
            // refreshed.
            WinFrame.IsBegin = true;
            ShowForm(FrameTypes.WinFrame);
        }

        public void ShowShopFromGame()
        {
            // Pushed here because ShowForm does not push the game frame. Back then pops it and
            // returns to the game.
            _prevStack.Push((int)FrameTypes.GameFrame);
            ShopFrame f = ((ShopFrame)ShowForm(FrameTypes.ShopFrame));
            // The camera override must come after ShowForm, whose default branch would otherwise
            // leave the UI camera active.
            f.ShowShadow();
            OnShowShopFromGameFrame();
        }

        public void ShowShop()
        {
            // Not pushed and the stack is kept, so back returns to the frame on top of the stack.
            this.ShowForm(FrameTypes.ShopFrame);
        }

        public void ShowLanguageForm()
        {
            this.ShowForm(FrameTypes.LanguageFrame);
        }

        public TutorFrame ShowTutor()
        {
            // Back from the tutor, quests, levels or settings frames returns to the root frame.
            this.ClearStackWithoutFirst();
            return ((TutorFrame)ShowForm(FrameTypes.TutorFrame));
        }

        public QuestsFrame ShowQuests()
        {
            this.ClearStackWithoutFirst();
            return ((QuestsFrame)ShowForm(FrameTypes.QuestsFrame));
        }

        public void ShowLevels()
        {
            this.ClearStackWithoutFirst();
            this.ShowForm(FrameTypes.LevelsFrame);
        }

        public void ShowSettings()
        {
            this.ClearStackWithoutFirst();
            this.ShowForm(FrameTypes.SettingsFrame);
        }      
    }
}
