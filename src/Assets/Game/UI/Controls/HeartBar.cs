/*
 * Shows the player's current heart count from GamePrefs and keeps the most recently enabled bar in
 * a static field. Other code can then refresh it after the count changes.
 */
using UnityEngine;
using TMPro;
using Assets.Game.Tools;

namespace Assets.Game.UI.Controls
{
    public class HeartBar : MonoBehaviour
    {
        public static HeartBar LastInstance;
        public TextMeshProUGUI CountText;

        public void OnEnable()
        {
            // Each enable overwrites the previous instance, so only the last enabled bar is
            // reachable.
            LastInstance = this;
            RefreshHeartsText();
        }

        public void RefreshHeartsText()
        {
            this.CountText.text = GamePrefs.GetCurrentHearts().ToString();
        }

    }
}
