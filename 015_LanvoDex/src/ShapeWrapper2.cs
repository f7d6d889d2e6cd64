/*
 * Content node that wraps a layout item and registers itself as that item's region when
 * constructed. Bounds and location are read live from the item. CachedBounds keeps the bounds
 * taken at construction until it is reassigned. Render adds a rectangle path over the current
 * bounds after the base render.
 */
using System.Drawing;

internal class ShapeWrapper2 : ContentNode2
{
    private LayoutItem layoutItem;
    private RectangleF cachedBounds;

    internal ShapeWrapper2(LayoutItem item)
    {
        layoutItem = item;
        layoutItem.SetRegion(this);
        cachedBounds = layoutItem.Bounds();
    }

    internal override void Render(SizedShape shape)
    {
        base.Render(shape);
        PathGeometry2 path = PathGeometry2.FromRect2(Bounds());
        path.Matrix(new PenSettings(ArgbColor.ArgbMinus1146130));
        shape.AddElement(path);
    }

    internal LayoutItem Layout
    {
        get { return layoutItem; }
    }

    internal override RectangleF Bounds()
    {
        return layoutItem.Bounds();
    }

    internal override PointF IsEnabled()
    {
        return layoutItem.Bounds().Location;
    }

    /// <summary>
    /// Left empty because the position is always taken from the layout item, so a value set here
    /// has no effect.
    /// </summary>
    internal override void SetPosition(PointF value)
    {
    }

    internal override bool IsVisible()
    {
        return false;
    }

    internal RectangleF CachedBounds
    {
        get { return cachedBounds; }
        set { cachedBounds = value; }
    }
}
