/*
 * Represents a grid layout node that measures and caches vertical extents for the row it belongs
 * to, and links to neighbouring nodes of the same kind. Bottom and top metrics are computed lazily
 * by walking the row's child tracks, which runs from FirstChildTrack through PreviousTrack, and
 * taking the largest padding plus border plus row spacing. Cached integers count as stale while
 * they equal DefaultPadding. Whether the cells are content-empty is kept in a tri-state field that
 * SetSize clears. Group navigation treats flag_4 siblings that share the same grandparent as one
 * group.
 */
using System;
using System.Drawing.Drawing2D;

internal class LayoutNode2 : TrackRef {
    /// <summary>
    /// Holds 0 when not yet computed, 1 when the cells are content-empty and -1 when they are not;
    /// IsContentEmpty fills it and ResetContentState clears it.
    /// </summary>
    private int contentEmptyState;

    /// <summary>
    /// The min and max caches are recomputed by GetMinExtent and GetMaxExtent whenever they equal
    /// DefaultPadding, which is what ResetExtents writes into them.
    /// </summary>
    private int cachedMaxExtent = int.MinValue;

    private int cachedMinExtent = int.MinValue;

    /// <summary>
    /// ComputeBottomExtents always fills this and bottomExtentFull together; only bottomExtent is
    /// checked for staleness.
    /// </summary>
    private int bottomExtent = int.MinValue;

    private int bottomExtentFull = int.MinValue;

    /// <summary>
    /// ComputeTopMetrics fills all four top fields at once, and topSpacing alone serves as their
    /// staleness marker.
    /// </summary>
    private int topContentSize = int.MinValue;

    private int topSpacing = int.MinValue;

    private int topContentSizeCompact = int.MinValue;

    private int topSpacingCompact = int.MinValue;

