/*
 * Groups the unlock conditions that guard one thing under an integer ID. Conditions are kept in
 * insertion order and can be queried by type.
 */
using System.Collections.Generic;

namespace Garvotor.Locks.Definitions
{
	public class Lock
	{
		/// <summary>
		/// Locks with this ID are not stored by LockSettings.AddLock.
		/// </summary>
		public const int PublicId = -1;

		public Lock(int id)
		{
			Id = id;
			UnlockDefinitions = new List<IUnlockDefinition>();
		}

		public int Id { get; private set; }
		public List<IUnlockDefinition> UnlockDefinitions { get; protected set; }

		/// <summary>
		/// Returns the first condition of type T, or default(T), which is null for reference types,
		/// when none match.
		/// </summary>
		public T GetUnlockCondition<T>() where T : IUnlockDefinition
		{
			foreach(IUnlockDefinition condition in this.UnlockDefinitions)
			{
				if(condition is T)
					return (T) condition;
			}
			return default(T);
		}

		/// <summary>
		/// Lazy: the list is scanned only as the result is enumerated.
		/// </summary>
		public IEnumerable<T> GetUnlockConditions<T>() where T : IUnlockDefinition
		{
			foreach(IUnlockDefinition condition in this.UnlockDefinitions)
			{
				if(condition is T)
					yield return (T) condition;
			}
		}

		public void AddUnlockCondition(IUnlockDefinition condition)
		{
			this.UnlockDefinitions.Add(condition);
		}

		public override string ToString()
		{
			return string.Format("[Lock: Id={0}, UnlockConditionsLength={1}]", Id, this.UnlockDefinitions.Count);
		}
	}
}
