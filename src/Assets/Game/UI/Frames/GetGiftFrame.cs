/*
 * Shows the daily gift and grants it. OnEnable picks the picture and the reward text from the next
 * gift day. Update replays the gift animation each time the 3000 ms wait passes. On a tap or
 * Escape it grants the gift, records it, refreshes any live heart, quest-score and gift widgets,
 * and hides itself.
 */
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using Assets.Game.UI.Tests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
	public class GetGiftFrame : FrameBase
	{
		/// <summary>
		/// These are indexes into the text sprite asset used by the sprite tags, not into Gifts.
		/// </summary>
		private const int HeartSpriteIndex = 0;
		private const int QuestPointSpriteIndex = 2;
		private const int MultyColorSpriteIndex = 4;
		private const int BombSpriteIndex = 3;
		private const int ElectroSpriteIndex = 1;
		private const int PackSpriteIndex = 6;

		/// <summary>
		/// Indexed by gift day, so it needs an entry for every value GetNextGiftDay returns.
		/// </summary>
		public Sprite[] Gifts;
		public Image GiftImg;
		public TextMeshProUGUI GiftText;

		private CheckWait _check = new CheckWait(3000);

		private void Update()
		{
			if (_check.Check())
			{
				GiftImg.gameObject.GetComponent<Animator>().Play("Gift");
			}

			if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
			{
				if (gameObject.activeSelf)
				{
					// The gift is granted from the current day before OnGiftGet records it.
					GetGift(QuestPrefs.GetNextGiftDay());
					QuestPrefs.OnGiftGet();

					if (GiftButton.LastButton != null)
					{
						GiftButton.LastButton.RefreshButton();
					}

					if (QuestScore.LastQuestScore != null)
					{
						QuestScore.LastQuestScore.OnEnable();
					}

					if (HeartBar.LastInstance != null)
					{
						HeartBar.LastInstance.OnEnable();
					}
					gameObject.SetActive(false);
				}
			}
		}

		private void OnEnable()
		{
			GiftImg.sprite = Gifts[QuestPrefs.GetNextGiftDay()];
			GiftImg.gameObject.GetComponent<Animator>().Play("Gift");
			GiftText.text = GetGiftText(QuestPrefs.GetNextGiftDay());
		}

		private void GetGift(int giftDay)
		{
			// Hearts are refilled on every day. Only days 0 to 2 add an item, so other days give
			// just hearts and points.
			GamePrefs.RestoreAllHearts();

			switch (giftDay)
			{
				case 0:
					GamePrefs.MultyCount++;
					break;
				case 1:
					GamePrefs.BombCount++;
					break;
				case 2:
					GamePrefs.AppendBombPack();
					break;
			}

			// Points grow with the day: day 0 gives 100 and day 2 gives 300.
			QuestPrefs.AppendQuestsPoints((giftDay+1) * 100);
		}

		private string GetGiftText(int giftDay)
		{
			string text = string.Empty;

			// The heart part appears only when hearts are missing; with max 5 and current 2 it
			// adds the heart sprite, 3 and three spaces.
			int heartsCount = GamePrefs.GetMaxHearts() - GamePrefs.GetCurrentHearts();
			if (heartsCount > 0)
			{
				text = GetSpriteText(HeartSpriteIndex);
				text += heartsCount;
				text += "   ";
			}

			switch (giftDay)
			{
				case 0:
					text += GetSpriteText(MultyColorSpriteIndex) + "1  ";
					break;
				case 1:
					text += GetSpriteText(BombSpriteIndex) + "1  ";
					break;
				case 2:
					text += GetSpriteText(PackSpriteIndex) + "1  ";
					break;
			}

			// Day 1 with full hearts ends as the bomb sprite, "1  ", then the quest-point sprite
			// and 200.
			text += GetSpriteText(QuestPointSpriteIndex) + ((giftDay + 1) * 100);

			return text;
		}

		private string GetSpriteText(int spriteIndex)
		{
			return string.Format("<sprite={0}>", spriteIndex);
		}
	}
}
