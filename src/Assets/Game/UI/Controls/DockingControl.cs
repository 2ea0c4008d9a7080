/*
 * Moves or scales a UI element once, when it starts, so a layout built for a 480-wide reference
 * screen fits the actual canvas. Left and Right types keep the element's distance from the
 * matching edge of the parent canvas. The two stretch types multiply the local scale by the value
 * from GlobalTool.GetScale. Nothing changes when the type is None, or when that scale is at least
 * 1 and IsForceChange is off. After the first run, _isDocked makes any later call return at once.
 */
using UnityEngine;
using Assets.Game.Enums;
using Assets.Game.Tools;

namespace Assets.Game.UI.Controls
{
    public class DockingControl : MonoBehaviour
    {
        public DockingType Type;
        public bool IsForceChange;
        /// <summary>
        /// Width of the reference layout that the anchored x positions were authored against; the
        /// Left and Right cases measure edge distances from half of it.
        /// </summary>
        public const float PrevWidth = 480;
        public const float PrevHeight = 854;
        private bool _isDocked;

        void Start()
        {
            Dock();
        }

        private void Dock()
        {
            if (_isDocked) return;

            if (Type == DockingType.None)
            {
                _isDocked = true;
                return;
            }
            // A scale of 1 or more leaves the layout as authored unless IsForceChange asks for the
            // change anyway.
            float scale = GlobalTool.GetScale();
            
            if (scale >= 1 && !IsForceChange)
            {
                _isDocked = true;
                return;
            }
            // Only Left and Right need the canvas size, so the parent Canvas lookup is skipped for
            // the stretch types.
            Vector2 refSize = Vector2.zero;
            if (Type == DockingType.Right || Type == DockingType.Left)
            {
                refSize = base.gameObject.GetComponentInParent<Canvas>().gameObject.GetComponent<RectTransform>().sizeDelta;
            }

            Transform cachedTr = base.gameObject.transform;
            switch (Type)
            {
                case DockingType.Right:
                    {
                        RectTransform rtr = base.gameObject.GetComponent<RectTransform>();
                        // r is the distance from the reference right edge: x = 200 gives r = 240 -
                        // 200 = 40, and on a 540-wide canvas ar = 270 - 40 = 230.
                        float r = PrevWidth / 2 - rtr.anchoredPosition.x;
                        float ar = refSize.x / 2 - r;
                        rtr.anchoredPosition = new Vector2(ar, rtr.anchoredPosition.y);
                        break;
                    }
                case DockingType.Left:
                    {
                        RectTransform rtr = base.gameObject.GetComponent<RectTransform>();
                        // l is the distance from the reference left edge: x = -200 gives l = 40,
                        // and on a 540-wide canvas al = 40 - 270 = -230.
                        float l = PrevWidth / 2 + rtr.anchoredPosition.x;
                        float al = l - refSize.x / 2;
                        rtr.anchoredPosition = new Vector2(al, rtr.anchoredPosition.y);
                        break;
                    }
                case DockingType.Scretch:
                    // Scales all three axes by the same factor; ScretchWidth below scales only x.
                    cachedTr.localScale = cachedTr.localScale * scale;
                    break;
                case DockingType.ScretchWidth:
                    {
                        cachedTr.localScale = new Vector3(cachedTr.localScale.x * GlobalTool.GetScale(), cachedTr.localScale.y, cachedTr.localScale.z);                        

                        break;
                    }
            }
            _isDocked = true;
        }

    }
}
