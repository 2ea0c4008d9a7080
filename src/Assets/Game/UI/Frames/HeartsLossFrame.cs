/*
 * Shown when the player is out of hearts. It counts down to whichever comes first, the next heart
 * or the next gift. It closes as soon as any heart is available. When the countdown reaches zero
 * it opens the gift frame or refills hearts. Buying a refill waits for the store connection when
 * the store is offline.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class HeartsLossFrame : FrameBase
	{
		private bool _beginStore;
		/// <summary>
		/// The earlier of the heart and gift times; _isGiftTime records that the gift time won.
		/// </summary>
		private DateTime _minDate;
		private bool _isGiftTime;
		private ConnectionMachine _connectionMachine;

		public TextMeshProUGUI TimeText;
		public TextMeshProUGUI ConnectionText;
		public GameObject ConnFrame;

		private void OnEnable()
		{
			_minDate = GamePrefs.GetTimeToHealthUp();
			_isGiftTime = false;

			if (_minDate > QuestPrefs.GetTimeToGetGift())
			{
				_minDate = QuestPrefs.GetTimeToGetGift();
				_isGiftTime = true;
			}
		}

		private void Update()
		{
			if (_beginStore)
			{
				// The connection machine is driven each frame while waiting. Clearing _beginStore
				// once connected makes the purchase fire only once.
				_connectionMachine.OnUpdate(DateTime.Now);
				if (PurchaseHelper.IsConnected)
				{
					ConnFrame.SetActive(false);
					_beginStore = false;
					Tools.PurchaseHelper.Purchase(PurchaseType.restorehearts);
				}
			}


			if (GamePrefs.GetCurrentHearts() > 0)
			{
				CloseLossFrame();
				return;
			}

			// The seconds are clamped to the int range before converting, so a date far away
			// cannot overflow.
			int seconds = Convert.ToInt32(Math.Min(int.MaxValue, Math.Max(Int32.MinValue, (_minDate - DateTime.Now).TotalSeconds)));
			if (seconds <= 0)
			{
				if (_isGiftTime)
				{
					FrameCanvasSystem.Instanse.GetGiftFrame.gameObject.SetActive(true);
					CloseLossFrame();
				}
				else
				{
					GamePrefs.RestoreAllHearts();
					CloseLossFrame();
				}
			}
			else
			{
				TimeText.text = QuestPrefs.GetTime(seconds);
			}
		}

		private void CloseLossFrame()
		{
			gameObject.SetActive(false);

			if (HeartBar.LastInstance != null)
			{
				HeartBar.LastInstance.OnEnable();
			}
		}

		public override void OnButtonClick(ButtonBehaviour button)
		{
			switch (button.name)
			{
				case "FreeHeartButton":
					AdHelper.ShowChartboostVideo();
					break;
				case "RestoreHealthButton":
					// Repeat clicks while already waiting are ignored. The connection machine is
					// created once and reused.
					if (_beginStore)
					{
						return;
					}
					if (!PurchaseHelper.IsConnected)
					{
						ConnFrame.SetActive(true);
						if (_connectionMachine == null)
						{
							_connectionMachine = new ConnectionMachine(ConnectionText);
						}
						_beginStore = true;
						Tools.PurchaseHelper.OpenStore();
					}
					else
					{
						Tools.PurchaseHelper.Purchase(PurchaseType.restorehearts);
					}
					break;
				case "ExitButton":
					Application.Quit();
					break;
			}
		}
	}
}
