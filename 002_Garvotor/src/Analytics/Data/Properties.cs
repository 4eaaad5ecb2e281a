/*
 * Wraps a string-keyed dictionary of event or user values and copies it on the way in and out, so
 * callers cannot change the stored data behind its back; merges return new instances.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Helper;

namespace Garvotor.Analytics.Data
{
    public class Properties : IEnumerable
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public Properties(Dictionary<string, object> source = null)
        {
            if (source != null)
            {
                _data = new Dictionary<string, object>(source);
            }
        }

        /// <summary>
        /// Each access returns a new instance, so calling Add on one empty set never affects
        /// another.
        /// </summary>
        public static Properties Empty => new Properties();

        public static Properties From(Properties data)
        {
            return new Properties(data._data);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key; check ContainsKey first.
        /// </summary>
        public object this[string key] => _data[key];

        /// <summary>
        /// Overwrites any existing value; this is also what collection-initializer syntax such as
        /// new Properties{{key, value}} calls.
        /// </summary>
        public void Add(string key, object value)
        {
            _data[key] = value;
        }

        public Properties Merge(Dictionary<string, object> other)
        {
            return new Properties(_data.Merge(other));
        }

        public Properties Merge(Properties otherData)
        {
            // Values from otherData win on shared keys, and the receiver is left unchanged.
            return new Properties(_data.Merge(otherData._data));
        }

        public bool ContainsKey(string key)
        {
            return _data.ContainsKey(key);
        }

        public Dictionary<string, object> Data => new Dictionary<string, object>(_data);

        /// <summary>
        /// Yields KeyValuePair&lt;string, object&gt; items as untyped objects.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var properties = (Properties)obj;

            return _data.Count == properties._data.Count && _data.Keys.All(
                dataKey => properties.ContainsKey(dataKey) && object.Equals(properties[dataKey], _data[dataKey]));
        }

        public string GetLog()
        {
            return _data.Aggregate(string.Empty, (current, kvp) => current + $"Key: {kvp.Key} - Value: {kvp.Value}\n");
        }

        public override int GetHashCode()
        {
            var hash = 0;
            foreach (var kvp in _data)
            {
                unchecked
                {
                    hash += kvp.Key.GetHashCode() ^ (kvp.Value?.GetHashCode() ?? 0);
                }
            }

            return hash;
        }
    }
}
