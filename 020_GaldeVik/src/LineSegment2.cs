/*
 * Holds a two-point segment that a point can stretch by projecting onto the segment's line.
 */
using System.Drawing;

internal class LineSegment2
{
  private Point start;
  private Point end;

  internal LineSegment2(Point start, Point end)
  {
    this.start = start;
    this.end = end;
  }

  internal void SnapTo(Point target)
  {
    // Only a projection beyond an endpoint moves that endpoint. For segment (0,0)-(10,0) and
    // target (15,3), the projection (15,0) lies 15 from start and 5 from end, so end becomes
    // (15,0).
    Point projection = this.ProjectOnto(target);
    double toStart = PointGeometry.Distance(projection, this.start);
    double toEnd = PointGeometry.Distance(projection, this.end);
    double length = PointGeometry.Distance(this.start, this.end);
    if (toStart > length && toStart > toEnd)
    {
      this.end.X = projection.X;
      this.end.Y = projection.Y;
    }
    else
    {
      if (toEnd <= length || toEnd <= toStart)
        return;
      this.start.X = projection.X;
      this.start.Y = projection.Y;
    }
  }

  internal Point ProjectOnto(Point target)
  {
    // Gives the foot of the perpendicular using integer division, and start and end must differ or
    // the denominator is zero.
    int dx = this.start.X - this.end.X;
    int dy = this.start.Y - this.end.Y;
    int dx2 = dx * dx;
    int dy2 = dy * dy;
    int x = (dy2 * this.start.X + dx2 * target.X + dx * dy * (target.Y - this.start.Y)) / (dx2 + dy2);
    return new Point(x, (dx2 * this.start.Y + dy2 * target.Y + dx * dy * (target.X - this.start.X)) / (dx2 + dy2));
  }
}
