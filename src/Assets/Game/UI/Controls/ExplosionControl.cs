/*
 * Plays a particle explosion at a given world position. The ParticleSystem, the transform and the
 * child "Waves" system are each looked up once and then kept. Only when Type is SpecState.None are
 * the main and wave systems tinted with the given color; other types keep their own colors.
 */
using UnityEngine;
using Assets.Game.Enums;

namespace Assets.Game.UI.Controls
{
    public class ExplosionControl : MonoBehaviour
    {
        public SpecState Type;

        private ParticleSystem _particle;
        private ParticleSystem _waveParticle;
        private Transform _tr;

        public bool IsParticlePlaying()
        {
            // Looked up here as well so the check works even if Play has never been called.
            if (_particle == null)
            {
                _particle = base.gameObject.GetComponent<ParticleSystem>();
            }
            return _particle.isPlaying;
        }

        public void Play(Vector3 position, Color color)
        {
            if (_tr == null)
            {
                _tr = base.gameObject.transform;
            }
            if (_particle == null)
            {
                _particle = base.gameObject.GetComponent<ParticleSystem>();
            }
            if (Type == SpecState.None)
            {
                if (_waveParticle == null)
                {
                    // Only the plain (None) explosion looks up the Waves child, so other types do
                    // not need one.
                    _waveParticle = _tr.FindChild("Waves").GetComponent<ParticleSystem>();
                }
                _waveParticle.startColor = color;
                _particle.startColor = color;
            }
            // The object is moved before Play so the particles start at the new position.
            _tr.position = position;
            _particle.Play();
        }
    }
}
