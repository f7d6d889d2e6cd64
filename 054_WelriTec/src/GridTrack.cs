/*
 * A track in a grid row that lazily computes four related sizes (min, preferred, max, max limit)
 * from its slot and span children, and keeps a separately cached size. Changes to its children or
 * parent reset the four sizes through Invalidate, which also tells the parent grid through
 * method_68. Besides its sibling links it keeps its own previous/next chain, used for edge state
 * and for finding the chain's ends. Offsets along the row let a track find its aligned track in
 * the row before or after it.
 */
using System;

internal class GridTrack : LayoutNode
{
    #region 字段编写
    /// <summary>
    /// Filled once by SizeCalculator.smethod_1. ResetSizes leaves it alone, so after that only
    /// SetCachedSize changes it.
    /// </summary>
    private int cachedSize = int.MinValue;
    /// <summary>
    /// The value int.MinValue marks each of these four sizes as not yet computed. Any getter that
    /// finds its field unset runs ComputeSizes, which fills all four together.
    /// </summary>
    private int maxLimit = int.MinValue;
    private int maxSize = int.MinValue;
    private int minSize = int.MinValue;
    private int preferredSize = int.MinValue;
    private GridItem firstChild;
    private GridItem lastChild;
    internal const int DefaultPadding = 6;
    /// <summary>
    /// This chain is separate from the sibling links reached through method_1 and method_3, and
    /// only SetPrevious and SetNext change it.
    /// </summary>
    private GridTrack previous;
    private GridTrack next;
    #endregion

    #region 函数编写
    internal override NodeKind Kind()
    {
        return NodeKind.flag_5;
    }

    internal override GridItem GetFirstChild()
    {
        return firstChild;
    }

    internal override void SetFirstChild(GridItem item)
    {
        firstChild = item;
    }

    internal override GridItem GetLastChild()
    {
        return lastChild;
    }

    internal override void SetLastChild(GridItem item)
    {
        lastChild = item;
    }

    /// <summary>
    /// Invalidate runs before the base call, so the grid notified through method_68 is the one the
    /// track is leaving.
    /// </summary>
    internal override void SetParent(LayoutContext context)
    {
        if (ParentRow() != null)
        {
            Invalidate();
        }
        base.SetParent(context);
    }
    internal GridCell FirstChildAsCell()
    {
        return (GridCell)this.GetFirstChild();
    }

    internal GridCell FirstChildCell()
    {
        return (GridCell)this.GetFirstChild();
    }

    internal GridRow ParentRow()
    {
        return (GridRow)vmethod_7();
    }

    internal GridTrack PreviousTrack()
    {
        return (GridTrack)method_1();
    }

    internal GridTrack NextTrack()
    {
        return (GridTrack)method_3();
    }

    internal GridContainer OwnerContainer()
    {
        return (GridContainer)vmethod_16();
    }

    /// <summary>
    /// The parent grid's method_31 chooses the container measure: method_27 when it is true and
    /// method_25 otherwise.
    /// </summary>
    internal int ComputeTrackSpan()
    {
        if (!ParentRow().ParentGrid().method_31())
        {
            return OwnerContainer().method_25();
        }
        return OwnerContainer().method_27();
    }

    internal GridTrack GetPrevious()
    {
        return previous;
    }

    internal void SetPrevious(GridTrack track)
    {
        previous = track;
    }

    internal GridTrack GetNext()
    {
        return next;
    }

    internal void SetNext(GridTrack track)
    {
        next = track;
    }

    /// <summary>
    /// Gives the track's place in the previous/next chain: const_0 when it stands alone, const_1 at
    /// the start, const_3 at the end and const_2 in the middle.
    /// </summary>
    internal EdgeState ComputeEdgeState()
    {
        if (GetPrevious() != null)
        {
            if (GetNext() != null)
            {
                return EdgeState.const_2;
            }
            return EdgeState.const_3;
        }
        if (GetNext() != null)
        {
            return EdgeState.const_1;
        }
        return EdgeState.const_0;
    }

    internal int ComputeBaseSize()
    {
        return SizeCalculator.smethod_0(this);
    }

    internal int GetCachedSize()
    {
        if (cachedSize == int.MinValue)
        {
            cachedSize = SizeCalculator.smethod_1(this);
        }
        return cachedSize;
    }

    internal void SetCachedSize(int size)
    {
        cachedSize = size;
    }

    internal int GetTotalSize()
    {
        return ComputeBaseSize() + GetCachedSize();
    }

    internal int GetMaxSize()
    {
        if (maxSize == int.MinValue)
        {
            ComputeSizes();
        }
        return maxSize;
    }

    internal int GetMaxLimit()
    {
        if (maxLimit == int.MinValue)
        {
            ComputeSizes();
        }
        return maxLimit;
    }

    internal int GetMinSize()
    {
        if (minSize == int.MinValue)
        {
            ComputeSizes();
        }
        return minSize;
    }

    internal int GetPreferredSize()
    {
        if (preferredSize == int.MinValue)
        {
            ComputeSizes();
        }
        return preferredSize;
    }

