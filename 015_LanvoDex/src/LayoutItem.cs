/*
 * Node in a tree of rectangular layout regions, each bounded by four LineSegment3 edges. The
 * bounds rectangle is derived from the edges whenever they are set, and AddChild keeps children in
 * an ArrayList with a back-link to their parent. Each node also carries a region, a visibility
 * flag that starts true and a mark flag that starts false.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal class LayoutItem
{
    private bool marked;
    private ContentNode2 region;
    private LayoutItem parent;
    private RectangleF bounds;
    private LineSegment3 left;
    private LineSegment3 right;
    private LineSegment3 top;
    private LineSegment3 bottom;
    private bool visible;
    /// <summary>
    /// Set only in the constructor; AddChild does not consult it, so a leaf can still be given
    /// children.
    /// </summary>
    private readonly bool isLeaf;
    private readonly ArrayList children;

    internal LayoutItem(LineSegment3 left, LineSegment3 top, LineSegment3 right, LineSegment3 bottom, bool isLeaf)
    {
        this.left = left;
        this.right = right;
        this.top = top;
        this.bottom = bottom;
        this.isLeaf = isLeaf;
        // Bounds span the inner sides of the edges: left point X 10, top lower point Y 20, right
        // point X 110 and bottom upper point Y 70 give a rectangle at (10, 20) sized 100 by 50;
        // swapped edges give a negative size.
        this.bounds = RectangleF.FromLTRB(left.LeftPoint().X, top.LowerPoint().Y, right.RightPoint().X, bottom.UpperPoint().Y);
        this.visible = true;
        this.children = new ArrayList();
    }

    internal void SetCorners(LineSegment3 left, LineSegment3 top, LineSegment3 right, LineSegment3 bottom)
    {
        this.left = left;
        this.right = right;
        this.top = top;
        this.bottom = bottom;
        // Recomputes bounds so they keep matching the edges; assigning the edge fields anywhere
        // else would leave bounds stale.
        this.bounds = RectangleF.FromLTRB(left.LeftPoint().X, top.LowerPoint().Y, right.RightPoint().X, bottom.UpperPoint().Y);
    }

    internal void AddChild(LayoutItem child)
    {
        this.children.Add(child);
        // The parent link is overwritten without removing the child from a previous parent's list,
        // and adding the same child twice lists it twice.
        child.parent = this;
    }

    internal LayoutItem GetChild(int index)
    {
        return (LayoutItem)this.children[index];
    }

    internal int ChildCount()
    {
        return this.children.Count;
    }

    internal bool IsLeaf()
    {
        return this.isLeaf;
    }

    internal LineSegment3 Left()
    {
        return this.left;
    }

    internal LineSegment3 Right()
    {
        return this.right;
    }

    internal LineSegment3 Top()
    {
        return this.top;
    }

    internal LineSegment3 Bottom()
    {
        return this.bottom;
    }

    internal RectangleF Bounds()
    {
        return this.bounds;
    }

    internal ContentNode2 Region()
    {
        if (this.region == null)
        {
            // Throws when no region has been assigned through SetRegion, or it was set to null.
            throw new ArgumentNullException("");
        }
        return this.region;
    }

    internal void SetRegion(ContentNode2 region)
    {
        this.region = region;
    }

    internal bool Visible()
    {
        return this.visible;
    }

    internal void SetVisible(bool visible)
    {
        this.visible = visible;
    }

    public bool Marked()
    {
        return this.marked;
    }

    public void SetMarked(bool marked)
    {
        this.marked = marked;
    }
}
