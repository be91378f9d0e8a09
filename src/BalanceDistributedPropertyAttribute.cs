/*
 * Attribute for a property or field that records, besides the key given to its base, a parse type,
 * a distributed file name and a count of properties per file. ParseType is inherited from
 * BalancePropertyAttribute and only assigned here.
 */
using System;

namespace PELNEZA
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class BalanceDistributedPropertyAttribute : BalancePropertyAttribute
	{
		public BalanceDistributedPropertyAttribute(string key, Type parseType, string distributedFileName, int distributedPropsPerFile) : base(key)
		{
			ParseType = parseType;
			DistributedFileName = distributedFileName;
			DistributedPropsPerFile = distributedPropsPerFile;
		}

		public string DistributedFileName { get; private set; }

		public int DistributedPropsPerFile { get; private set; }
	}
}
