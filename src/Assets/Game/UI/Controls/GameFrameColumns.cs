/*
 * Hides the sprites of this object's columns and builds an animated trail for each column. It
 * reuses trail objects from a pool. RefreshTrails deactivates every pooled trail first, so
 * GetNextTrail can hand them out again. It then takes one trail per direct child column and passes
 * that column's child transforms to GameFrameTrailBehaviour.InitTrail. New trails are created only
 * when no inactive one is left.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Game.UI.Controls
{
    public class GameFrameColumns : MonoBehaviour
    {
        private List<GameObject> _trails = new List<GameObject>();
        private Transform _parentTr;
        public Sprite Trail1;
        public Sprite Trail2;

        void Start()
        {
            // The column sprites are hidden; they serve only as the points that the trails are
            // given.
            foreach (var sr in base.gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                sr.enabled = false;
            }
            // Trails are parented here, not under this object, so they never show up as extra
            // columns in the loop in RefreshTrails.
            _parentTr = base.gameObject.transform.parent;
            RefreshTrails();
        }

        public void RefreshTrails()
        {
            for (var i = 0; i < _trails.Count; i++)
            {
                _trails[i].SetActive(false);
            }
            foreach (Transform col in base.gameObject.transform)
            {
                // Exactly one trail per column; raising count would start more trails along the
                // same points.
                int count = 1;
                List<Transform> children = new List<Transform>();
                foreach (Transform child in col.transform)
                {
                    children.Add(child);
                }

                for (int i = 0; i < count; i++)
                {
                    GameObject trail = GetNextTrail();
                    trail.SetActive(true);
                    GameFrameTrailBehaviour trailCtrl = trail.GetComponent<GameFrameTrailBehaviour>();
                    // Random.Range with ints excludes the upper bound, so the values fall in
                    // 700..1499 and 30..299.
                    trailCtrl.InitTrail(Trail1, Trail2, children, UnityEngine.Random.Range(700, 1500), UnityEngine.Random.Range(30, 300));
                }
            }
        }

        private GameObject GetNextTrail()
        {
            foreach (GameObject trail in _trails)
            {
                // The first inactive trail is reused; this relies on RefreshTrails having
                // deactivated them all.
                if (!trail.activeSelf) return trail;
            }

            GameObject g = new GameObject();
            g.AddComponent<GameFrameTrailBehaviour>();
            g.AddComponent<SpriteRenderer>();
            g.transform.parent = _parentTr;
            _trails.Add(g);
            return g;
        }
    }
}
