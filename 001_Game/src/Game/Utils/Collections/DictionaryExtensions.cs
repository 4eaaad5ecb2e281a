/*
 * Removes from a dictionary every entry that matches a test on its key and value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public static class DictionaryExtensions
    {
        public static void RemoveWhere<K, V>(this IDictionary<K, V> dictionary, Func<K, V, bool> predicate)
        {
            foreach (var key in dictionary.Where(entry => predicate(entry.Key, entry.Value)).Select(entry => entry.Key).ToList())
            {
                dictionary.Remove(key);
            }
        }
    }
}
