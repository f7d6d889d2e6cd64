/*
 * Holds a rectangular page region bounded by four edge segments, and derives Bounds from those
 * edges whenever they are set. Regions form a tree: AddChild appends to the child list and points
 * the child's parent back at this region, and the indexer reads children by position. Outer is
 * fixed at construction, while Visible and Flagged can be changed freely.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class PageRegion
{
	private RectangleF bounds;

	private LineSegment leftEdge;

	private LineSegment rightEdge;

	private LineSegment topEdge;

	private LineSegment bottomEdge;

	private bool flagged;

	private PageRegion parent;

	private bool visible = true;

	private readonly ArrayList children = new ArrayList();

	private readonly bool outer;

	internal PageRegion(LineSegment left, LineSegment top, LineSegment right, LineSegment bottom, bool isOuter)
	{
		leftEdge = left;
		rightEdge = right;
		topEdge = top;
		bottomEdge = bottom;
		outer = isOuter;
		// Bounds take the outermost coordinate of each edge. For example, left X 10, top Y 20,
		// right X 110 and bottom Y 70 give a 100 by 50 rectangle.
		bounds = RectangleF.FromLTRB(left.LeftPoint.X, top.UpperPoint.Y, right.RightPoint.X, bottom.LowerPoint.Y);
	}

	internal void SetEdges(LineSegment left, LineSegment top, LineSegment right, LineSegment bottom)
	{
		leftEdge = left;
		rightEdge = right;
		topEdge = top;
		bottomEdge = bottom;
		// Recomputed here so that Bounds keeps matching the new edges; Outer keeps its constructed
		// value.
		bounds = RectangleF.FromLTRB(left.LeftPoint.X, top.UpperPoint.Y, right.RightPoint.X, bottom.LowerPoint.Y);
	}

	internal void AddChild(PageRegion child)
	{
		children.Add(child);
		child.parent = this;
	}

	internal PageRegion this[int index]
	{
		get
		{
			return (PageRegion)children[index];
		}
	}

	internal int ChildCount
	{
		get
		{
			return children.Count;
		}
	}

	internal bool Outer
	{
		get
		{
			return outer;
		}
	}

	internal LineSegment LeftEdge
	{
		get
		{
			return leftEdge;
		}
	}

	internal LineSegment RightEdge
	{
		get
		{
			return rightEdge;
		}
	}

	internal LineSegment TopEdge
	{
		get
		{
			return topEdge;
		}
	}

	internal LineSegment BottomEdge
	{
		get
		{
			return bottomEdge;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal ElementGroup Content
	{
		get
		{
			// Reading Content before it has been assigned throws, so callers must set it first.
			if (content == null)
			{
				throw new ArgumentNullException("");
			}
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool Flagged
	{
		get
		{
			return flagged;
		}
		set
		{
			flagged = value;
		}
	}
}
