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

  /// <summary>
  /// Moves an endpoint to the target's projection only when the projection lies beyond that
  /// endpoint, extending the segment and never shrinking it.
  /// </summary>
  internal void SnapTo(Point target)
  {
    Point point = this.ProjectOnto(target);
    double num1 = PointGeometry.Distance(point, this.start);
    double num2 = PointGeometry.Distance(point, this.end);
    double num3 = PointGeometry.Distance(this.start, this.end);
    if (num1 > num3 && num1 > num2)
    {
      this.end.X = point.X;
      this.end.Y = point.Y;
    }
    else
    {
      if (num2 <= num3 || num2 <= num1)
        return;
      this.start.X = point.X;
      this.start.Y = point.Y;
    }
  }

  /// <summary>
  /// Integer projection onto the infinite line through start and end; the division truncates, and
  /// equal endpoints divide by zero.
  /// </summary>
  internal Point ProjectOnto(Point target)
  {
    int num1 = this.start.X - this.end.X;
    int num2 = this.start.Y - this.end.Y;
    int num3 = num1 * num1;
    int num4 = num2 * num2;
    int x = (num4 * this.start.X + num3 * target.X + num1 * num2 * (target.Y - this.start.Y)) / (num3 + num4);
    return new Point(x, (num3 * this.start.Y + num4 * target.Y + num1 * num2 * (target.X - this.start.X)) / (num3 + num4));
  }
}
