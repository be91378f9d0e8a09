/*
 * Declares a balance key and parse type on a class rather than on a member; several may be stacked
 * on one class.
 */
using System;

namespace PELNEZA
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class BalanceHiddenPropertyAttribute : BalancePropertyAttribute
	{
		public BalanceHiddenPropertyAttribute(string key, Type parseType) : base(key)
		{
			ParseType = parseType;
		}
	}
}
