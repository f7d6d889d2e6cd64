/*
 * Builds a linked grid of BorderNode objects from rectangles and their four border attributes,
 * then writes vertical and horizontal border segments through a BorderWriter into a
 * BorderIterator. DrawRectangleBorders is called once per rectangle. It shrinks the rectangle by
 * its borders and places it in the current row, or opens a row below. It then splices left and
 * right edge nodes into that row and hangs a bottom-right node beneath. The cursor fields rowNode,
 * columnNode, bottomNode and nextRowNode carry over between calls, so each call starts where the
 * previous one stopped and call order matters. The three build methods each run PrepareNodes,
 * write vertical then horizontal borders, and Reset the cursors so the layout can be filled again.
 */
using System;
using WelriTec.Fields.Shape.Ps;
using System.Drawing;

internal class ShapeBorderLayout
{
    private const float Tolerance = 0.005f;

    private readonly BorderGridType gridType;

    private readonly BorderWriter borderWriter;

    /// <summary>
    /// First node ever created; every traversal starts here, and HasNodes tests it.
    /// </summary>
    private BorderNode headNode;

    /// <summary>
    /// Cursor in the current row from which the next rectangle's left-edge search starts.
    /// </summary>
    private BorderNode rowNode;

    /// <summary>
    /// Node after rowNode in the row, where the right-edge search starts; null when nothing
    /// follows.
    /// </summary>
    private BorderNode columnNode;

    /// <summary>
    /// Bottom node left by the previous rectangle; EnsureBottomNode merges into it instead of
    /// creating one when it is set.
    /// </summary>
    private BorderNode bottomNode;

    /// <summary>
    /// Start of the row below, recorded by StartNewRow or by the first EnsureBottomNode;
    /// CommitPending moves the cursors onto it.
    /// </summary>
    private BorderNode nextRowNode;

    internal ShapeBorderLayout(BorderGridType gridType)
    {
        this.gridType = gridType;
        this.borderWriter = new BorderWriter();
    }

    internal void CommitPending()
    {
        // Before the first rectangle there is no row to advance from.
        if (this.rowNode != null)
        {
            this.rowNode = this.nextRowNode;
            this.columnNode = this.rowNode.exw();
            this.bottomNode = null;
        }
    }

    internal void DrawRectangleBorders(RectangleF bounds, AttributeValue left, AttributeValue right, AttributeValue top, AttributeValue bottom)
    {
        RectangleF rectangleF = ShapeBorderLayout.GetInnerBounds(bounds, left, right, top, bottom);
        PointF pointF = new PointF(rectangleF.X, rectangleF.Y);
        // EnsureHead creates a row only if none exists; StartNewRow opens a new one only when the
        // point lies below the current row.
        this.EnsureHead(pointF);
        this.StartNewRow(pointF);
        this.EnsureRightNode(rectangleF.Right, top);
        this.InsertLeftEdge(rectangleF.X, top);
        this.InsertRightEdge(rectangleF.Right, top);
        this.EnsureBottomNode(rectangleF.Height, left);
        BorderNode bottomRight = this.CreateBottomRightNode(bottom, right);
        // The cursors move past the right edge so a rectangle to the right continues from there,
        // and bottomRight becomes the bottom node later calls extend.
        this.rowNode = this.columnNode;
        this.columnNode = this.rowNode.exw();
        this.bottomNode = bottomRight;
    }

