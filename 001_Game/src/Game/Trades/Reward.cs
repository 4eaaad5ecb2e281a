/*
 * Base for something granted on Apply; Get casts to a subtype or returns null.
 */
namespace Game.Trades
{
	public abstract class Reward
	{
		public abstract void Apply();

		protected internal virtual T Get<T>() where T : Reward
		{
			return this as T;
		}
	}
}
