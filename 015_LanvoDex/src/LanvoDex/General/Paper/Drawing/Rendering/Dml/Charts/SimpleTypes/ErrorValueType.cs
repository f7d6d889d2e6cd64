/*
 * Five alphabetical kinds; CustomErrorBars is value 0 and the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum ErrorValueType
	{
		CustomErrorBars,
		FixedValue,
		Percentage,
		StandardDeviation,
		StandardError
	}
}
