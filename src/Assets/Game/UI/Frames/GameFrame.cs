/*
 * Runs the in-game screen. It saves the board when the app is paused or quits, but only while a
 * game has begun. Escape leaves for the menu unless the camera is moving. OnRefresh must run
 * before the buttons are used, because it caches the two child buttons that the show and hide
 * methods touch. Clicks are routed by button name, and most handlers set the queue board's
 * SkipClick before acting. The public Append and Test methods add lines, special balls or an end
 * score directly.
 */
using System;
using Assets.Game.Contracts;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using Assets.Game.UI.Tests;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class GameFrame : FrameBase
	{
		/// <summary>
		/// Points at the most recently refreshed frame; it is set in OnRefresh.
		/// </summary>
		public static GameFrame Instanse;
		private BoomButton _boomButton;
		private GameObject _cancelButtonButton;
		public ButtonAnimation ButtonController;

		/// <summary>
		/// Unity passes true when the app goes to the background, so a save happens only on the way
		/// out.
		/// </summary>
		private void OnApplicationPause(bool isPaused)
		{
			if (isPaused)
			{
				SaveGame();
			}
		}

		private void OnApplicationQuit()
		{
			SaveGame();
		}

		/// <summary>
		/// Errors are logged and not rethrown, so a failed save does not interrupt pausing or
		/// quitting.
		/// </summary>
		private void SaveGame()
		{
			try
			{
				if (BallContainer.Instanse != null && BallContainer.Instanse.IsGameBegin)
				{
					GamePrefs.SaveGame(BallContainer.Instanse.Serialize());
				}
			}
			catch (Exception mes)
			{
				Debug.LogError(mes.Message);
			}
		}

		private void Update()
		{
			// Leaving is skipped while the camera position is changing.
			if (Input.GetKey(KeyCode.Escape) && !BallContainer.Instanse.IsCameraPositionChange())
			{
				LeaveGame();
			}
		}

		/// <summary>
		/// Leaves the game for the menu: it is saved and ended, so Play resumes it.
		/// </summary>
		public void LeaveGame()
		{
			// The board is serialized before OnGameEnd so the save holds the board as it was.
			// Clearing IsGameBegin afterwards makes SaveGame skip, so a later pause or quit does
			// not overwrite it.
			GamePrefs.SaveGame(BallContainer.Instanse.Serialize());
			BallContainer.Instanse.OnGameEnd();
			BallContainer.Instanse.IsGameBegin = false;

			FrameCanvasSystem.Instanse.ShowSplash();
		}

		public override void OnRefresh()
		{
			Instanse = this;

			// The child lookups run only while the cached fields are null, so later refreshes
			// reuse them.
			if (_boomButton == null)
			{
				_boomButton = gameObject.transform.FindChild("BoomButton").GetComponent<BoomButton>();
			}

			if (_cancelButtonButton == null)
			{
				_cancelButtonButton = gameObject.transform.FindChild("CancelBombButton").gameObject;
			}

			// Each refresh starts with the cancel button hidden and the bomb buttons closed before
			// the begin animation plays.
			HideCancelButton();
			HideBombButtons();
			ButtonController.BeginGameAnimation();
		}

		public override void OnButtonClick(ButtonBehaviour button)
		{
			base.OnButtonClick(button);

			switch (button.name)
			{
				// Any pending special mode is cancelled before the exchange.
				case "ExchangeButton":
					OnCancelClick();
					QueueBoard.Instanse.SkipClick = true;
					QueueBoard.Instanse.Exchange();
					break;
				case "MenuButton":
					QueueBoard.Instanse.SkipClick = true;
					ButtonController.BeginNextAnimation();
					break;
				case "CancelBombButton":
					QueueBoard.Instanse.SkipClick = true;
					OnCancelClick();
					break;
			}
		}

		/// <summary>
		/// Returns the queue to the Simple special state, then hides the cancel button.
		/// </summary>
		private void OnCancelClick()
		{
			QueueBoard.Instanse.SetCurrentSpecType(SpecState.Simple);
			HideCancelButton();
		}

		public void AppendLines()
		{
			// IsDisableEndGame is set before four lines are appended, each with false.
			TestAutoLevelFrame.IsDisableEndGame = true;
			QueueBoard.Instanse.SkipClick = true;

			BallContainer.Instanse.AppendLine(false);
			BallContainer.Instanse.AppendLine(false);
			BallContainer.Instanse.AppendLine(false);
			BallContainer.Instanse.AppendLine(false);
		}

		public void TestEndGame()
		{
			// Sets the score to twice MaxScore, rounded by Convert.ToInt32; a MaxScore of 1500
			// gives 3000. It then ends the game with false.
			BallContainer.Instanse.PointBar.Score = Convert.ToInt32(BallContainer.Instanse.PointBar.MaxScore * 2f);
			BallContainer.Instanse.EndGame(false);
		}

		public void AppendBoom()
		{
			QueueBoard.Instanse.SkipClick = true;
			DestroyBallMachine.Instanse.AppendRandomBall(SpecState.Bomb);
		}

		public void AppendElectro()
		{
			QueueBoard.Instanse.SkipClick = true;
			DestroyBallMachine.Instanse.AppendRandomBall(SpecState.Electro);
		}

		public void HideBombButtons()
		{
			ButtonController.CloseAll();
		}

		public void ShowCancelButton()
		{
			_cancelButtonButton.SetActive(true);
		}

		public void HideCancelButton()
		{
			_cancelButtonButton.SetActive(false);
		}

		public void DesroyAllBoom()
		{
			QueueBoard.Instanse.SkipClick = true;
			BallCollection.AppendAllSpecBallsToDestroy();
		}

		/// <summary>
		/// Returns false and leaves the button alone when the collection holds no special balls.
		/// </summary>
		public bool ShowBoomButton()
		{
			if (BallCollection.HasSpecBalls())
			{
				_boomButton.gameObject.SetActive(true);
				_boomButton.Begin();
				return true;
			}
			return false;
		}
	}
}
