/*
 * Base for full-screen frames. FrameCanvasSystem calls OnRefresh each time it shows a frame, and
 * the default button handler treats a button named "BackButton" as back navigation.
 */
using UnityEngine;
using Assets.Game.UI.Controls;

namespace Assets.Game.UI.Frames.Base
{
    public class FrameBase: MonoBehaviour
    {
        public virtual void OnRefresh()
        {

        }

        public virtual void OnButtonClick(ButtonBehaviour button) 
        {
            if (button.name == "BackButton")
            {
                FrameCanvasSystem.Instanse.OnCloseButton();
            }
        }
    }
}
