/*
 * A dictionary that keeps every value added under a key; an unknown key gives an empty list.
 */
using System.Collections.Generic;

namespace Garvotor.Xml.Utils.Collections
{
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> values = new Dictionary<TKey, List<TValue>>();

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!values.TryGetValue(key, out list))
            {
                values[key] = list = new List<TValue>();
            }

            list.Add(value);
        }

        public IList<TValue> Get(TKey key)
        {
            List<TValue> list;
            return values.TryGetValue(key, out list) ? list : new List<TValue>();
        }
    }
}
