// Stand-in for Unity's camera, canvas, sound, renderer, animation and particle components
// (UnityEngine.Camera, Canvas, AudioSource, Renderer and its kinds, Animator, Animation,
// ParticleSystem). Nothing is drawn or heard: they hold their state and what is playing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Orthographic, looking down z; the screen is Screen.width x Screen.height pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                return GameObject.Roots.ToList()
                    .SelectMany(r => r.GetComponentsInChildren<Camera>())
                    .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(
                (position.x - center.x) / HalfWidth * Screen.width / 2f + Screen.width / 2f,
                (position.y - center.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f,
                position.z - center.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(
                center.x + (position.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth,
                center.y + (position.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize,
                center.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }
    }

    // Silent: a clip plays for its length (a looped one until stopped).
    public class AudioSource : Behaviour
    {
        private float _startedAt = -1;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying
        {
            get
            {
                if (_startedAt < 0 || clip == null)
                    return false;
                return loop || Time.time - _startedAt < clip.length;
            }
        }

        public float time
        {
            get { return isPlaying ? Time.time - _startedAt : 0; }
            set { _startedAt = Time.time - value; }
        }

        public void Play() { _startedAt = Time.time; }

        public void Stop() { _startedAt = -1; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material material { get; set; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public readonly Dictionary<int, Vector3> Positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position) { Positions[index] = position; }
    }

    public class TrailRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        public string State { get; private set; }

        public void Play(string stateName) { State = stateName; }
    }

    // Legacy animation: a clip counts as playing for ClipLength seconds.
    public class Animation : Behaviour
    {
        public float ClipLength = 1;
        private string _playing;
        private float _startedAt;

        public bool Play(string animation)
        {
            _playing = animation;
            _startedAt = Time.time;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return _playing == name && Time.time - _startedAt < ClipLength;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float _startedAt = -1;

        public Color startColor { get; set; }

        public bool isPlaying { get { return _startedAt >= 0 && Time.time - _startedAt < duration; } }

        public void Play() { _startedAt = Time.time; }
    }
}