    private static RectangleF GetInnerBounds(RectangleF bounds, AttributeValue left, AttributeValue right, AttributeValue top, AttributeValue bottom)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // Each side is subtracted only when its ujh() holds. For example, bounds (10, 20, 100, 50)
        // with borders left 2, top 3, right 4, bottom 5 give x 12, y 23, width 94, height 42.
        if (left.ujh())
        {
            x += left.ujb();
            width -= left.ujb();
        }
        if (top.ujh())
        {
            y += top.ujb();
            height -= top.ujb();
        }
        if (right.ujh())
        {
            width -= right.ujb();
        }
        if (bottom.ujh())
        {
            height -= bottom.ujb();
        }
        return new RectangleF(x, y, width, height);
    }

    private void EnsureHead(PointF point)
    {
        // The body runs at most once, since it assigns rowNode.
        while (this.rowNode == null)
        {
            this.rowNode = new BorderNode();
            this.rowNode.exn(point);
            this.headNode = this.rowNode;
        }
    }

    private void StartNewRow(PointF point)
    {
        float deltaY = point.Y - this.rowNode.exm().Y;
        // With the row at Y 10, a point at Y 10.004 stays in that row, while one at 10.01 opens a
        // row below.
        bool isBelow = deltaY > 0.005f;
        if (isBelow)
        {
            this.nextRowNode = new BorderNode();
            this.nextRowNode.exn(point);
            this.rowNode.exy(this.nextRowNode);
            this.nextRowNode.exn(this.rowNode);
            this.nextRowNode.exn(AttributeValue.uir);
            this.CommitPending();
        }
    }

    private void EnsureRightNode(float right, AttributeValue border)
    {
        while (this.columnNode == null)
        {
            this.columnNode = new BorderNode();
            this.columnNode.exn(new PointF(right, this.rowNode.exm().Y));
            this.columnNode.exr(border);
            this.rowNode.exr(this.columnNode);
            this.columnNode.exq(this.rowNode);
        }
    }

    private void InsertLeftEdge(float x, AttributeValue border)
    {
        BorderNode node = this.rowNode;
        // Walks along exw() while x lies more than 0.005 to the right of the node, stopping early
        // at a node where exp() holds.
        while (x - node.exm().X > 0.005f && !node.exp())
        {
            node = node.exw();
        }
        BorderNode edge;
        // A node within 0.005 of x is reused. If x lies past the stop node, a new node follows it
        // and nothing is left for the right edge. Otherwise a new node is made via exr(x), and its
        // border depends on exo().
        if (Math.Abs(x - node.exm().X) < 0.005f)
        {
            edge = node;
            node = node.exw();
        }
        else if (x > node.exm().X)
        {
            edge = node.exn(x);
            edge.exr(AttributeValue.uir);
            node = null;
        }
        else if (node.exo())
        {
            edge = node.exr(x);
            node.exr(AttributeValue.uir);
        }
        else
        {
            edge = node.exr(x);
            edge.exr(node.exs());
        }
        this.rowNode = edge;
        this.columnNode = node;
    }

    private void InsertRightEdge(float x, AttributeValue border)
    {
        BorderNode node = this.columnNode;
        BorderNode previous = this.rowNode;
        // Each node passed before reaching x gets its border merged with the top border through
        // uja, so the top border covers the span between the edges.
        while (node != null && x - node.exm().X > 0.005f)
        {
            node.exr(AttributeValue.uja(node.exs(), border));
            previous = node;
            node = node.exw();
        }
        BorderNode edge;
        // Past the end of the row the new edge takes the plain border. An edge within tolerance is
        // merged. Otherwise the new node merges the border of the node it precedes.
        if (node == null)
        {
            edge = previous.exn(x);
            edge.exr(border);
        }
        else if (Math.Abs(x - node.exm().X) < 0.005f)
        {
            edge = node;
            node.exr(AttributeValue.uja(node.exs(), border));
        }
        else
        {
            edge = previous.exn(x);
            edge.exr(AttributeValue.uja(node.exs(), border));
        }
        this.columnNode = edge;
    }

    private void EnsureBottomNode(float height, AttributeValue border)
    {
        // When no bottom node is pending, as after Reset or CommitPending, one is made at
        // rowNode's X and Y plus the inner height, and becomes the next row's start. Otherwise the
        // left border is merged into the pending node.
        if (this.bottomNode == null)
        {
            this.bottomNode = new BorderNode();
            this.bottomNode.exn(new PointF(this.rowNode.exm().X, this.rowNode.exm().Y + height));
            this.bottomNode.exn(border);
            this.rowNode.exy(this.bottomNode);
            this.bottomNode.exn(this.rowNode);
            this.nextRowNode = this.bottomNode;
            return;
        }
        this.bottomNode.exn(AttributeValue.uja(this.bottomNode.exn(), border));
    }

    private BorderNode CreateBottomRightNode(AttributeValue bottom, AttributeValue right)
    {
        // Sits at columnNode's X and bottomNode's Y, linked below columnNode and right of
        // bottomNode, closing the rectangle's lower right corner.
        BorderNode node = new BorderNode();
        node.exn(new PointF(this.columnNode.exm().X, this.bottomNode.exm().Y));
        node.exr(bottom);
        node.exn(right);
        this.columnNode.exy(node);
        node.exn(this.columnNode);
        this.bottomNode.exr(node);
        node.exq(this.bottomNode);
        return node;
    }

    internal void BuildFromShape(GroupElement group)
    {
        // Reset clears headNode, so this loop body runs at most once per call.
        while (this.HasNodes())
        {
            BorderIterator iterator = new BorderIterator(group);
            this.PrepareNodes();
            this.WriteVerticalBorders(iterator);
            this.WriteHorizontalBorders(iterator);
            this.Reset();
        }
    }

    internal void BuildFromIterator(BorderIterator iterator)
    {
        while (this.HasNodes())
        {
            this.PrepareNodes();
            this.WriteVerticalBorders(iterator);
            this.WriteHorizontalBorders(iterator);
            this.Reset();
        }
    }

    internal GroupElement CreateShapeBorders()
    {
        // Returns null when no rectangle has been drawn since the last Reset.
        if (this.HasNodes())
        {
            GroupElement group = new GroupElement();
            BorderIterator iterator = new BorderIterator(group);
            this.PrepareNodes();
            this.WriteVerticalBorders(iterator);
            this.WriteHorizontalBorders(iterator);
            this.Reset();
            return group;
        }
        return null;
    }

    internal void OffsetNodes(float dx, float dy)
    {
        // Moves every node reachable by row starts and their exw() chains.
        for (BorderNode row = this.headNode; row != null; row = ShapeBorderLayout.NextRow(row))
        {
            for (BorderNode node = row; node != null; node = node.exw())
            {
                node.exn(dx, dy);
            }
        }
    }

    private static BorderNode NextRow(BorderNode rowStart)
    {
        // Scans the row for the first node whose exy() is set and returns that link's eyi().
        // Returns null when no node in the row has one, which ends the row loops.
        BorderNode node = rowStart;
        BorderNode below;
        do
        {
            below = node.exy();
            node = node.exw();
        }
        while (below == null && node != null);
        return below != null ? below.eyi() : null;
    }

    private void PrepareNodes()
    {
        // Paragraph edges are aligned first, so exl() sees the final positions.
        this.AlignParagraphEdges();
        BorderNode row = this.headNode;
        while (row != null)
        {
            BorderNode node = row;
            while (node != null)
            {
                node.exl();
                node = node.exw();
            }
            row = ShapeBorderLayout.NextRow(row);
        }
    }

    private void AlignParagraphEdges()
    {
        if (this.gridType == BorderGridType.Paragraph)
        {
            float left = 2.14748365E+09f;
            float right = -2.14748365E+09f;
            // Only nodes reached through exy() from headNode are treated as row starts, each
            // paired with its exw() successor as the row's far end.
            for (BorderNode node = this.headNode; node != null; node = node.exy())
            {
                left = Math.Min(left, node.exm().X);
                // The right edge is the rightmost one of any row. For example, rows spanning 10–90
                // and then 5–80 give left 5 and right 90, so every row then spans 5–90.
                right = Math.Max(right, node.exw().exm().X);
            }
            for (BorderNode node = this.headNode; node != null; node = node.exy())
            {
                node.exn(new PointF(left, node.exm().Y));
                node.exw().exn(new PointF(right, node.exm().Y));
            }
        }
    }

    private void Reset()
    {
        // Clearing headNode makes HasNodes false, which ends the build loops.
        this.rowNode = null;
        this.columnNode = null;
        this.headNode = null;
        this.bottomNode = null;
        this.nextRowNode = null;
    }

    private void WriteVerticalBorders(BorderIterator iterator)
    {
        for (BorderNode row = this.headNode; row != null; row = ShapeBorderLayout.NextRow(row))
        {
            for (BorderNode node = row; node != null; node = node.exw())
            {
                // Only nodes where exq() holds start a downward run.
                if (!node.exq())
                {
                    continue;
                }
                BorderNode start = node;
                BorderNode end = node.exy();
                while (end != null)
                {
                    // While the run's border passes uiz(), a segment is written only at an end
                    // where eyb() is false, and start jumps there so segments join end to end.
                    // When uiz() fails, start skips ahead without writing.
                    if (start.exu().uiz())
                    {
                        if (!end.eyb())
                        {
                            // The third argument is true only for Table grids; the fourth marks
                            // the segment vertical.
                            this.borderWriter.igf(start, end, this.gridType == BorderGridType.Table, true, iterator);
                            start = end;
                        }
                    }
                    else
                    {
                        start = end;
                    }
                    end = end.exy();
                }
            }
        }
    }

    private void WriteHorizontalBorders(BorderIterator iterator)
    {
        for (BorderNode row = this.headNode; row != null; row = ShapeBorderLayout.NextRow(row))
        {
            BorderNode start = row;
            BorderNode end = row.exw();
            while (end != null)
            {
                // Mirrors the vertical pass along exw(), using ext() and eya() and passing false
                // for vertical.
                if (start.ext().uiz())
                {
                    if (!end.eya())
                    {
                        this.borderWriter.igf(start, end, this.gridType == BorderGridType.Table, false, iterator);
                        start = end;
                    }
                }
                else
                {
                    start = end;
                }
                end = end.exw();
            }
        }
    }

    internal BorderNode HeadNode()
    {
        // Null before the first rectangle and again after any build or CreateShapeBorders call.
        return this.headNode;
    }

    internal bool HasNodes()
    {
        return this.headNode != null;
    }
}
