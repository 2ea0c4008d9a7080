/*
 * Moves a sprite along a chain of points, switching sprites between legs, and repeats the trip
 * after a random pause. InitTrail sets the points, sprites, speed and first start time. Update
 * waits for that time, moves toward the next point, and calls TrackNextPoint on arrival.
 * TrackNextPoint advances the index, sets the start and sprite of the next leg, and after the last
 * point restarts from point 0 with a new random delay and speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class GameFrameTrailBehaviour : MonoBehaviour
    {
        #region Props
        private List<Transform> _points;

        private DateTime _startTime;

        private int _currentPointIndex;

        private Transform _tr;

        private float _speed;

        private Sprite _sprite1;
        private Sprite _sprite2;
        private SpriteRenderer _renderer;

        private bool _isNextSprite;
        #endregion

        #region Mono

        /// <summary>
        /// On sprite1 legs the sprite runs from 10 units above its start point to 10 units below
        /// its end point; sprite2 legs run exactly from point to point.
        /// </summary>
        private static readonly Vector3 _yOffset = new Vector3(0, 10, 0);
        private void Update()
        {
            if (DateTime.Now < _startTime)
                return;

            var curPoint = _points[_currentPointIndex + 1].position;
            if (!_isNextSprite)
                curPoint -= _yOffset;

            var delta = _speed * Time.deltaTime;
            _tr.position = Vector3.MoveTowards(_tr.position, curPoint, delta);

            // Exact equality works because MoveTowards returns the target itself once it is within
            // delta.
            if (_tr.position == curPoint)
                TrackNextPoint();
        }

        #endregion

        #region Methods
        public void InitTrail(Sprite sprite1, Sprite sprite2, List<Transform> points, int delayMs, float speed)
        {
            _points = points;
            _tr = gameObject.transform;
            _renderer = _tr.GetComponent<SpriteRenderer>();
            // The first start is delayMs plus a random 0 to 4999 extra milliseconds, which spreads
            // out trails that share a delay.
            _startTime = DateTime.Now.AddMilliseconds(UnityEngine.Random.Range(0, 5000)).AddMilliseconds(delayMs);
            _speed = speed;
            _currentPointIndex = 0;
            // The first leg starts exactly on point 0, without the upward offset, and uses
            // sprite1.
            _tr.position = _points[_currentPointIndex].position;

            _sprite1 = sprite1;
            _sprite2 = sprite2;
            _renderer.sprite = sprite1;
            _isNextSprite = false;
        }

        private void TrackNextPoint()
        {
            _currentPointIndex++;
            // Arriving at the last point (index Count - 1) ends the round: the trail goes back to
            // point 0 with sprite1 after a 700 to 1499 ms pause, at a new whole-number speed of 30
            // to 299. With 4 points the legs are 0→1, 1→2, 2→3, then the restart, so at least two
            // points are needed.
            if (_currentPointIndex >= _points.Count - 1)
            {
                _currentPointIndex = 0;
                _startTime = DateTime.Now.AddMilliseconds(UnityEngine.Random.Range(700, 1500));
                _isNextSprite = false;
                _speed = UnityEngine.Random.Range(30, 300);
            }
            else
            {
                // Legs alternate between the offset sprite1 path and the exact sprite2 path.
                _isNextSprite = !_isNextSprite;
            }
            if (_isNextSprite)
            {
                _tr.position = _points[_currentPointIndex].position;
            }
            else
            {
                _tr.position = _points[_currentPointIndex].position + _yOffset;
            }
            _renderer.sprite = _isNextSprite ? _sprite2  : _sprite1;
        }
        #endregion
    }
}
