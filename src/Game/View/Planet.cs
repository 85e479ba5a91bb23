/*
 * Moves the object around a circle of _radius about _center, one turn every _duration, starting at
 * a phase set by _relativeShift.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Game.View
{
    public class Planet : MonoBehaviour
    {
        [SerializeField] private Vector2 _center;
        [SerializeField] private float _radius;
        [SerializeField] private float _duration;
        [SerializeField] private float _relativeShift;

        private float _z;
        private float _timer;

        private void Start()
        {
            _z = transform.position.z;
            // With _duration 10 and _relativeShift 0.25 the timer starts at 2.5, angle π/2, so the
            // planet starts at the top.
            _timer = _duration * _relativeShift;
            UpdatePosition();
        }

        private void Update()
        {
            _timer = (_timer + Time.deltaTime) % _duration;
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            transform.position = new Vector3(_center.x + _radius * Mathf.Cos(_timer / _duration * Mathf.PI * 2), _center.y + _radius * Mathf.Sin(_timer / _duration * Mathf.PI * 2), _z);
        }
    }
}
