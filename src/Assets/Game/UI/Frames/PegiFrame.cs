/*
 * Plays the opening sound. After 3000 ms, each Update starts the music and shows the splash
 * through the canvas system.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class PegiFrame : FrameBase
	{
		private DateTime _startDate;

		private void Start()
		{
			_startDate = DateTime.Now;
			AudioHelper.Init();
			AudioHelper.PlaySound(SoundType.Pegi3);
		}

		private void Update()
		{
			if ((DateTime.Now - _startDate).TotalMilliseconds < 3000)
			{
				return;
			}

			BeginGame();
		}


		private void BeginGame()
		{
			AudioHelper.BeginMusic();
			FrameCanvasSystem.Instanse.ShowSplash();
		}
	}
}
