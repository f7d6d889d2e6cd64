internal partial class TextPainter : TextEffectBase
{
    /// <summary>
    /// Used only while UseSolidFill is true.
    /// </summary>
    protected System.Drawing.Color FillColor;

    protected System.Drawing.Color OutlineColor;

    protected int OutlineWidth;

    /// <summary>
    /// A brush supplied by the caller and used while UseSolidFill is false. DrawText fills with it
    /// but never disposes it, so the caller keeps ownership.
    /// </summary>
    protected System.Drawing.Brush FillBrush = null;

    /// <summary>
    /// Selects FillColor or FillBrush. SetSolidPaint and SetBrushPaint each set it, and the last
    /// call wins.
    /// </summary>
    protected bool UseSolidFill = true;

    /// <summary>
    /// Starts in solid mode with a 2-unit outline and no brush. FillColor keeps its default value
    /// until SetSolidPaint is called.
    /// </summary>
    public TextPainter()
    {
        OutlineWidth = 2;
        FillBrush = null;
        UseSolidFill = true;
    }

    /// <summary>
    /// Switches to solid fill. Any earlier FillBrush stays assigned but is ignored in this mode.
    /// </summary>
    public void SetSolidPaint(System.Drawing.Color fillColor, System.Drawing.Color outlineColor, int outlineWidth)
    {
        FillColor = fillColor;
        UseSolidFill = true;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
    }

    public void SetBrushPaint(System.Drawing.Brush fillBrush, System.Drawing.Color outlineColor, int outlineWidth)
    {
        FillBrush = fillBrush;
        UseSolidFill = false;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
    }

    /// <summary>
    /// Turns the text into a glyph path at origin, strokes it, then fills it. The pen is centred on
    /// the path, so the later fill covers the inner half of the stroke and only the outer half of
    /// the outline stays visible. Always returns true.
    /// </summary>
    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);
        System.Drawing.Pen pen = new System.Drawing.Pen(OutlineColor, OutlineWidth);
        // Round joins stop sharp glyph corners from growing long miter spikes at wide outline
        // widths.
        pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        canvas.DrawPath(pen, graphicsPath);
        pen.Dispose();
        if (UseSolidFill)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(FillColor);
            canvas.FillPath(brush, graphicsPath);
            brush.Dispose();
        }
        else
        {
            canvas.FillPath(FillBrush, graphicsPath);
        }
        graphicsPath.Dispose();
        return true;
    }

    /// <summary>
    /// Follows the same stroke-then-fill order as the origin overload, but AddString lays the text
    /// out inside layoutRect, so format can wrap and align it there.
    /// </summary>
    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int emSize, string text, System.Drawing.Rectangle layoutRect, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddString(text, fontFamily, (int)fontStyle, emSize, layoutRect, format);
        System.Drawing.Pen pen = new System.Drawing.Pen(OutlineColor, OutlineWidth);
        pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
        canvas.DrawPath(pen, graphicsPath);
        pen.Dispose();
        if (UseSolidFill)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(FillColor);
            canvas.FillPath(brush, graphicsPath);
            brush.Dispose();
        }
        else
        {
            canvas.FillPath(FillBrush, graphicsPath);
        }
        graphicsPath.Dispose();
        return true;
    }

    /// <summary>
    /// Seeds width and height with the origin coordinates, which MeasurePathOrigin then updates by
    /// reference for the text's path.
    /// </summary>
    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format, ref float width, ref float height)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddString(text, fontFamily, (int)fontStyle, emSize, origin, format);
        width = origin.X;
        height = origin.Y;
        bool measured = TextPathMetrics.MeasurePathOrigin(canvas, graphicsPath, ref width, ref height);
        graphicsPath.Dispose();
        if (measured)
        {
            float outline = 0f;
            float unused = 0f;
            // Adds the full outline width once to each dimension, since half of the pen reaches
            // past each side of the glyphs. If the conversion yields 2, a 100 by 20 result becomes
            // 102 by 22.
            if (TextPathMetrics.ConvertToPixels(canvas, OutlineWidth, 0f, ref outline, ref unused))
            {
                width += outline;
                height += outline;
                return true;
            }
            // Returns false if either helper fails. Width and height may already hold partly
            // updated values in that case.
            return false;
        }
        return false;
    }

    /// <summary>
    /// Differs from the origin overload only in seeding width and height with the layout
    /// rectangle's size instead of its origin.
    /// </summary>
    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int emSize, string text, System.Drawing.Rectangle layoutRect, System.Drawing.StringFormat format, ref float width, ref float height)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddString(text, fontFamily, (int)fontStyle, emSize, layoutRect, format);
        width = layoutRect.Width;
        height = layoutRect.Height;
        bool measured = TextPathMetrics.MeasurePathOrigin(canvas, graphicsPath, ref width, ref height);
        graphicsPath.Dispose();
        if (measured)
        {
            float outline = 0f;
            float unused = 0f;
            if (TextPathMetrics.ConvertToPixels(canvas, OutlineWidth, 0f, ref outline, ref unused))
            {
                width += outline;
                height += outline;
                return true;
            }
            return false;
        }
        return false;
    }
}
