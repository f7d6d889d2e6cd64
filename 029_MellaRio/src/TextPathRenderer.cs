/// <summary>
/// Draws text as a filled, outlined GraphicsPath, and in the point overload adds a sheared,
/// squashed shadow. ApplyColorStyle or ApplyBrushStyle must be called first, because they choose
/// between a solid colour and a brush and set the outline and shadow transform that DrawText reads.
/// The public shear, scale and translate properties can then adjust that transform before drawing.
/// MeasureText builds the same path and relies on TextPathMetrics for the pixel size plus the
/// outline width.
/// </summary>
internal class TextPathRenderer : TextEffectBase
{
    protected System.Drawing.Color fillColor;

    protected System.Drawing.Color outlineColor;

    protected int outlineWidth;

    /// <summary>
    /// Used only when usesColorFill is false. No method of this class disposes it, so the caller
    /// keeps ownership of the brush.
    /// </summary>
    protected System.Drawing.Brush fillBrush;

    /// <summary>
    /// Selects between fillColor and fillBrush in every fill step of both DrawText overloads.
    /// </summary>
    protected bool usesColorFill;

    private float shearX;

    private float shearY;

    private float scaleX;

    private float scaleY;

    private float translateX;

    private float translateY;

    public float ShearX
    {
        get { return this.shearX; }
        set { this.shearX = value; }
    }

    public float ShearY
    {
        get { return this.shearY; }
        set { this.shearY = value; }
    }

    public float ScaleX
    {
        get { return this.scaleX; }
        set { this.scaleX = value; }
    }

    public float ScaleY
    {
        get { return this.scaleY; }
        set { this.scaleY = value; }
    }

    public float TranslateX
    {
        get { return this.translateX; }
        set { this.translateX = value; }
    }

    public float TranslateY
    {
        get { return this.translateY; }
        set { this.translateY = value; }
    }

    /// <summary>
    /// Sets a solid colour fill and the shadow transform used by DrawText; the shadow offset
    /// here differs from ApplyBrushStyle.
    /// </summary>
    public void ApplyColorStyle(System.Drawing.Color color, System.Drawing.Color lineColor, int lineWidth)
    {
        this.fillColor = color;
        this.usesColorFill = true;
        this.outlineColor = lineColor;
        this.outlineWidth = lineWidth;
        this.shearX = -1.5f;
        this.shearY = 0.0f;
        this.scaleX = 1f;
        this.scaleY = 0.5f;
        this.translateX = 130f;
        this.translateY = 88f;
    }

