/*
 * Warns that the next level page is locked and offers a purchase to unlock it. Init must run
 * before the frame is shown: it registers the instance, clears any pending store wait, and stores
 * the page and whether all its levels are played. The unlock button is styled active only when
 * they are. If the store is not connected, a click opens it and Update buys once the connection
 * arrives.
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
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
	public class LevelBlockWarningFrame : FrameBase
	{
		public TextMeshProUGUI StarsCountText;
		public Image UnlockButtonImage;
		public Image UnLockImage;
		public Sprite ActiveButtonSprite;
		public Sprite DisabledButtonSprite;
		public TextMeshProUGUI ConnectionText;
		public GameObject ConnFrame;
		public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f);
		public Color ActiveColor = new Color(0.11372549f, 0.7019608f, 0.78039217f);

		public static LevelBlockWarningFrame Instance;

		private int _currentPage;
		private bool _isAllLevelsPlayed;
		private ConnectionMachine _connectionMachine;
		private bool _beginStore;

		private void Update()
		{
			if (_beginStore)
			{
				// Once connected, _beginStore is cleared so the purchase fires only once.
				_connectionMachine.OnUpdate(DateTime.Now);
				if (PurchaseHelper.IsConnected)
				{
					ConnFrame.SetActive(false);
					_beginStore = false;
					Tools.PurchaseHelper.Purchase(PurchaseType.unblocklevels);
				}
			}
		}

		public void Init(string starsText, int currentPage, bool isAllLevelsPlayed)
		{
			Instance = this;
			_beginStore = false;
			ConnFrame.SetActive(false);
			
			StarsCountText.text = starsText;
			_currentPage = currentPage;
			_isAllLevelsPlayed = isAllLevelsPlayed;

			if (_isAllLevelsPlayed)
			{
				UnlockButtonImage.sprite = ActiveButtonSprite;
				UnLockImage.color = ActiveColor;
			}
			else
			{
				UnlockButtonImage.sprite = DisabledButtonSprite;
				UnLockImage.color = DisabledColor;
			}
		}

		public void UnblockLevels()
		{
			// Picks the first level of the next page; page 2 with a PageCount of 20 gives 60.
			int selectedLevel = (_currentPage + 1) * GamePrefs.PageCount;
			GamePrefs.SelectedLevel = selectedLevel;

			// The level is recorded as won with the value 1 before a game on it begins.
			GamePrefs.OnWinGame(GamePrefs.SelectedLevel, 1);
			BallContainer.Instanse.BeginGame(false);	
		}


		public override void OnButtonClick(ButtonBehaviour button)
		{
			switch (button.name)
			{
				case "UnblockButton":
					// Clicks do nothing until every level on the page is played, or while a store
					// connection is pending.
					if (!_isAllLevelsPlayed || _beginStore)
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
						Tools.PurchaseHelper.Purchase(PurchaseType.unblocklevels);
					}
					break;
				case "BackButton":
					gameObject.SetActive(false);
					break;
			}
		}
	}
}
