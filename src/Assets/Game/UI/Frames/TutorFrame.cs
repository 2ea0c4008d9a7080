/*
 * Shows a tutorial of several pages. Child objects whose names start with "frame" are the pages,
 * and numbered buttons switch between them. Closing goes back through the canvas system. On the
 * first run it instead records the tutorial as seen and starts a game.
 */
using System.Collections.Generic;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class TutorFrame : FrameBase
    {
        private List<GameObject> _frames;
        /// <summary>
        /// SplashFrame's play button sets this, and OnClose clears it, so the first-run behaviour
        /// applies once.
        /// </summary>
        public bool IsFirstTutor = false;

        private void Update()
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                OnClose();
            }
        }

        private void OnClose()
        {
            if (IsFirstTutor)
            {
                IsFirstTutor = false;
                GamePrefs.FirstTutorShowed();

                BallContainer.Instanse.BeginGame(false);
            }
            else
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }
        public override void OnRefresh()
        {

            // Pages are collected once, in hierarchy order. A page's index is its position among
            // the "frame" children.
            if (_frames == null)
            {
                var list = new List<GameObject>();
                foreach (Transform obj in gameObject.transform)
                {
                    if (!obj.gameObject.name.StartsWith("frame"))
                    {
                        continue;
                    }
                    list.Add(obj.gameObject);

                }
                _frames = list;
            }

            // Every refresh starts on the first page, so at least one "frame" child must exist.
            SetFrameActive(0);
        }

        public override void OnButtonClick(ButtonBehaviour button)
        {
            if(button.Name == "CloseButton")
            {
                OnClose();
                return;
            }
            var frameIndex = 0;
            // The button's name is parsed as the page index. For example, a button named "2" shows
            // the third page. Names that are not numbers, or that fall out of range, are logged
            // and ignored.
            if(!int.TryParse(button.name, out frameIndex) || frameIndex >= _frames.Count || frameIndex < 0)
            {
                Debug.Log("Index " + frameIndex + " not supported");
                return;
            }

            SetFrameActive(frameIndex);
        }

        private void SetFrameActive(int index)
        {
            for (int i = 0; i < _frames.Count; i++)
            {
                _frames[i].SetActive(false);
            }
            _frames[index].SetActive(true);
        }
    }
}
