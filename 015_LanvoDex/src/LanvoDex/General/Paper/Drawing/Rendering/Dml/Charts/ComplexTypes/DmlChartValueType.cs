using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes
{
	/// <summary>
	/// Chart value type.
	/// </summary>
    internal enum DmlChartValueType
	{
		/// <summary>
		/// None is 0 and the default; MultiLvlString is a separate value from String.
		/// </summary>
		None,

        String,
	
        Numeric,
	
        MultiLvlString,
	}
}
