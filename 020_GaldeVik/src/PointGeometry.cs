/*
 * Distance helpers plus two tracers over a thresholded image. TraceDown and TraceRight follow a
 * run of pixels that share the origin's below-threshold state, advancing along one axis and
 * sidestepping by one pixel when blocked. They return the last point reached. MatchesState decides
 * every probe and treats points outside the image rectangle as mismatches.
 */
using System;
using System.Drawing;

internal class PointGeometry
{
  internal static double Distance(Point from, Point to)
  {
    int num1 = to.X - from.X;
    int num2 = to.Y - from.Y;
    return Math.Sqrt((num2 * num2 + num1 * num1));
  }

  internal static double Distance(Point2 from, Point2 to)
  {
    double num1 = to.GetXCoordinate() - from.GetXCoordinate();
    double num2 = to.GetYCoordinate() - from.GetYCoordinate();
    return Math.Sqrt(num2 * num2 + num1 * num1);
  }

  /// <summary>
  /// Same as Distance but without the square root, and the result stays an int.
  /// </summary>
  internal static int SquaredDistance(Point from, Point to)
  {
    int num1 = to.X - from.X;
    int num2 = to.Y - from.Y;
    return num2 * num2 + num1 * num1;
  }

  /// <summary>
  /// Only the rectangle's width and height set the bounds, so coordinates are measured from 0,0.
  /// </summary>
  private static bool MatchesState(Point point, bool state, sprᤠ image, int threshold)
  {
    Rectangle rectangle = image.ᜋ();
    int width = rectangle.Width;
    rectangle = image.ᜋ();
    int height = rectangle.Height;
    int x = point.X;
    int y = point.Y;
    if (x >= 0 && x < width && (y >= 0 && y < height))
      return ThresholdChecker.IsBelow(point, image, threshold) == state;
    return false;
  }

  internal static Point TraceDown(Point origin, int step, sprᤠ image, int threshold)
  {
    Point point1 = new Point(origin.X, origin.Y);
    Rectangle rectangle = image.ᜋ();
    int width = rectangle.Width;
    rectangle = image.ᜋ();
    int height = rectangle.Height;
    // The origin's state decides what the whole trace follows.
    bool flag = ThresholdChecker.IsBelow(point1, image, threshold);
    Point point2 = new Point(point1.X, point1.Y + step);
    Point point3 = new Point();
    while (true)
    {
      point2.X = point1.X;
      point2.Y = point1.Y + step;
      point3.X = point1.X;
      point3.Y = point1.Y + step;
      // Straight ahead by step is tried first, and a negative step traces upward.
      if (PointGeometry.MatchesState(point2, flag, image, threshold))
      {
        point1.X = point2.X;
        point1.Y = point2.Y;
        continue;
      }
      // When blocked ahead, it moves diagonally left only if both the diagonal point and the side
      // point (x-1, y) match, so the path never cuts a corner.
      point3.X = point1.X - 1;
      if (PointGeometry.MatchesState(point3, flag, image, threshold))
      {
        point2.X = point1.X - 1;
        point2.Y = point1.Y;
        if (PointGeometry.MatchesState(point2, flag, image, threshold))
        {
          point1.X = point3.X;
          point1.Y = point3.Y;
          continue;
        }
      }
      // Otherwise the same is tried on the right, and if either right probe fails, the trace ends
      // at the current point.
      point3.X = point1.X + 1;
      if (!PointGeometry.MatchesState(point3, flag, image, threshold))
        return point1;
      point2.X = point1.X + 1;
      point2.Y = point1.Y;
      if (!PointGeometry.MatchesState(point2, flag, image, threshold))
        return point1;
      point1.X = point3.X;
      point1.Y = point3.Y;
    }
  }

  internal static Point TraceRight(Point origin, int step, sprᤠ image, int threshold)
  {
    Point point1 = new Point(origin.X, origin.Y);
    Rectangle rectangle = image.ᜋ();
    int width = rectangle.Width;
    rectangle = image.ᜋ();
    int height = rectangle.Height;
    // Mirrors TraceDown with the axes swapped: it advances in X by step and sidesteps up, then
    // down, in Y.
    bool flag = ThresholdChecker.IsBelow(point1, image, threshold);
    Point point2 = new Point(point1.X + step, point1.Y);
    Point point3 = new Point();
    while (true)
    {
      point2.X = point1.X + step;
      point2.Y = point1.Y;
      point3.X = point1.X + step;
      point3.Y = point1.Y;
      if (PointGeometry.MatchesState(point2, flag, image, threshold))
      {
        point1.X = point2.X;
        point1.Y = point2.Y;
        continue;
      }
      point3.Y = point1.Y - 1;
      if (PointGeometry.MatchesState(point3, flag, image, threshold))
      {
        point2.X = point1.X;
        point2.Y = point1.Y - 1;
        if (PointGeometry.MatchesState(point2, flag, image, threshold))
        {
          point1.X = point3.X;
          point1.Y = point3.Y;
          continue;
        }
      }
      point3.Y = point1.Y + 1;
      if (!PointGeometry.MatchesState(point3, flag, image, threshold))
        return point1;
      point2.X = point1.X;
      point2.Y = point1.Y + 1;
      if (!PointGeometry.MatchesState(point2, flag, image, threshold))
        return point1;
      point1.X = point3.X;
      point1.Y = point3.Y;
    }
  }
}
