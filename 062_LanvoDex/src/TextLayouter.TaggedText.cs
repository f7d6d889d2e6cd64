using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

// The name PdfCanvas.DrawString(..., htmlTags) uses for parsing tagged text into runs (text, font,
// position): the HTML text parser.
internal partial class TextLayouter
{
    internal static List<HtmlTextRun> ParseHtml(string html, PointF location, PdfFontBase font)
    {
        return HtmlTextParser.ParseHtml(html, location, font);
    }
}
