/*
 * None is value 0, so an unset position reads as None.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum LegendPosition
	{
		None,

		Bottom,

		Left,

		Right,

		Top,

		TopRight,
	}
}
