/*
 * Works through a list with a pool of coroutines: at most `parallel` items are consumed at a time,
 * each by its own coroutine (consume(item)); Execute, itself a coroutine, ends once every item is
 * done. An item whose coroutine fails is logged and counted as done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Utils
{
    public class PoolConsumer<T>
    {
        private readonly int _parallel;
        private readonly List<T> _items;
        private readonly Func<T, IEnumerator> _consume;
        private int _running;

        public PoolConsumer(int parallel, List<T> items, Func<T, IEnumerator> consume)
        {
            _parallel = Math.Max(1, parallel);
            _items = items ?? new List<T>();
            _consume = consume;
        }

        public IEnumerator Execute()
        {
            var next = 0;
            while (next < _items.Count || _running > 0)
            {
                while (_running < _parallel && next < _items.Count)
                {
                    var item = _items[next++];
                    _running++;
                    GameInstances.coroutineRunner.StartCoroutine(Consume(item));
                }

                if (next < _items.Count || _running > 0)
                {
                    yield return null;
                }
            }
        }

        private IEnumerator Consume(T item)
        {
            IEnumerator routine = null;
            try
            {
                routine = _consume(item);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }

            while (routine != null)
            {
                object current;
                try
                {
                    if (!routine.MoveNext())
                    {
                        break;
                    }

                    current = routine.Current;
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    break;
                }

                yield return current;
            }

            _running--;
        }
    }
}
