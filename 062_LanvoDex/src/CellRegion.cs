/*
 * Holds one rectangular cell of a region tree, bounded by four line segments, with child cells, a
 * visibility flag, a mark flag and an owning ElementGroup2. The rectangle is derived from the four
 * segments and cached, so it changes only when the constructor or SetEdges runs.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellRegion
{
	private RectangleF bounds;
	private LineSegment left;
	private LineSegment right;
	private LineSegment top;
	private LineSegment bottom;
	private bool visible = true;
	private bool marked;
	/// <summary>
	/// Children keep their insertion order, and GetChild indexes straight into this list, so an
	/// index outside 0 to ChildCount() - 1 throws.
	/// </summary>
	private readonly ArrayList children = new ArrayList();
	private CellRegion parent;
	/// <summary>
	/// Fixed at construction, so SetEdges can move a cell's edges but never turns it into a leaf or
	/// out of one.
	/// </summary>
	private readonly bool isLeaf;

	internal CellRegion(LineSegment left, LineSegment top, LineSegment right, LineSegment bottom, bool isLeaf)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
		this.isLeaf = isLeaf;
		// Only one coordinate of each edge is used, taken from the end point named for that side;
		// if a segment's points change later, this cached box is not updated.
		this.bounds = RectangleF.FromLTRB(left.LeftPoint().X, top.TopPoint().Y, right.RightPoint().X, bottom.BottomPoint().Y);
	}

	internal void SetEdges(LineSegment left, LineSegment top, LineSegment right, LineSegment bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
		this.bounds = RectangleF.FromLTRB(left.LeftPoint().X, top.TopPoint().Y, right.RightPoint().X, bottom.BottomPoint().Y);
	}

	internal void AddChild(CellRegion child)
	{
		this.children.Add(child);
		// Setting the back-reference here keeps both directions of the link in step whenever a
		// child is attached.
		child.parent = this;
	}

	internal CellRegion GetChild(int index)
	{
		return (CellRegion)this.children[index];
	}

	internal int ChildCount()
	{
		return this.children.Count;
	}

	internal bool IsLeaf()
	{
		return this.isLeaf;
	}

	internal LineSegment Left()
	{
		return this.left;
	}

	internal LineSegment Right()
	{
		return this.right;
	}

	internal LineSegment Top()
	{
		return this.top;
	}

	internal LineSegment Bottom()
	{
		return this.bottom;
	}

	internal RectangleF Bounds()
	{
		return this.bounds;
	}

	internal ElementGroup2 Owner()
	{
		// Reading the owner before SetOwner has supplied one throws instead of returning null.
		if (this.owner == null)
		{
			throw new ArgumentNullException("");
		}
		return this.owner;
	}

	internal void SetOwner(ElementGroup2 owner)
	{
		this.owner = owner;
	}

	internal bool IsVisible()
	{
		return this.visible;
	}

	internal void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	public bool IsMarked()
	{
		return this.marked;
	}

	public void SetMarked(bool marked)
	{
		this.marked = marked;
	}
}
