/* Stand-in of the Unity engine: the built-in components and assets the scripts use (camera, animator, audio, sprites, collider, canvas). */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] internal float _orthographicSize = 5;

        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }
    }

    public sealed class Canvas : Behaviour
    {
    }

    // Keeps the parameters it is given; there is no animation to play.
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetInteger(int id, int value) => _ints[id] = value;
    }

    public sealed class AudioClip : Object
    {
        public float length => 0;
    }

    // Plays nothing; a clip counts as playing until its length has passed, or until Stop if looping.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip _clip;
        [SerializeField] internal float _volume = 1;
        [SerializeField] internal bool _loop;
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public bool isPlaying => _playing && _clip != null && (_loop || Time.time < _startTime + _clip.length);

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() => _playing = false;
    }

    public sealed class Sprite : Object
    {
        [SerializeField] internal Rect _rect = new Rect(0, 0, 100, 100);
        [SerializeField] internal float _pixelsPerUnit = 100;

        public Rect rect => _rect;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0));
    }

    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] internal Sprite _sprite;
        [SerializeField] internal Color _color = Color.white;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public Color color { get => _color; set => _color = value; }
    }

    public class Collider2D : Behaviour
    {
        // World bounds of the shape's local corner points.
        internal Bounds WorldBounds(IEnumerable<Vector3> points)
        {
            var pts = points.Select(p => transform.position + Vector3.Scale(transform.lossyScale, p)).ToList();
            if (pts.Count == 0) return new Bounds(transform.position, Vector3.zero);
            var min = new Vector3(pts.Min(p => p.x), pts.Min(p => p.y), pts.Min(p => p.z));
            var max = new Vector3(pts.Max(p => p.x), pts.Max(p => p.y), pts.Max(p => p.z));
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    // Without points of its own, the shape is the outline of the sprite on the same object, as the editor makes it.
    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] internal Vector2[] _points = new Vector2[0];

        public Vector2[] points { get => _points; set => _points = value; }

        public Bounds bounds
        {
            get
            {
                if (_points.Length > 0) return WorldBounds(_points.Select(p => (Vector3)p));
                var b = GetComponent<SpriteRenderer>()?.sprite?.bounds ?? new Bounds();
                return WorldBounds(new[] { b.min, b.max });
            }
        }
    }
}
