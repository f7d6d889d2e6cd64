/*
 * Builds one layout Block for a column out of the elements collected in this sink, flowing
 * left-to-right when ShouldContinue is set and top-to-bottom otherwise. BuildColumn first moves
 * elements that lie inside another element into that element's sink. It then walks the remaining
 * items in flow order, inserting borderless gap frames for positive spacing and registering every
 * child Frame on the column's Frame. Plain items go through AddElement, which stretches them
 * across the column, flattens line aligners and folds horizontally overlapping lines into the
 * block kept in lastBlock.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ColumnFlowBuilder : IElementSink
{
    internal ColumnFlowBuilder(bool isContinuous)
    {
        this.isContinuous = isContinuous;
    }

    internal Block BuildColumn()
    {
        Prepare();
        // The column frame gets the opposite direction flag to ShouldContinue, while gap and child
        // frames below pass ShouldContinue itself.
        Frame frame = CreateFrame(GetBounds(), !ShouldContinue);
        Block result = new Block(frame);
        // Merging runs before sorting, so elements moved into another element's sink are already
        // removed and are not laid out twice.
        MergeNested();
        RectangleF previous = RectangleF.Empty;
        ItemCollection items;
        // Sorting by Left for a row and by Top for a column lets each gap be measured from the
        // previous item's far edge.
        if (ShouldContinue)
        {
            items = base.GetSortedItems(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            items = base.GetSortedItems(PageElementSortDimensionEnum.Top, false);
        }
        foreach (LayoutNode node in items)
        {
            // previous starts as Empty, so no gap is measured before the first item.
            if (previous != RectangleF.Empty)
            {
                float gap;
                if (ShouldContinue)
                {
                    RectangleF current = node.GetElement().GetBounds();
                    gap = current.Left - previous.Right;
                }
                else
                {
                    RectangleF current = node.GetElement().GetBounds();
                    gap = current.Top - previous.Bottom;
                }
                // Only a positive gap makes a spacer; touching or overlapping items are placed
                // back to back. Example, vertical flow: previous bottom 120 and current top 150
                // give gap 30, so the spacer sits at y=120 with height 30 across the column's full
                // width.
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (ShouldContinue)
                    {
                        gapBounds = new RectangleF(previous.Right, GetBounds().Top, gap, GetBounds().Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(GetBounds().Left, previous.Bottom, GetBounds().Width, gap);
                    }
                    Frame gapFrame = CreateFrame(gapBounds, ShouldContinue);
                    gapFrame.SetGap(true);
                    gapFrame.SetBorder(false);
                    Block gapBlock = new Block(gapFrame);
                    frame.Add(gapFrame);
                    result.Add((IPageElement)gapBlock);
                }
            }
            previous = node.GetElement().GetBounds();
            if (node.GetElement() is Block)
            {
                Block block = (Block)node.GetElement();
                // A nested block running in the column frame's direction is wrapped in an extra
                // borderless block. A block running the other way is added as is, and its frame is
                // attached directly to the column frame.
                if (frame.Direction() == block.GetFrame().Direction())
                {
                    result.Add((IPageElement)WrapBlock(block, frame));
                }
                else
                {
                    result.Add((IPageElement)block);
                    frame.Add(block.GetFrame());
                }
            }
            else
            {
                AddElement(node, result, frame);
            }
        }
        result.SetStyle(GetStyle());
        return result;
    }

    private Block WrapBlock(Block block, Frame parentFrame)
    {
        Frame frame = CreateFrame(block.GetBounds(), ShouldContinue);
        frame.SetBorder(false);
        Block wrapper = new Block(frame);
        parentFrame.Add(frame);
        wrapper.Add((IPageElement)block);
        frame.Add(block.GetFrame());
        return wrapper;
    }

    /// <summary>
    /// For each non-Block element, finds neighbours in its row (continuous) or column, keeps those
    /// lying within it, and moves them into it when it is an IElementSink. Elements that cannot
    /// take children keep their neighbours in this builder.
    /// </summary>
    private void MergeNested()
    {
        foreach (LayoutNode node in this)
        {
            if (node.GetElement() is Block)
            {
                continue;
            }
            ItemCollection neighbours;
            if (ShouldContinue)
            {
                neighbours = FindNodesInRow(node, 0.5f, 0f);
            }
            else
            {
                neighbours = FindNodesInColumn(node, 0f, 0.5f);
            }
            neighbours.RetainOnly(CollectContained(node, ShouldContinue, neighbours));
            if (neighbours.IsEmpty())
            {
                continue;
            }
            IElementSink sink = node.GetElement() as IElementSink;
            if (sink == null)
            {
                continue;
            }
            foreach (LayoutNode child in neighbours)
            {
                sink.Add(child.GetElement());
                child.Remove();
            }
        }
    }

    private static ItemCollection CollectContained(LayoutNode node, bool horizontal, ItemCollection candidates)
    {
        ItemCollection result = new ItemCollection();
        foreach (LayoutNode candidate in candidates)
        {
            bool contained;
            if (horizontal)
            {
                contained = Geometry.IsWithinHorizontally(candidate.GetElement(), node.GetElement());
            }
            else
            {
                contained = Geometry.IsWithinVertically(candidate.GetElement(), node.GetElement());
            }
            if (contained)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Stretches bounds across the cross axis and keeps its position on the flow axis; bounds is a
    /// struct copy, so the caller's value is unchanged. Example, vertical flow in column
    /// (0,0,500,800): element (40,100,200,30) becomes (0,100,500,30).
    /// </summary>
    private RectangleF ExpandToColumn(RectangleF bounds)
    {
        if (ShouldContinue)
        {
            bounds.Height = GetBounds().Height;
            bounds.Location = new PointF(bounds.Location.X, GetBounds().Location.Y);
        }
        else
        {
            bounds.Width = GetBounds().Width;
            bounds.Location = new PointF(GetBounds().Location.X, bounds.Location.Y);
        }
        return bounds;
    }

    /// <summary>
    /// Flattens the line into LineAligner items, groups them, and sizes the group to its
    /// ElementWrapper's bounds before Arrange runs. Each arranged element is then added to target.
    /// </summary>
    private void FlattenLine(LineAligner line, IElementSink target)
    {
        ArrayList lines = Flattener.Flatten(line, false);
        ElementGroup group = new ElementGroup();
        foreach (LineAligner item in lines)
        {
            group.Add((IPageElement)item);
        }
        ElementWrapper wrapper = new ElementWrapper(group);
        group.SetBounds(wrapper.GetBounds());
        Arranger.Arrange(group);
        foreach (LayoutNode node in group)
        {
            target.Add(node.GetElement());
        }
    }

    /// <summary>
    /// Measures horizontal overlap only: second's X span is laid on first's Y span, so vertical
    /// offsets do not matter. Example: X spans 0–100 and 80–150 give 20. Disjoint spans give 0,
    /// because RectangleF.Intersect returns an empty rectangle.
    /// </summary>
    private static float OverlapWidth(RectangleF first, RectangleF second)
    {
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddElement(LayoutNode node, Block target, Frame parentFrame)
    {
        // A line overlapping the previous block horizontally by more than 1 unit has its children
        // added to lastBlock, and no new block is made.
        if (lastBlock != null && node.GetElement() is LineAligner)
        {
            float overlap = OverlapWidth(lastBlock.GetBounds(), node.GetElement().GetBounds());
            if (overlap > 1f)
            {
                foreach (LayoutNode child in node.GetElement())
                {
                    lastBlock.Add(child.GetElement());
                }
                return;
            }
        }
        // Each new block spans the column across the flow, has no border, and has its frame
        // registered on the parent frame before any content is added.
        RectangleF bounds = ExpandToColumn(node.GetElement().GetBounds());
        Frame frame = CreateFrame(bounds, ShouldContinue);
        frame.SetBorder(false);
        Block block = new Block(frame);
        parentFrame.Add(frame);
        if (node.GetElement() is LineAligner)
        {
            LineAligner line = (LineAligner)node.GetElement();
            FlattenLine(line, block);
        }
        else if (node.GetElement() is ColumnFlowBuilder)
        {
            // The nested builder is continuous and carries the original element's style. Line
            // children are flattened into it, and other children are added directly.
            ColumnFlowBuilder nested = new ColumnFlowBuilder(true);
            nested.SetStyle(node.GetElement().GetStyle());
            foreach (LayoutNode child in node.GetElement())
            {
                LineAligner childLine = child.GetElement() as LineAligner;
                if (childLine != null)
                {
                    FlattenLine(childLine, nested);
                }
                else
                {
                    nested.Add(child.GetElement());
                }
                block.Add((IPageElement)nested);
            }
        }
        else
        {
            block.Add(node.GetElement());
        }
        target.Add((IPageElement)block);
        lastBlock = block;
    }

    /// <summary>
    /// Passes the splitter's four edges to Frame in index order 3, 0, 1, 2, together with the
    /// direction flag.
    /// </summary>
    private static Frame CreateFrame(RectangleF bounds, bool horizontal)
    {
        Edge[] edges = new RectangleSplitter(bounds).GetEdges();
        return new Frame(edges[3], edges[0], edges[1], edges[2], horizontal);
    }

    internal bool ShouldContinue
    {
        get { return isContinuous; }
    }

    internal override void ApplyStyle(IDrawingContext context)
    {
        base.ApplyStyle(context);
        Renderer.DrawBounds(context, GetBounds(), Renderer.GuidePen);
    }

    /// <summary>
    /// True only for a continuous builder holding an element with aspect ratio below 1.3; the scan
    /// stops at the first such element.
    /// </summary>
    internal bool HasNarrowLines()
    {
        bool result = false;
        if (ShouldContinue)
        {
            foreach (LayoutNode node in this)
            {
                if (Geometry.AspectRatio(node.GetElement()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// False when not continuous. Otherwise true only if no element's aspect ratio exceeds 1.3, so
    /// an empty continuous builder yields true.
    /// </summary>
    internal bool HasWideLines()
    {
        bool result = true;
        if (!ShouldContinue)
        {
            result = false;
        }
        else
        {
            foreach (LayoutNode node in this)
            {
                if (Geometry.AspectRatio(node.GetElement()) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    internal ElementGroup Container
    {
        get { return container; }
        set { container = value; }
    }

    /// <summary>
    /// Most recent block made by AddElement, reused for overlapping lines.
    /// </summary>
    private Block lastBlock;
    private ElementGroup container;
    private bool isContinuous;
}
