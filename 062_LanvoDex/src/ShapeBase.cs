// The element-tree base of the located shapes (015 RectangleShape: base(location, text), GetPosition, Bounds, Accept(Dispatcher)), written from its callers: the subclass and the visitors 015 BoundsCalculator3, PageScaler and XpsBoundsVisitor (ShapeBounds, GetRectangle, kkd).
using System.Drawing;

internal abstract class ShapeBase : PathElement2
{
    private PointF location;

    private readonly string text;

    protected ShapeBase(PointF location, string text)
    {
        this.location = location;
        this.text = text;
    }

    // RectangleShape.Bounds: where the shape stands.
    public PointF GetPosition()
    {
        return location;
    }

    // XpsBoundsVisitor: the same location under the scrambled name.
    public PointF kkd()
    {
        return location;
    }

    public void kke(PointF value)
    {
        location = value;
    }

    // The shape's box; a subclass with a size overrides it (RectangleShape: location and radius).
    public virtual RectangleF Bounds
    {
        get { return new RectangleF(location, SizeF.Empty); }
    }

    // PageScaler: the box to scale.
    public RectangleF GetRectangle()
    {
        return Bounds;
    }

    // BoundsCalculator3: the box measured; PageScaler: the scaled box placed (its location; the subclass scales its own size).
    public RectangleF ShapeBounds()
    {
        return Bounds;
    }

    public void ShapeBounds(RectangleF value)
    {
        location = value.Location;
    }
}
