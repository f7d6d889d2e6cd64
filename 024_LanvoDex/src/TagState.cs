/*
 * Holds one tag's type, text, font and position as fields with internal getters and setters and no
 * validation. Until they are set, text and font are null and the position is (0,0).
 */
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System.Drawing;
using System.Web;

internal class TagState
{
    private Tags_Type tagType;

    private string text;

    private PdfFontBase font;

    /// <summary>
    /// This is a PointF value, so GetPosition returns a copy, and changing the copy leaves the
    /// stored position unchanged.
    /// </summary>
    private PointF position;

    internal void SetTagType(Tags_Type value)
    {
        this.tagType = value;
    }

    internal Tags_Type GetTagType()
    {
        return this.tagType;
    }

    internal void SetText(string value)
    {
        this.text = value;
    }

    internal string GetText()
    {
        return this.text;
    }

    internal void SetFont(PdfFontBase value)
    {
        this.font = value;
    }

    internal PdfFontBase GetFont()
    {
        return this.font;
    }

    internal void SetPosition(PointF value)
    {
        this.position = value;
    }

    internal PointF GetPosition()
    {
        return this.position;
    }
}
