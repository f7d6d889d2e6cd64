/*
 * Members are alphabetical, so Bottom is value 0 and the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum AxisPosition
	{
		Bottom,
		Left,
		Right,
		Top
	}
}
