/*
 * Holds a start and end point built from two points, four coordinates, or a start plus an offset.
 * For example, start (2, 3) with offset (4, 5) ends at (6, 8).
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal struct PointPair
{
	public Point Start;

	public Point End;

	public PointPair(Point start, int offsetX, int offsetY)
	{
		Start = start;
		End = new Point(start.X + offsetX, start.Y + offsetY);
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
