/*
 * Keyed values and flags that travel with an operation to the unlock checkers.
 */
using System.Collections.Generic;

namespace Garvotor.Locks
{
    public interface IOperationContext
    {
        IEnumerable<string> Keys { get; }

        IEnumerable<OperationFlag> Flags { get; }

        bool ContainsKey(string key);

        object Get(string key);

        T Get<T>(string key);

        void Put(string key, object value);
    }
}
