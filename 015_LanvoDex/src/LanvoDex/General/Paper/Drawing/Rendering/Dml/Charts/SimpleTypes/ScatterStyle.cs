/*
 * Six styles; Line is value 0 and therefore the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum ScatterStyle
	{
		Line,
		LineMarker,
		Marker,
		None,
		Smooth,
		SmoothMarker
	}
}
