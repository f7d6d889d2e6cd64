/*
 * Element with a bounding rectangle that starts empty. WriteTo opens an element with its type and
 * bounds, writes each child in enumeration order, then closes it.
 */
using System.Drawing;

internal class BoundedElement : ElementBase {
    private RectangleF bounds;

    internal RectangleF Bounds {
        get { return bounds; }
        set { bounds = value; }
    }

    internal BoundedElement(ElementContext context) : base(context) {
        bounds = RectangleF.Empty;
    }

    internal override void WriteTo(ElementWriter writer) {
        writer.BeginElement(ElementType(), Bounds);
        foreach (ElementBase child in this) {
            child.WriteTo(writer);
        }
        writer.EndElement();
    }
}
