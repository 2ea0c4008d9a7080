/*
 * Shows a waiting screen while a rewarded video loads. It polls once per wait interval. A tap or
 * Escape closes it and clears the ad's LoadingProgress. The first provider's video is shown as
 * soon as it is loaded, the second only after 5 seconds since enabling; until then the dots
 * animate.
 */
using System;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class LoadingVideoFrame : FrameBase
	{
		private int _pointsCount;
		private DateTime _beginVideoLoad;

		public TextMeshProUGUI LoadingText;
		private CheckWait _wait = new CheckWait(1000);

		private void OnEnable()
		{
			_beginVideoLoad = DateTime.Now;
			_wait.Process(DateTime.Now.AddDays(-1));
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
					AdHelper.VideoAd.LoadingProgress = false;
					return;
				}
			}

			if (!_wait.Check())
			{
				return;
			}

			if (ChartboostVideoAd.IsInited)
			{
				if (AdHelper.VideoAd.IsVungleVideoLoaded)
				{
					AdHelper.VideoAd.ShowVungleRewardedVideo();
					return;
				}
				if (AdHelper.VideoAd.IsChartboostVideoLoaded)
				{
					// The second video is held back until 5 seconds have passed since the frame
					// was enabled.
					if ((DateTime.Now - _beginVideoLoad).TotalSeconds > 5)
					{
						AdHelper.VideoAd.ShowChartboostRewardedVide();
						return;
					}
				}
			}

			// The dot count cycles 0 to 3; at 2 the text reads "..", the translated text, "..".
			LoadingText.text = new string('.', _pointsCount) + TranslateHelper.GetTextValue("Menu_LoadingVideo") + new string('.', _pointsCount);
			_pointsCount++;
			if (_pointsCount > 3)
			{
				_pointsCount = 0;
			}
		}
	}
}
