/*
 * Runs the paged level selection. OnRefresh caches the level controls under ComboBox and loads the
 * level bytes. It selects the saved game's level, or the safe selected index when nothing is
 * saved, and opens that level's page. CheckCurrentLevel fills the page and decides whether it is
 * blocked by too few stars. A blocked page sends Right to the warning frame instead of paging.
 * Play and item clicks resume a matching saved game and otherwise start a new one.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class LevelsFrame : FrameBase
	{
		public static LevelsFrame Instanse;

		private List<LevelControl> _items;
		private int _selectedLevelIndex;
		private int _pageIndex;
		/// <summary>
		/// One byte per level; 0 counts as not played.
		/// </summary>
		private byte[] _levels;
		private bool _isUnLockReadyPage;
		private bool _isBlockedLevel;
		private bool _isAllLevelsPlayed;
		/// <summary>
		/// Sets how often the lock icon flips on an unlock-ready page.
		/// </summary>
		private CheckWait _lockAnimationWait = new CheckWait(600);

		public TMPro.TextMeshProUGUI PageText;
		public TMPro.TextMeshProUGUI StarsCountText;
		public UnityEngine.UI.Image RightImage;
		public UnityEngine.UI.Image LockImage;
		public UnityEngine.UI.Image UnLockImage;
		public LevelBlockWarningFrame LevelBlockWarningFrame;
		public UnityEngine.UI.Image LockButtonImage;
		public Sprite LockButtonSprite;
		public Sprite UnLockButtonSprite;
		

		private void Update()
		{
			// GetKeyUp fires once per release. An open warning frame is closed first, and only a
			// second press closes this frame.
			if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
			{
				if (LevelBlockWarningFrame.gameObject.activeSelf)
				{
					LevelBlockWarningFrame.gameObject.SetActive(false);
					return;
				}

				FrameCanvasSystem.Instanse.OnCloseButton();
			}

			// Only on a blocked page whose levels are all played does the lock icon alternate with
			// a tick sound.
			if (_isUnLockReadyPage && _lockAnimationWait.Check())
			{
				if (LockButtonImage.sprite == LockButtonSprite)
				{
					LockButtonImage.sprite = UnLockButtonSprite;
					LockImage.enabled = false;
					UnLockImage.enabled = true;
				}
				else
				{
					LockButtonImage.sprite = LockButtonSprite;
					LockImage.enabled = true;
					UnLockImage.enabled = false;
				}

				AudioHelper.PlaySound(SoundType.BombTick);
			}
		}

		public override void OnRefresh()
		{
			Instanse = this;

			if (_items == null)
			{
				List<LevelControl> list = new List<LevelControl>();

				Transform combox = gameObject.transform.FindChild("ComboBox");
				foreach (Transform item in combox)
				{
					LevelControl btn = item.GetComponent<LevelControl>();
					if (btn != null)
					{
						list.Add(btn);
					}
				}
				_items = list;
			}

			_levels = GamePrefs.GetLevels();
			var savedGame = GamePrefs.GetSavedGame();

			if (savedGame == null)
			{
				_selectedLevelIndex = GamePrefs.GetSafeSelectedLevelIndex();
			}
			else
			{
				_selectedLevelIndex = savedGame.LevelIndex;
			}

			// Integer division: level 45 with a PageCount of 20 is on page 2.
			_pageIndex = _selectedLevelIndex/GamePrefs.PageCount;
			CheckCurrentLevel();
		}

		private void CheckCurrentLevel()
		{
			_isAllLevelsPlayed = true;

			for (int i = 0; i < _items.Count; i++)
			{
				int index = i + _pageIndex*GamePrefs.PageCount;
				LevelControl control = _items[i];
				// Requires _levels to cover every index on the page, up to _pageIndex * PageCount
				// + _items.Count - 1.
				byte value = _levels[index];
				control.SetValue(index, value);
				control.SetSelected(_selectedLevelIndex == index);
				if (value == 0)
				{
					_isAllLevelsPlayed = false;
				}
			}
			int currentStarsCount = GamePrefs.GetCurrentStarsCount(_levels, _pageIndex);
			int needStarsCount = GamePrefs.GetNeedStarsCount(_pageIndex);

			// With the first unplayed level at 41 and a PageCount of 20 this is 2. A value of 0
			// gives -1 / 20, which truncates to 0.
			int firstNotPlayedPage = (GamePrefs.GetFirstNotPlayedLevel(_levels) - 1) / GamePrefs.PageCount;

			// A page is blocked when it is at or past the first unplayed level's page and has
			// fewer stars than it needs.
			_isBlockedLevel = firstNotPlayedPage <= _pageIndex && needStarsCount > currentStarsCount;
			if (_isBlockedLevel)
			{
				_isUnLockReadyPage = _isAllLevelsPlayed;
				LockButtonImage.sprite = LockButtonSprite;
				UnLockImage.enabled = false;
				LockImage.enabled = true;
				RightImage.enabled = false;
				StarsCountText.text = string.Format("<sprite=5><color=#DB8D00>{0}</color> / {1}", currentStarsCount, needStarsCount);
			}
			else
			{
				_isUnLockReadyPage = false;
				LockButtonImage.sprite = LockButtonSprite;
				UnLockImage.enabled = false;
				LockImage.enabled = false;
				RightImage.enabled = true;
				StarsCountText.text = string.Format("<sprite=5><color=#DB8D00>{0}</color>", currentStarsCount);
			}

			// Page 2 with a PageCount of 20 shows "41 - 60".
			PageText.text = string.Format("{0} - {1}", _pageIndex * GamePrefs.PageCount + 1, (_pageIndex + 1) * GamePrefs.PageCount);
		}

		public override void OnButtonClick(ButtonBehaviour button)
		{
			base.OnButtonClick(button);

			switch (button.name)
			{
				case "ExitButton":
					Application.Quit();
					break;
				case "MenuButton":
					FrameCanvasSystem.Instanse.ShowSplash();
					break;
				case "PlayButton":
					// Play uses GamePrefs.SelectedLevel and starts a new game only when no saved
					// game was resumed.
					if (!StartIfHasSavedGame(GamePrefs.SelectedLevel))
					{
						BallContainer.Instanse.BeginGame(false);
					}
					break;
				case "RightButton":
					if (_isBlockedLevel)
					{
						LevelBlockWarningFrame.Init(StarsCountText.text, _pageIndex, _isAllLevelsPlayed);
						LevelBlockWarningFrame.gameObject.SetActive(true);
						return;
					}
					_pageIndex++;
					// Paging is capped at 1249 and at one page past the first unplayed level's
					// page; level 45 with a PageCount of 20 allows page 3 at most.
					_pageIndex = Math.Min(1249, _pageIndex);
					_pageIndex = Math.Min(_pageIndex, GamePrefs.GetFirstNotPlayedLevel(_levels) / GamePrefs.PageCount + 1);
					CheckCurrentLevel();
					break;
				case "LeftButton":
					_pageIndex--;
					_pageIndex = Math.Max(0, _pageIndex);
					CheckCurrentLevel();
					break;
			}
		}

		/// <summary>
		/// Returns true only when the saved game has more than 4 balls and is loaded; if loading
		/// throws, the game is ended and false lets a new game start.
		/// </summary>
		private bool StartIfHasSavedGame(int levelIndex)
		{
			var savedGame = GamePrefs.GetSavedGame();
			// A saved game for any other level is ignored and false is returned.
			if (savedGame != null && savedGame.LevelIndex == levelIndex)
			{
				try
				{
					if (savedGame.Balls.Count > 4)
					{
						BallContainer.Instanse.Deserialize(savedGame);
						return true;
					}
				}
				catch (Exception mes)
				{
					Debug.LogException(mes);
					BallContainer.Instanse.OnGameEnd();
				}
			}
			return false;
		}
		
		public void OnItemClick(int levelIndex)
		{
			// A level is clickable when it has been played or when it is at or before the first
			// unplayed level.
			if (_levels[levelIndex] > 0 || levelIndex <= GamePrefs.GetFirstNotPlayedLevel(_levels))
			{
				if (!StartIfHasSavedGame(levelIndex))
				{
					GamePrefs.SelectedLevel = levelIndex;
					BallContainer.Instanse.BeginGame(true);
				}
			}
		}
	}
}
