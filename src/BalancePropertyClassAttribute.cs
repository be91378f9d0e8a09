/*
 * Tags a class with a key, optionally marked as a base key. Inherited = false means reflection
 * does not report it on derived classes.
 */
using System;

namespace PELNEZA
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class BalancePropertyClassAttribute : Attribute
	{
		public BalancePropertyClassAttribute(string key, bool isBaseKey = false)
		{
			Key = key;
			IsBaseKey = isBaseKey;
		}

		public string Key { get; private set; }

		public bool IsBaseKey { get; private set; }
	}
}
