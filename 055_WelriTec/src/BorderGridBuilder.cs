/*
 * Builds a grid of linked layout nodes from a sequence of bordered rectangles and turns it into
 * border line segments. Each LayoutBorders call adds one rectangle: it reuses or inserts nodes for
 * its four corners, merging borders where neighbours share an edge, and leaves the cursor fields
 * at the rectangle's right edge for the next call. Apply, AddRow and BuildResult then resolve
 * every node, walk rows and columns collecting runs of continuing borders into the segment
 * collector, and reset the grid so the builder can start again.
 */
using System;
using WelriTec.Fields.Shape.Ps;
using System.Drawing;
using WelriTec.Documents;
internal class BorderGridBuilder {
        /// <summary>
        /// Coordinates closer than this count as the same position; for example 10.003 and 10
        /// match, while 10.01 and 10 do not.
        /// </summary>
        private const float Tolerance = 0.005f;
        /// <summary>
        /// Fixed at construction; Paragraph turns on edge alignment in PrepareNodes, and whether it
        /// equals Table is passed with every collected segment.
        /// </summary>
        private readonly BorderGridType gridType;
        /// <summary>
        /// Created once and not cleared by Reset, so it outlives each grid built here.
        /// </summary>
        private readonly BorderSegmentCollector segments;
        /// <summary>
        /// First node of the grid; every row walk starts here, and null means nothing has been laid
        /// out since the last Reset.
        /// </summary>
        private LayoutNode head;
        /// <summary>
        /// Node at the top-left of the next rectangle in the row; null until the first
        /// LayoutBorders call.
        /// </summary>
        private LayoutNode current;
        /// <summary>
        /// Node following current in its row, or null when current is last.
        /// </summary>
        private LayoutNode next;
        /// <summary>
        /// Bottom-right corner left by the previous rectangle, reused as the next rectangle's
        /// bottom-left; null at the start of a row.
        /// </summary>
        private LayoutNode below;
        /// <summary>
        /// First node of the row that Advance returns the cursor to.
        /// </summary>
        private LayoutNode rowStart;

        internal BorderGridBuilder(BorderGridType type) {
            this.gridType = type;
            this.segments = new BorderSegmentCollector();
        }

        internal LayoutNode Head {
            get {
                return this.head;
            }
        }

        internal bool HasHead {
            get {
                return this.head != null;
            }
        }

        /// <summary>
        /// Moves the cursor back to rowStart and clears below, so the next rectangle creates its
        /// own bottom-left node; before the first rectangle it does nothing.
        /// </summary>
        internal void Advance() {
            if (this.current == null) {
                return;
            }
            this.current = this.rowStart;
            this.next = this.current.GetNext();
            this.below = null;
        }

        /// <summary>
        /// The step order matters: the row must have current and next before the left and right
        /// edges are inserted, and the bottom-left must exist before AddCorner links the
        /// bottom-right between it and next.
        /// </summary>
        internal void LayoutBorders(RectangleF bounds, Border2 left, Border2 right, Border2 top, Border2 bottom) {
            RectangleF rectangleF = BorderGridBuilder.GetInnerBounds(bounds, left, right, top, bottom);
            PointF origin = new PointF(rectangleF.X, rectangleF.Y);
            this.EnsureHead(origin);
            this.StartRowIfNeeded(origin);
            this.EnsureNext(rectangleF.Right, top);
            this.InsertLeft(rectangleF.X, top);
            this.InsertRight(rectangleF.Right, top);
            this.EnsureBelow(rectangleF.Height, left);
            LayoutNode corner = this.AddCorner(bottom, right);
            // The right edge and the new corner become the top-left and bottom-left of the next
            // rectangle, so rectangles placed side by side share nodes.
            this.current = this.next;
            this.next = this.current.GetNext();
            this.below = corner;
        }

