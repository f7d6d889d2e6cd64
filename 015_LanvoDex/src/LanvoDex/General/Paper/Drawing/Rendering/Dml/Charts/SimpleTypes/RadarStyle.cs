/*
 * Members are alphabetical, so Filled is value 0 and the default.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes
{
	internal enum RadarStyle
	{
		Filled,
		Marker,
		Standard
	}
}
