/*
 * A closed set of named operation flags. Each instance adds itself to a static name registry, so
 * flags can be found by name and listed.
 */
using System.Collections.Generic;

namespace Garvotor.Locks 
{
	public class OperationFlag 
	{
		public static readonly OperationFlag PayBribe = new OperationFlag("replace_cost");
		public static readonly OperationFlag Overflow = new OperationFlag("igsl");

		/// <summary>
		/// Static initializers run in text order, so the flag fields above are built while this is
		/// still null. That is why the constructor creates it on demand.
		/// </summary>
		private static Dictionary<string, OperationFlag> register;

		private OperationFlag(string name) 
		{
			this.Name = name;

			if (OperationFlag.register is null)
				OperationFlag.register = new Dictionary<string, OperationFlag>();
			// Throws if two flags share a name.
			OperationFlag.register.Add(name, this);
		}

		public string Name { get; private set; }

		public static OperationFlag GetByName(string name) 
		{
			// Returns null for a null or unknown name instead of throwing.
			return name != null && OperationFlag.register.ContainsKey(name) ? OperationFlag.register[name] : null;
		}

		public static IEnumerable<OperationFlag> Values 
		{
			get 
			{
				return OperationFlag.register.Values;
			}
		}

		public override string ToString() 
		{
			return Name;
		}
	}
}
