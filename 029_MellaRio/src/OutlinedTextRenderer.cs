/*
 * Renders text as a GraphicsPath in three passes: a wide outline pen, a narrower stroke pen over
 * it, then a fill on top. Configure chooses between a solid fill color and a caller-supplied
 * brush, and sets both pen colors and widths. Measuring builds the same path, lets
 * TextPathMetrics.MeasurePathOrigin set the extents, then adds the outline pen width converted by
 * TextPathMetrics.ConvertToPixels. Each draw or measure call creates and disposes its own path,
 * pens and solid brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 109

internal class OutlinedTextRenderer : TextEffectBase
{
    #region  
    
    protected Color FillColor;
    protected Color StrokeColor;
    protected Color OutlineColor;
    protected int StrokeWidth;
    /// <summary>
    /// The outline pen is StrokeWidth + OutlineExtra wide; with the defaults of 2 and 2 it is 4
    /// wide, and since a pen is centred on the path it shows 1 unit beyond the stroke on each side.
    /// </summary>
    protected int OutlineExtra;
    /// <summary>
    /// Used only when UseSolidFill is false; it is never disposed here, so the caller keeps
    /// ownership of it.
    /// </summary>
    protected Brush FillBrush;
    protected bool UseSolidFill;
    
    #endregion

    #region  

    /// <summary>
    /// The three colors keep their default empty value until Configure is called.
    /// </summary>
    public OutlinedTextRenderer()
    {
        StrokeWidth = 2;
        OutlineExtra = 2;
        FillBrush = null;
        UseSolidFill = true;
    }

    #endregion

    #region  
    
    /// <summary>
    /// Leaves any earlier FillBrush in place; setting UseSolidFill makes drawing ignore it.
    /// </summary>
    public void Configure(Color fillColor, Color strokeColor, Color outlineColor,
        int strokeWidth, int outlineExtra)
    {
        FillColor = fillColor;
        UseSolidFill = true;
        StrokeColor = strokeColor;
        OutlineColor = outlineColor;
        StrokeWidth = strokeWidth;
        OutlineExtra = outlineExtra;
    }

    public void Configure(Brush fillBrush, Color strokeColor, Color outlineColor,
        int strokeWidth, int outlineExtra)
    {
        FillBrush = fillBrush;
        UseSolidFill = false;
        StrokeColor = strokeColor;
        OutlineColor = outlineColor;
        StrokeWidth = strokeWidth;
        OutlineExtra = outlineExtra;
    }

    public override bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Point origin, StringFormat format)
    {
        GraphicsPath path;
        Pen outlinePen, strokePen;
        SolidBrush solidBrush;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, origin, format);

        // The outline is drawn first so the narrower stroke covers its centre, and the fill comes
        // last so it covers the inner half of both pens.
        outlinePen = new Pen(OutlineColor, (StrokeWidth + OutlineExtra));
        // Round joins keep sharp glyph corners from producing long miter spikes.
        outlinePen.LineJoin = LineJoin.Round;
        canvas.DrawPath(outlinePen, path);
        outlinePen.Dispose();

        strokePen = new Pen(StrokeColor, StrokeWidth);
        strokePen.LineJoin = LineJoin.Round;
        canvas.DrawPath(strokePen, path);
        strokePen.Dispose();

        // The caller's brush fills the path and is not disposed; the solid branch below creates
        // and frees its own brush on every call.
        if (!UseSolidFill)
        {
            canvas.FillPath(FillBrush, path);
            path.Dispose();
            return true;
        }

        solidBrush = new SolidBrush(FillColor);
        canvas.FillPath(solidBrush, path);
        solidBrush.Dispose();
        path.Dispose();

        return true;
    }

    /// <summary>
    /// Same three passes as the origin overload, with the text laid out inside the rectangle.
    /// </summary>
    public override bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Rectangle layout, StringFormat format)
    {
        GraphicsPath path;
        Pen outlinePen, strokePen;
        SolidBrush solidBrush;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, layout, format);
        
        outlinePen = new Pen(OutlineColor, (StrokeWidth + OutlineExtra));
        outlinePen.LineJoin = LineJoin.Round;
        canvas.DrawPath(outlinePen, path);
        outlinePen.Dispose();
        
        strokePen = new Pen(StrokeColor, StrokeWidth);
        strokePen.LineJoin = LineJoin.Round;
        canvas.DrawPath(strokePen, path);
        strokePen.Dispose();

        if (!UseSolidFill)
        {
            canvas.FillPath(FillBrush, path);
            path.Dispose();
            return true;
        }
        
        solidBrush = new SolidBrush(FillColor);
        canvas.FillPath(solidBrush, path);
        solidBrush.Dispose();
        path.Dispose();
        
        return true;
    }

    public override bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Point origin, StringFormat format,
        ref float extentX, ref float extentY)
    {
        GraphicsPath path;
        bool succeeded;
        float penX, penY;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, origin, format);
        
        // The extents start at the origin and are updated by reference inside MeasurePathOrigin.
        extentX = origin.X;
        extentY = origin.Y;
        
        succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref extentX, ref extentY);
        path.Dispose();

        // Returns false if either measuring or unit conversion fails; if only the conversion
        // fails, the extents already hold the values MeasurePathOrigin set.
        if (succeeded)
        {
            penX = 0.0f;
            penY = 0.0f;
            // Converts the full outline pen width (4 with the defaults) into pixels; penX receives
            // it and is then added to the extents.
            succeeded = TextPathMetrics.ConvertToPixels(canvas, (StrokeWidth + OutlineExtra), 0.0f, ref penX, ref penY);

            if (succeeded)
            {
                extentX += penX;
                extentY += penX;
                return (true);
            }
        }

        return (false);
    }

    public override bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Rectangle layout, StringFormat format,
        ref float extentX, ref float extentY)
    {
        GraphicsPath path;
        bool succeeded;
        float penX, penY;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, layout, format);
        
        // This overload starts the extents from the rectangle's size instead of a position.
        extentX = layout.Width;
        extentY = layout.Height;
        
        succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref extentX, ref extentY);
        path.Dispose();

        if (succeeded)
        {
            penX = 0.0f;
            penY = 0.0f;
            succeeded = TextPathMetrics.ConvertToPixels(canvas, (StrokeWidth + OutlineExtra), 0.0f, ref penX, ref penY);

            if (succeeded)
            {
                extentX += penX;
                extentY += penX;
                return (true);
            }
        }

        return (false);
    }

    #endregion
}
