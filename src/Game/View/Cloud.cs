/*
 * Moves a cloud sprite horizontally in an endless loop: each pass picks a new height, start and
 * end points beyond ±4.8 by half to two sprite widths, and a duration, and the move's completion
 * callback starts the next pass.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.View;

namespace Branovia.PotatoBaron.Game.View
{
    [RequireComponent(typeof(GameMovingObject))]
    public class Cloud : MonoBehaviour
    {
        [SerializeField] private float _minY;
        [SerializeField] private float _maxY;

        private Vector2 _size;
        private float _z;
        private GameMovingObject _gameMovingObject;

        private void Start()
        {
            _size = GetComponent<SpriteRenderer>().sprite.bounds.size;
            _z = transform.position.z;
            _gameMovingObject = GetComponent<GameMovingObject>();
            Debug.Log("[Cloud] Start : " + _size);

            // True about three times in four, so most clouds start partway through a pass rather
            // than at the edge.
            StartNewMove(Random.Range(0, 1f) > 0.25f);
        }

        private void StartNewMove(bool randomProgress = false)
        {
            // Keeps the sprite inside [_minY, _maxY]: with 0, 4 and height 1, y lies in [0.5,
            // 3.5].
            var y = Random.Range(_minY + _size.y / 2, _maxY - _size.y / 2);
            var from = -4.8f - Random.Range(_size.x / 2, _size.x * 2);
            var to = 4.8f + Random.Range(_size.x / 2, _size.x * 2);
            var duration = Random.Range(45f, 70f);
            _gameMovingObject.Stop();
            _gameMovingObject.Duration = duration;
            _gameMovingObject.Move(new Vector3(from, y, _z), new Vector3(to, y, _z), (go) => StartNewMove());
            if (randomProgress)
            {
                _gameMovingObject.Progress = Random.Range(0, 1f);
            }
        }
    }
}
