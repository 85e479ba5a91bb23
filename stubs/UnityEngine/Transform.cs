/* Stand-in of the Unity engine: Transform (hierarchy, position, scale; no rotation) and RectTransform. */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        [SerializeField] internal Vector3 _localPosition;
        [SerializeField] internal Vector3 _localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
            set => _localPosition = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale);
        }

        private static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                _localScale = parent == null ? scale : Div(scale, parent.lossyScale);
            }
            if (was != go.activeInHierarchy) Engine.ActiveChanged(go, !was);
        }

        public void SetAsLastSibling()
        {
            // A root object keeps its place in this stub, while Unity moves a root to the end of
            // its scene's list of root objects.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 _sizeDelta = new Vector2(100, 100);
        [SerializeField] internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }
    }
}
