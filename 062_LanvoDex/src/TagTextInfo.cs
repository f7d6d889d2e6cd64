/*
 * Holds one piece of tagged text: its Tags_Type, string, PdfFontBase font and PointF position,
 * each exposed through an unchecked internal read/write property.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

class TagTextInfo
{
    private Tags_Type tagType;
    private string text;
    private PdfFontBase font;
    private PointF location;

    internal Tags_Type TagType
    {
        set { tagType = value; }
        get { return tagType; }
    }

    internal string Text
    {
        set { text = value; }
        get { return text; }
    }

    internal PdfFontBase Font
    {
        set { font = value; }
        get { return font; }
    }

    internal PointF Location
    {
        
        set { location = value; }
        get { return location; }
    }
}
