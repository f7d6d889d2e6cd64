/*
 * Represents an axis-aligned rectangle and tests it against other regions for containment,
 * grid-tile overlap count and intersection. Both overlap tests ignore contact of one unit or less
 * in either dimension, so regions that only touch, or share a thin sliver, do not count as
 * overlapping.
 */
using System.Drawing;

internal class LayoutRegion : PdfElement2 {
  private RectangleF bounds;
  private int index = -1;

  internal LayoutRegion(float A_0, float A_1, float A_2, float A_3) {
    bounds.X = A_0;
    bounds.Y = A_1;
    bounds.Width = A_2;
    bounds.Height = A_3;
  }

  internal LayoutRegion(RectangleF A_0) { bounds = A_0; }

  /// <summary>
  /// True when this region lies entirely inside A_0; shared edges still count as inside.
  /// </summary>
  public bool Contains(LayoutRegion A_0) {
    RectangleF other = A_0.bounds;
    if (bounds.X >= other.X && bounds.Y >= other.Y &&
        bounds.Right <= other.Right && bounds.Bottom <= other.Bottom) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Repeats A_0's size as a grid anchored at A_0's origin and counts the cells that overlap this
  /// region; for a 10-wide region and 4-wide tiles, the loop tries columns 0 to 4.
  /// </summary>
  public int CountOverlaps(LayoutRegion A_0) {
    RectangleF tile = A_0.bounds;
    RectangleF cell = default(RectangleF);
    int count = 0;
    for (int column = 0; column < bounds.Width / tile.Width + 2f; ++column) {
      for (int row = 0; row < bounds.Height / tile.Height + 2f; ++row) {
        cell.X = tile.X + tile.Width * column;
        cell.Y = tile.Y + tile.Height * row;
        cell.Width = tile.Width;
        cell.Height = tile.Height;
        if (Overlaps(cell, bounds)) {
          ++count;
        }
        if (cell.Left > bounds.Right && cell.Top > bounds.Bottom) {
          return count;
        }
      }
    }
    return count;
  }

  private static bool Overlaps(RectangleF A_0, RectangleF A_1) {
    A_0.Intersect(A_1);
    SizeF size = A_0.Size;
    if (size.Height > 1.0 && size.Width > 1.0) {
      return true;
    }
    return false;
  }

  public bool IntersectsWith(LayoutRegion A_0) {
    RectangleF other = new RectangleF(A_0.bounds.Location,                                                 A_0.bounds.Size);
    other.Intersect(bounds);
    SizeF size = other.Size;
    if (size.Height > 1.0 && size.Width > 1.0) {
      return true;
    }
    return false;
  }

  public override void Accept(RenderState A_0) {}
}
