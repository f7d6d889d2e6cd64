// A page-tree node placed at a point with a bounding box (the base of the page tree's text blocks 024 MultiLineText and TextBlockElement, which name it ElementBase2, the global alias of the layout element LayoutElement), written from its callers: MultiLineText, TextBlockElement and BoundsMeasurer.
using System.Drawing;

internal abstract class PositionedNode : TreeNode
{
    private PointF location;

    public PointF Location
    {
        get { return location; }
        set { location = value; }
    }

    public virtual RectangleF Bounds
    {
        get { return GetBounds(); }
    }

    public virtual RectangleF GetBounds()
    {
        return new RectangleF(location, SizeF.Empty);
    }

    // TextBlockElement reads the location, BoundsMeasurer the bounds, under these names.
    public PointF ltv()
    {
        return location;
    }

    public RectangleF ltw()
    {
        return Bounds;
    }
}
