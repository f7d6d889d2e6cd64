/*
 * Holds a start and end point, built from two points, four coordinates, or a start plus width and
 * height offsets.
 */
using System.Drawing;

internal struct PointPair
{
	public Point Start;
	public Point End;

	public PointPair(Point start, int width, int height)
    {
		Start = start;
		// Width and height are added to the start, so negative values put End above or left of
		// Start.
		End = new Point(start.X + width, start.Y + height);
	}

	public PointPair(Point start, Point end)
    {
		Start = start;
		End = end;
	}

	public PointPair(int startX, int startY, int endX, int endY)
    {
		Start = new Point(startX, startY);
		End = new Point(endX, endY);
	}
}
