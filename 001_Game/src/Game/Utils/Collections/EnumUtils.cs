/*
 * Parses enum names and lists enum values for a generic type; the one-argument Parse ignores case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Utils.Collections
{
    public class EnumUtils
    {
        public static T Parse<T>(string name) where T : struct, IConvertible
        {
            return Parse<T>(name, true);
        }

        public static T Parse<T>(string name, bool ignoreCase) where T : struct, IConvertible
        {
            // Enum.Parse throws on an unknown name or on a type argument that is a struct but not
            // an enum.
            return (T)Enum.Parse(typeof(T), name, ignoreCase);
        }

        public static IEnumerable<T> GetValues<T>() where T : struct, IConvertible
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
