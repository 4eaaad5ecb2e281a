/*
 * Holds at most one object per concrete runtime type and looks objects up by a requested type,
 * caching matches found through a base type or interface. Add stores the value under its concrete
 * type, first calling RemoveWhere with a test that matches entries referring to the previous
 * object of that type. Get<T> tries the exact key first, then the first stored value assignable to
 * T, and records that match under T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public class TypeDictionary<V> where V : class
    {
        private Dictionary<Type, V> objects = new Dictionary<Type, V>();

        public bool ContainsType(Type type) { return objects.ContainsKey(type); }

        public void Add(V value)
        {
            V oldValue;
            Type type = value.GetType();
            if (objects.TryGetValue(type, out oldValue))
            {
                // Because V is a class, == here compares references, so only entries that point to
                // the same object as oldValue match.
                objects.RemoveWhere((key, otherValue) => otherValue == oldValue);
            }
            objects[type] = value;
        }

        public V Get<T>()
        {
            Type type = typeof(T);
            if (ContainsType(type))
            {
                return objects[type];
            }
            // Dictionary order is not defined, so when several values match, which one is cached
            // is not fixed; a null result is returned and is not cached.
            V value = objects.Values.FirstOrDefault(val => type.IsInstanceOfType(val));
            if (value != null)
            {
                objects[type] = value;
            }
            return value;
        }

        public void Clear() { objects.Clear(); }
    }
}
