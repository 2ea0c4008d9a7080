/*
 * One level tile in the level list. SetValue shows the tile for a level index and its 0..3 stars,
 * and picks the level number's size by digit count. SetSelected switches the Selected and
 * NotSelected children. A click reports the stored index to LevelsFrame. Child objects are looked
 * up by name on first use; SetValue must run before a click so the stored index is the right one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using TMPro;

namespace Assets.Game.UI.Controls
{
    public class LevelControl : MonoBehaviour
    {
        /// <summary>
        /// Four variants, Star_0 to Star_3, one per star count, each with its own "Level" text;
        /// only one is shown at a time.
        /// </summary>
        private GameObject[] _stars;
        private List<TextMeshProUGUI> _levelTexts;
        private GameObject _selected;
        private GameObject _notSelected;
        private int _levelIndex;

        public void OnItemClick()
        {
            LevelsFrame.Instanse.OnItemClick(_levelIndex);
        }

        public void SetSelected(bool isSelected)
        {
            if (_selected == null)
            {
                _selected = base.gameObject.transform.FindChild("Selected").gameObject;
            }
            if (_notSelected == null)
            {
                _notSelected = base.gameObject.transform.FindChild("NotSelected").gameObject;
            }
            _selected.SetActive(isSelected);
            _notSelected.SetActive(!isSelected);
        }

        public void SetValue(int levelIndex, int starsCount)
        {
            if (_notSelected == null)
            {
                _notSelected = base.gameObject.transform.FindChild("NotSelected").gameObject;
            }
            if (_stars == null)
            {
                _stars = new GameObject[4] 
                { 
                    base.gameObject.transform.FindChild("Star_0").gameObject, 
                    base.gameObject.transform.FindChild("Star_1").gameObject, 
                    base.gameObject.transform.FindChild("Star_2").gameObject, 
                    base.gameObject.transform.FindChild("Star_3").gameObject };
            }
            if (_levelTexts == null)
            {
                List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
                foreach (var s in _stars)
                {
                    texts.Add(s.transform.FindChild("Level").GetComponent<TextMeshProUGUI>());
                }
                _levelTexts = texts;
            }
            for (int i = 0; i < _stars.Length; i++)
            {
                // Activates only the variant whose position equals starsCount. starsCount must be
                // 0..3, because it also indexes _levelTexts below.
                _stars[i].SetActive(starsCount == i);
            }
            // Rotates the background in 45-degree steps by index: level index 6 gives 6 % 4 = 2,
            // so 90 degrees.
            _notSelected.transform.localRotation = Quaternion.Euler(0, 0, (levelIndex % 4) * 45);
            _levelIndex = levelIndex;
            // Sizing follows the shown number, which is levelIndex + 1: index 98 shows "99" at
            // size 20, index 99 shows "100" at 18, and index 999 shows "1000" at 14.
            if (levelIndex < 99)
            {
                _levelTexts[starsCount].characterSpacing = 10;
                _levelTexts[starsCount].fontSize = 20;
            }
            else if (levelIndex < 999)
            {
                _levelTexts[starsCount].characterSpacing = 0;
                _levelTexts[starsCount].fontSize = 18;
            }
            else
            {
                _levelTexts[starsCount].characterSpacing = 0;
                _levelTexts[starsCount].fontSize = 14;
            }

            _levelTexts[starsCount].text = (levelIndex + 1).ToString();
        }
    }
}
