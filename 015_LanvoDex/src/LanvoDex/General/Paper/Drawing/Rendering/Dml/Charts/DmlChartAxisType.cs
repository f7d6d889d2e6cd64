/*
 * Four axis kinds; Category is value 0 and therefore the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
	internal enum DmlChartAxisType
	{
		Category,
		Date,
		Series,
		Value
	}
}
