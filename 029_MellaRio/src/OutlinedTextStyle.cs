/// <summary>
/// Draws text as an outlined glyph path. The string becomes a GraphicsPath, which is stroked
/// several times in outlineColor with pens from width 1 up to outlineWidth and then filled on top
/// with either a solid fillColor or a brush the caller supplies. The SetStyle overloads choose
/// between these two fills and set the outline; a new instance starts with width 2 and a solid
/// fill. Each DrawText and MeasureText pair differs only in placing the path at a point or in a
/// layout rectangle. MeasureText widens the path's measured result by outlineWidth, converted
/// through TextPathMetrics.
/// </summary>
internal class OutlinedTextStyle : TextEffectBase
{
    protected System.Drawing.Color fillColor;
    protected System.Drawing.Color outlineColor;
    protected int outlineWidth;
    protected System.Drawing.Brush fillBrush;
    protected bool useSolidFill;

    public OutlinedTextStyle()
    {
        outlineWidth = 2;
        fillBrush = null;
        useSolidFill = true;
    }

    public void SetStyle(System.Drawing.Color fill, System.Drawing.Color outline, int width)
    {
        fillColor = fill;
        useSolidFill = true;
        outlineColor = outline;
        outlineWidth = width;
    }

    public void SetStyle(System.Drawing.Brush brush, System.Drawing.Color outline, int width)
    {
        fillBrush = brush;
        useSolidFill = false;
        outlineColor = outline;
        outlineWidth = width;
    }

    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Point origin, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, size, origin, format);

        // Each pass draws at the next width, so the widest stroke is outlineWidth: a width of 2
        // gives strokes of 1 and 2, and a width of 0 or less draws no outline at all.
        for (int pen_width = 1; pen_width <= outlineWidth; pen_width++)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor, pen_width);
            // Round joins keep glyph corners from turning into sharp spikes as the pen widens.
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            canvas.DrawPath(pen, path);
            pen.Dispose();
        }

        // The fill comes last so it covers the inner half of the strokes, which are centered on
        // the path, leaving the outline visible only outside the glyphs.
        if (useSolidFill)
        {
            System.Drawing.Brush solidBrush = new System.Drawing.SolidBrush(fillColor);
            canvas.FillPath(solidBrush, path);
            solidBrush.Dispose();
        }
        else
        {
            // fillBrush comes from the caller and is not disposed here, unlike the temporary solid
            // brush.
            canvas.FillPath(fillBrush, path);
        }
        path.Dispose();
        return true;
    }

    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Rectangle layout, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, size, layout, format);

        for (int pen_width = 1; pen_width <= outlineWidth; pen_width++)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(outlineColor, pen_width);
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            canvas.DrawPath(pen, path);
            pen.Dispose();
        }

        if (useSolidFill)
        {
            System.Drawing.Brush solidBrush = new System.Drawing.SolidBrush(fillColor);
            canvas.FillPath(solidBrush, path);
            solidBrush.Dispose();
        }
        else
        {
            canvas.FillPath(fillBrush, path);
        }
        path.Dispose();
        return true;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Point origin, System.Drawing.StringFormat format, ref float resultX, ref float resultY)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, size, origin, format);
        // The result starts at the origin and is passed by reference to MeasurePathOrigin, which
        // updates it from the path.
        resultX = origin.X;
        resultY = origin.Y;

        bool calculation_result = TextPathMetrics.MeasurePathOrigin(canvas, path, ref resultX, ref resultY);
        // The path is released before the result is checked, so it is freed on both success and
        // failure.
        path.Dispose();
        if (!calculation_result)
        {
            return false;
        }

        float point_x = 0f;
        float point_y = 0f;
        // outlineWidth is converted to pixels and its x amount is added to both results; if either
        // helper fails, false is returned without that addition.
        calculation_result = TextPathMetrics.ConvertToPixels(canvas, outlineWidth, 0f, ref point_x, ref point_y);
        if (!calculation_result)
        {
            return false;
        }

        resultX = resultX + point_x;
        resultY = resultY + point_x;
        return true;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Rectangle layout, System.Drawing.StringFormat format, ref float resultX, ref float resultY)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, size, layout, format);
        // This overload seeds the result with the layout size instead of a point before
        // MeasurePathOrigin updates it.
        resultX = layout.Width;
        resultY = layout.Height;

        bool calculation_result = TextPathMetrics.MeasurePathOrigin(canvas, path, ref resultX, ref resultY);
        path.Dispose();
        if (!calculation_result)
        {
            return false;
        }

        float point_x = 0f;
        float point_y = 0f;
        calculation_result = TextPathMetrics.ConvertToPixels(canvas, outlineWidth, 0f, ref point_x, ref point_y);
        if (!calculation_result)
        {
            return false;
        }

        resultX = resultX + point_x;
        resultY = resultY + point_x;
        return true;
    }
}
