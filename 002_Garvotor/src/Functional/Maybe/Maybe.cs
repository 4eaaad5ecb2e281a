/*
 * Optional value type that either holds a value or is Nothing; Value throws rather than returning
 * a default when empty. Because it is a struct, an uninitialized Maybe is Nothing. Equality
 * compares both the flag and the stored value, and an implicit conversion flattens a nested Maybe
 * so the composition helpers can return a single level.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Functional.Maybe
{
  [DataContract]
  public struct Maybe<T> : IEquatable<Maybe<T>>
  {
    /// <summary>
    /// default(Maybe&lt;T&gt;) has _hasValue false, so it is Nothing.
    /// </summary>
    public static readonly Maybe<T> Nothing = default(Maybe<T>);

    private readonly T _value;

    private readonly bool _hasValue;

    internal Maybe(T value)
    {
      _value = value;
      _hasValue = true;
    }

    /// <summary>
    /// Throws InvalidOperationException when empty; check HasValue first.
    /// </summary>
    public T Value
    {
      get
      {
        if (!HasValue)
        {
          throw new InvalidOperationException("value is not present");
        }

        return _value;
      }
    }

    public bool HasValue
    {
      get
      {
        return _hasValue;
      }
    }

    public override string ToString()
    {
      if (!HasValue)
      {
        return "<Nothing>";
      }

      return Value.ToString();
    }
    /// <summary>
    /// Unwraps one level: a Nothing outer value or a Nothing inner value both give Nothing.
    /// </summary>
    public static implicit operator Maybe<T>(Maybe<Maybe<T>> doubleMaybe)
    {
        return doubleMaybe.HasValue ? doubleMaybe.Value : Maybe<T>.Nothing;
    }
    #region Equality
    public bool Equals(Maybe<T> other)
    {
      // Two Nothing values are equal because both hold default(T), while a held value equal to
      // default(T) still differs from Nothing through the flag.
      return EqualityComparer<T>.Default.Equals(_value, other._value) && _hasValue.Equals(other._hasValue);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      return obj is Maybe<T> && Equals((Maybe<T>) obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        return (EqualityComparer<T>.Default.GetHashCode(_value) * 397) ^ _hasValue.GetHashCode();
      }
    }

    public static bool operator ==(Maybe<T> left, Maybe<T> right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(Maybe<T> left, Maybe<T> right)
    {
      return !left.Equals(right);
    }
    #endregion
  }
}
