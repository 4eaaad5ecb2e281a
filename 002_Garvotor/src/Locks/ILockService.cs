/*
 * Checks locks through the checkers registered by name.
 */
using System.Collections.Generic;
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks
{
    public interface ILockService
    {
        void AddCheckers(Dictionary<string, IUnlockChecker> checkers);

        /// <summary>
        /// Registers one checker under a name; a definition whose Name equals that name is decided
        /// by this checker. AddCheckers registers each entry of the dictionary the same way.
        /// </summary>
        void AddChecker(string name, IUnlockChecker checker);

        bool CheckCondition(IUnlockDefinition definition, IOperationContext context);

        bool CheckLock(Lock lockObject);

        bool CheckLock(Lock lockObject, IOperationContext context);

        void ValidateLock(Lock lockObject, object obj, object action);

        void ValidateLock(Lock lockObject, object obj, object action, IOperationContext context);
    }
}
