/*
 * Element whose position and size come from its owning container: it registers with the owner on
 * construction and draws a default-pen rectangle over the owner's current bounds. Frame is a
 * separate stored rectangle that only SetFrame changes.
 */
using System.Drawing;

internal class BoundedElement : Element {
    private ElementContainer owner;
    private RectangleF frame;

    internal BoundedElement(ElementContainer owner) {
        this.owner = owner;
        this.owner.Attach(this);
        // RectangleF is a struct, so this is a copy taken now; later changes to the owner's bounds
        // do not reach it.
        this.frame = this.owner.GetBounds();
    }

    internal override void Render(ContentNode node)
    {
        // Base content goes into the node before the outline rectangle.
        base.Render(node);
        RectangleShape shape = RectangleShape.Create(this.Bounds());
        shape.SetPen(new ShapePen(PenStyle.Default));
        node.Add(shape);
    }

    internal ElementContainer Owner()
    {
        return this.owner;
    }

    internal override RectangleF Bounds()
    {
        // Reads the owner on every call, so this can differ from Frame().
        return this.owner.GetBounds();
    }

    internal override PointF Location()
    {
        return this.owner.GetBounds().Location;
    }

    internal override void SetLocation(PointF point)
    {
    }

    internal override bool IsHidden()
    {
        return false;
    }

    internal RectangleF Frame()
    {
        return this.frame;
    }

    internal void SetFrame(RectangleF rectangleF)
    {
        this.frame = rectangleF;
    }
}
