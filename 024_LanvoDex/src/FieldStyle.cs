/*
 * Holds the appearance settings of a form field widget: its bounds, fill, stroke and shadow
 * brushes, pen, border style, line width, rotation, hidden flag and widget type. Every property
 * reads or writes its backing field directly, with no checks. The parameterless constructor keeps
 * the field defaults. The eight-argument constructor sets everything except the hidden flag and
 * widget type, and the ten-argument one sets all of them.
 */
using System.Drawing;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

internal class FieldStyle
{
    private PdfBrush fillBrush;

    private PdfBrush strokeBrush;

    /// <summary>
    /// Only an instance made with the parameterless constructor keeps this width of 1, because both
    /// other constructors overwrite it.
    /// </summary>
    private float lineWidth = 1f;

    private PdfPen pen;

    private PdfBorderStyle borderStyle;

    /// <summary>
    /// RectangleF.Empty has a zero origin and zero size, so a style built without bounds occupies
    /// no area until Bounds is set.
    /// </summary>
    private RectangleF bounds = RectangleF.Empty;

    private PdfBrush shadowBrush;

    private int rotation;

    private bool isHidden;

    /// <summary>
    /// This stays Null, and isHidden stays false, unless the ten-argument constructor or the
    /// setters change them.
    /// </summary>
    private PdfFieldWidgetTypes widgetType = PdfFieldWidgetTypes.Null;

    public FieldStyle()
    {
    }

    /// <summary>
    /// Leaves isHidden false and widgetType Null; use the longer overload or the setters to give
    /// them values.
    /// </summary>
    public FieldStyle(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen pen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush shadowBrush, int rotation)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
        this.pen = pen;
        this.borderStyle = borderStyle;
        this.lineWidth = lineWidth;
        this.shadowBrush = shadowBrush;
        this.rotation = rotation;
    }

    public FieldStyle(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen pen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush shadowBrush, int rotation, bool isHidden, PdfFieldWidgetTypes widgetType)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
        this.pen = pen;
        this.borderStyle = borderStyle;
        this.lineWidth = lineWidth;
        this.shadowBrush = shadowBrush;
        this.rotation = rotation;
        this.isHidden = isHidden;
        this.widgetType = widgetType;
    }

    public PdfBrush FillBrush
    {
        get { return fillBrush; }
        set { fillBrush = value; }
    }

    public PdfBrush StrokeBrush
    {
        get { return strokeBrush; }
        set { strokeBrush = value; }
    }

    public PdfPen Pen
    {
        get { return pen; }
        set { pen = value; }
    }

    public PdfBorderStyle BorderStyle
    {
        get { return borderStyle; }
        set { borderStyle = value; }
    }

    /// <summary>
    /// Any float is stored as given, including zero or negative widths.
    /// </summary>
    public float LineWidth
    {
        get { return lineWidth; }
        set { lineWidth = value; }
    }

    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    public PdfBrush ShadowBrush
    {
        get { return shadowBrush; }
        set { shadowBrush = value; }
    }

    /// <summary>
    /// The value is kept as passed, with no reduction to a range such as 0 to 359.
    /// </summary>
    public int Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public PdfFieldWidgetTypes WidgetType
    {
        get { return widgetType; }
        set { widgetType = value; }
    }
}
