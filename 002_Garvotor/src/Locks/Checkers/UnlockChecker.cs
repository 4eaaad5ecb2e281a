/*
 * Turns the untyped checker call into a typed one, so each concrete checker receives its own
 * definition type.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Checkers
{
    public abstract class UnlockChecker<T> : IUnlockChecker where T : class, IUnlockDefinition
    {
        public bool CheckCondition(IUnlockDefinition definition, IOperationContext context)
        {
            // A definition of another type arrives as null, because the as-cast fails instead of
            // throwing.
            return CheckCondition(definition as T, context);
        }

        protected abstract bool CheckCondition(T definition, IOperationContext context);
    }
}
