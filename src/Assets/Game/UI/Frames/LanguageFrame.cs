/*
 * Lets the player pick a language. On the first refresh it collects the LangButton children. Each
 * refresh gives the active sprite and colour to buttons matching the saved language and the
 * inactive ones to the rest. Escape closes the frame through the canvas system.
 */
using System.Collections.Generic;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class LanguageFrame : FrameBase
	{
		private List<LangButton> _buttons;
		public Sprite NotActiveSprite;
		public Sprite ActiveSprite;
		public Color NotActiveColor;
		public Color ActiveColor;

		private void Update()
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				FrameCanvasSystem.Instanse.OnCloseButton();
			}
		}

		public override void OnRefresh()
		{
			if (_buttons == null)
			{
				List<LangButton> list = new List<LangButton>();

				// Only direct children are scanned, so buttons nested deeper are not collected.
				foreach (Transform item in gameObject.transform)
				{
					LangButton btn = item.GetComponent<LangButton>();
					if (btn != null)
					{
						list.Add(btn);
					}
				}
				_buttons = list;
			}

			RefreshCurrentLanguage();
		}

		private void RefreshCurrentLanguage()
		{
			Enums.LanguageCode language = GamePrefs.GetLanguage();

			for (int i = 0; i < _buttons.Count; i++)
			{
				LangButton btn = _buttons[i];
				if (btn.Lang == language)
				{
					_buttons[i].RefreshSelected(ActiveSprite, ActiveColor);
				}
				else
				{
					_buttons[i].RefreshSelected(NotActiveSprite, NotActiveColor);
				}
			}
		}
	}
}
