/*
 * Members are alphabetical, so Clustered is value 0 and the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum Grouping
	{
		Clustered,
		PercentStacked,
		Stacked,
		Standard
	}
}
