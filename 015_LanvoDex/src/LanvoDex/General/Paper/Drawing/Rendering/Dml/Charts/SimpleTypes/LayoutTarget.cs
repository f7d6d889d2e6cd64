/*
 * Inner is value 0, so an unset target reads as Inner.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum LayoutTarget
	{
		Inner,
		Outer
	}
}
