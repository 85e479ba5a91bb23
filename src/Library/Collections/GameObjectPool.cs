/*
 * Pool of GameObjects that clones one template on demand and parents each clone under an optional
 * transform; the base Pool receives the initial capacity and maximum.
 */
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Collections
{
    public class GameObjectPool : Pool<GameObject>
    {
        private GameObject _gameObject;
        private Transform _parentTransform;

        #region Constructors

        /// <summary>
        /// Defaults to an initial capacity of 16 and a maximum of int.MaxValue.
        /// </summary>
        public GameObjectPool(GameObject gameObject, Transform parentTransform = null)
                : this(gameObject, 16, int.MaxValue, parentTransform)
        {
        }

        public GameObjectPool(GameObject gameObject, int initialCapacity, Transform parentTransform = null)
                : this(gameObject, initialCapacity, int.MaxValue, parentTransform)
        {
        }

        public GameObjectPool(GameObject gameObject, int initialCapacity, int max, Transform parentTransform = null) : base(initialCapacity, max)
        {
            _gameObject = gameObject;
            _parentTransform = parentTransform;
        }

        #endregion

        protected override GameObject NewObject()
        {
            // A null parent leaves the clone at the scene root.
            return GameObject.Instantiate(_gameObject, _parentTransform);
        }

        /// <summary>
        /// Virtual so subclasses can change how pooled objects are disposed of.
        /// </summary>
        protected virtual void Destroy(GameObject poolObject)
        {
            GameObject.Destroy(poolObject);
        }
    }
}
