// The constructor of the page tree's text node 024 MultiLineText that its two shorter constructors chain to (location, text, bounds, wrapped flag, font, wrapped text), written from them and the class's fields.
using System.Drawing;

internal partial class MultiLineText
{
    public MultiLineText(PointF location, string text, SizeF bounds, bool isWrapped, string font, string wrappedText)
    {
        this.Location = location;
        this.text = text;
        this.isWrapped = isWrapped;
        this.wrappedText = wrappedText;
        this.brush = defaultFont;
        this.UpdateSize(bounds);
    }
}
