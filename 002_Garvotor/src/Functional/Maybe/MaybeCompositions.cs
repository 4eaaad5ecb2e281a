/*
 * Combinators for Maybe: fallbacks when a value is missing, sequencing, collapsing nested values
 * and walking a chain of optional parents into a list.
 */
using System;
using System.Collections.Generic;

namespace Functional.Maybe
{
  public static class MaybeCompositions
  {
	/// <summary>
	///  returns a or default
	/// </summary>
	public static Maybe<T> Or<T>(this Maybe<T> a, T b)
	{
	  // The caller evaluates b even when a has a value; use the Func overload to defer it.
	  return MaybeSomethingNothingHelpers.IsSomething(a) ? a : b.ToMaybe();
	}

	public static Maybe<T> Or<T>(this Maybe<T> a, Func<Maybe<T>> b)
	{
	  return MaybeSomethingNothingHelpers.IsSomething(a) ? a : b();
	}

	public static Maybe<T> Or<T>(this Maybe<T> a, Maybe<T> b)
	{

	  return MaybeSomethingNothingHelpers.IsSomething(a) ? a : b;
	}

	public static Maybe<T2> Compose<T, T2>(this Maybe<T> a, Maybe<T2> b)
	{
	  // Keeps only b, but returns Nothing when a is Nothing.
	  return MaybeSomethingNothingHelpers.IsNothing(a) ? Maybe<T2>.Nothing : b;
	}

	public static Maybe<T> Collapse<T>(this Maybe<Maybe<T>> t)
	{
	  // Relies on the implicit conversion declared on Maybe<T>.
	  return t;
	}
	
	public static IEnumerable<T> Flatten<T>(this Maybe<T> maybe, Func<T, Maybe<T>> parentSelector)
	{
	  return maybe.FlattenSelect(parentSelector, x => x);
	}
    
	private static IEnumerable<TFlatten> FlattenSelect<TMaybe, TFlatten>(this Maybe<TMaybe> maybe, Func<TMaybe, Maybe<TMaybe>> parentSelector, Func<TMaybe, TFlatten> flattenSelector)
	{
	  return maybe.Flatten(parentSelector, new List<TFlatten>(), flattenSelector);
	}

	private static IEnumerable<TFlatten> Flatten<TMaybe, TFlatten>(this Maybe<TMaybe> maybe, Func<TMaybe, Maybe<TMaybe>> parentSelector, List<TFlatten> acc, Func<TMaybe, TFlatten> flattenSelector)
	{
	  // Collects the starting value and then each parent in turn until parentSelector returns
	  // Nothing; a start of Nothing yields an empty list.
	  while (true)
	  {
		if (MaybeSomethingNothingHelpers.IsNothing(maybe)) return acc;
		var value = maybe.Value;

		acc.Add(flattenSelector(value));

		maybe = parentSelector(value);
	  }
	}
  }
}
