// Written from its callers: the accessor names of the layouters' wrap region (the Spire.CompoundFile.Doc.ShapeRegion
// rendering: PictureLayouter.Layout/.FitTextToLine/.LayoutPicture, ColumnBalancer.BalanceColumns/.ComputeWrappedRectangle/.LayoutFrameElements/.ArrangeFrame/.PeekNextItem) on WrapShape, the page's floating wrap item they hand on.
using System.Collections.Generic;
using System.Drawing;

internal partial class WrapShape
{
    public RectangleF GetBounds() { return Bounds; }

    public void SetBounds(RectangleF value) { Bounds = value; }

    public WrapSettings GetStyle() { return Format; }

    public void SetStyle(WrapSettings value) { Format = value; }

    public LayoutElement2 GetFill() { return Parent; }

    public void SetFill(LayoutElement2 value) { Parent = value; }

    public Region GetClipRegion() { return ClipRegion; }

    public List<PointF> GetPoints() { return Points; }

    public void SetPoints(List<PointF> value) { Points = value; }

    public RectangleF[] GetRectangles() { return Rectangles; }

    public void SetRectangles(RectangleF[] value) { Rectangles = value; }

    // laid out in a table cell (PictureLayouter.LayoutPicture: LayoutInCell; the page matches it against the owner's cell)
    public bool GetIsActive() { return IsEnabled; }

    public void SetIsActive(bool value) { IsEnabled = value; }

    // a frame's region (ColumnBalancer.LayoutFrameElements; the page matches it for owners in a frame)
    public bool GetIsVisible() { return IsAnchored; }

    public void SetIsVisible(bool value) { IsAnchored = value; }

    public float GetLeft() { return Left; }
}
