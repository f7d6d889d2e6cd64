/*
 * Holds one positioned piece of text with its tag and font, as plain settable properties.
 */
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System.Drawing;

internal class TextRun2
{
    internal Tags_Type Tag
    {
        get;
        set;
    }

    internal string Text
    {
        get;
        set;
    }

    internal PdfFontBase Font
    {
        get;
        set;
    }

    internal PointF Position
    {
        get;
        set;
    }
}
