/*
 * Dictionary helpers: the value under a key, or the type's default when the key is absent.
 */
using System.Collections.Generic;

namespace Garvotor.Xml.Utils.Collections
{
    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary != null && dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