    /// <summary>
    /// Stores the brush by reference and sets the same shear and scale as ApplyColorStyle, with a
    /// smaller shadow offset.
    /// </summary>
    public void ApplyBrushStyle(System.Drawing.Brush brush, System.Drawing.Color lineColor, int lineWidth)
    {
        this.fillBrush = brush;
        this.usesColorFill = false;
        this.outlineColor = lineColor;
        this.outlineWidth = lineWidth;
        this.shearX = -1.5f;
        this.shearY = 0.0f;
        this.scaleX = 1f;
        this.scaleY = 0.5f;
        this.translateX = 50f;
        this.translateY = 40f;
    }

    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, fontFamily, ((int)(fontStyle)), ((fontSize)), origin, format);
        // Matrix calls prepend by default, so a point is translated first, then scaled, then
        // sheared. With the colour style, (0,0) goes to (130,88), then (130,44), then x = 130 -
        // 1.5 * 44 = 64, landing at (64,44).
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        matrix.Shear(this.shearX, this.shearY);
        matrix.Scale(this.scaleX, this.scaleY);
        matrix.Translate(this.translateX, this.translateY);
        canvas.MultiplyTransform(matrix);
        matrix.Dispose();
        // The shadow is painted with the same colour or brush as the text itself.
        if (this.usesColorFill)
        {
            System.Drawing.SolidBrush shadowBrush = new System.Drawing.SolidBrush(this.fillColor);
            canvas.FillPath(shadowBrush, path);
            shadowBrush.Dispose();
        }
        else
        {
            canvas.FillPath(this.fillBrush, path);
        }
        // This returns the canvas to the identity transform, so the outline and text draw
        // unshifted. It also discards any transform the caller had set before this call.
        canvas.ResetTransform();
        // Pens from width 1 up to outlineWidth are drawn in turn. A width of zero or less draws no
        // outline. Round joins stop sharp glyph corners from producing long miter spikes.
        for (int width = 1; width <= this.outlineWidth; width++)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(this.outlineColor, ((width)));
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            canvas.DrawPath(pen, path);
            pen.Dispose();
        }
        // The fill is drawn after the outline so it covers the inner half of each pen stroke,
        // leaving only the outer part visible.
        if (this.usesColorFill)
        {
            System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(this.fillColor);
            canvas.FillPath(textBrush, path);
            textBrush.Dispose();
        }
        else
        {
            canvas.FillPath(this.fillBrush, path);
        }
        path.Dispose();
        return true;
    }

    /// <summary>
    /// Like the Point DrawText but lays text out in the rectangle and draws no shadow, so the canvas
    /// transform is left untouched.
    /// </summary>
    public override bool DrawText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, fontFamily, ((int)(fontStyle)), ((fontSize)), bounds, format);
        for (int width = 1; width <= this.outlineWidth; width++)
        {
            System.Drawing.Pen pen = new System.Drawing.Pen(this.outlineColor, ((width)));
            pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            canvas.DrawPath(pen, path);
            pen.Dispose();
        }
        if (this.usesColorFill)
        {
            System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(this.fillColor);
            canvas.FillPath(textBrush, path);
            textBrush.Dispose();
        }
        else
        {
            canvas.FillPath(this.fillBrush, path);
        }
        path.Dispose();
        return true;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, System.Drawing.Point origin, System.Drawing.StringFormat format, ref float width, ref float height)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, fontFamily, ((int)(fontStyle)), ((fontSize)), origin, format);
        // The origin seeds width and height so that MeasurePathOrigin subtracts it from the path
        // bounds and returns a size relative to where the text starts.
        width = origin.X;
        height = origin.Y;
        bool succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref width, ref height);
        // The path is disposed before the result is checked, so it is released on the failure
        // return too.
        path.Dispose();
        if (!succeeded)
        {
            return false;
        }
        float outlineX = 0.0f;
        float outlineY = 0.0f;
        // The outline width is converted as an x value with y set to 0. Every successful unit maps
        // 0 to 0, so outlineY stays 0 and outlineX carries the pen size for both dimensions.
        succeeded = TextPathMetrics.ConvertToPixels(canvas, ((this.outlineWidth)), 0.0f, ref outlineX, ref outlineY);
        if (!succeeded)
        {
            return false;
        }
        width = width + outlineX;
        height = height + outlineX;
        return true;
    }

    public override bool MeasureText(Canvas canvas, System.Drawing.FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format, ref float width, ref float height)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddString(text, fontFamily, ((int)(fontStyle)), ((fontSize)), bounds, format);
        // The rectangle's width and height, not its position, are what get subtracted from the
        // path bounds in MeasurePathOrigin.
        width = ((bounds.Width));
        height = ((bounds.Height));
        bool succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref width, ref height);
        path.Dispose();
        if (!succeeded)
        {
            return false;
        }
        float outlineX = 0.0f;
        float outlineY = 0.0f;
        succeeded = TextPathMetrics.ConvertToPixels(canvas, ((this.outlineWidth)), 0.0f, ref outlineX, ref outlineY);
        if (!succeeded)
        {
            return false;
        }
        // As in the point overload, the converted outline width is added to both dimensions.
        width = width + outlineX;
        height = height + outlineX;
        return true;
    }
}
