/*
 * Reflects a queued ball off this wall on collision and plays the wall-hit sound.
 */
namespace Assets.Game.Enviroments
{
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using UnityEngine;
public class Wall : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D collision)
    {
        int ballId;
        // Ball objects are named by their id; colliders with non-numeric names are ignored.
        if (!int.TryParse(collision.gameObject.name, out ballId))
        {
            return;
        }
        var ball = BallCollection.Balls[ballId];
        if (ball != null && ball.IsFromQueue)
        {
            ball.PhysReflection();
            this.PlayWall(ball.GetWorldPosition().y);
        }
    }

    public void PlayWall(float yPos)
    {
        AudioHelper.PlaySound(SoundType.WallHit);
    }
}
}
