using System;

namespace PELNEZA
{
	/// <summary>
	/// Marks a member of a properties class with the balance key it is read from. ParseType names
	/// the type the value is written as when it differs from the member's own type (a cost kept as
	/// Currency is written as a long); a list of a properties class is a list of entry names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class BalancePropertyAttribute : Attribute
	{
		public BalancePropertyAttribute(string key)
		{
			Key = key;
			RequiredKey = true;
		}

		public string Key { get; private set; }

		public Type ParseType { get; set; }

		/// <summary>
		/// False for keys that an entry may leave out; the class then uses its default.
		/// </summary>
		public bool RequiredKey { get; set; }

		/// <summary>
		/// The value must be the same in every balance version (a placed building keeps its size
		/// and sprite when the balance changes).
		/// </summary>
		public bool IdenticalValueAcrossBalances { get; set; }
	}
}
