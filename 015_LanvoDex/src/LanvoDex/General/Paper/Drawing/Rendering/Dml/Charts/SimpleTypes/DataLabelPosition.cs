/*
 * Default is value 0, so an unset position reads as Default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum DataLabelPosition
	{
		Default,
		Bottom,
		BestFit,
		Center,
		InsideBase,
		InsideEnd,
		Left,
		OutsideEnd,
		Right,
        Top,
	}
}
