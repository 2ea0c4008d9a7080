/*
 * Scales content down on portrait screens narrower than a 480x854 aspect, and leaves wider or
 * landscape screens at 1.
 */
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class GlobalTool 
    {
        /// <summary>
        /// Example: 720x1600 has aspect 0.45 against 0.562, giving about 0.80.
        /// </summary>
        public static float GetScale()
        {
            if (Screen.width >= Screen.height)
            {
                return 1;
            }
            else
            {
                float regular = 480f/854f;
                var current = (float)Screen.width / (float)Screen.height;

                var k = current / regular;

                if (k >= 1)
                {
                    return 1f;
                }
                else
                {
                    return k;
                }
            }
        }
    }
}
