/*
 * Integer rectangle stored as its four edges rather than origin and size, with conversions to and
 * from System.Drawing Rectangle, RectangleF and Size.
 */
using System.Drawing;
using WelriTec.Collections;

internal struct IntRect
{
  public int Left;
  public int Top;
  public int Right;
  public int Bottom;

  public IntRect(int left, int top, int right, int bottom)
  {
    this.Left = left;
    this.Top = top;
    this.Right = right;
    this.Bottom = bottom;
  }

  /// <summary>
  /// Derived, not stored: Left 10 and Right 30 give 20, and the result goes negative if Right lies
  /// left of Left.
  /// </summary>
  public int Width() => this.Right - this.Left;

  public int Height() => this.Bottom - this.Top;

  public Point Location() => new Point(this.Left, this.Top);

  public Size Size() => new Size(this.Width(), this.Height());

  public override string ToString()
  {
    // The format string comes from ColumnCollection.b and receives the location as argument 0 and
    // the size as argument 1.
    return string.Format(ColumnCollection.b("", 18), (object) this.Location(), (object) this.Size());
  }

  public static Rectangle ToRectangle(IntRect rect)
  {
    return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
  }

  public static RectangleF ToRectangleF(IntRect rect)
  {
    return RectangleF.FromLTRB((float) rect.Left, (float) rect.Top, (float) rect.Right, (float) rect.Bottom);
  }

  public static Size ToSize(IntRect rect) => new Size(rect.Right - rect.Left, rect.Bottom - rect.Top);

  /// <summary>
  /// Rectangle's Right and Bottom are X plus Width and Y plus Height, so the size survives the
  /// round trip.
  /// </summary>
  public static IntRect FromRectangle(Rectangle rect)
  {
    return new IntRect()
    {
      Left = rect.Left,
      Right = rect.Right,
      Top = rect.Top,
      Bottom = rect.Bottom
    };
  }
}
