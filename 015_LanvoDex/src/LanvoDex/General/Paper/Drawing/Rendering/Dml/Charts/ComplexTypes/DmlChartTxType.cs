/*
 * SeriesText is value 0, so an unset type reads as SeriesText.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes
{
	internal enum DmlChartTxType
	{
		SeriesText,
		ChartText,
	}
}
