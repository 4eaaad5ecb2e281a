/*
 * Requires that the session flag Key holds Value. Name selects the sessionFlags checker in
 * LockService.
 */
namespace Garvotor.Locks.Definitions
{
    public class SessionFlagsUnlockDefinition : IUnlockDefinition
    {
        public SessionFlagsUnlockDefinition(string key, bool value)
        {
            Key = key;
            Value = value;
        }

        public string Name => "sessionFlags";

        public string Key { get; protected set; }
        public bool Value { get; protected set; }
        
        /// <summary>
        /// Used only to describe the definition as text.
        /// </summary>
        public string ParamsStr => $"Key {Key} - Value{Value}";
    }
}
