/*
 * Draws an aiming beam from this object's position toward a screen point, with up to four segments
 * that bounce off walls, each drawn by one child LineRenderer. GetWorldPosition and RayUpdate
 * start a ray lazily through RayBegin, which collects the child lines and records the start time.
 * RayEnd hides every line and clears the flag, so the next use starts afresh. When
 * IsCalcMinCollider is set, each update also picks the ball the beam first reaches and marks it
 * selected. A ball is only kept when two side rays, shifted by just over half a ball size, hit
 * nothing closer from another, unjoined ball.
 */
namespace Assets.Game.Enviroments
{
using Assets.Game.Contracts;
using Assets.Game.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;
public class LaserBeam : MonoBehaviour
{
    private bool _isRayBegin;
    private Transform _tr;
    private DateTime _rayBeginTime;
    /// <summary>
    /// Horizontal offset of BallSize / 1.8 for the two side rays; for example, BallSize 0.9 gives
    /// 0.5 on each side of the centre ray.
    /// </summary>
    private Vector2 _rayHalfSizeOffset;

    public bool IsCalcMinCollider;
    public Ball MinColliderBall;
    /// <summary>
    /// Sum of the segment lengths drawn in the latest trace.
    /// </summary>
    public float Distanse;
    /// <summary>
    /// One LineRenderer per child, in child order; RayUpdate indexes entries 0 to 3, so at least
    /// four children are expected.
    /// </summary>
    private List<LineRenderer> _lines = new List<LineRenderer>();
    public Camera GameCamera;

    public Vector3 GetWorldPosition()
    {
        if (!this._isRayBegin)
        {
            this.RayBegin();
            this._isRayBegin = true;
        }

        return this._tr.position;
    }

    private void RayBegin()
    {
        if (this._tr == null)
        {
            this._tr = base.gameObject.transform;
        }

        // Children are gathered only once; later RayBegin calls reuse the list.
        if (this._lines.Count == 0)
        {
            foreach (Transform v in this._tr)
            {
                this._lines.Add(v.GetComponent<LineRenderer>());
            }
        }

        this._rayBeginTime = DateTime.Now;
        // Reads BallContainer.Instanse, so that instance must exist before the first ray.
        _rayHalfSizeOffset = new Vector2(BallContainer.Instanse.BallSize / 1.8f, 0);
        this._isRayBegin = true;
    }