        /// <summary>
        /// Shrinks the rectangle by the rendered width of each border that has a shadow: left and
        /// top move the origin and reduce the size, right and bottom only reduce it. Example:
        /// bounds (10, 20, 100, 50) with a left shadow of width 2 and a bottom shadow of width 3
        /// give (12, 20, 98, 47).
        /// </summary>
        private static RectangleF GetInnerBounds(RectangleF bounds, Border2 left, Border2 right, Border2 top, Border2 bottom) {
            float x = bounds.X;
            float num = bounds.Y;
            float num2 = bounds.Width;
            float num3 = bounds.Height;
            if (left.Shadow) {
                x += left.GetRenderedWidth();
                num2 -= left.GetRenderedWidth();
            }
            if (right.Shadow) {
                num2 -= right.GetRenderedWidth();
            }
            if (top.Shadow) {
                num += top.GetRenderedWidth();
                num3 -= top.GetRenderedWidth();
            }
            if (bottom.Shadow) {
                num3 -= bottom.GetRenderedWidth();
            }
            return new RectangleF(x, num, num2, num3);
        }

        /// <summary>
        /// Only for the first rectangle after a Reset: creates a single node at the origin and
        /// makes it the head.
        /// </summary>
        private void EnsureHead(PointF origin) {
            if (this.current == null) {
                this.current = new LayoutNode();
                this.current.SetPosition(origin);
                this.head = this.current;
            }
        }

        /// <summary>
        /// Starts a new row when the rectangle's top lies more than Tolerance below the current
        /// node: a node at the origin is hung under current with the default vertical border, and
        /// Advance moves the cursor onto it.
        /// </summary>
        private void StartRowIfNeeded(PointF origin) {
            float num = origin.Y - this.current.GetPosition().Y;
            if (num > Tolerance) {
                this.rowStart = new LayoutNode();
                this.rowStart.SetPosition(origin);
                this.current.SetBelow(this.rowStart);
                this.rowStart.SetAbove(this.current);
                this.rowStart.SetVerticalBorder(Border2.Default);
                this.Advance();
            }
        }

        /// <summary>
        /// When current is last in its row, appends a node at the rectangle's right edge at
        /// current's height, carrying the top border on the edge that leads to it.
        /// </summary>
        private void EnsureNext(float x, Border2 top) {
            if (this.next == null) {
                this.next = new LayoutNode();
                this.next.SetPosition(new PointF(x, this.current.GetPosition().Y));
                this.next.SetHorizontalBorder(top);
                this.current.SetNext(this.next);
                this.next.SetPrevious(this.current);
            }
        }

        /// <summary>
        /// Finds or creates the node at x in the current row. It walks right while x is more than
        /// Tolerance past the node and the row has not ended, then either reuses a node within
        /// Tolerance, appends after the last node with the default border, splits the edge before a
        /// middle node keeping that edge's border, or prepends before the first node and resets the
        /// old first node's border to default.
        /// </summary>
        private void InsertLeft(float x, Border2 top) {
            LayoutNode node = this.current;
            while (x - node.GetPosition().X > Tolerance && !node.IsLastInRow()) {
                node = node.GetNext();
            }
            LayoutNode left;
            if (System.Math.Abs(x - node.GetPosition().X) < Tolerance) {
                left = node;
                node = node.GetNext();
            } else if (x > node.GetPosition().X) {
                left = node.InsertAfter(x);
                left.SetHorizontalBorder(Border2.Default);
                node = null;
            } else if (!node.IsFirstInRow()) {
                left = node.InsertBefore(x);
                left.SetHorizontalBorder(node.GetHorizontalBorder());
            } else {
                left = node.InsertBefore(x);
                node.SetHorizontalBorder(Border2.Default);
            }
            // Leaves current on the left edge and next on the node after it, or null when the left
            // edge was appended at the row's end.
            this.current = left;
            this.next = node;
        }

