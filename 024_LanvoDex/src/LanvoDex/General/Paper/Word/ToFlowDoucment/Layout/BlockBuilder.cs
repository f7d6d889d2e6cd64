/*
 * Turns the elements collected in this builder into a tree of LayoutBlock objects, each with a
 * LayoutBox, and links every child box into its parent box. BuildLayout drives the work. It first
 * runs GroupNodes, which pours nearby candidates into the nodes that can accept them. It then
 * walks the nodes along one axis, adds empty spacer blocks across gaps, wraps or appends existing
 * blocks, and sends all other nodes through AddNode. The isRightToLeft flag chooses the axis
 * everywhere. The lastBlock field carries state from one AddNode call to the next.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Layout
{
    internal class BlockBuilder : IElementSink
    {
        /// <summary>
        /// When set, nodes are ordered by Left and gaps and stretching work horizontally; when
        /// clear, they are ordered by Top and work vertically.
        /// </summary>
        private readonly bool isRightToLeft;
        /// <summary>
        /// Set only by AddNode, so a later TextLineGroup that overlaps it horizontally can be
        /// merged into it instead of getting its own block.
        /// </summary>
        private LayoutBlock lastBlock;
        private ItemList items;

        internal BlockBuilder(bool rightToLeft)
        {
            isRightToLeft = rightToLeft;
        }

        /// <summary>
        /// Grouping runs before the ordered walk, so the walk sees the nodes after candidates have
        /// been poured into their hosts.
        /// </summary>
        internal LayoutBlock BuildLayout()
        {
            __n9f14025af0065b30e47e23eb();
            // The root box gets the opposite flag from the spacer, wrapper and item boxes created
            // below.
            LayoutBox box = CreateBox(__n7902699be42c8a8e46fbbb45(), !IsRightToLeft);
            LayoutBlock result = new LayoutBlock(box);
            GroupNodes();
            // Empty marks the first node, so no spacer is ever placed before it.
            RectangleF previous = RectangleF.Empty;

            ElementNodeList nodes;
            if (IsRightToLeft)
            {
                nodes = this.__n5feceb66ffc86f38d952786c(PageElementSortDimensionEnum.Left, false);
            }
            else
            {
                nodes = this.__n5feceb66ffc86f38d952786c(PageElementSortDimensionEnum.Top, false);
            }

            foreach (ElementNode2 node in nodes)
            {
                // Example with the flag clear: the previous node's Bottom is 100 and this node's
                // Top is 112, so gap is 12. A spacer then spans the full builder width from y=100
                // with height 12. Touching or overlapping nodes give a gap of zero or less and get
                // no spacer.
                if (previous != RectangleF.Empty)
                {
                    RectangleF current = node.mmk().__n7902699be42c8a8e46fbbb45();
                    float gap;
                    if (IsRightToLeft)
                    {
                        gap = current.Left - previous.Right;
                    }
                    else
                    {
                        gap = current.Top - previous.Bottom;
                    }

                    if (gap > 0f)
                    {
                        RectangleF area = __n7902699be42c8a8e46fbbb45();
                        RectangleF spacerBounds;
                        if (IsRightToLeft)
                        {
                            spacerBounds = new RectangleF(previous.Right, area.Top, gap, area.Height);
                        }
                        else
                        {
                            spacerBounds = new RectangleF(area.Left, previous.Bottom, area.Width, gap);
                        }

                        LayoutBox spacerBox = CreateBox(spacerBounds, IsRightToLeft);
                        spacerBox.tme(true);
                        spacerBox.tmc(false);
                        LayoutBlock spacer = new LayoutBlock(spacerBox);
                        box.tmc(spacerBox);
                        result.__n5feceb66ffc86f38d952786c(spacer);
                    }
                }
                // Updated on every branch, so the next gap is always measured from the node just
                // visited.
                previous = node.mmk().__n7902699be42c8a8e46fbbb45();

                if (!(node.mmk() is LayoutBlock))
                {
                    AddNode(node, result, box);
                    continue;
                }
                LayoutBlock block = (LayoutBlock)node.mmk();

                // If the root box and the block's box agree on tme, the block is wrapped in a new
                // block whose box sits in the root box; otherwise the block is added directly and
                // its box is linked straight to the root box.
                if (box.tme() == block.__n5feceb66ffc86f38d952786c().tme())
                {
                    result.__n5feceb66ffc86f38d952786c(WrapBlock(block, box));
                    continue;
                }
                result.__n5feceb66ffc86f38d952786c(block);
                box.tmc(block.__n5feceb66ffc86f38d952786c());
            }

            result.kcb(kca());
            return result;
        }

        /// <summary>
        /// Chains the boxes as parentBox, then the wrapper box, then the block's own box; the
        /// wrapper box copies the block's bounds.
        /// </summary>
        private LayoutBlock WrapBlock(LayoutBlock block, LayoutBox parentBox)
        {
            LayoutBox box = CreateBox(block.__n7902699be42c8a8e46fbbb45(), IsRightToLeft);
            box.tmc(false);
            LayoutBlock wrapper = new LayoutBlock(box);
            parentBox.tmc(box);
            wrapper.__n5feceb66ffc86f38d952786c(block);
            box.tmc(block.__n5feceb66ffc86f38d952786c());
            return wrapper;
        }

        /// <summary>
        /// For each non-block node, candidates are queried with the offsets (0.5, 0) through kcv
        /// when the flag is set, or (0, 0.5) through kcw otherwise, then narrowed by
        /// FilterOverlapping. Each surviving candidate's element is added into the node when the
        /// node is an IElementSink, and mmg is then called on the candidate.
        /// </summary>
        private void GroupNodes()
        {
            foreach (ElementNode2 node in this)
            {
                if (node.mmk() is LayoutBlock)
                {
                    continue;
                }

                ElementNodeList candidates;
                if (IsRightToLeft)
                {
                    candidates = kcv(node, 0.5f, 0f);
                }
                else
                {
                    candidates = kcw(node, 0f, 0.5f);
                }
                candidates.agbp(FilterOverlapping(node, IsRightToLeft, candidates));

                if (candidates.agbs())
                {
                    continue;
                }

                IElementSink sink = node.mmk() as IElementSink;
                if (sink == null)
                {
                    continue;
                }

                foreach (ElementNode2 child in candidates)
                {
                    sink.__n5feceb66ffc86f38d952786c(child.mmk());
                    child.mmg();
                }
            }
        }

        /// <summary>
        /// Keeps the candidates for which the GeometryHelper test passes, with the candidate as
        /// first argument: ajnl when horizontal, ajnm otherwise. Input order is kept, and an empty
        /// input gives an empty list.
        /// </summary>
        private static ElementNodeList FilterOverlapping(ElementNode2 node, bool horizontal, ElementNodeList candidates)
        {
            ElementNodeList result = new ElementNodeList();

            foreach (ElementNode2 candidate in candidates)
            {
                bool matches;
                if (horizontal)
                {
                    matches = GeometryHelper.ajnl(candidate.mmk(), node.mmk());
                }
                else
                {
                    matches = GeometryHelper.ajnm(candidate.mmk(), node.mmk());
                }

                if (matches)
                {
                    result.agbu(candidate);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the rectangle's own position and size along the main axis and takes the cross axis
        /// from the builder's bounds. Example with the flag clear: (30,40,50,10) inside bounds
        /// (0,0,600,800) becomes (0,40,600,10).
        /// </summary>
        private RectangleF StretchToBounds(RectangleF rect)
        {
            if (IsRightToLeft)
            {
                RectangleF a = __n7902699be42c8a8e46fbbb45();
                rect.Height = a.Height;
                float o = rect.Location.X;
                RectangleF c = __n7902699be42c8a8e46fbbb45();
                PointF d = c.Location;
                rect.Location = new PointF(o, d.Y);
                return rect;
            }

            RectangleF e = __n7902699be42c8a8e46fbbb45();
            rect.Width = e.Width;
            RectangleF f = __n7902699be42c8a8e46fbbb45();
            PointF g = f.Location;
            float n = g.X;
            PointF h = rect.Location;
            rect.Location = new PointF(n, h.Y);
            return rect;
        }

        /// <summary>
        /// The lines from ElementFlattener.anoc go into a temporary list, the adapter's result is
        /// added, spr3511.vpw processes the list, and then each element is passed to target in list
        /// order.
        /// </summary>
        private void AddFlattened(TextLineGroup group, IElementSink target)
        {
            ItemList list = new ItemList();

            foreach (TextLineGroup line in ElementFlattener.anoc(group, false))
            {
                ((IElementSink)list).__n5feceb66ffc86f38d952786c(line);
            }

            ListAdapter adapter = new ListAdapter(list);
            list.__n5feceb66ffc86f38d952786c(adapter.ajoe());
            spr3511.vpw(list);

            foreach (ElementNode2 e in list)
            {
                target.__n5feceb66ffc86f38d952786c(e.mmk());
            }
        }

        /// <summary>
        /// Moves second onto first's vertical span so that only horizontal extents count. Example:
        /// X ranges 0..100 and 80..150 give 20; ranges that don't overlap give 0.
        /// </summary>
        private static float GetOverlapWidth(RectangleF first, RectangleF second)
        {
            return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
        }

        /// <summary>
        /// A TextLineGroup that overlaps lastBlock by more than one unit has its children appended
        /// to that block; lastBlock then stays the same. Any other node gets a new stretched block
        /// linked under parentBox, which becomes lastBlock.
        /// </summary>
        private void AddNode(ElementNode2 node, LayoutBlock target, LayoutBox parentBox)
        {
            if (lastBlock != null && node.mmk() is TextLineGroup)
            {
                float overlap = GetOverlapWidth(lastBlock.__n7902699be42c8a8e46fbbb45(), node.mmk().__n7902699be42c8a8e46fbbb45());
                if (overlap > 1f)
                {
                    foreach (ElementNode2 child in node.mmk())
                    {
                        lastBlock.__n5feceb66ffc86f38d952786c(child.mmk());
                    }
                    return;
                }
            }

            RectangleF bounds = StretchToBounds(node.mmk().__n7902699be42c8a8e46fbbb45());
            LayoutBox box = CreateBox(bounds, IsRightToLeft);
            box.tmc(false);
            LayoutBlock block = new LayoutBlock(box);
            parentBox.tmc(box);

            if (node.mmk() is TextLineGroup)
            {
                AddFlattened((TextLineGroup)node.mmk(), block);
            }
            else if (node.mmk() is BlockBuilder)
            {
                // The nested builder is always created with the flag set, whatever this builder's
                // flag is. Text groups are flattened into it, and other children are added as they
                // are.
                BlockBuilder nested = new BlockBuilder(true);
                nested.kcb(node.mmk().kca());

                foreach (ElementNode2 child in node.mmk())
                {
                    TextLineGroup group = child.mmk() as TextLineGroup;
                    if (group != null)
                    {
                        AddFlattened(group, nested);
                    }
                    else
                    {
                        nested.__n5feceb66ffc86f38d952786c(child.mmk());
                    }
                    block.__n5feceb66ffc86f38d952786c(nested);
                }
            }
            else
            {
                block.__n5feceb66ffc86f38d952786c(node.mmk());
            }

            target.__n5feceb66ffc86f38d952786c(block);
            lastBlock = block;
        }

        /// <summary>
        /// Passes entries 3, 0, 1 and 2 of the RectSplitter result in that order, so the result
        /// needs at least four entries.
        /// </summary>
        private static LayoutBox CreateBox(RectangleF bounds, bool rightToLeft)
        {
            RectSide[] sides = new RectSplitter(bounds).hju();
            return new LayoutBox(sides[3], sides[0], sides[1], sides[2], rightToLeft);
        }

        /// <summary>
        /// The base handling runs first, then ElementPrinter.aicv is called with this builder's
        /// bounds.
        /// </summary>
        internal override void Accept(LayoutContext context)
        {
            base.__n5feceb66ffc86f38d952786c(context);
            ElementPrinter.aicv(context, __n7902699be42c8a8e46fbbb45(), ElementPrinter.aict);
        }

        internal bool IsRightToLeft
        {
            get { return isRightToLeft; }
        }

        /// <summary>
        /// Returns false when the flag is clear or when there are no items; otherwise returns true
        /// at the first item whose GeometryHelper.ajmt value is below 1.3.
        /// </summary>
        internal bool HasNarrowItem()
        {
            bool result = false;

            if (IsRightToLeft)
            {
                foreach (ElementNode2 node in this)
                {
                    if (GeometryHelper.ajmt(node.mmk()) < 1.3f)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when the flag is clear. With the flag set it returns true unless some
        /// item's ajmt value is above 1.3, so an empty builder returns true. A value of exactly 1.3
        /// triggers neither this test nor HasNarrowItem.
        /// </summary>
        internal bool HasWideItem()
        {
            bool result = true;

            if (!IsRightToLeft)
            {
                result = false;
            }
            else
            {
                foreach (ElementNode2 node in this)
                {
                    if (GeometryHelper.ajmt(node.mmk()) > 1.3f)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until something assigns it.
        /// </summary>
        internal ItemList Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
