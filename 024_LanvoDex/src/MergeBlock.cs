using System.Collections;
using System.Drawing;

///<summary>
///Find some elements those can be merged in the same table,like spans for example.
///</summary>
internal class MergeBlock : PageBlock
{
    private bool hasmerged;
    private LineBlock frame;
    private GridParagraph lastParagraph;

    ///<summary>
    ///Init with hasMerged.
    ///</summary>
    ///<param name="hasMerged">True if has been merged, false if not merged.</param>
    internal MergeBlock(bool hasMerged)
    {
        hasmerged = hasMerged;
    }

    ///<summary>
    ///Covert the current block to many blocks.
    ///</summary>
    ///<returns>The 'one row' paragraph.</returns>
    internal GridParagraph ToRow()
    {
        this.Prepare();
        // The outer cell takes the opposite axis to the inner cells, so merged blocks give a row
        // of columns and the others a column of rows.
        var basicCell = CreateCell(this.GetBounds(), !this.IsMerged);
        GridParagraph row = new GridParagraph(basicCell);
        // This must run before sorting, because it moves aligned neighbours into their column and
        // detaches them, so they are not placed again as spans.
        this.CollectBasicCells();
        RectangleF unCellSpansBounds = RectangleF.Empty;
        //merged blocks are read from left to right, the others from top to bottom
        ElementList spans;
        if (this.IsMerged)
            spans = base.GetSortedElements(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        else
            spans = base.GetSortedElements(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        foreach (ElementNode span in spans)
        {
            // Empty marks "no span seen yet", so the first span never gets a spacer in front of
            // it.
            if (unCellSpansBounds != RectangleF.Empty)
            {
                float offset;
                if (this.IsMerged)
                    offset = span.GetElement().GetBounds().Left - unCellSpansBounds.Right;
                else
                    offset = span.GetElement().GetBounds().Top - unCellSpansBounds.Bottom;
                // Only a positive gap gets a spacer; touching or overlapping spans are placed
                // directly with no filler.
                if (offset > 0f)
                {
                    //fill the gap between two spans with an empty cell
                    RectangleF gapBounds;
                    if (this.IsMerged)
                        gapBounds = new RectangleF(unCellSpansBounds.Right, this.GetBounds().Top, offset, this.GetBounds().Height);
                    else
                        gapBounds = new RectangleF(this.GetBounds().Left, unCellSpansBounds.Bottom, this.GetBounds().Width, offset);
                    var celLine = CreateCell(gapBounds, this.IsMerged);
                    celLine.SetSpacer(true);
                    celLine.SetStretchable(false);
                    GridParagraph celLinePr = new GridParagraph(celLine);
                    basicCell.AddChild(celLine);
                    row.Add((FlowElement)celLinePr);
                }
            }

            // Remembered before placing the span, so the next gap is measured from this span even
            // when its text gets folded into the previous paragraph.
            unCellSpansBounds = span.GetElement().GetBounds();
            var p = span.GetElement() as GridParagraph;
            if (p == null)
            {
                this.PlaceElement(span, row, basicCell);
            }
            else if (basicCell.GetAxis() == p.GetCell().GetAxis())
            {
                row.Add((FlowElement)this.WrapParagraph(p, basicCell));
            }
            else
            {
                row.Add((FlowElement)p);
                basicCell.AddChild(p.GetCell());
            }
        }

        //add 'one row' to bastic table
        row.SetStyle(this.GetStyle());
        return row;
    }

    private GridParagraph WrapParagraph(GridParagraph aPr, GridCell parentCell)
    {
        var basicCell = CreateCell(aPr.GetBounds(), this.IsMerged);
        basicCell.SetStretchable(false);
        GridParagraph row = new GridParagraph(basicCell);
        parentCell.AddChild(basicCell);
        row.Add((FlowElement)aPr);
        basicCell.AddChild(aPr.GetCell());
        return row;
    }

    // get basic cells(the cells basic column and row in a paragraph table) from paragraph's children
    private void CollectBasicCells()
    {
        foreach (ElementNode item in this)
        {
            // Paragraphs that are already built are left as they are and never take in neighbours.
            if (item.GetElement() is GridParagraph)
                continue;
            ElementList neighbours;
            if (this.IsMerged)
                neighbours = this.FindRowNeighbours(item, 0.5f, 0f);
            else
                neighbours = this.FindColumnNeighbours(item, 0f, 0.5f);
            // Neighbours that are near but not aligned with the item are dropped, so only same-row
            // or same-column spans get merged.
            neighbours.ReplaceWith(FilterAligned(item, this.IsMerged, neighbours));
            if (neighbours.IsEmpty())
                continue;
            PageBlock column = item.GetElement() as PageBlock;
            // Only block elements can take in neighbours; a plain element keeps its neighbours
            // where they are.
            if (column == null)
                continue;
            foreach (ElementNode child in neighbours)
            {
                column.Add(child.GetElement());
                child.Detach();
            }
        }
    }

    //keep only the candidates aligned with the first child
    private static ElementList FilterAligned(ElementNode firstChild, bool axis, ElementList cell)
    {
        ElementList cellchild = new ElementList();
        foreach (ElementNode item in cell)
        {
            bool aligned;
            if (axis)
                aligned = LayoutHelper.IsAlignedByRow(item.GetElement(), firstChild.GetElement());
            else
                aligned = LayoutHelper.IsAlignedByColumn(item.GetElement(), firstChild.GetElement());
            if (aligned)
                cellchild.AddNode(item);
        }
        return cellchild;
    }

    /// <summary>
    /// Stretches the rectangle across the block's cross axis, so every cell spans the block's full
    /// height (merged) or full width.
    /// </summary>
    private RectangleF ExpandToBlock(RectangleF rect)
    {
        if (this.IsMerged)
        {
            rect.Height = this.GetBounds().Height;
            rect.Location = new PointF(rect.Location.X, this.GetBounds().Location.Y);
        }
        else
        {
            rect.Width = this.GetBounds().Width;
            rect.Location = new PointF(this.GetBounds().Location.X, rect.Location.Y);
        }
        return rect;
    }

    private void AddTextLines(TextElement paraElements, PageBlock newBlock)
    {
        // Text is split into pieces and rebuilt as lines, so each line becomes its own element in
        // the target block.
        ArrayList list = TextSplitter.Split(paraElements, false);
        LineBlock span = new LineBlock();
        foreach (TextElement text in list)
        {
            ((PageBlock)span).Add((FlowElement)text);
        }
        LineAnalyzer ngram = new LineAnalyzer(span);
        span.SetLines(ngram.GetLines());
        BlockArranger.Arrange(span);

        foreach (ElementNode el in span)
        {
            newBlock.Add(el.GetElement());
        }
    }

    ///<summary>
    ///calculate the width of the part of a span that lies inside a cell's horizontal range
    ///</summary>
    ///<param name="rightspan"></param>
    ///<param name="cellRight"></param>
    ///<returns></returns>
    private static float GetOverlapWidth(RectangleF rightspan, RectangleF cellRight)
    {
        // Keeps the span's own Y and height, so only horizontal overlap counts. Example: span X
        // 0..10 with cell X 8..20 gives width 2.
        return RectangleF.Intersect(rightspan, new RectangleF(cellRight.X, rightspan.Y, cellRight.Width, rightspan.Height)).Width;
    }

    private void PlaceElement(ElementNode firstChild, GridParagraph ruler, GridCell unCell)
    {
        //text overlapping the previous paragraph goes into that paragraph
        if (lastParagraph != null && firstChild.GetElement() is TextElement)
        {
            float overlap = GetOverlapWidth(lastParagraph.GetBounds(), firstChild.GetElement().GetBounds());
            // A horizontal overlap of more than 1 unit counts as the same column; anything smaller
            // starts a new cell.
            if (overlap > 1f)
            {
                // Only the element's children are moved. The element itself is not added to the
                // row and gets no cell.
                foreach (ElementNode child in firstChild.GetElement())
                {
                    lastParagraph.Add(child.GetElement());
                }
                return;
            }
        }

        RectangleF cellBounds = this.ExpandToBlock(firstChild.GetElement().GetBounds());
        GridCell cell = CreateCell(cellBounds, this.IsMerged);
        cell.SetStretchable(false);
        GridParagraph paragraph = new GridParagraph(cell);
        unCell.AddChild(cell);
        if (firstChild.GetElement() is TextElement)
        {
            TextElement textElements = (TextElement)firstChild.GetElement();
            this.AddTextLines(textElements, paragraph);
        }
        else if (firstChild.GetElement() is MergeBlock)
        {
            // A nested merged block is rebuilt as a new merged block, so any text inside it is
            // split into lines again.
            MergeBlock cellblk = new MergeBlock(true);
            cellblk.SetStyle(firstChild.GetElement().GetStyle());
            foreach (ElementNode child in firstChild.GetElement())
            {
                // the child may also be text, reprocess it into lines
                TextElement text = child.GetElement() as TextElement;
                if (text != null)
                    this.AddTextLines(text, cellblk);
                else
                    cellblk.Add(child.GetElement());
                // This sits inside the loop, so the same block is added once per child.
                paragraph.Add((FlowElement)cellblk);
            }
        }
        else
        {
            paragraph.Add(firstChild.GetElement());
        }
        ruler.Add((FlowElement)paragraph);
        // Every later text span is checked against this paragraph for horizontal overlap.
        lastParagraph = paragraph;
    }

    private static GridCell CreateCell(RectangleF bounds, bool axis)
    {
        EdgeLine[] bs = new RectangleOutline(bounds).GetEdges();
        // The edge array is reordered for the constructor; the cell keeps the given axis.
        return new GridCell(bs[3], bs[0], bs[1], bs[2], axis);
    }

    /// <summary>
    /// spans that has been merged.
    /// </summary>
    internal bool IsMerged
    {
        get { return hasmerged; }
    }

    internal override void Draw(RenderContext g)
    {
        base.Draw(g);
        DebugPainter.DrawRectangle(g, this.GetBounds(), DebugPainter.MergedPen);
    }

    ///<summary>
    ///check if the block is merged and any of its elements has a spacing ratio below 1.3.
    ///</summary>
    internal bool HasNarrowSpacing()
    {
        bool ret = false;
        // Blocks that are not merged always report false.
        if (!this.IsMerged)
            return ret;
        foreach (ElementNode e in this)
        {
            if (LayoutHelper.GetSpacingRatio(e.GetElement()) < 1.3f)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    ///<summary>
    ///check if the block is merged and none of its elements has a spacing ratio above 1.3.
    ///</summary>
    internal bool HasOnlyNarrowSpacing()
    {
        bool ret = true;
        // Blocks that are not merged report false here too, even though an empty merged block
        // reports true.
        if (!this.IsMerged)
            return false;
        foreach (ElementNode e in this)
        {
            // A ratio of exactly 1.3 counts as narrow here, but HasNarrowSpacing does not count
            // it.
            if (LayoutHelper.GetSpacingRatio(e.GetElement()) > 1.3f)
            {
                ret = false;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// interpret block's elements' frame to other elements's frame
    /// </summary>
    internal LineBlock Frame
    {
        get { return frame; }
        set { frame = value; }
    }
}
