/// <summary>
/// Renders text as a GraphicsPath painted onto a Canvas: the path is stroked several times in the
/// outline colour, then its interior is filled with either a solid colour or a caller-supplied
/// brush. SetStyle picks the fill source and the stroke width, so it should be called before
/// DrawText when the defaults are not wanted. MeasureText builds the same path but does not paint
/// it. It hands the path to TextPathMetrics and shifts the result by the outline width converted to
/// pixels.
/// </summary>
internal class TextPathPainter : TextEffectBase {
    protected System.Drawing.Color FillColor;
    protected System.Drawing.Color OutlineColor;
    protected int OutlineWidth;
    protected bool Outlined;
    protected System.Drawing.Brush FillBrush;
    protected bool UseSolidColor;

    public TextPathPainter()
    {
        // The defaults give eight stroke passes and a solid fill whose colour stays at its default
        // value until SetStyle supplies one.
        OutlineWidth = 8;
        Outlined = false;
        FillBrush = null;
        UseSolidColor = true;
    }

    public void SetStyle(System.Drawing.Color fillColor, System.Drawing.Color outlineColor, int outlineWidth, bool outlined)
    {
        FillColor = fillColor;
        // Any brush set earlier is kept, but FillPath ignores it while this flag is true.
        UseSolidColor = true;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
        Outlined = outlined;
    }

    public void SetStyle(System.Drawing.Brush fillBrush, System.Drawing.Color outlineColor, int outlineWidth, bool outlined)
    {
        // The brush is only referenced and never disposed here, so the caller owns it and must
        // keep it alive while painting.
        FillBrush = fillBrush;
        UseSolidColor = false;
        OutlineColor = outlineColor;
        OutlineWidth = outlineWidth;
        Outlined = outlined;
    }

    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // The style is cast to int because GraphicsPath.AddString takes the font style as an int.
        path.AddString(text, family, (int)style, emSize, origin, format);
        PaintPath(canvas, path);
        path.Dispose();
        return true;
    }

    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Rectangle layout, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, emSize, layout, format);
        PaintPath(canvas, path);
        path.Dispose();
        return true;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format, ref float x, ref float y)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, emSize, origin, format);
        // The point overload seeds x and y with the origin, whereas the rectangle overload seeds
        // them with the layout's width and height.
        x = origin.X;
        y = origin.Y;
        bool measured = ApplyOutlineOffset(canvas, path, ref x, ref y);
        path.Dispose();
        return measured;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int emSize, string text, System.Drawing.Rectangle layout, System.Drawing.StringFormat format, ref float x, ref float y)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, family, (int)style, emSize, layout, format);
        x = layout.Width;
        y = layout.Height;
        bool measured = ApplyOutlineOffset(canvas, path, ref x, ref y);
        path.Dispose();
        return measured;
    }

    private void PaintPath(Canvas canvas, System.Drawing.Drawing2D.GraphicsPath path)
    {
        // Strokes the path once for each width from 1 up to OutlineWidth, using round joins and
        // disposing each pen right away. With OutlineWidth 3 this draws widths 1, 2 and 3; with
        // zero or less it draws nothing.
        for (int width = 1; width <= OutlineWidth; width++)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(OutlineColor, width);
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            canvas.DrawPath(pen, path);
            pen.Dispose();
        }

        // Filling after the strokes paints the interior over the inner part of the strokes. When
        // Outlined is false the path is filled OutlineWidth times, for example 3 fills for width
        // 3, and not at all if OutlineWidth is below 1.
        if (Outlined)
        {
            FillPath(canvas, path);
        }
        else
        {
            for (int pass = 1; pass <= OutlineWidth; pass++)
            {
                FillPath(canvas, path);
            }
        }
    }

    private void FillPath(Canvas canvas, System.Drawing.Drawing2D.GraphicsPath path)
    {
        if (UseSolidColor)
        {
            // A fresh SolidBrush is made and disposed for each fill, so every repeated pass
            // allocates one.
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(FillColor);
            canvas.FillPath(brush, path);
            brush.Dispose();
        }
        else
        {
            canvas.FillPath(FillBrush, path);
        }
    }

    private bool ApplyOutlineOffset(Canvas canvas, System.Drawing.Drawing2D.GraphicsPath path, ref float x, ref float y)
    {
        // If either TextPathMetrics call fails, the method returns false at once and the outline
        // offset is not added.
        if (!TextPathMetrics.MeasurePathOrigin(canvas, path, ref x, ref y))
        {
            return false;
        }
        float offsetX = 0f;
        float offsetY = 0f;
        if (!TextPathMetrics.ConvertToPixels(canvas, OutlineWidth, 0f, ref offsetX, ref offsetY))
        {
            return false;
        }
        // On success, x grows by the pixel amount that ConvertToPixels derives from OutlineWidth,
        // with 0 passed as the second amount.
        x = x + offsetX;
        y = y + offsetX;
        return true;
    }
}
