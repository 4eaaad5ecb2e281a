/*
 * String helpers: an enum from its name, or a default when the name is unknown.
 */
using System;

namespace Game.Utils
{
    public static class StringUtils
    {
        public static T TryParseEnum<T>(string value, T defaultValue) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) ? result : defaultValue;
        }
    }
}
