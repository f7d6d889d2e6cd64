/*
 * Turns a block of page elements into a tree of holders, laid out either side by side (horizontal)
 * or stacked (vertical). ToBlock drives the process. It first computes bounds and merges aligned
 * elements into their composite neighbours. It then walks the remaining nodes sorted along the
 * block's axis. For each node it adds a marked gap holder for any empty space before the node,
 * then a holder for the node itself, with text lines split and re-laid out. The field _lastHolder
 * links successive ProcessElement calls so that an overlapping text line can be merged into the
 * previous holder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal class BlockElement:CompositePageElement
    {
        private bool _isHorizontalBlock;
        /// <summary>
        /// Holder most recently made by ProcessElement; a later text line that overlaps it
        /// horizontally is appended here instead of getting its own holder.
        /// </summary>
        private HolderElement _lastHolder;
        private TextLineCollection _lines;

        internal BlockElement(bool isHorizontalBlock)
        {
            _isHorizontalBlock = isHorizontalBlock;
        }

        internal bool IsHorizontalBlock
        {
            get { return _isHorizontalBlock; }
        }

        internal TextLineCollection Lines
        {
            get { return _lines; }
            set { _lines = value; }
        }

        /// <summary>
        /// Each node yields a holder that is added both to the root container and to the returned
        /// HolderElement, so the two trees stay parallel. Nodes are sorted by Left for horizontal
        /// blocks and by Top for vertical ones.
        /// </summary>
        internal HolderElement ToBlock()
        {
            SetBounds();
            // The root container takes the opposite orientation to the block; the child holders
            // made below take the block's own orientation.
            ContainerElement rootHolder = CreateHolder(Bounds, !IsHorizontalBlock);
            HolderElement blockHolder = new HolderElement(rootHolder);
            // Merging runs after SetBounds so the root holder spans the original block extent, and
            // before sorting so that absorbed elements are not visited.
            MergeAlignedElements();
            RectangleF currentRect = RectangleF.Empty;
            PageElementNodeList nodes = IsHorizontalBlock
                ? GetHolders(PageElementSortDimensionEnum.Left, false)
                : GetHolders(PageElementSortDimensionEnum.Top, false);
            foreach (PageElementNode node in nodes)
            {
                // The first node has no predecessor, so no gap is computed for it.
                if (currentRect != RectangleF.Empty)
                {
                    // Example for a vertical block: if the previous bottom is 40 and this top is
                    // 55, the gap is 15. A marked holder spanning the full block width from y=40
                    // with height 15 is then inserted. Overlapping or touching nodes give a gap of
                    // zero or less and add nothing.
                    float gap = IsHorizontalBlock
                        ? node.Element.Bounds.Left - currentRect.Right
                        : node.Element.Bounds.Top - currentRect.Bottom;
                    if (gap > 0f)
                    {
                        RectangleF gapRect = IsHorizontalBlock
                            ? new RectangleF(currentRect.Right, Bounds.Top, gap, Bounds.Height)
                            : new RectangleF(Bounds.Left, currentRect.Bottom, Bounds.Width, gap);
                        ContainerElement gapHolder = CreateHolder(gapRect, IsHorizontalBlock);
                        gapHolder.IsMark = true;
                        gapHolder.IsHorizontal = false;
                        HolderElement gapCompositeHolder = new HolderElement(gapHolder);
                        rootHolder.Add(gapHolder);
                        blockHolder.Add(gapCompositeHolder);
                    }
                }
                currentRect = node.Element.Bounds;
                if (node.Element is HolderElement)
                {
                    HolderElement holder = (HolderElement)node.Element;
                    // A holder with the same mark state as the root is wrapped in a new intersect
                    // holder; otherwise it is attached directly.
                    if (rootHolder.IsMark == holder.Holder.IsMark)
                    {
                        blockHolder.Add(CreateIntersectHolder(holder, rootHolder));
                    }
                    else
                    {
                        blockHolder.Add(holder);
                        rootHolder.Add(holder.Holder);
                    }
                }
                else
                {
                    ProcessElement(node, blockHolder, rootHolder);
                }
            }

            blockHolder.IsHorizontal = IsHorizontal;
            return blockHolder;
        }

        /// <summary>
        /// Wraps an existing holder in a new container of the same bounds. The container is
        /// registered under the given parent, and the wrapper holds both the element and its
        /// underlying container.
        /// </summary>
        private HolderElement CreateIntersectHolder(HolderElement element, ContainerElement holder)
        {
            ContainerElement intersectHolder = CreateHolder(element.Bounds, IsHorizontalBlock);
            intersectHolder.IsHorizontal = false;
            HolderElement intersectCompositeHolder = new HolderElement(intersectHolder);
            holder.Add(intersectHolder);
            intersectCompositeHolder.Add(element);
            intersectHolder.Add(element.Holder);
            return intersectCompositeHolder;
        }

        /// <summary>
        /// Moves each non-holder node's aligned neighbours into that node, if the node is
        /// composite, and removes them from this block. Candidates must pass both the geometric row
        /// or column query and RectangleHelper's same-row or same-column test.
        /// </summary>
        private void MergeAlignedElements()
        {
            foreach (PageElementNode node in this)
            {
                if (node.Element is HolderElement)
                {
                    continue;
                }
                PageElementNodeList alignedNodes = IsHorizontalBlock
                    ? GetRowElements(node, 0.5f, 0f)
                    : GetColumnElements(node, 0f, 0.5f);
                alignedNodes.Intersect(GetAlignedNodes(node, IsHorizontalBlock, alignedNodes));
                if (alignedNodes.IsEmpty)
                {
                    continue;
                }
                CompositePageElement composite = node.Element as CompositePageElement;
                if (composite == null)
                {
                    continue;
                }
                foreach (PageElementNode alignedNode in alignedNodes)
                {
                    composite.Add(alignedNode.Element);
                    alignedNode.Remove();
                }
            }
        }

        private static PageElementNodeList GetAlignedNodes(PageElementNode node, bool isHorizontal, PageElementNodeList candidates)
        {
            PageElementNodeList result = new PageElementNodeList();
            foreach (PageElementNode candidate in candidates)
            {
                bool aligned = isHorizontal
                    ? RectangleHelper.IsInSameRow(candidate.Element.Bounds, node.Element.Bounds)
                    : RectangleHelper.IsInSameColumn(candidate.Element.Bounds, node.Element.Bounds);
                if (aligned)
                {
                    result.Add(candidate);
                }
            }
            return result;
        }

        /// <summary>
        /// Stretches a rectangle across the block's cross axis while keeping its position along the
        /// main axis. Example: with block bounds (0,10,200,50), a horizontal block turns
        /// (30,15,20,5) into (30,10,20,50).
        /// </summary>
        private RectangleF FitToBlock(RectangleF rect)
        {
            if (IsHorizontalBlock)
            {
                rect.Height = Bounds.Height;
                rect.Location = new PointF(rect.Location.X, Bounds.Location.Y);
            }
            else
            {
                rect.Width = Bounds.Width;
                rect.Location = new PointF(Bounds.Location.X, rect.Location.Y);
            }
            return rect;
        }

        /// <summary>
        /// Splits the line with PageElementHelper, computes a layout for the pieces, sorts them,
        /// and adds them to the target in sorted order.
        /// </summary>
        private void AddSplitLines(TextLineElement line, CompositePageElement target)
        {
            ArrayList parts = PageElementHelper.SplitTextLine(line, false);
            TextLineCollection lines = new TextLineCollection();
            foreach (TextLineElement part in parts)
            {
                lines.Add(part);
            }
            TextLineLayout layout = new TextLineLayout(lines);
            lines.SetLayout(layout.GetLayout());
            TextLineSorter.Sort(lines);
            foreach (PageElementNode node in lines)
            {
                target.Add(node.Element);
            }
        }

        /// <summary>
        /// Measures only horizontal overlap, because r is projected onto temp's vertical span
        /// first. Example: temp (0,0,100,20) and r (80,50,40,10) give the projection (80,0,40,20),
        /// and the intersect width is 20.
        /// </summary>
        private static float GetIntersectWidth(RectangleF temp, RectangleF r)
        {
            return RectangleF.Intersect(temp, new RectangleF(r.X, temp.Y, r.Width, temp.Height)).Width;
        }

        private void ProcessElement(PageElementNode node, HolderElement blockHolder, ContainerElement rootHolder)
        {
            // Overlap is measured horizontally whatever the block orientation; more than one unit
            // counts as belonging to the previous holder.
            if (_lastHolder != null && node.Element is TextLineElement)
            {
                float width = GetIntersectWidth(_lastHolder.Bounds, node.Element.Bounds);
                if (width > 1f)
                {
                    foreach (PageElementNode child in node.Element)
                    {
                        _lastHolder.Add(child.Element);
                    }
                    return;
                }
            }

            // The new holder covers the element's extent along the main axis and the block's full
            // extent across it.
            RectangleF bounds = FitToBlock(node.Element.Bounds);
            ContainerElement elementHolder = CreateHolder(bounds, IsHorizontalBlock);
            elementHolder.IsHorizontal = false;
            HolderElement holder = new HolderElement(elementHolder);
            rootHolder.Add(elementHolder);
            if (node.Element is TextLineElement)
            {
                AddSplitLines((TextLineElement)node.Element, holder);
            }
            else if (node.Element is BlockElement)
            {
                // A nested block is rebuilt as a horizontal block that keeps the original's
                // IsHorizontal flag. Its text-line children are split, and its other children are
                // copied as they are.
                BlockElement block = new BlockElement(true);
                block.IsHorizontal = node.Element.IsHorizontal;
                foreach (PageElementNode child in node.Element)
                {
                    TextLineElement line = child.Element as TextLineElement;
                    if (line != null)
                    {
                        AddSplitLines(line, block);
                    }
                    else
                    {
                        block.Add(child.Element);
                    }
                    holder.Add(block);
                }
            }
            else
            {
                holder.Add(node.Element);
            }
            blockHolder.Add(holder);
            _lastHolder = holder;
        }

        private static ContainerElement CreateHolder(RectangleF bounds, bool isHorizontal)
        {
            Vertex[] vertices = new RectangleShape(bounds).GetVertices();
            return new ContainerElement(vertices[3], vertices[0], vertices[1], vertices[2], isHorizontal);
        }

        internal override void Draw(DrawContext context)
        {
            base.Draw(context);
            DebugDrawer.DrawRectangle(context, Bounds, DebugDrawer.BlockPen);
        }

        /// <summary>
        /// True only for a horizontal block holding at least one element whose aspect ratio, as
        /// RectangleHelper computes it, is below 1.3. Vertical and empty blocks give false.
        /// </summary>
        internal bool ContainsNarrowElement()
        {
            bool result = false;
            if (IsHorizontalBlock)
            {
                foreach (PageElementNode node in this)
                {
                    if (RectangleHelper.GetAspectRatio(node.Element.Bounds) < 1.3f)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A horizontal block passes if no element's ratio exceeds 1.3, so a ratio of exactly 1.3
        /// counts as narrow here, and an empty horizontal block gives true. Vertical blocks always
        /// give false.
        /// </summary>
        internal bool ContainsOnlyNarrowElements()
        {
            bool result = true;
            if (IsHorizontalBlock)
            {
                foreach (PageElementNode node in this)
                {
                    if (RectangleHelper.GetAspectRatio(node.Element.Bounds) > 1.3f)
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
    }
}
