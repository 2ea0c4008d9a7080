/*
 * The screen shown after a lost level. OnRefresh registers the static instance, shows the
 * one-based level number, plays the loss sound and shows the video button only when hearts are
 * needed. CheckNeedMoreHearts lets other code update that button while a refreshed frame exists.
 */
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class LoseFrame : FrameBase
	{
		private static LoseFrame _instance;
		private TextMeshProUGUI _levelText;

		public GameObject GiftFrame;
		public GiftButton GiftButton;

		public GameObject ShowVideoButton;
			
		public static void CheckNeedMoreHearts()
		{
			if (_instance != null)
			{
				_instance.ShowVideoButton.SetActive(GamePrefs.IsNeedHearts());
			}
		}

		public override void OnRefresh()
		{
			_instance = this;

			if (_levelText == null)
			{
				_levelText = gameObject.transform.FindChild("LevelText").GetComponent<TextMeshProUGUI>();
			}

			// SelectedLevel is zero-based, so level 0 is shown as 1.
			_levelText.text = TranslateHelper.GetTextValue("Menu_EndLevel") + " " + (GamePrefs.SelectedLevel + 1);
			AudioHelper.PlaySound(SoundType.Loss);
			ShowVideoButton.SetActive(GamePrefs.IsNeedHearts());
		}

		public override void OnButtonClick(ButtonBehaviour button)
		{
			switch (button.Name)
			{
				case "QuestButton":
					FrameCanvasSystem.Instanse.ShowQuests();
					break;
				case "GiftButton":
					// If the gift is not ready the info frame opens; otherwise the shared gift
					// frame opens.
					if (QuestPrefs.IsGiftNotReady())
					{
						GiftFrame.SetActive(true);
					}
					else
					{
						FrameCanvasSystem.Instanse.GetGiftFrame.gameObject.SetActive(true);
					}
					break;
				case "ExitButton":
					Application.Quit();
					break;
				case "MenuButton":
					FrameCanvasSystem.Instanse.ShowSplash();
					break;
				case "FreeHeartButton":
					// Need is checked again at click time; if no hearts are needed the button is
					// hidden instead of playing a video.
					if (GamePrefs.IsNeedHearts())
					{
						AdHelper.ShowChartboostVideo();
					}
					else
					{
						ShowVideoButton.SetActive(false);
					}
					break;
				case "ReplayButton":
					BallContainer.Instanse.BeginGame(false);
					break;
			}
		}
	}
}
