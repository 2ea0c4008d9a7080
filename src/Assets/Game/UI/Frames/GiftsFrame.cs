/*
 * Closes itself on a tap or Escape while active.
 */
using Assets.Game.UI.Frames.Base;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
	public class GiftsFrame : FrameBase
	{
		private void Update()
		{
			if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Escape))
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