    /// <summary>
    /// This switches ComputeContentSizes from taking maxima to summing limits. It is false when
    /// method_5 is true, or when method_41 is Value0 or Value4.
    /// </summary>
    internal bool HasFlexibleSize()
    {
        if (method_5())
        {
            return false;
        }
        Choice422 choice = OwnerContainer().method_41();
        if (choice != Choice422.Value0 && choice != Choice422.Value4)
        {
            return true;
        }
        return false;
    }

    internal bool IsParentWrapped()
    {
        return ParentRow().IsPlacedFirst();
    }

    internal bool IsBaseStretched()
    {
        return method_22().vmethod_51();
    }

    internal bool IsFirstInParent()
    {
        return ParentRow() != null && this == ParentRow().method_19().method_3();
    }

    internal void ApplyOwnerState()
    {
        base.SetParent(GridContainer.smethod_5(OwnerContainer()));
    }

    internal SectionRef AsOwnerSlot()
    {
        return (SectionRef)((SlotNode)method_19()).method_23();
    }

    internal bool HasGrandparentTrack()
    {
        return ParentRow() != null && ParentRow().ParentGrid() != null && ParentRow().ParentGrid().method_60();
    }

    /// <summary>
    /// CellKind.flag_5 items go to the parent row. An empty track first gets a new GridCell, and a
    /// single child is returned. Otherwise the item follows TrackRef.method_44 links until one has
    /// a vmethod_12 target. If that chain ends or leaves this track, the first child is used
    /// instead.
    /// </summary>
    internal override GridTarget FindCellFor(GridItem item)
    {
        if (CellKind.flag_5 == item.vmethod_11())
        {
            return ParentRow().FindCellFor(item);
        }
        if (GetFirstChild() == null)
        {
            vmethod_27(null, null, new GridCell(), true);
            return (GridTarget)GetFirstChild();
        }
        if (GetFirstChild() == GetLastChild())
        {
            return (GridTarget)GetFirstChild();
        }
        do
        {
            item = ((TrackRef)item).method_44();
            if (item == null || !IsDescendant(this, item))
            {
                return (GridTarget)GetFirstChild();
            }
        }
        while (item.vmethod_12() == null);
        return item.vmethod_12();
    }

    /// <summary>
    /// The loop ends only when vmethod_25 detaches the current first child. Before that, the
    /// child's vmethod_12 target handles it through vmethod_49.
    /// </summary>
    internal override void ClearChildren()
    {
        while (GetFirstChild() != null)
        {
            GetFirstChild().vmethod_12().vmethod_49(GetFirstChild(), true);
            vmethod_25(GetFirstChild());
        }
        base.ClearChildren();
    }

    internal override LayoutElement CloneTrack()
    {
        GridTrack track = new GridTrack();
        track.SetParent(this.vmethod_16());
        return track;
    }

    /// <summary>
    /// Relinking or unlinking a child makes the cached sizes stale, so Invalidate runs before the
    /// base change.
    /// </summary>
    internal override void RelinkChildren(LayoutElement node, LayoutElement previousNode, LayoutElement nextNode)
    {
        Invalidate();
        base.RelinkChildren(node, previousNode, nextNode);
    }

    internal override void UnlinkChild(LayoutElement node)
    {
        Invalidate();
        base.UnlinkChild(node);
    }
    internal GridTrack GetFirstTrack()
    {
        GridTrack result;
        for (result = this; result.GetPrevious() != null; result = result.GetPrevious())
        {
        }
        return result;
    }

    internal GridTrack GetLastTrack()
    {
        GridTrack result;
        for (result = this; result.GetNext() != null; result = result.GetNext())
        {
        }
        return result;
    }

    /// <summary>
    /// Begins at the row layout's method_27 origin, or returns that origin at once when method_6 is
    /// true. Otherwise it adds ComputeTrackSpan for each earlier sibling track. Example: origin 10
    /// with earlier spans 8 and 12 gives 30.
    /// </summary>
    internal int ComputeOffset()
    {
        int offset = ParentRow().OwnerLayout().method_27();
        if (method_6())
        {
            return offset;
        }
        for (LayoutElement node = ParentRow().FirstChildTrack(); node != null; node = node.method_1())
        {
            if (this == node)
            {
                break;
            }
            offset += ((GridTrack)node).ComputeTrackSpan();
        }
        return offset;
    }

    internal GridTrack GetNextAligned()
    {
        if (ParentRow().NextRow() != null)
        {
            return ParentRow().NextRow().FindTrackAtOffset(this.ComputeOffset());
        }
        return null;
    }

    internal GridTrack GetPreviousAligned()
    {
        if (ParentRow().PreviousRow() != null)
        {
            return ParentRow().PreviousRow().FindTrackAtOffset(ComputeOffset());
        }
        return null;
    }

