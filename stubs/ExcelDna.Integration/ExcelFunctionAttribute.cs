// Stand-in for the Excel-DNA integration library: the attribute that marks a public static
// method as a worksheet function. Excel (the host that reads it) cannot be had here.
using System;

namespace ExcelDna.Integration
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ExcelFunctionAttribute : Attribute
	{
		public string Name { get; set; }
		public string Description { get; set; }
	}
}
