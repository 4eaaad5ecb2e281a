/*
 * Adds Lookup to any IDictionary, getting a Maybe for a key through the dictionary's TryGetValue.
 */
using System.Collections.Generic;

namespace Functional.Maybe
{
    public static class MaybeDictionary
    {
        public static Maybe<T> Lookup<TK, T>(this IDictionary<TK, T> dictionary, TK key)
        {
            var safeFunction = MaybeFunctionalWrappers.Wrap<TK, T>(dictionary.TryGetValue);
            return safeFunction(key);
        }
    }
}