    private void ResetSizes()
    {
        maxSize = int.MinValue;
        maxLimit = int.MinValue;
        minSize = int.MinValue;
        preferredSize = int.MinValue;
    }
    /// <summary>
    /// Sets maxSize to the size, raised to at least 0, plus padding, and raises maxLimit only if it
    /// is already computed. No 31680 cap is applied here, and any later ComputeSizes run replaces
    /// this value.
    /// </summary>
    internal void ApplyMinimumSize(int size)
    {
        maxSize = Math.Max(0, size) + ComputePadding();
        if (maxLimit != int.MinValue)
        {
            maxLimit = Math.Max(maxLimit, maxSize);
        }
    }

    /// <summary>
    /// Only a track that has both a parent and a grandparent is reset and reported to a grid; any
    /// other track keeps its sizes.
    /// </summary>
    internal void Invalidate()
    {
        if (vmethod_7() != null && vmethod_7().vmethod_7() != null)
        {
            ResetSizes();
            ParentRow().ParentGrid().method_68(this);
        }
    }

    /// <summary>
    /// After content sizing, preferred is at least 6 plus padding and at least minSize, max is at
    /// least preferred, and limit is at least max. The shared 31680 cap keeps min &lt;= preferred
    /// &lt;= max &lt;= limit. Example: padding 4 with flexible slots 20 and 30 gives min 4,
    /// preferred 10, max 24 and limit 54.
    /// </summary>
    private void ComputeSizes()
    {
        maxSize = 0;
        maxLimit = 0;
        minSize = 0;
        preferredSize = 0;
        this.ComputeContentSizes();
        int padding = 6 + ComputePadding();
        preferredSize = Math.Max(padding, minSize);
        maxSize = Math.Max(maxSize, preferredSize);
        maxLimit = Math.Max(maxLimit, maxSize);
        minSize = Math.Min(minSize, 31680);
        preferredSize = Math.Min(preferredSize, 31680);
        maxSize = Math.Min(maxSize, 31680);
        maxLimit = Math.Min(maxLimit, 31680);
    }

    private void ComputeContentSizes()
    {
        // When either check fails, every size stays 0, and ComputeSizes then derives preferred,
        // max and limit from padding alone.
        if (!ParentRow().ParentGrid().method_23().method_23())
        {
            return;
        }
        if (OwnerContainer().method_39())
        {
            return;
        }
        int padding = ComputePadding();
        minSize = padding;
        for (LayoutElement node = method_17(); node != null; node = node.method_1())
        {
            NodeKind kind = node.Kind();
            if (kind != NodeKind.flag_3)
            {
                if (kind == NodeKind.flag_6)
                {
                    SlotNode slot = (SlotNode)node;
                    // For a flexible track, the first slot sets both maxSize and maxLimit and each
                    // later slot only adds to maxLimit. For a fixed track, each slot can raise
                    // either one.
                    if (HasFlexibleSize())
                    {
                        if (node == method_17())
                        {
                            maxSize = (maxLimit = slot.method_28() + padding);
                        }
                        else
                        {
                            maxLimit += slot.method_28();
                        }
                    }
                    else
                    {
                        maxSize = Math.Max(maxSize, slot.method_27() + padding);
                        maxLimit = Math.Max(maxLimit, slot.method_29() + padding);
                    }
                }
            }
            else
            {
                GridSpan span = (GridSpan)node;
                // The first flexible span takes maxSize from the vmethod_28 of its target. Its
                // maxLimit uses method_38 when more children follow and equals maxSize otherwise,
                // and each later span adds its method_38.
                if (HasFlexibleSize())
                {
                    if (node == method_17())
                    {
                        maxSize = span.method_24().vmethod_12().vmethod_28() + padding;
                        maxLimit = ((node.method_1() != null) ? (span.method_24().method_38() + padding) : maxSize);
                    }
                    else
                    {
                        maxLimit += span.method_24().method_38();
                    }
                }
                else
                {
                    // Fixed spans shift all three sizes by the negated method_33 before the maxima
                    // are taken.
                    int shift = -span.method_23().method_33();
                    minSize = Math.Max(minSize, span.method_26() + shift);
                    maxSize = Math.Max(maxSize, span.method_27() + shift);
                    maxLimit = Math.Max(maxLimit, span.method_28() + shift);
                }
            }
        }
    }

    /// <summary>
    /// Takes the larger of method_17 + method_21 and the truncated mean of the two axis method_30
    /// values, then passes it through smethod_66. Example: 3+1=4 against (6+3)/2=4 gives 4.
    /// </summary>
    private int ComputePadding()
    {
        return UnitConverter.smethod_66(Math.Max(OwnerContainer().method_17() + OwnerContainer().method_21(), (OwnerContainer().method_45().method_15(MeasureAxis.const_2).method_30() + OwnerContainer().method_45().method_15(MeasureAxis.const_3).method_30()) / 2));
    }

    /// <summary>
    /// The walk begins at the item's parent, so the item itself never counts.
    /// </summary>
    private static bool IsDescendant(LayoutElement ancestor, GridItem item)
    {
        for (LayoutElement node = item.vmethod_7(); node != null; node = node.vmethod_7())
        {
            if (node == ancestor)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
