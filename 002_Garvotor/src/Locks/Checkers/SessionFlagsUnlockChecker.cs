/*
 * Passes when the session flag named by the definition has the required boolean value.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Checkers
{
    public class SessionFlagsUnlockChecker : UnlockChecker<SessionFlagsUnlockDefinition>
    {
        protected override bool CheckCondition(SessionFlagsUnlockDefinition definition, IOperationContext context)
        {
            // An unset flag reads as false, so a definition that requires false passes for a key
            // that was never set.
            return SessionFlags.GetFlag(definition.Key) == definition.Value;
        }
    } 
}
