/*
 * Builds GDI+ brushes from a fill description and fills rectangles with them. Fill creates a brush
 * through CreateBrush, which passes alternate as false to CreateBrushPath. Gradient fills are
 * built over a temporary rectangle path, while solid fills use the fore color, or the back color
 * when alternate is set. CreateBrushScaled instead multiplies the fore color's channels, or the
 * gradient, by a factor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BrushFactory
{
    /// <summary>
    /// Fills a rectangle with the brush described by the fill, if any.
    /// </summary>
    public static void Fill(Canvas context, RectangleF rect, FillSpec fill)
    {
        // A fill type of zero draws nothing and creates no brush.
        if (fill.GetFillType() != 0)
        {
            Brush brush = CreateBrush(fill, rect);
            try
            {
                context.FillRectangle(brush, rect);
            }
            finally
            {
                if (brush != null)
                {
                    ((IDisposable)brush).Dispose();
                }
            }
        }
    }

    public static Brush CreateBrush(FillSpec fill, RectangleF rect)
    {
        return CreateBrushPath(fill, rect, false);
    }

    public static Brush CreateBrushPath(FillSpec fill, RectangleF rect, bool alternate)
    {
        Brush brush = null;
        if (fill.IsGradient())
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddRectangle(rect);
                // The brush is built before the using block disposes the path; a factor of 1
                // leaves the gradient unscaled.
                brush = fill.GetGradient().CreateBrush(path, alternate, 1f);
            }
        }
        else if (alternate)
        {
            brush = new SolidBrush(fill.GetBackColor());
        }
        else
        {
            brush = new SolidBrush(fill.GetForeColor());
        }
        return brush;
    }

    public static Brush CreateBrushScaled(FillSpec fill, RectangleF rect, float factor)
    {
        Brush brush = null;
        Color color = default(Color);
        if (fill.IsGradient())
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddRectangle(rect);
                brush = fill.GetGradient().CreateBrush(path, false, factor);
            }
        }
        else
        {
            // Each channel is scaled and truncated, so red 200 with factor 0.5 gives 100; with no
            // alpha passed, the result is opaque.
            color = Color.FromArgb(
                (int)(ByteValidator.GetRed(fill.GetForeColor()) * factor),
                (int)(ByteValidator.GetGreen(fill.GetForeColor()) * factor),
                (int)(ByteValidator.GetBlue(fill.GetForeColor()) * factor));
            // An empty fore color yields Color.Empty whatever the factor.
            if (ByteValidator.IsEmpty(fill.GetForeColor()))
            {
                color = Color.Empty;
            }
            brush = new SolidBrush(color);
        }
        return brush;
    }
}
