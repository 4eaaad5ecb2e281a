/*
 * Bridges bool and Maybe<bool>: turns a condition into an optional value and runs actions on a
 * true result.
 */
using System;
using Functional.Maybe;

namespace Functional.Maybe
{
    public static class MaybeBoolean
    {
        /// <summary>
        /// f is called only when the condition is true.
        /// </summary>
        public static Maybe<T> Then<T>(this bool condition, Func<T> f)
        {
            return condition ? f().ToMaybe() : Maybe<T>.Nothing;
        }

        public static Maybe<T> Then<T>(this bool condition, T t)
        {
            return condition ? t.ToMaybe() : Maybe<T>.Nothing;
        }

        public static void DoWhenTrue(this Maybe<bool> m, Action fn)
        {
          if (m.HasValue && m.Value)
          {
            fn();
          }
        }

      /// <summary>
      /// The else action runs both for false and for Nothing.
      /// </summary>
      public static void DoWhenTrue(this Maybe<bool> m, Action fn, Action @else)
      {
        if (m.HasValue && m.Value)
        {
          fn();
        } else {
          @else();
        }
      }
    }
}
