/*
 * The Maybe helpers the code calls: wrapping a value (null gives Nothing), testing for a value,
 * turning a TryGet-style function into one that returns Maybe, the first element of a sequence,
 * and running an action on a held value.
 */
using System;
using System.Collections.Generic;

namespace Functional.Maybe
{
    public static class MaybeConvertions
    {
        public static Maybe<T> ToMaybe<T>(this T value)
        {
            return value == null ? Maybe<T>.Nothing : new Maybe<T>(value);
        }
    }

    public static class MaybeSomethingNothingHelpers
    {
        public static bool IsSomething<T>(this Maybe<T> a)
        {
            return a.HasValue;
        }

        public static bool IsNothing<T>(this Maybe<T> a)
        {
            return !a.HasValue;
        }
    }

    public static class MaybeFunctionalWrappers
    {
        public delegate bool TryGet<in TK, T>(TK key, out T value);

        public static Func<TK, Maybe<T>> Wrap<TK, T>(TryGet<TK, T> tryer)
        {
            return key =>
            {
                T value;
                return tryer(key, out value) ? value.ToMaybe() : Maybe<T>.Nothing;
            };
        }
    }

    public static class MaybeEnumerable
    {
        public static Maybe<T> FirstMaybe<T>(this IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                return item.ToMaybe();
            }
            return Maybe<T>.Nothing;
        }
    }

    public static class MaybeSideEffects
    {
        public static Maybe<T> Do<T>(this Maybe<T> m, Action<T> fn)
        {
            if (m.HasValue)
            {
                fn(m.Value);
            }
            return m;
        }
    }
}
