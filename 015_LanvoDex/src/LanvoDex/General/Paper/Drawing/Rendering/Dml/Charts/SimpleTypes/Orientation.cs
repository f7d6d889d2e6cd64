/*
 * MaxMin is value 0, so an unset orientation reads as MaxMin.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum Orientation
	{
		MaxMin,

		MinMax
	}
}
