/// <summary>
/// A row in the grid layout tree that keeps its own first and last child links and a collapsed
/// flag, offers typed casts for reaching nearby rows, its tracks and its parent grid, and takes its
/// min, max and expandable sizes from that parent grid. FindCellFor picks the child that receives
/// an item, and FindTrackAtOffset maps a position along the row back to a track.
/// </summary>
internal class GridRow : LayoutNode
{
    private GridItem firstCell;
    private GridItem lastCell;
    private bool collapsed;

    internal override NodeKind Kind()
    {
        return NodeKind.flag_4;
    }
    internal override GridItem GetFirstChild()
    {
        return firstCell;
    }
    internal override void SetFirstChild(GridItem item)
    {
        firstCell = item;
    }
    internal override GridItem GetLastChild()
    {
        return lastCell;
    }
    internal override void SetLastChild(GridItem item)
    {
        lastCell = item;
    }

    internal GridTrack FirstChildTrack()
    {
        return (GridTrack)method_17();
    }

    internal GridTrack LastChildTrack()
    {
        return (GridTrack)method_19();
    }

    internal GridSpan ParentGrid()
    {
        return (GridSpan)vmethod_7();
    }

    internal GridRow PreviousRow()
    {
        return (GridRow)method_1();
    }

    internal GridRow NextRow()
    {
        return (GridRow)method_3();
    }

    internal LayoutNode2 FirstCellLink()
    {
        return (LayoutNode2)GetFirstChild();
    }

    internal LayoutNode2 LastCellLink()
    {
        return (LayoutNode2)GetLastChild();
    }

    internal LayoutHost OwnerLayout()
    {
        return (LayoutHost)vmethod_16();
    }

    internal bool IsPlacedFirst()
    {
        return ParentGrid().method_46();
    }
    internal bool GetCollapsed()
    {
        return collapsed;
    }
    internal void SetCollapsed(bool value)
    {
        collapsed = value;
    }
    internal int GetRowMinSize()
    {
        return ParentGrid().method_58();
    }
    internal int GetRowMaxSize()
    {
        return ParentGrid().method_59();
    }

    internal bool HasExpandableSize()
    {
        return ParentGrid().method_60();
    }

    /// <summary>
    /// CellKind.flag_4 items go to the parent grid. An empty row is first given a new LayoutNode2
    /// through vmethod_27, and a single child is returned as is. With more children, the sibling's
    /// vmethod_12 is used only when the item's class1243_1 link and the method_14 sibling are both
    /// set. Otherwise the first child is used.
    /// </summary>
    internal override GridTarget FindCellFor(GridItem item)
    {
        if (CellKind.flag_4 == item.vmethod_11())
        {
            return ParentGrid().FindCellFor(item);
        }
        if (GetFirstChild() == null)
        {
            vmethod_27(null, null, new LayoutNode2(), true);
            return (GridTarget)GetFirstChild();
        }
        if (GetFirstChild() == GetLastChild())
        {
            return (GridTarget)GetFirstChild();
        }
        GridItem sibling = item.vmethod_7().method_14(item);
        if (item.class1243_1 != null && sibling != null)
        {
            return sibling.vmethod_12();
        }
        return (GridTarget)GetFirstChild();
    }

    internal override LayoutElement CloneTrack()
    {
        GridRow row = new GridRow();
        row.SetParent(this.vmethod_16());
        return row;
    }

    internal GridTrack FindTrackAtOffset(int offset)
    {
        // The offset is measured from the owner layout's method_27 origin, so a position before it
        // finds nothing. Example: with origin 10 and offset 25, 15 is left; track widths 8 and 12
        // give 15-8=7 and then 7-12=-5, so the second track is returned. Past the end, the result
        // is null.
        offset -= OwnerLayout().method_27();
        if (offset < 0)
        {
            return null;
        }
        // PreviousTrack (method_1) steps to the following track, as in GridTrack.ComputeOffset, so
        // the loop walks every track from the first.
        for (GridTrack track = FirstChildTrack(); track != null; track = track.PreviousTrack())
        {
            offset -= track.OwnerContainer().method_25();
            if (offset < 0)
            {
                return track;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums vmethod_28 over the children linked through class1243_0, so an empty row gives 0.
    /// </summary>
    internal int GetContentSize()
    {
        int size = 0;
        for (GridItem item = GetFirstChild(); item != null; item = item.class1243_0)
        {
            size += item.vmethod_28();
        }
        return size;
    }
}
