/*
 * Ends the game when a ball that meets the joint-count condition enters this trigger, unless
 * TestAutoLevelFrame disables ending. The win or loss is decided from whether the field still
 * holds balls of the current game types.
 */
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Tools;
using Assets.Game.UI;
using Assets.Game.UI.Tests;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
	public class BallSourceBehaviour : MonoBehaviour
	{
		private void OnTriggerEnter2D (Collider2D collider)
		{
            if (TestAutoLevelFrame.IsDisableEndGame)
                return;

			int id;
			// Balls are found by parsing the collider's name as an index into
			// BallCollection.Balls; names that are not integers are ignored.
			if (!int.TryParse (collider.name, out id))
				return;

			var ball = BallCollection.Balls [id];

            // Balls from the queue are ignored, as are balls for which GetAllJointCount, given 15,
            // returns less than 15.
            if (ball.IsFromQueue || ball.Joints.GetAllJointCount(new List<JointCollection> { ball.Joints }, 15) < 15)
		        return;

		    bool isWin = BallCollection.IsGameEmpty(BallCollection.GetGameTypes());
		    BallContainer.Instanse.EndGame(!isWin);
		}
	}
}
