/*
 * Shows one level entry in the level list: its 1-based number and how many of its star images are
 * lit. SetValue caches the text and the child images named Star on its first call, and a click
 * passes the stored 0-based index to LevelsFrame.
 */
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    /// <summary>
    /// класс-наследник для отображения одного уровня на фрейме
    /// </summary>
    public class ComboBoxItem : MonoBehaviour
    {
        #region Props
        private TextMeshProUGUI _text;

        private List<Image> _stars;

        /// <summary>
        /// 0-based index kept from SetValue and sent to LevelsFrame on click.
        /// </summary>
        private int _levelIndex;

        public Color ActiveStarColor;

        public Color NotActiveStarColor;
        #endregion

        #region Methods
        public void OnItemClick()
        {
            LevelsFrame.Instanse.OnItemClick(_levelIndex);
        }

        public void SetValue(int levelIndex, int starsCount)
        {
            if (_text == null)
                _text = gameObject.GetComponent<TextMeshProUGUI>();

            // Stars are collected once, in GetComponentsInChildren order, which decides which star
            // lights first; images added later are not picked up.
            if (_stars == null)
            {
                var starList = new List<Image>();
                foreach (var child in gameObject.GetComponentsInChildren<Image>())
                {
                    if (child.name == "Star")
                        starList.Add(child);
                }
                _stars = starList;
            }

            _levelIndex = levelIndex;
            // Level index 0 is shown as 1.
            _text.text = (levelIndex + 1).ToString();

            for (int i = 0; i < _stars.Count; i++)
            {
                // The first starsCount stars are lit: with 3 stars found and starsCount 2, stars 0
                // and 1 get ActiveStarColor and star 2 gets NotActiveStarColor. A count above the
                // number of stars lights them all.
                _stars[i].color = i < starsCount ? ActiveStarColor : NotActiveStarColor;
            }
        }

        #endregion
    }

}
