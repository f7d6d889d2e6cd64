/*
 * Sorts line segments into three handle groups by orientation and keeps a running bounding
 * rectangle that grows to cover each added segment, padded by its thickness. UpdateLayout both
 * files a segment and widens the bounds, and CopyFrom and AddHandles route every segment through
 * it. IsInView tests a segment against those bounds, and Draw paints the start, end and edge
 * groups in that order.
 */
using System.Drawing;

internal class SelectionOverlay : OverlayBase
{
	internal Color highlightColor = Color.OrangeRed;

	private RectangleF bounds;

	private readonly HandleGroup startHandles;

	private readonly HandleGroup endHandles;

	private readonly HandleGroup edgeHandles;

	internal SelectionOverlay()
	{
		bounds = RectangleF.Empty;
		startHandles = new HandleGroup(this);
		endHandles = new HandleGroup(this);
		edgeHandles = new HandleGroup(this);
	}

	internal override void Draw(Graphics A_0, PointF A_1)
	{
		StartHandles.Draw(A_0, A_1);
		EndHandles.Draw(A_0, A_1);
		EdgeHandles.Draw(A_0, A_1);
	}

	/// <summary>
	/// Segments are re-sorted by orientation through UpdateLayout, so the source overlay's grouping
	/// is not carried over, and this overlay's bounds grow to cover them.
	/// </summary>
	internal void CopyFrom(SelectionOverlay A_0)
	{
		AddHandles(A_0.EndHandles);
		AddHandles(A_0.StartHandles);
		AddHandles(A_0.EdgeHandles);
	}

	internal void AddHandles(HandleGroup A_0)
	{
		for (int num = 0; num < A_0.Count; num++)
		{
			UpdateLayout(A_0[num]);
		}
	}

	internal bool IsInView(LineSegment A_0)
	{
		RectangleF rectangleF = GetSelectionBounds;
		// A zero-size rectangle means no segment has been added yet, so every segment counts as
		// visible.
		if (rectangleF.Width == 0f && rectangleF.Height == 0f)
		{
			return true;
		}
		return A_0.IntersectsRect(GetSelectionBounds);
	}

	internal void UpdateLayout(LineSegment A_0)
	{
		// Horizontal segments go to EndHandles and vertical ones to StartHandles; any other slope
		// becomes an edge handle.
		if (A_0.IsHorizontalLine)
		{
			EndHandles.Add(A_0);
		}
		else if (A_0.IsVerticalLine)
		{
			StartHandles.Add(A_0);
		}
		else
		{
			EdgeHandles.Add(A_0);
		}
		RecalculateBounds(A_0);
	}

	internal void RecalculateBounds(LineSegment A_0)
	{
		RectangleF empty;
		if (A_0.IsHorizontalLine)
		{
			PointF pointF = A_0.LeftPoint;
			float x = pointF.X - A_0.Thickness;
			PointF pointF2 = A_0.UpperPoint;
			float y = pointF2.Y - A_0.Thickness;
			PointF pointF3 = A_0.RightPoint;
			float width = pointF3.X - A_0.LeftPoint.X + A_0.Thickness;
			// Example: left X 10, right X 30, upper Y 5 and thickness 2 give a rectangle at (8, 3)
			// with width 22 and height 2.
			empty = new RectangleF(x, y, width, A_0.Thickness);
		}
		else if (A_0.IsVerticalLine)
		{
			PointF pointF4 = A_0.LeftPoint;
			float x2 = pointF4.X - A_0.Thickness;
			PointF pointF5 = A_0.UpperPoint;
			float y2 = pointF5.Y - A_0.Thickness;
			float width2 = A_0.Thickness;
			PointF pointF6 = A_0.LowerPoint;
			float y3 = pointF6.Y;
			PointF pointF7 = A_0.UpperPoint;
			empty = new RectangleF(x2, y2, width2, y3 - pointF7.Y + A_0.Thickness);
		}
		else
		{
			PointF pointF8 = A_0.LeftPoint;
			float x3 = pointF8.X - A_0.Thickness;
			PointF pointF9 = A_0.UpperPoint;
			float y4 = pointF9.Y - A_0.Thickness;
			PointF pointF10 = A_0.RightPoint;
			float right = pointF10.X + A_0.Thickness;
			PointF pointF11 = A_0.LowerPoint;
			empty = RectangleF.FromLTRB(x3, y4, right, pointF11.Y + A_0.Thickness);
		}
		// Union is skipped while bounds is still zero-size, otherwise the origin would be pulled
		// into the first rectangle.
		if (bounds.Width != 0f || bounds.Height != 0f)
		{
			bounds = RectangleF.Union(bounds, empty);
		}
		else
		{
			bounds = empty;
		}
	}

	internal void LinkHandles()
	{
		// Each group is linked to the other with the opposite flag, and ResetHandles uses the same
		// flag for each group.
		endHandles.Link(true, startHandles);
		startHandles.Link(false, endHandles);
	}

	internal void ResetHandles()
	{
		endHandles.Reset(true);
		startHandles.Reset(false);
	}

	internal HandleGroup StartHandles
	{
		get
		{
			return startHandles;
		}
	}

	internal HandleGroup EndHandles
	{
		get
		{
			return endHandles;
		}
	}

	internal HandleGroup EdgeHandles
	{
		get
		{
			return edgeHandles;
		}
	}

	internal RectangleF GetSelectionBounds
	{
		get
		{
			return bounds;
		}
	}
}
