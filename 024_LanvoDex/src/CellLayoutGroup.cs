/*
 * Turns a group of laid-out elements into a nested grid of blocks and regions that runs either
 * along a row or down a column. BuildGrid recomputes the bounds and folds nodes aligned with a
 * container node into that container. It then walks the remaining nodes sorted by left or top
 * edge. Between neighbours it inserts a spacing region for any positive gap, and each node becomes
 * a child block through AddNode, or by wrapping or adopting an existing grid block. AddNode
 * remembers its last block in a field that is never reset, so a later paragraph overlapping that
 * block horizontally joins it, even across BuildGrid calls.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class CellLayoutGroup : ElementContainer
{
    /// <summary>
    /// True when nodes run left to right and gaps are measured along X; false when they run top to
    /// bottom and gaps are measured along Y.
    /// </summary>
    private bool isHorizontal;
    /// <summary>
    /// Child block most recently created by AddNode; the next paragraph that overlaps it
    /// horizontally by more than one unit is added to it.
    /// </summary>
    private GridBlock lastBlock;
    private TextLineGroup lineGroup;

    internal CellLayoutGroup(bool isHorizontal)
    {
        this.isHorizontal = isHorizontal;
    }

    internal bool IsHorizontal
    {
        get
        {
            return this.isHorizontal;
        }
    }

    internal TextLineGroup LineGroup
    {
        get
        {
            return this.lineGroup;
        }
        set
        {
            this.lineGroup = value;
        }
    }

    /// <summary>
    /// Builds the grid block of this group, adding spacing regions between the nodes.
    /// </summary>
    internal GridBlock BuildGrid()
    {
        this.UpdateBounds();
        // The group's own region gets the opposite orientation flag from the group, while the
        // spacing and child regions created below use the group's own flag.
        GridRegion region = CreateRegion(this.GetBounds(), !this.IsHorizontal);
        GridBlock block = new GridBlock(region);
        // Runs before the nodes are sorted, so the sorted list reflects the nodes the merge has
        // already moved into containers.
        this.MergeAlignedNodes();
        // Stays empty until the first node is handled, which is how the first node skips the gap
        // check.
        RectangleF previousBounds = RectangleF.Empty;
        LayoutNodeList nodes;
        if (this.IsHorizontal)
        {
            nodes = base.GetSortedNodes(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            nodes = base.GetSortedNodes(PageElementSortDimensionEnum.Top, false);
        }
        foreach (LayoutNode node in nodes)
        {
            if (previousBounds != RectangleF.Empty)
            {
                float gap;
                if (this.IsHorizontal)
                {
                    gap = node.GetElement().GetBounds().Left - previousBounds.Right;
                }
                else
                {
                    gap = node.GetElement().GetBounds().Top - previousBounds.Bottom;
                }
                // Only a positive gap produces spacing, so touching or overlapping neighbours get
                // none. In a row, a previous Right of 40 and a next Left of 55 give a spacing
                // region 15 wide, spanning the group's full height from its top.
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (this.IsHorizontal)
                    {
                        gapBounds = new RectangleF(previousBounds.Right, this.GetBounds().Top, gap, this.GetBounds().Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(this.GetBounds().Left, previousBounds.Bottom, this.GetBounds().Width, gap);
                    }
                    GridRegion gapRegion = CreateRegion(gapBounds, this.IsHorizontal);
                    gapRegion.SetIsSpacing(true);
                    gapRegion.SetIsTopLevel(false);
                    GridBlock gapBlock = new GridBlock(gapRegion);
                    region.AddChild(gapRegion);
                    block.Add(gapBlock);
                }
            }
            // The next gap is measured from this node's far edge only, not from the furthest edge
            // reached by any earlier node.
            previousBounds = node.GetElement().GetBounds();
            GridBlock childBlock = node.GetElement() as GridBlock;
            if (childBlock == null)
            {
                this.AddNode(node, block, region);
            }
            else if (region.IsHorizontal() == childBlock.GetRegion().IsHorizontal())
            {
                block.Add(this.WrapBlock(childBlock, region));
            }
            else
            {
                block.Add(childBlock);
                region.AddChild(childBlock.GetRegion());
            }
        }
        block.SetLayoutStyle(this.GetLayoutStyle());
        return block;
    }

    /// <summary>
    /// Creates a region over the child's bounds with the group's orientation and registers it under
    /// the parent region. The child block and its region are nested inside it, and the new wrapper
    /// block is returned.
    /// </summary>
    private GridBlock WrapBlock(GridBlock childBlock, GridRegion parentRegion)
    {
        GridRegion region = CreateRegion(childBlock.GetBounds(), this.IsHorizontal);
        region.SetIsTopLevel(false);
        GridBlock wrapper = new GridBlock(region);
        parentRegion.AddChild(region);
        wrapper.Add(childBlock);
        region.AddChild(childBlock.GetRegion());
        return wrapper;
    }

    /// <summary>
    /// Moves the nodes aligned with a container node into that container.
    /// </summary>
    private void MergeAlignedNodes()
    {
        // Grid blocks are skipped. For a row, it looks for nodes aligned vertically with each
        // node; for a column, horizontally. The matches are moved only when the node is itself a
        // container.
        foreach (LayoutNode node in this)
        {
            if (node.GetElement() is GridBlock)
            {
                continue;
            }
            LayoutNodeList alignedNodes;
            if (this.IsHorizontal)
            {
                alignedNodes = this.GetNodesAlignedVertically(node, 0.5f, 0f);
            }
            else
            {
                alignedNodes = this.GetNodesAlignedHorizontally(node, 0f, 0.5f);
            }
            // The candidates are narrowed by a second alignment test from LayoutGeometry before
            // anything is moved.
            alignedNodes.SetItems(FilterAlignedNodes(node, this.IsHorizontal, alignedNodes));
            if (alignedNodes.IsEmpty())
            {
                continue;
            }
            ElementContainer container = node.GetElement() as ElementContainer;
            if (container == null)
            {
                continue;
            }
            foreach (LayoutNode alignedNode in alignedNodes)
            {
                container.Add(alignedNode.GetElement());
                alignedNode.Detach();
            }
        }
    }

    /// <summary>
    /// Returns a new list holding, in their original order, the candidates that pass the alignment
    /// test for the given direction; the input list is left as it is.
    /// </summary>
    private static LayoutNodeList FilterAlignedNodes(LayoutNode node, bool horizontal, LayoutNodeList candidates)
    {
        LayoutNodeList result = new LayoutNodeList();
        foreach (LayoutNode candidate in candidates)
        {
            bool aligned;
            if (horizontal)
            {
                aligned = LayoutGeometry.IsVerticallyAligned(candidate.GetElement(), node.GetElement());
            }
            else
            {
                aligned = LayoutGeometry.IsHorizontallyAligned(candidate.GetElement(), node.GetElement());
            }
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps the element's extent along the group's direction but spans the group's full cross
    /// extent: in a row it takes the group's top and height, in a column its left and width.
    /// RectangleF is a struct, so the caller's rectangle stays as it was.
    /// </summary>
    private RectangleF StretchToGroup(RectangleF bounds)
    {
        if (this.IsHorizontal)
        {
            bounds.Height = this.GetBounds().Height;
            bounds.Location = new PointF(bounds.Location.X, this.GetBounds().Location.Y);
        }
        else
        {
            bounds.Width = this.GetBounds().Width;
            bounds.Location = new PointF(this.GetBounds().Location.X, bounds.Location.Y);
        }
        return bounds;
    }

    /// <summary>
    /// Splits the paragraph into line paragraphs and gathers them in a line group, whose metrics
    /// come from LineMetricsAnalyzer. LineGrouping then arranges them, and each resulting element
    /// is added to the target in the group's order.
    /// </summary>
    private void AddParagraphLines(TextParagraph paragraph, ElementContainer target)
    {
        ArrayList lines = ParagraphSplitter.SplitLines(paragraph, false);
        TextLineGroup group = new TextLineGroup();
        foreach (TextParagraph line in lines)
        {
            group.Add(line);
        }
        LineMetricsAnalyzer analyzer = new LineMetricsAnalyzer(group);
        group.SetMetrics(analyzer.GetMetrics());
        LineGrouping.Arrange(group);
        foreach (LayoutNode lineNode in group)
        {
            target.Add(lineNode.GetElement());
        }
    }

    private static float GetHorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Projects the second rectangle onto the first's vertical span, so only overlap along X
        // counts. First X 0–100 with second X 80–150 gives 20, and disjoint ranges give 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddNode(LayoutNode node, GridBlock block, GridRegion region)
    {
        LayoutElement element = node.GetElement();
        // A paragraph overlapping the previous child block horizontally by more than one unit has
        // its child elements added to that block, and no new region is created for it.
        if (this.lastBlock != null && element is TextParagraph)
        {
            float overlap = GetHorizontalOverlap(this.lastBlock.GetBounds(), element.GetBounds());
            if (overlap > 1f)
            {
                foreach (LayoutNode child in (TextParagraph)element)
                {
                    this.lastBlock.Add(child.GetElement());
                }
                return;
            }
        }
        RectangleF bounds = this.StretchToGroup(element.GetBounds());
        GridRegion childRegion = CreateRegion(bounds, this.IsHorizontal);
        childRegion.SetIsTopLevel(false);
        GridBlock childBlock = new GridBlock(childRegion);
        region.AddChild(childRegion);
        // Paragraphs are split into lines, nested cell groups are rebuilt as horizontal groups
        // keeping their layout style, and any other element is added as it is.
        if (element is TextParagraph)
        {
            this.AddParagraphLines((TextParagraph)element, childBlock);
        }
        else if (element is CellLayoutGroup)
        {
            CellLayoutGroup group = new CellLayoutGroup(true);
            group.SetLayoutStyle(element.GetLayoutStyle());
            foreach (LayoutNode child in (CellLayoutGroup)element)
            {
                TextParagraph paragraph = child.GetElement() as TextParagraph;
                if (paragraph != null)
                {
                    this.AddParagraphLines(paragraph, group);
                }
                else
                {
                    group.Add(child.GetElement());
                }
                childBlock.Add(group);
            }
        }
        else
        {
            childBlock.Add(element);
        }
        block.Add(childBlock);
        // Remembered for the overlap check made by the next paragraph.
        this.lastBlock = childBlock;
    }

    private static GridRegion CreateRegion(RectangleF bounds, bool horizontal)
    {
        // The quad's corners are passed to the region in the order fourth, first, second, third.
        Vertex[] corners = new RectangleQuad(bounds).GetCorners();
        return new GridRegion(corners[3], corners[0], corners[1], corners[2], horizontal);
    }

    internal override void Draw(LayoutCanvas canvas)
    {
        base.Draw(canvas);
        // The group's outline is drawn after whatever the base class draws.
        LayoutPainter.DrawRectangle(canvas, this.GetBounds(), LayoutPainter.CellColor);
    }

    /// <summary>
    /// True only for a horizontal group holding at least one element whose aspect ratio is below
    /// 1.3; a vertical group always yields false.
    /// </summary>
    internal bool HasLowAspectRatioElement()
    {
        bool result = false;
        if (this.IsHorizontal)
        {
            foreach (LayoutNode node in this)
            {
                if (LayoutGeometry.GetAspectRatio(node.GetElement()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True for a horizontal group in which no element's aspect ratio exceeds 1.3, an empty group
    /// included; a vertical group always yields false. An element at exactly 1.3 makes neither
    /// method return its exceptional value.
    /// </summary>
    internal bool HasNoHighAspectRatioElement()
    {
        bool result = true;
        if (!this.IsHorizontal)
        {
            result = false;
            return result;
        }
        foreach (LayoutNode node in this)
        {
            if (LayoutGeometry.GetAspectRatio(node.GetElement()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
