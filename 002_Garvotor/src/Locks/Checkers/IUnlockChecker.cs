/*
 * Decides one kind of unlock condition, optionally with the operation's context.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Checkers
{
    public interface IUnlockChecker
    {
        bool CheckCondition(IUnlockDefinition definition, IOperationContext context);
    }
}
