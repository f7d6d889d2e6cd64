/*
 * Holds a PointF location with an X offset and a Y offset, all set together by the constructor.
 */
using System.Drawing;

internal struct Marker
{
	internal PointF Location;

	internal float OffsetX;

	internal float OffsetY;

	internal Marker(PointF location, float offsetX, float offsetY)
	{
		Location = location;
		OffsetX = offsetX;
		OffsetY = offsetY;
	}
}
