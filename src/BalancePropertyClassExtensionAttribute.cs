/*
 * Tags a class with the Type of another property class it extends. It can repeat, and it is not
 * reported on derived classes.
 */
using System;

namespace PELNEZA
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class BalancePropertyClassExtensionAttribute : Attribute
	{
		public BalancePropertyClassExtensionAttribute(Type extendedPropertyClassType)
		{
			ExtendedPropertyClassType = extendedPropertyClassType;
		}

		public Type ExtendedPropertyClassType { get; private set; }
	}
}
