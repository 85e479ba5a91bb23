/*
 * Keeps freed objects for reuse: Obtain hands back a freed object or makes a new one, and Free
 * resets an IPoolable object and keeps it while fewer than max objects are waiting.
 */
using System.Collections.Generic;

namespace Branovia.PotatoBaron.Library.Collections
{
    public abstract class Pool<T>
    {
        private readonly Stack<T> _freeObjects;
        private readonly int _max;

        protected Pool(int initialCapacity, int max)
        {
            _freeObjects = new Stack<T>(initialCapacity);
            _max = max;
        }

        public T Obtain()
        {
            return _freeObjects.Count > 0 ? _freeObjects.Pop() : NewObject();
        }

        public void Free(T obj)
        {
            (obj as IPoolable)?.Reset();
            if (_freeObjects.Count < _max)
                _freeObjects.Push(obj);
        }

        protected abstract T NewObject();
    }
}
