/*
 * Wraps a LayoutBox as a container element. The constructor links the box back to this element and
 * stores the box's bounds once as Frame, while Bounds and Location ask the box on every read.
 * Accept runs the base visit first, then gives the visitor a ColorOperator that fills the current
 * bounds with the background color.
 */
using System.Drawing;

class BoxElement : ContainerElement
{
    LayoutBox box;
    RectangleF frame;

    internal BoxElement(LayoutBox box)
    {
        this.box = box;
        this.box.SetElement(this);
        frame = this.box.GetBounds();
    }

    internal override void Accept(ElementVisitor visitor)
    {
        base.Accept(visitor);
        ColorOperator colorOperator = ColorOperator.Create(Bounds);
        colorOperator.SetColor(new ColorValue(ArgbColor.Background));
        visitor.Visit(colorOperator);
    }

    internal LayoutBox Container
    {
        get { return box; }
    }

    internal override RectangleF Bounds
    {
        get { return box.GetBounds(); }
    }

    internal override PointF Location
    {
        get { return box.GetBounds().Location; }
        // Location always follows the box, so any assigned value is discarded.
        set { }
    }

    internal override bool IsVisible
    {
        get { return false; }
    }

    internal RectangleF Frame
    {
        get { return frame; }
        set { frame = value; }
    }
}
