/*
 * When a collider whose name parses as an integer enters this trigger, the ball with that id in
 * BallCollection is rendered dead.
 */
namespace Assets.Game.Enviroments
{
    using Contracts;
    using UnityEngine;

    public class BottomWall : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collider)
        {
            int id;

            if (!int.TryParse(collider.name, out id))
            {
                return;
            }

            var ball = BallCollection.Balls[id];

            if (ball != null)
            {
                ball.Joints.RenderAsDead(ball.SpecState, true);
            }
        }
    }
}
