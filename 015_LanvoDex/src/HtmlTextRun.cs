/*
 * Bundles a text string with its tag type, font and PointF position; each property reads or writes
 * its field with no checks.
 */
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal class HtmlTextRun
{
    internal Tags_Type TagType
    {
        get
        {
            return tagType;
        }
        set
        {
            tagType = value;
        }
    }

    internal string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }

    internal PdfFontBase Font
    {
        get
        {
            return font;
        }
        set
        {
            font = value;
        }
    }

    /// <summary>
    /// PointF is a struct, so the getter returns a copy; change the position by assigning a new
    /// PointF.
    /// </summary>
    internal PointF Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    private Tags_Type tagType;

    private string text;

    private PdfFontBase font;

    private PointF position;
}
