/*
 * Holds two string maps. LinkedDictionary keeps a key list beside a Dictionary, so enumeration,
 * Keys and Values follow insertion order. Properties reads and writes key=value text: Load skips
 * blank lines, comment lines and lines without a separator, cuts off a trailing # comment and
 * strips one pair of matching quotes, and Save writes optional header comments and then every
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Game.Utils.Collections
{
    public class LinkedDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        protected Dictionary<K, V> dictionary;
        protected List<K> keys;

        public LinkedDictionary()
        {
            dictionary = new Dictionary<K, V>();
            keys = new List<K>();
        }

        /// <summary>
        /// The copy gets its own dictionary and key list, but when V is a reference type the values
        /// are the same objects.
        /// </summary>
        public LinkedDictionary(LinkedDictionary<K, V> linkedDictionary)
        {
            dictionary = new Dictionary<K, V>(linkedDictionary.dictionary);
            keys = new List<K>(linkedDictionary.keys);
        }

        public int Count
        {
            get { return keys.Count; }
        }

        public IList<K> Keys
        {
            // AsReadOnly wraps the live list, so keys added later show through the returned view.
            get { return keys.AsReadOnly(); }
        }

        public IList<V> Values
        {
            get
            {
                IList<V> values = new List<V>(keys.Count);
                foreach (var key in keys)
                {
                    values.Add(dictionary[key]);
                }
                return values;
            }
        }

        /// <summary>
        /// On a duplicate key, Dictionary.Add throws before the key list receives an entry.
        /// </summary>
        public void Add(K key, V value)
        {
            dictionary.Add(key, value);
            keys.Add(key);
        }

        public bool Remove(K key)
        {
            if (keys.Remove(key))
            {
                return dictionary.Remove(key);
            }
            return false;
        }

        public void Clear()
        {
            keys.Clear();
            dictionary.Clear();
        }

        public bool ContainsKey(K key)
        {
            return dictionary.ContainsKey(key);
        }

        public V Get(K key)
        {
            V value;
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            return default(V);
        }

        /// <summary>
        /// The setter goes through Add, so assigning to an existing key throws instead of replacing
        /// it; the getter returns default(V) for a missing key.
        /// </summary>
        public V this[K key]
        {
            get { return Get(key); }
            set { Add(key, value); }
        }

        public Dictionary<K, V> ToDictionary()
        {
            return new Dictionary<K, V>(dictionary);
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            foreach (K key in keys)
            {
                yield return new KeyValuePair<K, V>(key, dictionary[key]);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Properties
    {
        private const char SeparatorChar = '=';
        private const char CommentChar = '#';

        private Dictionary<string, string> properties;

        public Properties() { properties = new Dictionary<string, string>(); }

        public Properties(Dictionary<string, string> properties)
        {
            // Copies the given entries, so later changes to the argument do not affect this
            // instance.
            this.properties = properties.ToDictionary(entry => entry.Key, entry => entry.Value);
        }

        public int Count
        {
            get { return properties.Count; }
        }

        public IEnumerable<string> PropertyNames
        {
            get { return properties.Keys; }
        }

        /// <summary>
        /// Returns the live internal dictionary, whereas the constructor copies its input.
        /// </summary>
        public Dictionary<string, string> ToDictionary() { return properties; }

        public void Load(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                int separatorPos = line.IndexOf(SeparatorChar);
                int commentPos = line.IndexOf(CommentChar);
                // Skips lines that have no '=' or where '#' comes before '='; for example, "#a=b"
                // and "x # y" are both ignored.
                if (((separatorPos < 0) || (commentPos >= 0) && (commentPos < separatorPos)))
                {
                    continue;
                }
                string key = line.Substring(0, separatorPos).Trim();
                // The value is the text after the first '=' up to the first '#', trimmed; for
                // example, "name = Bob # note" gives key "name" and value "Bob".
                string value = (commentPos < 0 ? line.Substring(separatorPos + 1) : line.Substring(separatorPos + 1, commentPos - separatorPos - 1)).Trim();
                if (value.Length >= 2 && ((value.StartsWith("\"") && value.EndsWith("\"")) || (value.StartsWith("'") && value.EndsWith("'"))))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                // When a key repeats, the last value read is kept.
                properties[key] = value;
            }
        }

        public void Set(string key, string value) { properties[key] = value; }

        /// <summary>
        /// Each line of comments gets a "# " prefix so that Load skips it; values are written as
        /// stored, with no quotes or escaping.
        /// </summary>
        public void Save(TextWriter writer, string comments = null)
        {
            if (!string.IsNullOrEmpty(comments))
            {
                using (TextReader reader = new StringReader(comments))
                {
                    string readLine = reader.ReadLine();

                    while (readLine != null)
                    {
                        writer.WriteLine("# " + readLine);
                        readLine = reader.ReadLine();
                    }
                }
            }
            foreach (var entry in properties)
            {
                writer.WriteLine(entry.Key + SeparatorChar + entry.Value);
            }
        }

        public string GetProperty(string key)
        {
            string value;
            if (properties.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// A null value removes the key instead of storing null.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            if (value != null)
            {
                properties[key] = value.ToString();
            }
            else
            {
                properties.Remove(key);
            }
        }

        public void Clear() { properties.Clear(); }
    }
}
