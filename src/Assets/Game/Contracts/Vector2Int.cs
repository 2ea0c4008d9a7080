/*
 * Integer grid point made by casting x and y to int, which truncates toward zero: 1.9 gives 1 and
 * -1.9 gives -1. IsComprare compares the same way.
 */
using UnityEngine;

namespace Assets.Game.Contracts
{
    public struct Vector2Int
    {
        public static Vector2Int Empty = default(Vector2Int);

        public int X;
        public int Y;

        public Vector2Int(Vector3 vector)
        {
            X = (int)vector.x;
            Y = (int)vector.y;
        }

        public bool IsComprare(Vector3 vector)
        {
            return X == (int)vector.x && Y == (int)vector.y;
        }
    }
}
