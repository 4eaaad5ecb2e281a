/*
 * Adds helpers for merging dictionaries and walking sequences; each one consumes its input in a
 * single foreach pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public static class CollectionsExtension
    {
        /// <summary>
        /// Later dictionaries overwrite earlier values for the same key, and null entries in others
        /// are skipped.
        /// </summary>
        public static void Append<K, V>(this IDictionary<K, V> me, params IDictionary<K, V>[] others)
        {
            foreach (var other in others)
                if (other != null)
                    foreach (var entry in other)
                    {
                        me[entry.Key] = entry.Value;
                    }
        }

        /// <summary>
        /// The same List instance is yielded and then cleared, so a caller must copy each batch
        /// before moving on; for example, calling ToList on seven items with size 3 gives three
        /// references to one list that holds only the last item.
        /// </summary>
        public static IEnumerable<List<T>> Batch<T>(this IEnumerable<T> source, int size)
        {
            List<T> bucket = new List<T>(size);

            foreach (var item in source)
            {
                bucket.Add(item);

                if (bucket.Count >= size)
                {
                    yield return bucket;
                    bucket.Clear();
                }
            }
            // Return the last bucket with all remaining elements
            if (bucket.Count > 0)
            {
                yield return bucket;
            }
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action.Invoke(item);
            }
        }

        /// <summary>
        /// Returns the zero-based position of the first match, or -1 when nothing matches or the
        /// sequence is empty.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
        {
            int index = 0;

            foreach (T item in collection)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }

            return -1;
        }

        /// <summary>
        /// Uses default equality over the params array; the constraint limits it to structs such as
        /// enums and numbers.
        /// </summary>
        public static bool In<T>(this T value, params T[] values) where T : struct, IConvertible
        {
            return values.Contains(value);
        }
    }
}
