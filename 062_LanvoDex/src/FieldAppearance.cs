using System.Drawing;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Fields;

internal class FieldAppearance
{
    private PdfBrush fillBrush;

    private PdfBrush strokeBrush;

    private PdfPen borderPen;

    private PdfBorderStyle borderStyle;

    private PdfBrush textBrush;
    
    private int flags;

    private float opacity = 1F;

    private RectangleF bounds = RectangleF.Empty;


    public FieldAppearance()
    {
    }

    public FieldAppearance(RectangleF bounds, PdfBrush fillBrush, PdfBrush strokeBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float opacity, PdfBrush textBrush, int flags)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
        this.borderPen = borderPen;
        this.borderStyle = borderStyle;
        this.opacity = opacity;
        this.textBrush = textBrush;
        this.flags = flags;
    }

    /// <summary>
    /// The fill brush.
    /// </summary>
    public PdfBrush GetFillBrush()
    {
        return fillBrush;
    }

    /// <summary>
    /// The fill brush.
    /// </summary>
    public void SetFillBrush(PdfBrush value)
    {
        fillBrush = value;
    }

    /// <summary>
    /// The brush to stroke.
    /// </summary>
    public PdfBrush GetStrokeBrush()
    {
        return strokeBrush;
    }

    /// <summary>
    /// The brush to stroke.
    /// </summary>
    public void SetStrokeBrush(PdfBrush value)
    {
        strokeBrush = value;
    }

    /// <summary>
    /// The pen to draw border.
    /// </summary>
    public PdfPen GetBorderPen()
    {
        return borderPen;
    }

    /// <summary>
    /// The pen to draw border.
    /// </summary>
    public void SetBorderPen(PdfPen value)
    {
        borderPen = value;
    }

    /// <summary>
    /// The border style.
    /// </summary>
    public PdfBorderStyle GetBorderStyle()
    {
        return borderStyle;
    }

    /// <summary>
    /// The border style.
    /// </summary>
    public void SetBorderStyle(PdfBorderStyle value)
    {
        borderStyle = value;
    }

    /// <summary>
    /// The opacity.
    /// </summary>
    public float GetOpacity()
    {
        return opacity;
    }

    /// <summary>
    /// The opacity.
    /// </summary>
    public void SetOpacity(float value)
    {
        opacity = value;
    }

    /// <summary>
    /// The field bounds.
    /// </summary>
    public RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// The field bounds.
    /// </summary>
    public void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    /// <summary>
    /// The brush to draw text.
    /// </summary>
    public PdfBrush GetTextBrush()
    {
        return textBrush;
    }

    /// <summary>
    /// The brush to draw text.
    /// </summary>
    public void SetTextBrush(PdfBrush value)
    {
        textBrush = value;
    }

    /// <summary>
    /// The flags value.
    /// </summary>
    public int GetFlags()
    {
        return flags;
    }

    /// <summary>
    /// The flags value.
    /// </summary>
    public void SetFlags(int value)
    {
        flags = value;
    }
}
