/*
 * Builds a tree of page items from the lines and rectangles on a page by repeatedly splitting
 * regions along ruling segments. The snapshot constructor sorts text elements into line segments
 * and rectangles, and both constructors then run Prepare so the store holds normalized segments
 * and element sequences. Build turns each sequence into a PageBlock, records its item, and hands
 * the block's horizontal and vertical segments to SplitSegments. SplitSegments cuts off the parts
 * lying before and after the item and passes them to SplitBlock. SplitBlock builds a new block
 * from each part, recurses, and copies flags set on the sub-block back to the parent's segments.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class PageTreeBuilder
{
    private PageItem2[] items;
    private readonly DocumentStore source;
    #region

    internal PageTreeBuilder(PageSnapshot pageSnapshot)
    {
        this.itemList = new ArrayList();
        this.snapshot = pageSnapshot;
        this.source = new DocumentStore(this.snapshot);
        this.itemList.Clear();
        this.CollectSegments();
    }

    private readonly ArrayList itemList = new ArrayList();

    internal PageTreeBuilder(DocumentStore store)
    {
        this.source = store;
        this.Prepare();
    }
    #endregion

    internal void Build()
    {
        for (int index = 0; index < this.source.GetSequenceCount(); ++index)
        {
            ElementSequence sequence = source.GetSequence(index);
            PageBlock block = new PageBlock(sequence);
            if (block.GetItem() == null)
            {
                continue;
            }
            this.itemList.Add((object)block.GetItem());
            ArrayList horizontalIndices;
            ContentWriter2 horizontalSegments = block.GetHorizontalSegments(out horizontalIndices);
            this.SplitSegments(true, horizontalSegments, horizontalIndices, block);
            ArrayList verticalIndices;
            ContentWriter2 verticalSegments = block.GetVerticalSegments(out verticalIndices);
            this.SplitSegments(false, verticalSegments, verticalIndices, block);
        }
        // Items stays null when no sequence yields an item, so callers of Items must handle null.
        if (this.itemList.Count == 0)
            return;
        this.items = new PageItem2[this.itemList.Count];
        for (int index = 0; index < this.itemList.Count; ++index)
            this.items[index] = (PageItem2)this.itemList[index];
    }

    /// <summary>
    /// Walks the segments in order with a three-state machine. State 0 gathers segments starting
    /// before the item's top (horizontal) or left edge, state 1 skips those inside until one starts
    /// past the bottom or right edge, and state 2 gathers the rest. With Top 40, Bottom 220 and
    /// segment starts at Y 10, 50, 200, 260: [10, top edge] goes to SplitBlock, 50 and 200 are
    /// skipped, and [bottom edge, 260] goes to SplitBlock at the last index.
    /// </summary>
    private void SplitSegments(bool horizontal, ContentWriter2 segments, ArrayList segmentIndices, PageBlock block)
    {
        int state = 0;
        ContentWriter2 current = new ContentWriter2();
        ArrayList indices = new ArrayList();
        for (int index = 0; index < segments.Count(); ++index)
        {
            LineSegment2 segment = segments.GetAt(index);
            switch (state)
            {
                case 0:
                    if (IsBefore(segment, horizontal, block.GetItem()))
                    {
                        current.Add(segment);
                        indices.Add((object)index);
                        if (index != segments.Count() - 1)
                            break;
                    }
                    current.Add(horizontal ? block.GetItem().GetTopEdge() : block.GetItem().GetLeftEdge());
                    state = 1;
                    // If only the edge was gathered, the index steps back so the current segment
                    // is tested again in state 1; otherwise that segment is not revisited.
                    if (current.Count() <= 1)
                    {
                        --index;
                        break;
                    }
                    this.SplitBlock(horizontal, current, indices, segmentIndices, block);
                    indices.Clear();
                    break;
                case 1:
                    if (IsAfter(segment, horizontal, block.GetItem()))
                    {
                        current = new ContentWriter2();
                        state = 2;
                        // Stepping back makes state 2 handle this same segment, after the closing
                        // edge is added.
                        --index;
                    }
                    break;
                case 2:
                    if (current.Count() == 0)
                        current.Add(horizontal ? block.GetItem().GetBottomEdge() : block.GetItem().GetRightEdge());
                    current.Add(segment);
                    indices.Add((object)index);
                    if (index == segments.Count() - 1 && current.Count() > 1)
                        this.SplitBlock(horizontal, current, indices, segmentIndices, block);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    private void SplitBlock(bool horizontal, ContentWriter2 segments, ArrayList localIndices, ArrayList segmentIndices, PageBlock parent)
    {
        ElementSequence sequence = new ElementSequence();
        sequence.AddSegments(segments);
        // The sub-sequence gets the region's segments plus all of the parent's lines of the same
        // orientation.
        ContentWriter2 crossingLines = (horizontal ? parent.GetSequence().GetHorizontalLines() : parent.GetSequence().GetVerticalLines());
        sequence.AddSegments(crossingLines);
        PageBlock block = new PageBlock(sequence);
        if (block.GetItem() == null)
            return;
        this.itemList.Add((object)block.GetItem());
        ArrayList verticalIndices;
        ContentWriter2 verticalSegments = block.GetVerticalSegments(out verticalIndices);
        // Recursing splits the sub-block further, vertical before horizontal here, and stops once
        // SplitSegments finds nothing to pass on or a block has no item.
        this.SplitSegments(false, verticalSegments, verticalIndices, block);
        ArrayList horizontalIndices;
        ContentWriter2 horizontalSegments = block.GetHorizontalSegments(out horizontalIndices);
        this.SplitSegments(true, horizontalSegments, horizontalIndices, block);
        // Position i in the sub-block's flags is mapped through localIndices and then
        // segmentIndices to the parent's own flag index, so a flag set in the sub-block marks the
        // matching parent segment.
        for (int index1 = 0; index1 < localIndices.Count; ++index1)
        {
            if (!horizontal)
            {
                if (block.GetVerticalFlags()[index1])
                    parent.GetVerticalFlags()[(int)segmentIndices[(int)localIndices[index1]]] = true;
                continue;
            }

            if (block.GetHorizontalFlags()[index1])
                parent.GetHorizontalFlags()[(int)segmentIndices[(int)localIndices[index1]]] = true;
        }
    }

    private static bool IsBefore(LineSegment2 segment, bool horizontal, PageItem2 item)
    {
        if (horizontal)
        {
            // Only the segment's start point is compared, strictly, so a segment starting exactly
            // on the edge counts as neither before nor after.
            return segment.Start().Y < item.GetBounds().Top;
        }

        return segment.Start().X < item.GetBounds().Left;
    }

    private static bool IsAfter(LineSegment2 segment, bool horizontal, PageItem2 item)
    {
        if (horizontal)
        {
            return segment.Start().Y > item.GetBounds().Bottom;
        }

        return segment.Start().X > item.GetBounds().Right;
    }

    private void CollectSegments()
    {
        for (int index = 0; index < this.source.GetElements().Count; ++index)
        {
            TextElement element = source.GetElements()[index] as TextElement;
            if (element == null)
                continue;
            if (LineSegment2.CanCreate(element))
            {
                LineSegment2 segment = new LineSegment2(element);
                segment.SetIndex(index);
                this.source.AddSegment(segment);
                continue;
            }
            if (!Element5.CanCreate(element))
                continue;
            Element5 rectangle = new Element5(element);
            rectangle.SetIndex(index);
            RectangleF bounds = rectangle.GetBounds();
            // Rectangles under 3 units in width or height are treated as rules. A 2 by 100
            // rectangle becomes one segment if IsLine holds and its four edges otherwise, while
            // larger rectangles go to the rectangle builder.
            if (bounds.Width < 3f || rectangle.GetBounds().Height < 3f)
            {
                if (rectangle.IsLine())
                {
                    this.source.AddSegment(rectangle.ToLine());
                }
                else
                {
                    for (int index1 = 0; index1 < 4; ++index1)
                        this.source.AddSegment(rectangle.GetEdges()[index1]);
                }
            }
            else
            {
                this.source.GetRectangleBuilder().Add(rectangle);
            }
        }
        this.Prepare();
    }

    private void Prepare()
    {
        // Builder segments and rectangle edges are added before Normalize, and BuildSequences
        // produces the sequences that Build later reads.
        this.source.AddSegments(this.source.GetRectangleBuilder().GetSegments());
        this.source.AddSegments(CollectAllElements());
        this.source.Normalize();
        this.source.BuildSequences();
        this.source.Finish();
    }

    internal ContentWriter2 CollectAllElements()
    {
        ContentWriter2 segments = new ContentWriter2();
        for (int index1 = 0; index1 < this.source.GetRectangles().Count(); ++index1)
        {
            for (int index2 = 0; index2 < 4; ++index2)
                segments.Add(source.GetRectangles().GetAt(index1).GetEdges()[index2]);
        }
        return segments;
    }

    internal DocumentStore Source()
    {
        return this.source;
    }

    internal PageItem2[] Items()
    {
        return this.items;
    }
}
