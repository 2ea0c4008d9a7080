/*
 * Tests whether a straight path reaches a ball. IsCircleInstersect measures the distance from the
 * ball to the nearest point of a segment. IsBoxIntersected checks the segment against both
 * diagonals of the ball's square using IsFastIntersect.
 */
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class GeometryHelper
    {
        /// <summary>
        /// The hit radius is ballSize * 60. The point is projected onto the segment with the
        /// projection clamped to its ends, so a point beyond either end is measured to that end; a
        /// hit needs a distance strictly below the radius.
        /// </summary>
        public static bool IsCircleInstersect(Vector3 start, Vector3 end, Vector3 pnt, float ballSize)
        {
            float r = ballSize * 60;

            var diff = end - start;
            float len = diff.magnitude;
            diff = diff.normalized;
            var diff2 = pnt - start;
            var dot = Vector3.Dot(diff2, diff);

            dot = Mathf.Clamp(dot, 0, len);

            var projP = start + diff * dot;
            var dist = Vector3.Distance(projP, pnt);
            if (dist <= r)
            {
                Debug.Log(dist + " " + r);
                Debug.DrawLine(start, pnt, Color.red, 5);
            }
            return dist < r;
        }

        /// <summary>
        /// Builds a square of side ballSize centred on the ball and reports a hit if the segment
        /// crosses either diagonal; e.g. centre (10,10) and size 4 give diagonals (8,8)-(12,12) and
        /// (12,8)-(8,12).
        /// </summary>
        public static bool IsBoxIntersected(Vector2 rayFrom, Vector2 rayTo, Vector2 ballPosition, float ballSize)
        {
            Vector2 topLeftPos = ballPosition - new Vector2(ballSize, ballSize) / 2;
            var bottomRight = topLeftPos + new Vector2(ballSize, ballSize);
            if (IsFastIntersect(rayFrom, rayTo, topLeftPos, bottomRight))
            { return true; }
            var topRight = topLeftPos + new Vector2(ballSize, 0);
            var bottomLeft = topLeftPos + new Vector2(0, ballSize);
            return IsFastIntersect(rayFrom, rayTo, topRight, bottomLeft);
        }

        /// <summary>
        /// Tests segment p1-p2 against p3-p4 by cross products. d1343/d4321 and d1321/d4321 are the
        /// crossing parameters along each segment, and d4343 holds the same product as d4321.
        /// Requiring each numerator to lie between 0 and the denominator, matching its sign, keeps
        /// both parameters in 0..1 without dividing. A zero denominator means parallel segments and
        /// returns false.
        /// </summary>
        public static bool IsFastIntersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
        {
            Vector2 p13 = p1 - p3;
            Vector2 p34 = p3 - p4;
            Vector2 p21 = p2 - p1;



            float d1343 = p34.y * p13.x - p34.x * p13.y;
            float d4321 = p21.y * p34.x - p21.x * p34.y;
            float d1321 = p21.x * p13.y - p21.y * p13.x;
            float d4343 = p21.y * p34.x - p21.x * p34.y;

            bool result = true;

            if (d4321 == 0 || d4343 == 0)
            {
                return false;
            }

            if (d4321 > 0)
            {
                if ((d1343 < 0) || (d1343 > d4321)) { result = false; }
            }
            else
            {
                if ((d1343 > 0) || (d1343 < d4321)) { result = false; }
            }

            if (result)
            {
                if (d4343 > 0)
                {

                    if ((d1321 < 0) || (d1321 > d4343)) { result = false; }
                }
                else
                {

                    if ((d1321 > 0) || (d1321 < d4343)) { result = false; }
                }
            }
            return result;
        }
    }
}
