/// <summary>
/// Reshapes a TextFlowLayout in place by regrouping its items into ElementList3 containers.
/// RunPipeline chains the steps. First, sequences and text lines are gathered row by row and merged
/// when no outside splittable list overlaps them. Next, two-item lists with an outsized gap are
/// split apart again. Last, other bare items, except LayoutItem2, are wrapped in lists. The steps
/// hand their results to ReplaceItems.
/// </summary>
internal class ItemProcessor {
    internal static void SetDefaultValue(TextFlowLayout layout) {
        LayoutEngine.LayoutScaled(layout, DefaultValues.Scale());
    }
    internal static void SetFloatValue(TextFlowLayout layout) {
        // The total length, narrowed to float, becomes the scale, so a length of 120 lays the
        // layout out at scale 120.
        float value = (float)layout.TotalLength();
        LayoutEngine.LayoutScaled(layout, value);
    }
    internal static void TraverseNodes(TextFlowLayout layout) {
        // Merging through RegionMerger happens only when Rebuild reports true; alignment runs
        // either way.
        if (layout.Rebuild()) {
            RegionMerger merger = new RegionMerger(layout);
            layout.ReplaceItems(merger.Results());
        }
        LayoutAligner.AlignUntilStable(layout);
    }
    internal static void RunPipeline(TextFlowLayout layout) {
        GroupRows(layout);
        // Rebuild runs between grouping and splitting and again after wrapping; the steps' return
        // values are not used.
        layout.Rebuild();
        SplitWidePairs(layout);
        WrapLooseItems(layout);
        layout.Rebuild();
    }
    private static bool SplitWidePairs(TextFlowLayout layout) {
        TextFlowLayout result = new TextFlowLayout();
        foreach (ItemLocation location in layout) {
            ElementList3 pair = location.Item as ElementList3;
            bool split = false;
            // Only lists of exactly two items are tested.
            if (pair != null && pair.Count() == 2) {
                float gap = (float)GeometryComparer.GapBetween(pair.ItemAt(0), pair.ItemAt(1));
                ElementCollection3 row = layout.LayoutRowAlternate(location, gap, 0f);
                // The gap is compared with the average for the pair. A ratio above 2 splits: a gap
                // of 30 against an average of 10 gives 3 and splits, while an average of 20 gives
                // 1.5 and keeps the pair. An empty row never splits.
                split = !row.IsEmpty() && gap / row.AverageOf(pair) > 2;
                if (!split) {
                    // The column is tried only when the row test did not split the pair.
                    ElementCollection3 column = layout.LayoutColumn(location, gap, 0f);
                    split = !column.IsEmpty() && gap / column.AverageOf(pair) > 2;
                }
            }
            // Each part of a split pair goes to the result on its own, and the pair's location is
            // reset.
            if (split) {
                foreach (ItemLocation part in pair) {
                    result.Add(part.Item);
                }
                location.Reset();
            }
        }
        layout.ReplaceItems(result);
        // True when at least one pair was split.
        return !result.IsEmpty();
    }
    private static bool GroupRows(TextFlowLayout layout) {
        bool changed = false;
        TextFlowLayout result = new TextFlowLayout();
        for (int row = 0; row < layout.Count(); row++) {
            RowCollection rows = layout.ItemAt(row);
            ElementCollection3 group = new ElementCollection3();
            bool closed = false;
            // Flat positions start at 1. Each one holding a PageElementSequence or TextLine either
            // extends the current group or starts a new one.
            for (int column = 1; column < rows.FlatCount(); column++) {
                if (rows.FlatItemAt(column) is PageElementSequence || rows.FlatItemAt(column) is TextLine) {
                    if (!group.ContainsItem(layout.CreateElement(row, column))) {
                        // A group that a new column does not extend is flushed before it is
                        // cleared.
                        if (!group.IsEmpty()) {
                            FlushGroup(group, result, layout);
                        }
                        group.ClearItems();
                        closed = false;
                    }
                    // Fitted neighbours are added only from the second position on; tight
                    // neighbours are added at every position.
                    if (column != 1) {
                        closed &= ExtendGroup(column, row, group, layout, true);
                    }
                    closed &= ExtendGroup(column, row, group, layout, false);
                    // The last flat position closes the group, so a non-empty group is flushed at
                    // the end of a row.
                    closed |= column == rows.FlatCount() - 1;
                    if (!group.IsEmpty()) {
                        group.TryAdd(layout.CreateElement(row, column));
                    }
                }
                if (closed && !group.IsEmpty()) {
                    FlushGroup(group, result, layout);
                }
            }
        }
        layout.ReplaceItems(result);
        return changed;
    }
    private static bool ExtendGroup(int column, int row, ElementCollection3 group, TextFlowLayout layout, bool fit) {
        ElementCollection3 neighbours;
        if (fit) {
            neighbours = layout.LayoutRowFit(layout.CreateElement(row, column), 0f, 1f);
        } else {
            neighbours = layout.LayoutRowTight(layout.CreateElement(row, column), 0f, 1f);
        }
        // Walking backward keeps indices valid while splittable lists are removed, so they never
        // join a group.
        for (int i = neighbours.Count() - 1; i >= 0; i--) {
            if (neighbours[i].Item is ElementList3 && GeometryComparer.IsSplittable(neighbours[i].Item)) {
                neighbours.RemoveAt(i);
            }
        }
        return !group.AddMissingFrom(neighbours);
    }
    private static void FlushGroup(ElementCollection3 group, TextFlowLayout result, TextFlowLayout layout) {
        // A null result for the union bounds leaves the group unmerged.
        ElementCollection3 covered = layout.Layout(group.GetUnionBounds());
        if (covered == null) {
            return;
        }
        // Removing the group's own members leaves only outside items.
        covered.RemoveEachFrom(group);
        bool blocked = false;
        // Any outside splittable list within the bounds blocks the merge.
        foreach (ItemLocation location in covered) {
            if (location.Item is ElementList3 && GeometryComparer.IsSplittable(location.Item)) {
                blocked = true;
                break;
            }
        }
        if (blocked) {
            return;
        }
        // Otherwise the members move into one new list and their old locations are reset.
        ElementList3 list = new ElementList3();
        foreach (ItemLocation location in group) {
            list.Add(location.Item);
            location.Reset();
        }
        result.Add(list);
    }
    internal static void WrapLooseItems(TextFlowLayout layout) {
        foreach (ItemLocation location in layout) {
            // ElementList3 and LayoutItem2 items stay as they are; any other item is replaced in
            // place by a one-item list.
            if (location.Item is ElementList3) {
                continue;
            }
            if (location.Item is LayoutItem2) {
                continue;
            }
            ElementList3 list = new ElementList3();
            list.Add(location.Item);
            location.Item = list;
        }
    }
    public ItemProcessor() {
    }
}
