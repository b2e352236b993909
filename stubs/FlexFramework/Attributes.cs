// Stand-in for the FlexFramework.Excel mapping attributes: [Table(n)] on a row class and [Column(n)] on
// the field that column n of a sheet fills.
using System;

namespace FlexFramework.Excel
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class TableAttribute : Attribute
	{
		public int Index { get; }

		public TableAttribute(int index) { Index = index; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class ColumnAttribute : Attribute
	{
		public int Index { get; }

		public ColumnAttribute(int index) { Index = index; }
	}
}
