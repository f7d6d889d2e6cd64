// Rest of ShapeStyle5 (src/ShapeStyle5.cs), written from its callers: the text margins the
// converter sets (ImageRecordFactory.FillStyle: SetMargins) and the label renderers read (GetMargins; twin Shape's
// insets, ShapeRenderer4.DrawLabel), and the hashed names the preset renderers and PointGeometry use for
// ShapeStyle5's own members.
using System.Drawing;

internal partial class ShapeStyle5
{
    // The text margins, in pixels, from the drawing's text frame.
    private Margins textMargins;

    internal void SetMargins(Margins value)
    {
        textMargins = value;
    }

    internal Margins GetMargins()
    {
        return textMargins;
    }

    internal Margins aorv()
    {
        return textMargins;
    }

    // The group this shape belongs to (null for a top-level shape).
    internal ShapeStyle5 aorc
    {
        get { return parent; }
    }

    // Set on the children of a group (the converter sets it before filling a child).
    internal bool aord
    {
        get { return swapOnRotation; }
    }

    internal void aors(Canvas canvas, bool align)
    {
        Render(canvas, align);
    }

    internal ItemList aoru()
    {
        return Container;
    }

    internal RectangleF aorw()
    {
        return Bounds();
    }

    internal ShadowKind aorz()
    {
        return Kind;
    }
}
