/*
 * A text element whose bounds grow to fit its widest and tallest lines, and which hands itself to
 * an ExportState visitor.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextBlockElement : PositionedNode
{
    static TextBlockElement()
    {
        // Runs once for the type, so every instance shares the font in wnd.
        wnd = ((FontFactory)FontFactory3.GetInstance()).CreateFont(PdfNamedAction.b("", 3), 12f, FontStyle.Regular);
    }

    public ScaledFont Metrics
    {
        get { return wng; }
        set { wng = value; }
    }

    public ArrayList Lines
    {
        get { return wne; }
    }

    public int LineCount
    {
        get { return wnf; }
    }

    /// <summary>
    /// The font size is the minimum for both dimensions, and 3.5 is added to the width. With size
    /// 12 and lines measuring 40x14 and 60x10, the bounds are 63.5 by 14; with no lines they are
    /// 15.5 by 12.
    /// </summary>
    public override RectangleF GetBounds()
    {
        float width = wng.Size;
        float height = wng.Size;
        for (int index = 0; index < wne.Count; index++)
        {
            string line = (string)wne[index];
            SizeF size = wng.MeasureText(line);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        return new RectangleF(ltv(), new SizeF(width + 3.5f, height));
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
