using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextBlockElement : PositionedNode
{
    static TextBlockElement()
    {
        wnd = ((FontFactory)FontFactory3.xbv()).__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 3), 12f, FontStyle.Regular);
    }

    public FontDescriptor2 Metrics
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

    public override RectangleF GetBounds()
    {
        float width = wng.zal();
        float height = wng.zal();
        for (int index = 0; index < wne.Count; index++)
        {
            string line = (string)wne[index];
            SizeF size = wng.zai(line);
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
