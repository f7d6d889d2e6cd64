/*
 * Holds the visual settings of a form field widget as a plain mutable record: bounds, fill, stroke
 * and background brushes, border pen and style, line width, rotation, visibility and widget type.
 * Values arrive through one of the constructors or the paired Get and Set methods. Those methods
 * store and return values without checks or conversion, so any validation is up to the code that
 * later reads them.
 */
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Fields;
using LanvoDex.Widget;

internal class FieldAppearance
{
    private PdfBrush fillBrush;
    private PdfBrush strokeBrush;
    private PdfPen borderPen;
    private PdfBorderStyle borderStyle;
    /// <summary>
    /// Is 1 only for the parameterless constructor; both other constructors overwrite it with
    /// whatever they are given, zero or negative included.
    /// </summary>
    private float lineWidth = 1;
    /// <summary>
    /// Stays Empty until set, so a default instance reports a zero-sized rectangle at the origin.
    /// </summary>
    private RectangleF bounds = RectangleF.Empty;
    private PdfBrush backgroundBrush;
    private int rotation;
    private bool hidden;
    /// <summary>
    /// Starts as Null, and only the ten-argument constructor or SetWidgetType changes it.
    /// </summary>
    private PdfFieldWidgetTypes widgetType = PdfFieldWidgetTypes.Null;

    public FieldAppearance() { }

    /// <summary>
    /// Leaves hidden false and widgetType Null, so a field built this way is visible and has no
    /// widget type.
    /// </summary>
    public FieldAppearance(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush backgroundBrush, int rotation)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
        this.borderPen = borderPen;
        this.borderStyle = borderStyle;
        this.lineWidth = lineWidth;
        this.backgroundBrush = backgroundBrush;
        this.rotation = rotation;
    }

    /// <summary>
    /// Sets the same eight values as the shorter constructor, plus visibility and widget type.
    /// </summary>
    public FieldAppearance(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float lineWidth, PdfBrush backgroundBrush, int rotation, bool hidden, PdfFieldWidgetTypes widgetType)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
        this.borderPen = borderPen;
        this.borderStyle = borderStyle;
        this.lineWidth = lineWidth;
        this.backgroundBrush = backgroundBrush;
        this.rotation = rotation;
        this.hidden = hidden;
        this.widgetType = widgetType;
    }

    public PdfBrush GetFillBrush()
    {
        return this.fillBrush;
    }

    public void SetFillBrush(PdfBrush value)
    {
        this.fillBrush = value;
    }

    public PdfBrush GetStrokeBrush()
    {
        return this.strokeBrush;
    }

    public void SetStrokeBrush(PdfBrush value)
    {
        this.strokeBrush = value;
    }

    public PdfPen GetBorderPen()
    {
        return this.borderPen;
    }

    public void SetBorderPen(PdfPen value)
    {
        this.borderPen = value;
    }

    public PdfBorderStyle GetBorderStyle()
    {
        return this.borderStyle;
    }

    public void SetBorderStyle(PdfBorderStyle value)
    {
        this.borderStyle = value;
    }

    public float GetLineWidth()
    {
        return this.lineWidth;
    }

    public void SetLineWidth(float value)
    {
        this.lineWidth = value;
    }

    public RectangleF GetBounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// RectangleF is a struct, so the stored bounds are a copy and later changes to the caller's
    /// variable do not reach this instance.
    /// </summary>
    public void SetBounds(RectangleF value)
    {
        this.bounds = value;
    }

    public PdfBrush GetBackgroundBrush()
    { return this.backgroundBrush; }

    public void SetBackgroundBrush(PdfBrush value) { this.backgroundBrush = value; }

    public int GetRotation()
    {
        return this.rotation;
    }

    /// <summary>
    /// Stored as given, with no range check or normalization.
    /// </summary>
    public void SetRotation(int value)
    {
        this.rotation = value;
    }

    public bool GetHidden()
    {
        return this.hidden;
    }

    public void SetHidden(bool value)
    {
        this.hidden = value;
    }

    public PdfFieldWidgetTypes GetWidgetType()
    {
        return this.widgetType;
    }

    public void SetWidgetType(PdfFieldWidgetTypes value)
    {
        this.widgetType = value;
    }
}