    [System.Runtime.CompilerServices.SpecialName]
    internal override CellKind Kind()
	{
        return CellKind.flag_4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override spr䟛 vmethod_31()
	{
        // Builds the transform only while the base has none stored, then stores it through
        // vmethod_32, so later calls return the stored value.
        if (base.vmethod_31() == null) {
            spr䟎 transform = Class1299.smethod_10(this, false);
            if (this.method_40() != 0) {
                // A nonzero method_40 needs an spr䎮 to append to, so one is created when ᜄ()
                // compares equal to null.
                if (spr䎮.ᜁ(transform.ᜄ(), null)) {
                    transform.ᜀ(new spr䎮());
                }
                transform.ᜄ().ᜁ(0f, sprザ.smethod_64(this.method_40()), MatrixOrder.Append);
            }
            this.vmethod_32(transform);
        }
        return base.vmethod_31();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int vmethod_29()
	{
        return Class1375.smethod_18(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int vmethod_28()
	{
        // An empty node reports zero here and in vmethod_26 without calling into Class1375.
        if (!this.IsContentEmpty()) {
            return Class1375.smethod_19(this);
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int vmethod_26()
	{
        if (!this.IsContentEmpty()) {
            return Class1375.smethod_20(this);
        }
        return 0;
    }

    internal override bool vmethod_53(GridTarget target)
	{
        if (!base.vmethod_53(target)) {
            return false;
        }
        // A first child of kind flag_5 rejects the target even when the base accepts it.
        if (this.GetFirstChild().Kind() == CellKind.flag_5) {
            return false;
        }
        return SlotNode.smethod_0(this.vmethod_7()).method_25().method_42();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal GridRow Row()
	{
        return (GridRow)this.vmethod_7();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal GridCell FirstCell()
	{
        return (GridCell)this.method_21();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal GridCell LastCell()
	{
        return (GridCell)this.method_23();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutNode2 PreviousNode()
	{
        // The base links are cast, so this throws InvalidCastException if a neighbour of another
        // type is stored there.
        return (LayoutNode2)this.class1243_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutNode2 NextNode()
	{
        return (LayoutNode2)this.class1243_1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool AreAllCellsEmpty()
	{
        // With no cells the loop never runs and the result is true.
        for (GridCell cell = this.FirstCell(); cell != null; cell = (GridCell)cell.vmethod_34()) {
            if (!cell.method_27()) {
                return false;
            }
        }
        return true;
    }

    internal LayoutNode2 GetFirstInGroup()
	{
        // Walks backward while the previous item is a flag_4 node under the same grandparent, and
        // returns this node when no such predecessor exists.
        GridItem current = this;
        while (true) {
            GridItem previous = current.vmethod_35();
            if (previous == null) {
                break;
            }
            if (previous.Kind() != CellKind.flag_4) {
                break;
            }
            if (previous.vmethod_7().vmethod_7() != this.vmethod_7().vmethod_7()) {
                break;
            }
            current = previous;
        }
        return (LayoutNode2)current;
    }

    internal LayoutNode2 GetLastInGroup()
	{
        LayoutNode2 last = this;
        // Follows GetNextInGroup until it yields null and keeps the last non-null node, which is
        // this node for a single-node group.
        for (LayoutNode2 node = this; node != null; node = node.GetNextInGroup()) {
            last = node;
        }
        return last;
    }

    internal LayoutNode2 GetNextInGroup()
	{
        GridItem next = this.vmethod_34();
        if (next != null && next.Kind() == CellKind.flag_4 && next.vmethod_7().vmethod_7() == this.vmethod_7().vmethod_7()) {
            return (LayoutNode2)next;
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetMinExtent()
	{
        if (this.DefaultPadding == this.cachedMinExtent) {
            // The min extent passes false and the max extent passes true as the first flag to the
            // same Class1375 routine.
            this.cachedMinExtent = Class1375.smethod_23(this, false, true);
        }
        return this.cachedMinExtent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetMaxExtent()
	{
        if (this.DefaultPadding == this.cachedMaxExtent) {
            this.cachedMaxExtent = Class1375.smethod_23(this, true, true);
        }
        return this.cachedMaxExtent;
    }

    internal void ResetExtents()
	{
        this.cachedMaxExtent = this.DefaultPadding;
        this.cachedMinExtent = this.DefaultPadding;
    }

    internal void SetSize(int size)
	{
        // Clearing the empty state first makes the next IsContentEmpty recompute against the new
        // sizes.
        this.ResetContentState();
        this.vmethod_25(size);
        for (GridCell cell = this.FirstCell(); cell != null; cell = (GridCell)cell.vmethod_34()) {
            cell.vmethod_25(size);
            // For cells where method_62 holds, the cell found by Class1374.smethod_7 also gets a
            // size, taken from SizeCalculator.smethod_12 rather than the row size.
            if (cell.method_62()) {
                GridCell mergedCell = Class1374.smethod_7(cell, false);
                if (mergedCell != null) {
                    mergedCell.vmethod_25(SizeCalculator.smethod_12(cell, true));
                }
            }
        }
    }

    internal void UpdateSize()
	{
        this.SetSize(Class1375.smethod_17(this));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetBottomExtent()
	{
        if (this.bottomExtent == this.DefaultPadding) {
            this.ComputeBottomExtents();
        }
        int result;
        // There are three cases. Rows with method_6 use the full extent. A node where method_2
        // holds uses the larger of its own extent and the header node's top spacing, but only when
        // the grid's method_38 holds and the owner flag does not; otherwise it uses the full
        // extent. Every other node takes the larger of its own extent and the previous node's top
        // spacing, so with an extent of 4 and a previous spacing of 6 the result is 6.
        if (this.Row().method_6()) {
            result = this.bottomExtentFull;
        } else if (this.method_2()) {
            bool ownerFlag = this.Row().OwnerLayout().method_19();
            if (this.Row().ParentGrid().method_38() && !ownerFlag) {
                LayoutNode2 headerNode = this.Row().ParentGrid().method_45().method_28();
                result = System.Math.Max(this.bottomExtent, headerNode.GetTopSpacing());
            } else {
                result = this.bottomExtentFull;
            }
        } else {
            LayoutNode2 previous = (LayoutNode2)this.vmethod_35();
            result = System.Math.Max(this.bottomExtent, previous.GetTopSpacing());
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTopTotal()
	{
        this.EnsureTopMetrics();
        // Always uses the compact pair, whatever the node's position.
        return this.topContentSizeCompact + this.topSpacingCompact;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTopSpacing()
	{
        this.EnsureTopMetrics();
        int spacing = this.topSpacing;
        if (this.IsStartOrParentStart()) {
            int rowSpacing = this.GetRowSpacing();
            // Row spacing adds itself plus a second compact border. With a compact spacing of 2
            // and row spacing of 3 the result is 2+3+2=7; with row spacing 0 it stays 2.
            spacing = this.topSpacingCompact + ((rowSpacing > 0) ? (rowSpacing + this.topSpacingCompact) : 0);
        }
        return spacing;
    }

    private void EnsureTopMetrics()
	{
        if (this.DefaultPadding == this.topSpacing) {
            this.ComputeTopMetrics();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTopContentSize()
	{
        this.EnsureTopMetrics();
        // Start nodes report the compact content size, and all other nodes the full one.
        if (!this.IsStartOrParentStart()) {
            return this.topContentSize;
        }
        return this.topContentSizeCompact;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFirstOrGridFirst()
	{
        return this.method_2() || this.IsGridFirstNode();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsStartOrParentStart()
	{
        return this.method_3() || this.vmethod_7().method_5();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsGridFirstNode()
	{
        // A reference comparison with the first node reached through the parent grid's method_24.
        return this == this.Row().ParentGrid().method_24().method_28();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRowSpacing()
	{
        return this.Row().GetRowMaxSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasExpandableRow()
	{
        return this.Row().HasExpandableSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool UsesHeaderExtent()
	{
        // Matches the condition under which GetBottomExtent takes the header node's top spacing.
        return this.method_2() && !this.Row().method_6() && this.Row().ParentGrid().method_38() && !this.Row().OwnerLayout().method_19();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsContentEmpty()
	{
        if (this.contentEmptyState == 0) {
            // Caches the result so later calls skip the cell scan until SetSize clears it.
            this.contentEmptyState = ((!this.ComputeContentEmpty()) ? -1 : 1);
        }
        return this.contentEmptyState > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool vmethod_51()
	{
        return this.Row().IsPlacedFirst();
    }

    protected override LayoutElement vmethod_55()
	{
        // When there is no adjacent row, this and vmethod_56 fall back to the parent grid's
        // method_1 and method_3.
        GridRow previousRow = this.Row().PreviousRow();
        if (previousRow != null) {
            return previousRow;
        }
        return this.Row().ParentGrid().method_1();
    }

    protected override LayoutElement vmethod_56()
	{
        GridRow nextRow = this.Row().NextRow();
        if (nextRow != null) {
            return nextRow;
        }
        return this.Row().ParentGrid().method_3();
    }

    internal override bool vmethod_57()
	{
        if (this.method_37() != null) {
            return false;
        }
        LayoutNode2 node = this.Row().FirstCellLink();
        // Unless the row's method_5 holds, steps back from the row's first link until a node with
        // this node's method_8 position is found.
        if (!this.Row().method_5()) {
            LayoutPosition position = this.method_8();
            while (node.method_8() != position) {
                node = node.PreviousNode();
            }
        }
        GridCell cell = node.FirstCell();
        // Skips cells where method_27 holds, and the result is false when every cell does.
        while (cell != null && cell.method_27()) {
            cell = (GridCell)cell.vmethod_34();
        }
        return cell != null && cell.method_36().vmethod_57();
    }

    private void ResetContentState()
	{
        this.contentEmptyState = 0;
    }

    private bool ComputeContentEmpty()
	{
        // Trailing fields may count as empty only when both owner-layout flags hold; the flag is
        // passed to IsIgnorableField.
        bool allowEmptyFields = this.Row().OwnerLayout().method_35() && this.Row().OwnerLayout().method_37();
        GridCell cell = this.FirstCell();
        while (cell != null) {
            if (!cell.method_61()) {
                GridCell targetCell = cell;
                EdgeState edgeState = cell.method_51().method_34();
                // Cells in edge state flag_2 or flag_3 are judged by the cell that
                // Class1374.smethod_7 returns instead.
                if (edgeState == EdgeState.flag_2 || edgeState == EdgeState.flag_3) {
                    targetCell = Class1374.smethod_7(cell, false);
                }
                if (!targetCell.method_27()) {
                    // A non-empty cell counts as empty only if it holds exactly one child, that
                    // child is a flag_6 text field, and the field passes one of the three checks
                    // below.
                    if (targetCell.method_21() != targetCell.method_23()) {
                        return false;
                    }
                    if (targetCell.method_21().Kind() != CellKind.flag_6) {
                        return false;
                    }
                    TextField field = (TextField)targetCell.method_21();
                    if (!field.method_102() && !field.method_52().method_38() && !LayoutNode2.IsIgnorableField(field, allowEmptyFields)) {
                        return false;
                    }
                }
            }
            cell = (GridCell)cell.vmethod_34();
        }
        return true;
    }

    internal bool HasSpecialField()
	{
        GridCell cell = this.FirstCell();
        while (cell != null) {
            if (!cell.method_61()) {
                if (!cell.method_27() && cell.method_21().Kind() == CellKind.flag_6) {
                    TextField field = (TextField)cell.method_21();
                    // Unlike ComputeContentEmpty, this checks method_39 rather than method_38, and
                    // it does not redirect edge-state cells.
                    if (field.method_102() || field.method_52().method_39()) {
                        return true;
                    }
                }
            }
            cell = (GridCell)cell.vmethod_34();
        }
        return false;
    }

    static bool IsIgnorableField(TextField field, bool enabled)
	{
        if (!enabled) {
            return false;
        }
        // Returns false when disabled or when the field's vmethod_9().method_34 holds.
        if (field.vmethod_9().method_34()) {
            return false;
        }
        bool result = true;
        // Only the first span where vmethod_87 is false decides the result; with no such span the
        // field counts as ignorable.
        for (TextSpan span = field.method_55(); span != null; span = (TextSpan)span.vmethod_34()) {
            if (!span.vmethod_87()) {
                result = (span.vmethod_45() == 21577 && span.method_73().method_47());
                break;
            }
        }
        return result;
    }

    private void ComputeBottomExtents()
	{
        this.bottomExtent = 0;
        this.bottomExtentFull = 0;
        int defaultFullBorder = this.Row().OwnerLayout().method_33().method_15(MeasureAxis.const_4).method_30();
        int defaultBorder = this.Row().OwnerLayout().method_33().method_15(MeasureAxis.const_5).method_30();
        int rowSpacing = this.GetRowSpacing();
        GridTrack track = this.Row().FirstChildTrack();
        // Each track contributes padding + border + (rowSpacing + border when rowSpacing > 0).
        // Padding 5, border 1 and row spacing 2 give 9. The node keeps the maximum over all
        // tracks.
        while (track != null && !track.method_5()) {
            int border = defaultBorder;
            int fullBorder = defaultFullBorder;
            Class1307 borderInfo = track.OwnerContainer().method_45().method_15(MeasureAxis.const_4);
            // A track with its own border info replaces both the compact and the full border with
            // the track's measured border.
            if (borderInfo != null && !borderInfo.method_27()) {
                fullBorder = (border = SizeCalculator.smethod_6(track, MeasureAxis.const_4));
            }
            int padding = track.OwnerContainer().method_19();
            this.bottomExtent = System.Math.Max(this.bottomExtent, padding + border + ((rowSpacing > 0) ? (rowSpacing + border) : 0));
            this.bottomExtentFull = System.Math.Max(this.bottomExtentFull, padding + fullBorder + ((rowSpacing > 0) ? (rowSpacing + fullBorder) : 0));
            track = track.PreviousTrack();
        }
    }

    private void ComputeTopMetrics()
	{
        this.topContentSize = 0;
        this.topSpacing = 0;
        this.topContentSizeCompact = 0;
        this.topSpacingCompact = 0;
        int compactTotal = 0;
        int total = 0;
        int defaultCompactBorder = this.Row().OwnerLayout().method_33().method_15(MeasureAxis.const_1).method_30();
        int defaultBorder = this.Row().OwnerLayout().method_33().method_15(MeasureAxis.const_5).method_30();
        // When any track has a non-flag_0 edge state, the non-compact border is at least the
        // layout default.
        bool hasEdgeTracks = this.HasEdgeTracks();
        GridTrack track = this.Row().FirstChildTrack();
        while (track != null && !track.method_5()) {
            Class1307 borderInfo = track.OwnerContainer().method_45().method_15(MeasureAxis.const_1);
            int border = defaultBorder;
            int compactBorder = defaultCompactBorder;
            if (borderInfo != null && !borderInfo.method_27()) {
                int trackBorder = SizeCalculator.smethod_6(track, MeasureAxis.const_1);
                border = (hasEdgeTracks ? System.Math.Max(trackBorder, border) : trackBorder);
                compactBorder = trackBorder;
            }
            // Totals and spacings are maximised separately. Tracks (10,3) and (4,6) give a total
            // of 13 and a spacing of 6, so the content size below becomes 7.
            compactTotal = System.Math.Max(compactTotal, track.OwnerContainer().method_23() + compactBorder);
            total = System.Math.Max(total, track.OwnerContainer().method_23() + border);
            this.topSpacingCompact = System.Math.Max(this.topSpacingCompact, compactBorder);
            this.topSpacing = System.Math.Max(this.topSpacing, border);
            track = track.PreviousTrack();
        }
        // Content sizes are clamped at zero when the largest border exceeds the largest total.
        this.topContentSizeCompact = System.Math.Max(0, compactTotal - this.topSpacingCompact);
        this.topContentSize = System.Math.Max(0, total - this.topSpacing);
    }

    private bool HasEdgeTracks()
	{
        GridTrack track = this.Row().FirstChildTrack();
        while (track != null && !track.method_5()) {
            // Returns on the first track whose computed edge state differs from flag_0.
            if (track.ComputeEdgeState() != EdgeState.flag_0) {
                return true;
            }
            track = track.PreviousTrack();
        }
        return false;
    }
}
