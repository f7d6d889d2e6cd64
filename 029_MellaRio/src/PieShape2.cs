/// <summary>
/// Draws a pie or arc outline under anti-aliasing, then restores the previous smoothing mode and
/// calls the base method. A fill pass and an outline pass are each skipped by their own style flag.
/// Both passes read the same one or two adjustment values through ReadAdjustments and turn them
/// into a GDI+ start angle and sweep through GetAngles and ToDegrees. When neither value is
/// positive, both fall back to the fixed quarter from 270°: the fill closes it to the centre, while
/// the outline is only the arc.
/// </summary>
internal class PieShape2 : ShapeBase
{
    internal PieShape2(Canvas context, float x, float y, ShapeStyle style) : base(context, x, y, style) {}

    internal override void __n5feceb66ffc86f38d952786c()
    {
        System.Drawing.Drawing2D.SmoothingMode oldMode = Canvas.__nb17ef6d19c7a5b1ee83b907c();
        Canvas.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        var bounds = new System.Drawing.RectangleF(ilg, ilh, ShapeContext.acxm().Width, ShapeContext.acxm().Height);
        // The pen is created up front even when the outline pass below is skipped.
        var pen = BrushFactory2.afrz(ShapeContext.acxo());
        float start;
        float end;
        float startAngle;
        float sweepAngle;
        if (!ShapeContext.acxn().auba())
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            ReadAdjustments(out start, out end);
            // With no positive start or end adjustment the default is the upper-right quarter, closed
            // back to the centre so the fill forms a quarter wedge.
            if (start <= 0f && end <= 0f)
            {
                graphicsPath.AddArc(bounds, 270f, 90f);
                graphicsPath.AddLine(ilg + bounds.Width, ilh + bounds.Height / 2f, ilg + bounds.Width / 2f, ilh + bounds.Height / 2f);
                graphicsPath.AddLine(ilg + bounds.Width / 2f, ilh + bounds.Height / 2f, ilg + bounds.Width / 2f, ilh);
            }
            else
            {
                GetAngles(start, end, out startAngle, out sweepAngle);
                // AddPie is given an integer Rectangle, so the cast drops the fractional part of
                // position and size for the fill, while the outline arc keeps the float bounds.
                var pieBounds = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                graphicsPath.AddPie(pieBounds, startAngle, sweepAngle);
            }
            var graphicsBrush = BrushFactory2.afrz(ShapeContext.acxn(), graphicsPath);
            Canvas.__n5feceb66ffc86f38d952786c(graphicsBrush, graphicsPath);
        }
        if (!ShapeContext.acxo().aapb())
        {
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            ReadAdjustments(out start, out end);
            // Unlike the fill, the outline path is left open, so no radial lines to the centre are
            // drawn.
            if (start <= 0f && end <= 0f)
            {
                path.AddArc(bounds, 270f, 90f);
            }
            else
            {
                GetAngles(start, end, out startAngle, out sweepAngle);
                path.AddArc(bounds, startAngle, sweepAngle);
            }
            Canvas.__n5feceb66ffc86f38d952786c(pen, path);
        }
        Canvas.__n5feceb66ffc86f38d952786c(oldMode);
        base.__n6b86b273ff34fce19d6b804e();
    }

    /// <summary>
    /// Both values stay 0 when no adjustments exist. A list holding a single value leaves the
    /// second at 0.
    /// </summary>
    private void ReadAdjustments(out float start, out float end)
    {
        start = 0f;
        end = 0f;
        if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0)
        {
            start = System.Convert.ToSingle(ShapeContext.acwr.lop[0]);
            // Entries past the second are ignored, and each entry read goes through
            // Convert.ToSingle.
            end = ShapeContext.acwr.lop.Count > 1 ? System.Convert.ToSingle(ShapeContext.acwr.lop[1]) : 0f;
        }
    }

    private static void GetAngles(float start, float end, out float startAngle, out float sweepAngle)
    {
        startAngle = ToDegrees(start);
        float endAngle = ToDegrees(end);
        // Equal angles give a sweep of 0.
        sweepAngle = endAngle - startAngle;
        // An end that wraps past the start gives a negative difference, so it is
        // turned into the remaining positive sweep. For example, 300° to 30° gives 360 - 270 = 90.
        if (endAngle - startAngle < 0f)
        {
            sweepAngle = 360f - System.Math.Abs(endAngle - startAngle);
        }
    }

    private static float ToDegrees(float value)
    {
        // Every branch reduces to value / 60000, so 2700000 gives 45° and 16200000 gives 270°. The
        // ranges only decide whether a value is accepted: negatives and values above 21600000
        // return 0.
        if (value >= 0f && value <= 5400000f)
        {
            return value / 5400000f * 90f;
        }
        if (value >= 5400000f && value <= 10800000f)
        {
            return value / 10800000f * 180f;
        }
        if (value >= 10800000f && value <= 16200000f)
        {
            return value / 16200000f * 270f;
        }
        if (value >= 16200000f && value <= 21600000f)
        {
            return value / 21600000f * 360f;
        }
        return 0f;
    }

    /// <summary>
    /// True when start and end lie in one 5400000-wide band of the 0 to 21600000 range. A value on
    /// a band edge counts for both neighbouring bands, and anything outside the range returns
    /// false.
    /// </summary>
    private static bool InSameQuadrant(float start, float end)
    {
        for (int quadrant = 0; quadrant < 4; quadrant++)
        {
            float low = quadrant * 5400000f;
            float high = low + 5400000f;
            if (start >= low && start <= high && end >= low && end <= high)
            {
                return true;
            }
        }
        return false;
    }
}
