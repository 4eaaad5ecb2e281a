/*
 * Combines two dictionaries into a new one in which keys from other override those in source.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garvotor.Analytics.Helper
{
    public static class DictionaryExtensions
    {
        public static Dictionary<TKey, TValue> Merge<TKey, TValue>(this Dictionary<TKey, TValue> source,
            Dictionary<TKey, TValue> other)
        {
            // Last picks the value from other, so {a:1} merged with {a:2} gives {a:2}.
            return
                source.Union(other)
                    .GroupBy(e => e.Key)
                    .ToDictionary(e => e.Key, e => e.Last().Value);
        }
    }
}
