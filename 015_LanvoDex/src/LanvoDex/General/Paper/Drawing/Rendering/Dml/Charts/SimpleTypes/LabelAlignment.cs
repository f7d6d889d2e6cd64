/*
 * Center is value 0, so an unset alignment reads as Center.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum LabelAlignment
	{
		Center,
		Left,
		Right
	}
}
