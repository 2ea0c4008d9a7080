/*
 * Plain data record of one saved ball: layer, kinematic flags, position, velocity, id, type, ball
 * and special states, queue origin, electro and direction flags.
 */
using UnityEngine;
using Assets.Game.Enums;

namespace Assets.Game.Contracts.Serialize
{
    public class BallInfo
    {
        public LayerType LayerType;
        public bool IsKinematic;
        public bool IsRbKinematic;
        public Vector3 Position;
        public Vector3 Velocity;
        public bool IsBombChecked;
        public int Id;
        public int TypeId;
        public BallState State;
        public SpecState SpecState;
        public bool IsFromQueue;
        public bool IsDeadAsElectro;
        public Vector2 CurrentDirection;
        public bool IsForseSpecBall;
    }
}