    public void RayUpdate(Vector2 screenPositionFrom)
    {
        if (!this._isRayBegin)
        {
            this.RayBegin();
            this._isRayBegin = true;
        }

        // Without selection, nothing is traced in the first 300 ms after a ray begins. With
        // selection, the previous pick is cleared and recomputed on every update.
        if (!this.IsCalcMinCollider)
        {
            if ((DateTime.Now - this._rayBeginTime).TotalMilliseconds < 300)
            {
                return;
            }
        }
        else
        {
            this.MinColliderBall = null;
        }

        this.Distanse = 0;
        // The direction is taken in screen space, from the beam's screen position toward the given
        // point, then used as a world-space direction.
        Vector2 beamScreenPositon = this.GameCamera.WorldToScreenPoint(_tr.position);
        var direction = (screenPositionFrom - beamScreenPositon).normalized;
        Vector2 position = this._tr.position;
        int i = 0;
        // Each segment that ends on a wall mirrors x for the next one, e.g. (0.6, 0.8) becomes
        // (-0.6, 0.8); tracing stops at a miss or a non-wall hit.
        for (; i < 4; i++)
        {
            Vector2 toNext;
            if (!this.RayNext(position, direction, i, out toNext))
            {
                break;
            }

            position = toNext;
            direction = new Vector2(direction.x * -1f, direction.y);
        }

        i++;
        for (; i < 4; i++)
        {
            this._lines[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Casts up to 1000 units against the wall and beam layers and takes the hit with the smallest
    /// distance rather than relying on array order. When nothing is hit, it returns false with a
    /// default hit.
    /// </summary>
    private bool Hit(Vector2 posFrom, Vector2 direction, out RaycastHit2D minHit)
    {
        var hits = Physics2D.RaycastAll(posFrom, direction, 1000f,
            LayerMask.GetMask(LayerType.WallCollision.ToString(), LayerType.BeamCollision.ToString()));

        if (hits.Length == 0)
        {
            minHit = new RaycastHit2D();
            return false;
        }

        minHit = hits[0];
        for (int i = 1; i < hits.Length; i++)
        {
            if (hits[i].distance < minHit.distance)
            {
                minHit = hits[i];
            }
        }

        return true;
    }

    private bool RayNext(Vector2 posFrom, Vector2 direction, int index, out Vector2 posTo)
    {
        posTo = Vector2.zero;
        RaycastHit2D minHit;
        if (!Hit(posFrom, direction, out minHit))
        {
            this._lines[index].gameObject.SetActive(false);
            return false;
        }

        // The candidate is the ball owning the nearest collider. If the left or right side ray
        // hits something closer that belongs to a different ball not joined to it, the candidate
        // is dropped.
        if (this.IsCalcMinCollider)
        {
            this.MinColliderBall = this.GetBallFromHit(minHit);

            RaycastHit2D hit;
            if (this.MinColliderBall != null &&
                Hit(posFrom - _rayHalfSizeOffset, direction, out hit) &&
                minHit.distance > hit.distance &&
                IsNotEqualBall(hit, this.MinColliderBall))
            {
                this.MinColliderBall = null;
            }

            if (this.MinColliderBall != null &&
                Hit(posFrom + _rayHalfSizeOffset, direction, out hit) &&
                minHit.distance > hit.distance &&
                IsNotEqualBall(hit, this.MinColliderBall))
            {
                this.MinColliderBall = null;
            }

            if (this.MinColliderBall != null)
            {
                // The selection call is repeated on every update while the same ball stays chosen.
                this.MinColliderBall.SetAsSelected(true);
            }
        }

        // The segment runs from posFrom to the hit point, and the line's own transform is moved to
        // that end point.
        this.Distanse += minHit.distance;
        posTo = posFrom + direction * minHit.distance;
        this._lines[index].gameObject.SetActive(true);
        this._lines[index].SetPosition(0, posFrom);
        this._lines[index].SetPosition(1, posTo);
        this._lines[index].transform.position = posTo;

        // True means a wall (on BeamCollision) was hit and the beam bounces; a ball's collider (on
        // WallCollision) ends the trace.
        return minHit.collider.gameObject.layer == (int)LayerType.BeamCollision;
    }

    /// <summary>
    /// Returns true only when the hit collider's parent name parses as an id that differs from
    /// ball.Id and is not among its joints; a missing parent, a non-numeric name or the same id
    /// gives false, so it cannot cancel a selection.
    /// </summary>
    private bool IsNotEqualBall(RaycastHit2D hit, Ball ball)
    {
        int combineBallId;
        if (hit.collider.transform.parent != null && int.TryParse(hit.collider.transform.parent.name, out combineBallId) && combineBallId != ball.Id)
        {
            return !ball.Joints.ContainsJoint(combineBallId);
        }

        return false;
    }

    /// <summary>
    /// Uses the parent object's name as an id into BallCollection.Balls; it returns null when there
    /// is no parent or the name is not numeric.
    /// </summary>
    private Ball GetBallFromHit(RaycastHit2D hit)
    {
        int combineBallId = 0;
        if (hit.collider.transform.parent != null && int.TryParse(hit.collider.transform.parent.name, out combineBallId))
        {
            return BallCollection.Balls[combineBallId];
        }

        return null;
    }

    public void RayEnd()
    {
        for (int i = 0; i < this._lines.Count; i++)
        {
            this._lines[i].gameObject.SetActive(false);
        }

        this._isRayBegin = false;
    }
}
}
