using LanvoDex.Graphics;
using LanvoDex.Fields;

/// <summary> Holds the brushes, pen, border and bounds used to paint a field. </summary>
internal class FieldPaintContext
{
    private PdfBrush fillBrush;
    private PdfBrush borderBrush;
    private PdfPen borderPen;
    private PdfBorderStyle borderStyle;

    private float borderWidth = 1f;

    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

    private PdfBrush textBrush;
    private int rotation;


    /// <summary> Initializes a new instance of the class. </summary>
    public FieldPaintContext()
    {
    }


    /// <summary> Initializes a new instance of the <see cref="T:FieldPaintContext"/> class.
    /// 	</summary>
    /// <param name="bounds"> </param>
    /// <param name="fillBrush"> </param>
    /// <param name="borderBrush"> </param>
    /// <param name="borderPen"> </param>
    /// <param name="borderStyle"> </param>
    /// <param name="borderWidth"> </param>
    /// <param name="textBrush"> </param>
    /// <param name="rotation"> </param>
    public FieldPaintContext(System.Drawing.RectangleF bounds, PdfBrush fillBrush, PdfBrush borderBrush, PdfPen borderPen, PdfBorderStyle borderStyle, float borderWidth, PdfBrush textBrush, int rotation)
    {
        this.bounds = bounds;
        this.fillBrush = fillBrush;
        this.borderBrush = borderBrush;
        this.borderPen = borderPen;
        this.borderStyle = borderStyle;
        this.borderWidth = borderWidth;
        this.textBrush = textBrush;
        this.rotation = rotation;
    }

    public PdfBrush GetFillBrush()
    {
        return fillBrush;
    }

    public void SetFillBrush(PdfBrush value)
    {
        fillBrush = value;
    }

    public PdfBrush GetBorderBrush()
    {
        return borderBrush;
    }

    public void SetBorderBrush(PdfBrush value)
    {
        borderBrush = value;
    }

    public PdfPen GetBorderPen()
    {
        return borderPen;
    }

    public void SetBorderPen(PdfPen value)
    {
        borderPen = value;
    }

    public PdfBorderStyle GetBorderStyle()
    {
        return borderStyle;
    }

    public void SetBorderStyle(PdfBorderStyle value)
    {
        borderStyle = value;
    }

    public float GetBorderWidth()
    {
        return borderWidth;
    }

    public void SetBorderWidth(float value)
    {
        borderWidth = value;
    }

    public System.Drawing.RectangleF GetBounds()
    {
        return bounds;
    }

    public void SetBounds(System.Drawing.RectangleF value)
    {
        bounds = value;
    }

    public PdfBrush GetTextBrush()
    {
        return textBrush;
    }

    public void SetTextBrush(PdfBrush value)
    {
        textBrush = value;
    }

    public int GetRotation()
    {
        return rotation;
    }

    public void SetRotation(int value)
    {
        rotation = value;
    }
}
