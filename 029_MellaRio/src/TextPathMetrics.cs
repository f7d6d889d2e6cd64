/// <summary>
/// Measures GDI+ text paths and converts the results from the canvas page unit into pixels.
/// MeasurePathOrigin and MeasurePathExtent each scan a path's points once for the minimum and
/// maximum X and Y. They fold those bounds into a single width and height, offset by the caller's
/// incoming x and y, and hand them to ConvertToPixels, which writes the answer back into the same
/// ref arguments. Any of the three returns false without touching its outputs when the path has no
/// points or the page unit is World or unrecognised.
/// </summary>
internal class TextPathMetrics
{
    public static bool MeasurePathOrigin(Canvas canvas, System.Drawing.Drawing2D.GraphicsPath path, ref float x, ref float y)
    {
        if (path.PathData.Points.Length <= 0)
        {
            return false;
        }
        // Both bounds start at the first point, so the loop below can begin at index 1 and a
        // single-point path gives a zero-size box.
        float maxX = path.PathData.Points[0].X;
        float maxY = path.PathData.Points[0].Y;
        float minX = path.PathData.Points[0].X;
        float minY = path.PathData.Points[0].Y;
        int count = path.PathData.Points.Length;
        System.Drawing.PointF[] points = path.PathData.Points;
        for (int index = 1; index < count; index++)
        {
            if (points[index].X < minX)
            {
                minX = points[index].X;
            }
            if (points[index].Y < minY)
            {
                minY = points[index].Y;
            }
            if (points[index].X > maxX)
            {
                maxX = points[index].X;
            }
            if (points[index].Y > maxY)
            {
                maxY = points[index].Y;
            }
        }
        // A negative minimum becomes its magnitude so that overhang left of or above zero is added
        // to the extent, while a non-negative minimum adds nothing. For example, X from -2 to 10
        // with x = 3 gives 2 + 10 - 3 = 9.
        if (minX < 0.0f)
        {
            minX = -minX;
        }
        else
        {
            minX = 0.0f;
        }
        if (minY < 0.0f)
        {
            minY = -minY;
        }
        else
        {
            minY = 0.0f;
        }
        // The incoming x and y are subtracted here and then overwritten by the conversion, so
        // callers pass the layout origin in and get a size back.
        return TextPathMetrics.ConvertToPixels(canvas, minX + maxX - x, minY + maxY - y, ref x, ref y);
    }

    /// <summary>
    /// Unlike MeasurePathOrigin, the minimums are used unclamped. For X from -2 to 10 with x = 3,
    /// the sum is -2 + 10 - 3 = 5.
    /// </summary>
    public static bool MeasurePathExtent(Canvas canvas, System.Drawing.Drawing2D.GraphicsPath path, ref float x, ref float y)
    {
        if (path.PathData.Points.Length <= 0)
        {
            return false;
        }
        System.Drawing.PointF[] points = path.PathData.Points;
        float maxX = path.PathData.Points[0].X;
        float maxY = path.PathData.Points[0].Y;
        float minX = path.PathData.Points[0].X;
        float minY = path.PathData.Points[0].Y;
        int count = path.PathData.Points.Length;
        for (int index = 1; index < count; index++)
        {
            if (points[index].X < minX)
            {
                minX = points[index].X;
            }
            if (points[index].Y < minY)
            {
                minY = points[index].Y;
            }
            if (points[index].X > maxX)
            {
                maxX = points[index].X;
            }
            if (points[index].Y > maxY)
            {
                maxY = points[index].Y;
            }
        }
        return TextPathMetrics.ConvertToPixels(canvas, minX + maxX - x, minY + maxY - y, ref x, ref y);
    }

    /// <summary>
    /// On failure pixelX and pixelY are left as they were, so callers must check the result before
    /// reading them.
    /// </summary>
    public static bool ConvertToPixels(Canvas canvas, float x, float y, ref float pixelX, ref float pixelY)
    {
        System.Drawing.GraphicsUnit unit = canvas.PageUnit();
        float pageScale = canvas.PageScale();
        float dpiX = canvas.DpiX();
        switch (unit)
        {
            case System.Drawing.GraphicsUnit.World:
                return false;
            case System.Drawing.GraphicsUnit.Display:
            case System.Drawing.GraphicsUnit.Pixel:
                pixelX = x;
                pixelY = y;
                return true;
            // Point, Document and Millimeter are first scaled to inches by 1/72, 1/300 and 1/25.4,
            // matching the GraphicsUnit definitions. Inch needs no factor, and the result is then
            // multiplied by the canvas values read above.
            case System.Drawing.GraphicsUnit.Point:
                pixelX = 0.013888889f * pageScale * x;
                pixelY = 0.013888889f * dpiX * y;
                return true;
            case System.Drawing.GraphicsUnit.Inch:
                pixelX = pageScale * x;
                pixelY = dpiX * y;
                return true;
            case System.Drawing.GraphicsUnit.Document:
                pixelX = 0.0033333334f * pageScale * x;
                pixelY = 0.0033333334f * dpiX * y;
                return true;
            case System.Drawing.GraphicsUnit.Millimeter:
                pixelX = 0.03937008f * pageScale * x;
                pixelY = 0.03937008f * dpiX * y;
                return true;
            default:
                return false;
        }
    }
}
