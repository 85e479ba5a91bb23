/*
 * Moves work from other threads onto Unity's main thread. Work is queued under a lock, and Update
 * empties the whole queue each frame, starting each item as a coroutine on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Common
{
    public class ThreadHelper : MonoBehaviour
    {
        private volatile Queue<Action> _executionQueue = new Queue<Action>();

        private void Update()
        {
            if (_executionQueue.Count > 0)
            {
                lock (_executionQueue)
                {
                    while (_executionQueue.Count > 0)
                    {
                        _executionQueue.Dequeue()();
                    }
                }
            }
        }

        public void Enqueue(IEnumerator action)
        {
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(() =>
                {
                    StartCoroutine(action);
                });
            }
        }

        public void Enqueue(Action action)
        {
            // The plain action is wrapped in a coroutine with one step, so it runs inside Update
            // as soon as StartCoroutine is called.
            Enqueue(ActionWrapper(action));
        }

        IEnumerator ActionWrapper(Action action)
        {
            action();
            yield return null;
        }
    }
}
