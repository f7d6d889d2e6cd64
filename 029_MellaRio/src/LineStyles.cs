/*
 * Strokes lines and rectangle outlines on a Canvas using a ByteStream style, and tests whether
 * points fall outside rectangles. The drawing overloads for integer and float geometry all funnel
 * into DrawSegment or DrawStyledSegment. Each of those checks the style's visibility, builds a Pen
 * with CreateStylePen, draws once and disposes the pen. CreateStylePen turns the line format's
 * weight and mode into pen width, dash pattern or hatch fill.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal struct LineStyles
{
    // Methods
    public static void DrawSegment(Canvas context, float x1, float y1, float x2, float y2, ByteStream style)
    {
        // An invisible style returns before a pen is created, so nothing is drawn or allocated.
        if (style.IsVisible())
        {
            using (Pen pen = LineStyles.CreateStylePen(style))
            {
                context.DrawLine(pen, x1, y1, x2, y2);
            }
        }
    }

    public static void DrawLine(Canvas context, PointF start, PointF end, ByteStream style)
    {
        LineStyles.DrawSegment(context, start.X, start.Y, end.X, end.Y, style);
    }

    public static void DrawRectangle(Canvas context, RectangleF rectangle, ByteStream style)
    {
        // Only the rectangle's origin and size are passed along, so the outline comes from those
        // four values.
        LineStyles.DrawStyledSegment(context, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, style);
    }

    public static bool IsPointOutsideRectangle(PointF point, RectangleF rectangle)
    {
        // Points on an edge count as inside. For rectangle (0,0,10,10), point (10,5) gives 10 >
        // Right (10), which is false, so the result is false; (10.5,5) gives true. With a negative
        // width, Right is less than X, so every X value is outside.
        return (point.X < rectangle.X) || (point.X > rectangle.Right) || (point.Y < rectangle.Y) || (point.Y > rectangle.Bottom);
    }

    public static void DrawStyledSegment(Canvas context, float x, float y, float width, float height, ByteStream style)
    {
        if (style.IsVisible())
        {
            using (Pen pen = LineStyles.CreateStylePen(style))
            {
                context.DrawRectangle(pen, x, y, width, height);
            }
        }
    }

    /// <summary>
    /// Returns a new Pen that the caller owns and must dispose; the draw methods here do so with
    /// using blocks.
    /// </summary>
    public static Pen CreateStylePen(ByteStream style)
    {
        // The weight is converted to float so the exact checks against 1, 2 and 3 below match only
        // those whole weights.
        float width = (float)style.GetLineFormat().GetWeight();
        Pen pen = new Pen(style.GetColor(), width);
        switch (style.GetLineFormat().GetMode())
        {
            case ParentMode.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;

            case ParentMode.Dash:
                // GDI+ scales DashPattern entries by pen width: at width 2, {7,4} draws 14-unit
                // dashes with 8-unit gaps. For weights other than 1, 2 or 3, no pattern is
                // assigned here.
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 19f, 5f };
                }
                else if (width == 2f)
                {
                    pen.DashPattern = new float[] { 7f, 4f };
                }
                else if (width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f };
                }
                break;

            case ParentMode.Dot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 3f, 3f };
                }
                else if (width == 2f)
                {
                    pen.DashPattern = new float[] { 2f, 4f };
                }
                else if (width == 3f)
                {
                    pen.DashPattern = new float[] { 2f, 4f };
                }
                break;

            case ParentMode.DashDot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    // Entries alternate dash and gap lengths: a 9 dash, a 6 gap, a 3 dot and a 6
                    // gap, then the cycle repeats.
                    pen.DashPattern = new float[] { 9f, 6f, 3f, 6f };
                }
                else if (width == 2f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f };
                }
                else if (width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f };
                }
                break;

            case ParentMode.DashDotDot:
                pen.DashStyle = DashStyle.Custom;
                if (width == 1f)
                {
                    pen.DashPattern = new float[] { 9f, 3f, 3f, 3f, 3f, 3f };
                }
                else if (width == 2f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f, 2f, 4f };
                }
                else if (width == 3f)
                {
                    pen.DashPattern = new float[] { 7f, 4f, 2f, 4f, 2f, 4f };
                }
                break;

            case ParentMode.DarkGray:
                {
                    // The colour pen built above is replaced here, so it is disposed first. The
                    // hatched pen paints black on white at the given density, and the style's
                    // colour is not used.
                    pen.Dispose();
                    using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent70, Color.Black, Color.White))
                    {
                        pen = new Pen(hatchBrush, width);
                    }
                    break;
                }

            case ParentMode.MediumGray:
                {
                    pen.Dispose();
                    using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.White))
                    {
                        pen = new Pen(hatchBrush, width);
                    }
                    break;
                }

            case ParentMode.LightGray:
                {
                    pen.Dispose();
                    using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent25, Color.Black, Color.White))
                    {
                        pen = new Pen(hatchBrush, width);
                    }
                    break;
                }

            default:
                // Any unlisted mode falls back to a plain solid stroke in the style's colour.
                pen.DashStyle = DashStyle.Solid;
                break;
        }
        return pen;
    }

    public static void DrawLine(Canvas context, Point start, Point end, ByteStream style)
    {
        // Integer points are widened to PointF so that all drawing goes through the single float
        // path.
        LineStyles.DrawLine(context, new PointF(start.X, start.Y), new PointF(end.X, end.Y), style);
    }

    public static void DrawRectangle(Canvas context, Rectangle rectangle, ByteStream style)
    {
        LineStyles.DrawRectangle(context, new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height), style);
    }

    public static bool IsPointInsideRectangle(Point point, Rectangle rectangle)
    {
        // This returns the result of IsPointOutsideRectangle, so it is true when the point lies
        // outside the rectangle.
        return LineStyles.IsPointOutsideRectangle(new PointF(point.X, point.Y), new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
    }

    public static bool IsPointInsideRectangle(PointF point, Rectangle rectangle)
    {
        // Only the rectangle is widened; the float point is passed through unchanged.
        return LineStyles.IsPointOutsideRectangle(point, new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
    }

    public static bool IsPointInsideRectangle(Point point, RectangleF rectangle)
    {
        return LineStyles.IsPointOutsideRectangle(new PointF(point.X, point.Y), rectangle);
    }
}
