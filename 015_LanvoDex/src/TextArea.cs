/*
 * Keeps a text string with its rectangle and converts the rectangle from pixels to points once, in
 * the constructor.
 */
using System.Drawing;
using LanvoDex.Graphics;

internal class TextArea
{
    private RectangleF bounds;

    private string text;

    public TextArea(RectangleF bounds, string text)
    {
        this.bounds = bounds;
        this.text = text;
        ConvertToPoints();
    }

    public RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Unlike the constructor, this applies no pixel-to-point conversion.
    /// </summary>
    public void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    public string GetText()
    {
        return text;
    }

    internal void ConvertToPoints()
    {
        PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
        bounds = pdfUnitConvertor.ConvertFromPixels(bounds, PdfGraphicsUnit.Point);
    }
}
