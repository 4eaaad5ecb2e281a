/*
 * Decides whether a Lock is open by sending each of its conditions to the checker registered under
 * that condition's Name. A lock opens only when every condition passes. A shared instance is
 * created on first access, though the public constructor also allows separate instances with their
 * own checkers.
 */
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings;
using System;
using System.Collections.Generic;

namespace Garvotor.Locks
{
	public class LockService: ILockService
	{
		private static LockService instance;

		public static LockService Instance
		{
            get
            {
                if (LockService.instance == null)
                {
                    LockService.instance = new LockService();
                    // The framework's own checkers, under the names its definitions carry.
                    LockService.instance.AddChecker("device", new DeviceUnlockChecker());
                    LockService.instance.AddChecker("sessionFlags", new SessionFlagsUnlockChecker());
                    LockService.instance.AddChecker("taskTriggerId", new TaskTriggerIdUnlockChecker());
                }
                return LockService.instance;
            }
		}

		public LockService()
		{
			this.Checkers = new Dictionary<string, IUnlockChecker>();
		}

		public void AddCheckers(Dictionary<string, IUnlockChecker> checkers)
		{
			foreach(var kvp in checkers)
			{
				this.AddChecker(kvp.Key, kvp.Value);
			}
		}

		public void AddChecker(string name, IUnlockChecker checker)
		{
			// Registering a name twice keeps the first checker and ignores the new one without any
			// error.
			if(!this.Checkers.ContainsKey(name))
				this.Checkers.Add(name, checker);
		}

		protected IDictionary<string, IUnlockChecker> Checkers { get; set; }

		public bool CheckCondition(IUnlockDefinition definition, IOperationContext context)
		{
			IUnlockChecker checker = null;
			// Throws when no checker is registered for definition.Name, so every definition type
			// in use must be registered first.
			if(this.Checkers.TryGetValue(definition.Name, out checker))
				return checker.CheckCondition(definition, context);
			else
				throw new KeyNotFoundException("Unlock checker " + definition.Name + " does not exists");
		}

		public bool CheckLock(Lock lockObject)
		{
			return this.CheckLock(lockObject, null);
		}

		public bool CheckLock(Lock lockObject, IOperationContext context)
		{
			// A null lock counts as unlocked, but a lock with no conditions counts as locked.
			if(lockObject == null)
				return true;
			ICollection<IUnlockDefinition> conditions = lockObject.UnlockDefinitions;
			if(conditions.Count == 0)
				return false;
			// Conditions are combined with AND in list order, and evaluation stops at the first
			// failure.
			foreach(var cond in conditions)
			{
				if(!this.CheckCondition(cond, context))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Throws instead of returning false, naming the action, the object and the lock in the
		/// message.
		/// </summary>
		public void ValidateLock(Lock lockObject, object obj, object action)
		{
			this.ValidateLock(lockObject, obj, action, null);
		}

		public void ValidateLock(Lock lockObject, object obj, object action, IOperationContext context)
		{
			if(!this.CheckLock(lockObject, context))
				throw new Exception("Can not execute " + action + " on " + obj + " because is locked by " + lockObject);
		}

		protected Lock GetLock(int lockId)
		{
			var settings = LockSettings.Instance;
			// LockSettings.GetLock throws KeyNotFoundException for an unknown ID.
			return settings.GetLock(lockId);
		}
	}
}