        /// <summary>
        /// Walks from next toward x, merging the top border into each edge it passes with
        /// SelectDominant. It then reuses a node within Tolerance, appends at the row's end with
        /// the top border, or splits the edge before the first node beyond x, giving the new node
        /// the dominant of that edge's border and top.
        /// </summary>
        private void InsertRight(float x, Border2 top) {
            LayoutNode node = this.next;
            LayoutNode previous = this.current;
            LayoutNode right;
            while (node != null && x - node.GetPosition().X > Tolerance) {
                node.SetHorizontalBorder(Border2.SelectDominant(node.GetHorizontalBorder(), top));
                previous = node;
                node = node.GetNext();
            }
            if (node == null) {
                right = previous.InsertAfter(x);
                right.SetHorizontalBorder(top);
            } else if (System.Math.Abs(x - node.GetPosition().X) < Tolerance) {
                right = node;
                node.SetHorizontalBorder(Border2.SelectDominant(node.GetHorizontalBorder(), top));
            } else {
                right = previous.InsertAfter(x);
                right.SetHorizontalBorder(Border2.SelectDominant(node.GetHorizontalBorder(), top));
            }
            // next now marks the rectangle's top-right node, which AddCorner places the
            // bottom-right under.
            this.next = right;
        }

        /// <summary>
        /// The first rectangle in a row creates its bottom-left node height below current, gives it
        /// the left border and records it as rowStart; later rectangles reuse the previous corner
        /// and merge the left border into the shared vertical edge.
        /// </summary>
        private void EnsureBelow(float height, Border2 left) {
            if (this.below == null) {
                this.below = new LayoutNode();
                this.below.SetPosition(new PointF(this.current.GetPosition().X, this.current.GetPosition().Y + height));
                this.below.SetVerticalBorder(left);
                this.current.SetBelow(this.below);
                this.below.SetAbove(this.current);
                this.rowStart = this.below;
                return;
            }
            this.below.SetVerticalBorder(Border2.SelectDominant(this.below.GetVerticalBorder(), left));
        }

        /// <summary>
        /// Creates the bottom-right node at next's x and below's y, with the bottom border on the
        /// edge from below and the right border on the edge from next, and links it into both.
        /// </summary>
        private LayoutNode AddCorner(Border2 bottom, Border2 right) {
            LayoutNode node = new LayoutNode();
            node.SetPosition(new PointF(this.next.GetPosition().X, this.below.GetPosition().Y));
            node.SetHorizontalBorder(bottom);
            node.SetVerticalBorder(right);
            this.next.SetBelow(node);
            node.SetAbove(this.next);
            this.below.SetNext(node);
            node.SetPrevious(this.below);
            return node;
        }

        /// <summary>
        /// Apply, AddRow and BuildResult run the same sequence: node resolution comes before
        /// collection because collection reads the resolved borders, and Reset comes last so the
        /// next grid starts from an empty head.
        /// </summary>
        internal void Apply(BorderSet borders) {
            if (!this.HasHead) {
                return;
            }
            LayoutRow row = new LayoutRow(borders);
            this.PrepareNodes();
            this.CollectVerticalSegments(row);
            this.CollectHorizontalSegments(row);
            this.Reset();
        }

        /// <summary>
        /// Like Apply, but collects into a row supplied by the caller.
        /// </summary>
        internal void AddRow(LayoutRow row) {
            if (!this.HasHead) {
                return;
            }
            this.PrepareNodes();
            this.CollectVerticalSegments(row);
            this.CollectHorizontalSegments(row);
            this.Reset();
        }

        /// <summary>
        /// Returns null when no rectangle was laid out, otherwise a new BorderSet filled from this
        /// grid.
        /// </summary>
        internal BorderSet BuildResult() {
            if (!this.HasHead) {
                return null;
            }
            BorderSet borderSet = new BorderSet();
            LayoutRow row = new LayoutRow(borderSet);
            this.PrepareNodes();
            this.CollectVerticalSegments(row);
            this.CollectHorizontalSegments(row);
            this.Reset();
            return borderSet;
        }

        /// <summary>
        /// Shifts every node in every row by dx and dy, walking rows the same way the collectors
        /// do.
        /// </summary>
        internal void SetBounds(float dx, float dy) {
            for (LayoutNode row = this.head; row != null; row = BorderGridBuilder.GetNextRowStart(row)) {
                for (LayoutNode node = row; node != null; node = node.GetNext()) {
                    node.Offset(dx, dy);
                }
            }
        }

