/*
 * Builds GDI+ brushes from a TileStyle and fills rectangles with them. FillRectangle uses the
 * two-argument CreateBrush and disposes the brush it made. The CreateBrush overloads choose
 * between two kinds of brush: when ShowsFill is set, the style's renderer builds a brush over a
 * rectangle path of the bounds; otherwise a solid brush is made from a style colour. Whoever calls
 * CreateBrush directly owns the returned brush and must dispose it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
internal struct BrushFactory3
{
    public static void FillRectangle(Canvas canvas, System.Drawing.RectangleF bounds, TileStyle style)
    {
        System.Drawing.Brush brush = null;
        // A Mode of 0 skips the fill entirely, so no brush is created or disposed.
        if (style.Mode != 0)
        {
            try
            {
                brush = CreateBrush(style, bounds);
                canvas.FillRectangle(brush, bounds);
            }
            finally
            {
                // The brush is still null here if CreateBrush threw, so the check keeps finally
                // from masking that exception.
                if (brush != null)
                {
                    brush.Dispose();
                }
            }
        }
    }

    public static System.Drawing.Brush CreateBrush(TileStyle style, System.Drawing.RectangleF bounds)
    {
        // Passing primary as false means that, in the solid case, the brush uses PrimaryColor.
        return CreateBrush(style, bounds, false);
    }

    public static System.Drawing.Brush CreateBrush(TileStyle style, System.Drawing.RectangleF bounds, bool primary)
    {
        System.Drawing.Brush brush = null;
        System.Drawing.Drawing2D.GraphicsPath path;

        if (style.ShowsFill)
        {
            path = new GraphicsPath();
            path.AddRectangle(bounds);
            // The renderer receives a factor of 1, so this overload never scales the colour.
            brush = style.GetRenderer().CreateBrush(path, primary, 1);
        }
        else
        {
            // When primary is true the solid brush takes SecondaryColor; when it is false it takes
            // PrimaryColor.
            if (primary)
            {
                brush = new System.Drawing.SolidBrush(style.SecondaryColor);
            }
            else
            {
                brush = new SolidBrush(style.PrimaryColor);
            }
        }

        return brush;
    }

    public static System.Drawing.Brush CreateBrush(TileStyle style, System.Drawing.RectangleF bounds, float factor)
    {
        System.Drawing.Brush brush = null;
        System.Drawing.Drawing2D.GraphicsPath path;
        System.Drawing.Color color = new Color();
        if (style.ShowsFill)
        {
            path = new GraphicsPath();

            path.AddRectangle(bounds);

            brush = style.GetRenderer().CreateBrush(path, false, factor);
            return brush;
        }
        // Each channel is multiplied by factor and truncated; for example, red 200 with factor 0.5
        // gives 100. The three-argument FromArgb makes the colour opaque, and it accepts only
        // channels from 0 to 255.
        color = Color.FromArgb((int)(ColorHelper.GetRed(style.PrimaryColor) * factor), (int)(ColorHelper.GetGreen(style.PrimaryColor) * factor), (int)(ColorHelper.GetBlue(style.PrimaryColor) * factor));
        // An empty PrimaryColor overrides the scaled result, so the brush is painted with
        // Color.Empty.
        if (ColorHelper.IsEmptyColor(style.PrimaryColor))
        {
            color = Color.Empty;
        }
        brush = new System.Drawing.SolidBrush(color);

        return brush;
    }
}
