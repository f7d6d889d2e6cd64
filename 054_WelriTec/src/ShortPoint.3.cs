/*
 * Point with 16-bit coordinates, converted to and from System.Drawing Point and PointF.
 */
using System.Drawing;

internal struct ShortPoint
{
  public short X;
  public short Y;

  public ShortPoint(short x, short y)
  {
    this.X = x;
    this.Y = y;
  }

  public static Point ToPoint(ShortPoint point) => new Point((int) point.X, (int) point.Y);

  public static PointF ToPointF(ShortPoint point) => new PointF((float) point.X, (float) point.Y);

  /// <summary>
  /// Narrowing casts: in an unchecked context 40000 wraps to -25536, and in FromPointF 2.7
  /// truncates toward zero to 2.
  /// </summary>
  public static ShortPoint FromPoint(Point point) => new ShortPoint((short) point.X, (short) point.Y);

  public static ShortPoint FromPointF(PointF point) => new ShortPoint((short) point.X, (short) point.Y);
}