        /// <summary>
        /// Finds the next row by taking the first node in this row that has a node under it and
        /// returning that node's row start; returns null on the last row.
        /// </summary>
        private static LayoutNode GetNextRowStart(LayoutNode rowStart) {
            for (LayoutNode node = rowStart; node != null; node = node.GetNext()) {
                LayoutNode lower = node.GetBelow();
                if (lower != null) {
                    return lower.GetRowStart();
                }
            }
            return null;
        }

        /// <summary>
        /// Alignment runs before Resolve, so every node is resolved at its final position.
        /// </summary>
        private void PrepareNodes() {
            this.AlignParagraphEdges();
            for (LayoutNode row = this.head; row != null; row = BorderGridBuilder.GetNextRowStart(row)) {
                for (LayoutNode node = row; node != null; node = node.GetNext()) {
                    node.Resolve();
                }
            }
        }

        /// <summary>
        /// Only for paragraphs: every row gets the leftmost left edge and the rightmost right edge, so
        /// stacked paragraph borders line up. Each row here must have a next node.
        /// </summary>
        private void AlignParagraphEdges() {
            if (this.gridType == BorderGridType.Paragraph) {
                // Starting at the float nearest int.MaxValue and its negative lets the first row's
                // edges replace both bounds.
                float num = 2.1474836E+09f;
                float num2 = -2.1474836E+09f;
                LayoutNode node = this.head;
                // Walks down the first column only, reading each row's first node and the node
                // after it.
                while (node != null) {
                    num = System.Math.Min(num, node.GetPosition().X);
                    // The right edge is the rightmost one found in any row.
                    num2 = System.Math.Max(num2, node.GetNext().GetPosition().X);
                    node = node.GetBelow();
                }
                // Example: rows with edges 10 to 200 and 12 to 190 both become 10 to 200.
                LayoutNode node2 = this.head;
                while (node2 != null) {
                    node2.SetPosition(new PointF(num, node2.GetPosition().Y));
                    node2.GetNext().SetPosition(new PointF(num2, node2.GetPosition().Y));
                    node2 = node2.GetBelow();
                }
            }
        }

        /// <summary>
        /// Clears the grid and cursor but keeps gridType and the segment collector.
        /// </summary>
        private void Reset() {
            this.head = null;
            this.current = null;
            this.next = null;
            this.below = null;
            this.rowStart = null;
        }

        /// <summary>
        /// For each node with a vertical line, walks down its column keeping start at the top of
        /// the current run. start moves down while its resolved border has no line style; otherwise
        /// a segment from start to the first node that does not continue vertically is emitted, and
        /// that node starts the next run. The fourth argument is true here and false for horizontal
        /// runs.
        /// </summary>
        private void CollectVerticalSegments(LayoutRow row) {
            for (LayoutNode rowNode = this.head; rowNode != null; rowNode = BorderGridBuilder.GetNextRowStart(rowNode)) {
                for (LayoutNode node = rowNode; node != null; node = node.GetNext()) {
                    if (!node.HasVerticalLine()) {
                        continue;
                    }
                    LayoutNode start = node;
                    for (LayoutNode lower = node.GetBelow(); lower != null; lower = lower.GetBelow()) {
                        if (!start.GetResolvedVerticalBorder().HasLineStyle()) {
                            start = lower;
                        } else if (!lower.ContinuesVertically()) {
                            this.segments.AddSegment(start, lower, this.gridType == BorderGridType.Table, true, row);
                            start = lower;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same run logic as CollectVerticalSegments, applied left to right along every row from
        /// its row start.
        /// </summary>
        private void CollectHorizontalSegments(LayoutRow row) {
            for (LayoutNode rowNode = this.head; rowNode != null; rowNode = BorderGridBuilder.GetNextRowStart(rowNode)) {
                LayoutNode start = rowNode;
                for (LayoutNode node = start.GetNext(); node != null; node = node.GetNext()) {
                    if (!start.GetResolvedHorizontalBorder().HasLineStyle()) {
                        start = node;
                    } else if (!node.ContinuesHorizontally()) {
                        this.segments.AddSegment(start, node, this.gridType == BorderGridType.Table, false, row);
                        start = node;
                    }
                }
            }
        }
    }
