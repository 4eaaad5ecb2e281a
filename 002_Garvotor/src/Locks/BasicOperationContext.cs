/*
 * Holds the keyed values and the set of OperationFlag markers that are passed with an operation to
 * unlock checkers. Values are stored as object and cast back on read.
 */
using System.Collections.Generic;

namespace Garvotor.Locks
{
    public class BasicOperationContext : IOperationContext
    {
        public const string CostKey = "cost";
        public const string RewardKey = "reward";
        public const string CapableKey = "capable";
        public const string ItemKey = "item";
        public const string TimeMachineKey = "timeMachine";

        private Dictionary<string, object> dictionary = new Dictionary<string, object>();
        /// <summary>
        /// A HashSet, so adding the same flag twice keeps one copy.
        /// </summary>
        private HashSet<OperationFlag> flags = new HashSet<OperationFlag>();

        public BasicOperationContext()
        {

        }

        public BasicOperationContext(IEnumerable<OperationFlag> flags)
        {
            this.flags.UnionWith(flags);
        }

        public virtual IEnumerable<string> Keys
        {
            get { return dictionary.Keys; }
        }

        public virtual IEnumerable<OperationFlag> Flags
        {
            get { return flags; }
        }

        public virtual bool ContainsKey(string key)
        {
            return dictionary.ContainsKey(key);
        }

        public virtual object Get(string key)
        {
            // Throws KeyNotFoundException for an absent key. Call ContainsKey first when a key is
            // optional.
            return dictionary[key];
        }

        public virtual T Get<T>(string key)
        {
            // An unboxing or reference cast, so a stored value of another type throws
            // InvalidCastException.
            return (T) dictionary[key];
        }

        public virtual void Put(string key, object value)
        {
            // Overwrites any existing value for the key.
            dictionary[key] = value;
        }

        public bool HasFlag(OperationFlag flag)
        {
            return flags.Contains(flag);
        }

        public void AddFlag(OperationFlag flag)
        {
            flags.Add(flag);
        }
    }
}
