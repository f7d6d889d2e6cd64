/*
 * Forms a tree of cells. Each cell's rectangle is derived from four border objects and recomputed
 * whenever they change. AddChild links a child back to its parent. Owner throws until a value has
 * been assigned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TableCell
{
	private RectangleF bounds;

	private sprẙ leftEdge;

	private sprẙ rightEdge;

	private sprẙ topEdge;

	private sprẙ bottomEdge;

	private readonly bool isVisible;

	private bool isEnabled = true;

	private bool isMarked;

	private TableCell parent;

	private readonly ArrayList children = new ArrayList();

	internal TableCell(sprẙ left, sprẙ top, sprẙ right, sprẙ bottom, bool visible)
	{
		leftEdge = left;
		rightEdge = right;
		topEdge = top;
		bottomEdge = bottom;
		isVisible = visible;
		// X comes from the left and right borders and Y from the top and bottom borders. For
		// example, left X 10, right X 50, top Y 5 and bottom Y 25 give a 40 by 20 rectangle.
		bounds = RectangleF.FromLTRB(left.Left.X, top.Top.Y, right.Right.X, bottom.Bottom.Y);
	}

	internal void SetEdges(sprẙ left, sprẙ top, sprẙ right, sprẙ bottom)
	{
		leftEdge = left;
		rightEdge = right;
		topEdge = top;
		bottomEdge = bottom;
		// Bounds must be recomputed here so they match the new borders. Visibility is readonly and
		// cannot change.
		bounds = RectangleF.FromLTRB(left.Left.X, top.Top.Y, right.Right.X, bottom.Bottom.Y);
	}

	internal void AddChild(TableCell child)
	{
		// A child added to two cells stays in both lists but keeps only the last parent.
		children.Add(child);
		child.parent = this;
	}

	internal TableCell this[int index]
	{
		get
		{
			return (TableCell)children[index];
		}
	}

	internal int ChildCount
	{
		get
		{
			return children.Count;
		}
	}

	internal bool IsVisible => isVisible;

	internal sprẙ LeftEdge => leftEdge;

	internal sprẙ RightEdge => rightEdge;

	internal sprẙ TopEdge => topEdge;

	internal sprẙ BottomEdge => bottomEdge;

	internal RectangleF Bounds => bounds;

	internal sprᤸ Owner
	{
		get
		{
			return lbu ?? throw new ArgumentNullException("");
		}
		set
		{
			lbu = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public bool IsMarked
	{
		get
		{
			return isMarked;
		}
		set
		{
			isMarked = value;
		}
	}
}
