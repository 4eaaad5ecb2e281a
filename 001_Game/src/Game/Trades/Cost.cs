/*
 * Base for a price that can be checked and charged; Apply charges through ApplyOnce at most once
 * per instance and only logs a warning on later calls.
 */
using UnityEngine;

namespace Game.Trades
{
	public abstract class Cost
	{
		protected bool applied;

		public abstract bool CanAfford();


		public virtual T Get<T>() where T : Cost
		{
			return this as T;
		}

		protected abstract void ApplyOnce();

		public void Apply()
		{
			if (!applied)
			{
				ApplyOnce();
				applied = true;
			}
			else
			{
				Debug.LogWarningFormat("Cost {0} already applied", GetType().Name);
			}
		}
	}
}
