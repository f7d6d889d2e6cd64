/*
 * Builds a linked grid of border corner nodes from cell rectangles and then emits the visible
 * vertical and horizontal border runs as shapes. Each ArrangeBorders call places one cell: it
 * shrinks the rectangle by the border widths, locates or creates the top-left, top-right,
 * bottom-left and bottom-right corners, and merges border lines into the nodes' anchors. Within a
 * row, Left links step towards larger X and Parent links back; Bottom and Top link vertically. The
 * cursor fields carry the right edge of one cell into the next call, so cells are expected left to
 * right and row by row. WriteShape, WriteRange or BuildShape then computes connections, writes
 * vertical runs before horizontal ones and clears the grid.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape.Ps;

internal class BorderGridLayout
{
	internal BorderGridLayout(BorderGridType borderGridType)
	{
		gridType = borderGridType;
		layout = new BorderLayout();
	}

	internal void CommitNewSegment()
	{
		if (this.currentNode == null)
		{
			return;
		}
		// Rewinds the cursor to the first node of the current row so that the next cell starts
		// again from the row's left side.
		this.currentNode = this.rowStartNode;
		this.nextNode = this.currentNode.Left;
		this.bottomNode = null;
	}

	internal void ArrangeBorders(RectangleF A_0, BorderLine left, BorderLine right, BorderLine top, BorderLine bottom)
	{
		RectangleF rectangleF = BorderGridLayout.GetInnerBounds(A_0, left, right, top, bottom);
		PointF pointF = new PointF(rectangleF.X, rectangleF.Y);
		this.EnsureHead(pointF);
		this.StartRow(pointF);
		this.AddTopRight(rectangleF.Right, top);
		this.LocateLeft(rectangleF.X, top);
		this.LocateRight(rectangleF.Right, top);
		// The left edge's height comes from the inner bounds, so the bottom corner sits at Y +
		// inner height.
		this.AddLeftEdge(rectangleF.Height, left);
		BorderNode value = this.AddBottomRight(bottom, right);
		// The new cell's top-right and bottom-right corners become the top-left and bottom-left of
		// the next cell, so neighbouring cells share one edge.
		this.currentNode = this.nextNode;
		this.nextNode = this.currentNode.Left;
		this.bottomNode = value;
	}

	/// <summary>
	/// Removes each defined border's width from the rectangle; for example (0, 0, 100, 50) with
	/// left 2, top 1, right 3 and bottom 4 gives (2, 1, 95, 45).
	/// </summary>
	private static RectangleF GetInnerBounds(RectangleF A_0, BorderLine left, BorderLine right, BorderLine top, BorderLine bottom)
	{
		float num = A_0.X;
		float num2 = A_0.Y;
		float num3 = A_0.Width;
		float num4 = A_0.Height;
		if (left.IsDefined())
		{
			num += left.GetWidth();
			num3 -= left.GetWidth();
		}
		if (top.IsDefined())
		{
			num2 += top.GetWidth();
			num4 -= top.GetWidth();
		}
		if (right.IsDefined())
		{
			num3 -= right.GetWidth();
		}
		if (bottom.IsDefined())
		{
			num4 -= bottom.GetWidth();
		}
		return new RectangleF(num, num2, num3, num4);
	}

	private void EnsureHead(PointF A_0)
	{
		if (this.currentNode == null)
		{
			this.currentNode = new BorderNode();
			this.currentNode.Location = A_0;
			this.headNode = this.currentNode;
		}
	}

	private void StartRow(PointF A_0)
	{
		// A Y no more than the tolerance below the current node counts as the same row; a larger
		// step opens a new row linked under the current node.
		if (A_0.Y - this.currentNode.Location.Y <= 0.005f)
		{
			return;
		}
		this.rowStartNode = new BorderNode();
		this.rowStartNode.Location = A_0;
		this.currentNode.Bottom = this.rowStartNode;
		this.rowStartNode.Top = this.currentNode;
		this.rowStartNode.EndAnchor = BorderLine.None;
		this.CommitNewSegment();
	}

	private void AddTopRight(float A_0, BorderLine line)
	{
		// Only the first cell of a row has no right neighbour yet; later cells reuse the node left
		// by the previous call.
		if (this.nextNode == null)
		{
			this.nextNode = new BorderNode();
			this.nextNode.Location = new PointF(A_0, this.currentNode.Location.Y);
			this.nextNode.StartAnchor = line;
			this.currentNode.Left = this.nextNode;
			this.nextNode.Parent = this.currentNode;
		}
	}

	private void LocateLeft(float x, BorderLine line)
	{
		BorderNode found = null;
		BorderNode node = this.currentNode;
		// Walks right along the row until reaching a node at x (within tolerance) or past it, or
		// the end of the row.
		while (x - node.Location.X > Tolerance && !node.HasNoLeft)
		{
			node = node.Left;
		}
		if (Math.Abs(x - node.Location.X) < Tolerance)
		{
			found = node;
			node = node.Left;
		}
		else if (x > node.Location.X)
		{
			// x lies past the last node of the row, so a fresh corner is inserted with no start
			// anchor and nothing to its right.
			found = node.InsertNodeAt(x);
			found.StartAnchor = BorderLine.None;
			node = null;
		}
		else if (node.HasNoParent)
		{
			found = node.FindNode(x);
			node.StartAnchor = BorderLine.None;
		}
		else
		{
			found = node.FindNode(x);
			found.StartAnchor = node.StartAnchor;
		}
		this.currentNode = found;
		this.nextNode = node;
	}

	/// <summary>
	/// Every node passed on the way to x lies under this cell's top edge, so the top line is merged
	/// into its start anchor.
	/// </summary>
	private void LocateRight(float x, BorderLine line)
	{
		BorderNode found;
		BorderNode node = this.nextNode;
		BorderNode previous = this.currentNode;
		while (node != null && x - node.Location.X > Tolerance)
		{
			node.StartAnchor = BorderLine.Merge(node.StartAnchor, line);
			previous = node;
			node = node.Left;
		}
		if (node == null)
		{
			found = previous.InsertNodeAt(x);
			found.StartAnchor = line;
		}
		else if (Math.Abs(x - node.Location.X) < Tolerance)
		{
			found = node;
			node.StartAnchor = BorderLine.Merge(node.StartAnchor, line);
		}
		else
		{
			found = previous.InsertNodeAt(x);
			// A corner inserted between two nodes takes the anchor of the node after it, merged
			// with this cell's top line.
			found.StartAnchor = BorderLine.Merge(node.StartAnchor, line);
		}
		this.nextNode = found;
	}

	private void AddLeftEdge(float A_0, BorderLine line)
	{
		// Without a bottom-left corner from a previous cell, one is created at the left edge and
		// becomes the start of the next row.
		if (this.bottomNode == null)
		{
			this.bottomNode = new BorderNode();
			this.bottomNode.Location = new PointF(this.currentNode.Location.X, this.currentNode.Location.Y + A_0);
			this.bottomNode.EndAnchor = line;
			this.currentNode.Bottom = this.bottomNode;
			this.bottomNode.Top = this.currentNode;
			this.rowStartNode = this.bottomNode;
			return;
		}
		// An existing bottom-left corner is shared with the cell to the left, so the two border
		// lines are merged instead of replaced.
		this.bottomNode.EndAnchor = BorderLine.Merge(this.bottomNode.EndAnchor, line);
	}

	private BorderNode AddBottomRight(BorderLine startLine, BorderLine endLine)
	{
		BorderNode obj = new BorderNode();
		obj.Location = new PointF(this.nextNode.Location.X, this.bottomNode.Location.Y);
		obj.StartAnchor = startLine;
		obj.EndAnchor = endLine;
		this.nextNode.Bottom = obj;
		obj.Top = this.nextNode;
		this.bottomNode.Left = obj;
		obj.Parent = this.bottomNode;
		return obj;
	}

	internal void WriteShape(RenderContext context)
	{
		if (!this.HasRootSegment)
		{
			return;
		}
		ShapeContainer2 container = new ShapeContainer2(context);
		this.ComputeAllConnections();
		this.WriteVerticalBorders(container);
		this.WriteHorizontalBorders(container);
		// Clearing the nodes lets the same instance lay out a fresh grid; the output is written
		// before this.
		this.Reset();
	}

	internal void WriteRange(ShapeContainer2 A_0)
	{
		if (!this.HasRootSegment)
		{
			return;
		}
		this.ComputeAllConnections();
		this.WriteVerticalBorders(A_0);
		this.WriteHorizontalBorders(A_0);
		this.Reset();
	}

	internal RenderContext BuildShape()
	{
		if (!this.HasRootSegment)
		{
			// Returns null rather than an empty context when no cell was ever arranged.
			return null;
		}
		RenderContext result = new RenderContext();
		ShapeContainer2 container = new ShapeContainer2(result);
		this.ComputeAllConnections();
		this.WriteVerticalBorders(container);
		this.WriteHorizontalBorders(container);
		this.Reset();
		return result;
	}

	internal void WriteSegments(float A_0, float A_1)
	{
		for (BorderNode row = this.headNode; row != null; row = BorderGridLayout.NextRow(row))
		{
			for (BorderNode node = row; node != null; node = node.Left)
			{
				// Moves every node of every row by the same offset.
				node.Translate(A_0, A_1);
			}
		}
	}

	/// <summary>
	/// Scans the row for the first node with a node below it and returns that lower node's Root;
	/// null means the row is the last one.
	/// </summary>
	private static BorderNode NextRow(BorderNode A_0)
	{
		BorderNode node = A_0;
		BorderNode below;
		do
		{
			below = node.Bottom;
			node = node.Left;
		}
		while (below == null && node != null);
		if (below == null)
		{
			return null;
		}
		return below.Root;
	}

	private void ComputeAllConnections()
	{
		// Paragraph edges are aligned before connections are computed, so the connections see the
		// final positions.
		this.AlignParagraphBorders();
		for (BorderNode row = this.headNode; row != null; row = BorderGridLayout.NextRow(row))
		{
			for (BorderNode node = row; node != null; node = node.Left)
			{
				node.ComputeConnections();
			}
		}
	}

	private void AlignParagraphBorders()
	{
		if (this.gridType != BorderGridType.Paragraph)
		{
			return;
		}
		// Start values are widened by every row; rows with left edges at 10 and 12 and right edges
		// at 90 and 95 all end up spanning 10 to 95.
		float minX = 2.1474836E+09f;
		float right = -2.1474836E+09f;
		for (BorderNode node = this.headNode; node != null; node = node.Bottom)
		{
			minX = Math.Min(minX, node.Location.X);
			right = Math.Max(right, node.Left.Location.X);
		}
		for (BorderNode node = this.headNode; node != null; node = node.Bottom)
		{
			node.Location = new PointF(minX, node.Location.Y);
			node.Left.Location = new PointF(right, node.Location.Y);
		}
	}

	private void Reset()
	{
		this.headNode = null;
		this.currentNode = null;
		this.nextNode = null;
		this.bottomNode = null;
		this.rowStartNode = null;
	}

	private void WriteVerticalBorders(ShapeContainer2 A_0)
	{
		for (BorderNode row = this.headNode; row != null; row = BorderGridLayout.NextRow(row))
		{
			for (BorderNode column = row; column != null; column = column.Left)
			{
				// Only nodes with nothing above them start a vertical run, so each column is
				// walked once.
				if (!column.HasNoTop)
				{
					continue;
				}
				BorderNode start = column;
				for (BorderNode end = column.Bottom; end != null; end = end.Bottom)
				{
					// Where the border under start is hidden, the run start jumps ahead and
					// nothing is written for that stretch.
					if (!start.BottomAnchor.IsVisible())
					{
						start = end;
					}
					else if (!end.IsVerticalContinue)
					{
						this.layout.Initialize(start, end, this.gridType == BorderGridType.Table, true, A_0);
						start = end;
					}
				}
			}
		}
	}

	private void WriteHorizontalBorders(ShapeContainer2 A_0)
	{
		for (BorderNode row = this.headNode; row != null; row = BorderGridLayout.NextRow(row))
		{
			BorderNode start = row;
			for (BorderNode end = row.Left; end != null; end = end.Left)
			{
				// Same rule as the vertical pass, applied along each row from left to right.
				if (!start.LeftAnchor.IsVisible())
				{
					start = end;
				}
				else if (!end.IsHorizontalContinue)
				{
					this.layout.Initialize(start, end, this.gridType == BorderGridType.Table, false, A_0);
					start = end;
				}
			}
		}
	}

	internal BorderNode HeadSegment
	{
		get
		{
			return this.headNode;
		}
	}

	internal bool HasRootSegment
	{
		get
		{
			return this.headNode != null;
		}
	}

	/// <summary>
	/// Coordinates closer than this are treated as the same point when rows and corners are
	/// matched.
	/// </summary>
	private const float Tolerance = 0.005f;

	private readonly BorderGridType gridType;

	private readonly BorderLayout layout;

	private BorderNode headNode;

	/// <summary>
	/// Top-left corner of the cell being placed, later the place the next cell starts from.
	/// </summary>
	private BorderNode currentNode;

	/// <summary>
	/// Top-right corner of the cell being placed, or the next node to the right in the row.
	/// </summary>
	private BorderNode nextNode;

	/// <summary>
	/// Bottom-left corner of the cell, shared with the previous cell's bottom-right.
	/// </summary>
	private BorderNode bottomNode;

	private BorderNode rowStartNode;
}
