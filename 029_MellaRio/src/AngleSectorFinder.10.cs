/*
 * Lays out the labels of a series' points by spreading each group of labels that share an ascs()
 * alignment value apart vertically. ArrangeChain and ArrangeItems take the first pending index and
 * use CollectChain to pull every pending index with the same value out of the shared pending list.
 * They order that group with SortSegment and shift labels up for values 1 and 4 or down for values
 * 2 and 3. A group whose last label leaves the content area is appended to overflow, and the rest
 * of pending is handled by recursion. SplitByAlignment buckets indices by the same four values
 * without moving any label.
 */
using System;
using System.Collections;
using System.Drawing; 
internal partial struct AngleSectorFinder {
    /// <summary>
    /// Handles one alignment group per call and then recurses, so the recursion depth is one more
    /// than the number of distinct alignment values in pending. It empties pending and only appends
    /// to overflow, so a caller that still needs the original index list must pass a copy.
    /// </summary>
    private static void ArrangeItems(DataSeries2 series, ArrayList pending, Rectangle bounds, Rectangle plotArea, ArrayList overflow) {
        PageRenderer2 renderer = series.aegz();
        // An empty pending list ends the recursion.
        if (pending.Count < 1) {
            return;
        }
        // gap is the spacing kept between label rectangles. It is used both in the touch test and
        // as the extra distance added after every shift.
        float gap = BaseScale;
        PointCollection points = series.aehh();
        // The first pending index seeds the group. Removing it before CollectChain makes every
        // call shrink pending by at least one, which is what lets the recursion end.
        int first = (int)pending[0];
        LabelElement firstLabel = points.fxb(first).aouy();
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(first);
        // CollectChain fills chain in place, so its return value is not needed here.
        CollectChain(series, chain, pending, firstLabel);
        int alignment = firstLabel.ascs();
        // Values 1 and 4 move labels upward (smaller Y) and test for overflow above 0. Values 2
        // and 3 move labels downward and test against the renderer's content height. Any other
        // value matches no case, so its group leaves pending without being moved or added to
        // overflow.
        switch (alignment) {
            case 1: {
                // Cases 1 and 3 sort with the flag true and cases 2 and 4 with false, always over
                // the whole chain from 0 to Count - 1.
                SortSegment(series, chain, 0, chain.Count - 1, true);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                // The neighbour is the label of the next point index, wrapping from the last point
                // to point 0. With a single point, this is the first label itself.
                if ((int)chain[0] != points.Count - 1)
                    neighbour = points.fxb((int)chain[0] + 1).aouy();
                else
                    neighbour = points.fxb(0).aouy();
                // Only the first label of the chain is tested against a neighbour. Later labels
                // are spaced against each other in the loop below, whether or not they touch.
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Y - current.ascd.Bottom);
                    // Example: an overlap of 6 with gap 2 gives half 4. If the neighbour's ascj
                    // flag is set, the two labels move 4 each in opposite directions, 8 in total;
                    // otherwise the current label alone moves the full 8.
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y -= half;
                        neighbour.ascd.Y += half;
                    } else {
                        current.ascd.Y -= overlap + gap;
                    }
                }
                // Each following label is placed relative to the one before it, so the order
                // SortSegment produces decides the stacking order.
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    // Example: current top 100, next bottom 108 and gap 2 give shift 8, and next.Y
                    // drops by 10 so its bottom sits at 98, two units above current. Because of
                    // the absolute value, next also moves up when it already lies above current.
                    float shift = Math.Abs(current.ascd.Y - next.ascd.Bottom);
                    next.ascd.Y -= shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                // Only the last label's top edge is compared with 0. If it is negative, every
                // index of the chain goes to overflow, not just the last one, and the positions
                // already changed are kept.
                if (last.ascd.Y < 0f) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            // Mirror of case 1: the chain is sorted with false, compared with the previous point
            // index (the last point when chain[0] is 0), and pushed downward.
            case 2: {
                SortSegment(series, chain, 0, chain.Count - 1, false);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                if ((int)chain[0] != 0)
                    neighbour = points.fxb((int)chain[0] - 1).aouy();
                else
                    neighbour = points.fxb(points.Count - 1).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    // Here overlap runs from the neighbour's bottom to the current label's top.
                    // The current label moves down while a neighbour with ascj set moves up by the
                    // same half.
                    float overlap = Math.Abs(neighbour.ascd.Bottom - current.ascd.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y += half;
                        neighbour.ascd.Y -= half;
                    } else {
                        current.ascd.Y += overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    // Example: current bottom 50, next top 45 and gap 2 give shift 5, so next.Y
                    // becomes 52, two units below current.
                    float shift = Math.Abs(current.ascd.Bottom - next.ascd.Y);
                    next.ascd.Y += shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                // The last label's top edge is compared with ContentHeight(), so a label that
                // starts inside the area but extends past its bottom does not count as overflow.
                if (last.ascd.Y > renderer.ContentHeight()) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            // Same downward placement as case 2, but sorted with true and compared with the next
            // point index, as in case 1.
            case 3: {
                SortSegment(series, chain, 0, chain.Count - 1, true);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                if ((int)chain[0] != points.Count - 1)
                    neighbour = points.fxb((int)chain[0] + 1).aouy();
                else
                    neighbour = points.fxb(0).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Bottom - current.ascd.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y += half;
                        neighbour.ascd.Y -= half;
                    } else {
                        current.ascd.Y += overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Bottom - next.ascd.Y);
                    next.ascd.Y += shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                if (last.ascd.Y > renderer.ContentHeight()) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            // Same upward placement as case 1, but sorted with false and compared with the
            // previous point index, as in case 2.
            case 4: {
                SortSegment(series, chain, 0, chain.Count - 1, false);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                if ((int)chain[0] != 0)
                    neighbour = points.fxb((int)chain[0] - 1).aouy();
                else
                    neighbour = points.fxb(points.Count - 1).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Y - current.ascd.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y -= half;
                        neighbour.ascd.Y += half;
                    } else {
                        current.ascd.Y -= overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Y - next.ascd.Bottom);
                    next.ascd.Y -= shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                if (last.ascd.Y < 0f) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
        }
        // Recurses on the shrunken pending list, passing bounds, plotArea and overflow through
        // unchanged.
        ArrangeItems(series, pending, bounds, plotArea, overflow);
    }

    /// <summary>
    /// Moves each pending index whose label has the same ascs() value as reference into chain,
    /// keeping their pending order, and removes them from pending. Decrementing index after
    /// RemoveAt makes the loop re-examine the slot the next entry has just shifted into; without
    /// it, the entry after each match would be skipped. Returns chain itself, the same list that
    /// was passed in.
    /// </summary>
    private static ArrayList CollectChain(DataSeries2 series, ArrayList chain, ArrayList pending, LabelElement reference) {
        int index = 0;
        while (index < pending.Count) {
            LabelElement label = series.aehh().fxb((int)pending[index]).aouy();
            if (label.ascs() == reference.ascs()) {
                chain.Add(pending[index]);
                pending.RemoveAt(index);
                index--;
            }
            index++;
        }
        return chain;
    }

    /// <summary>
    /// Buckets indices into four ArrayLists held in an object array, with slot k - 1 for alignment
    /// value k, keeping input order. Indices with any other value land in no bucket, and the input
    /// list is left untouched. Callers must cast each slot back to ArrayList.
    /// </summary>
    private static object[] SplitByAlignment(DataSeries2 series, ArrayList indices) {
        object[] groups = new object[4];
        groups[0] = new ArrayList();
        groups[1] = new ArrayList();
        groups[2] = new ArrayList();
        groups[3] = new ArrayList();
        int index = 0;
        while (index < indices.Count) {
            LabelElement label = series.aehh().fxb((int)indices[index]).aouy();
            int alignment = label.ascs();
            switch (alignment) {
                case 1: { ((ArrayList)groups[0]).Add(indices[index]); break; }
                case 2: { ((ArrayList)groups[1]).Add(indices[index]); break; }
                case 3: { ((ArrayList)groups[2]).Add(indices[index]); break; }
                case 4: { ((ArrayList)groups[3]).Add(indices[index]); break; }
            }
            index++;
        }
        return groups;
    }

    /// <summary>
    /// Places the first alignment group exactly as ArrangeItems does, then hands the remaining
    /// pending indices to ArrangeItems rather than to itself. Only that first group is placed by
    /// this method's own body.
    /// </summary>
    private static void ArrangeChain(DataSeries2 series, ArrayList pending, Rectangle bounds, Rectangle plotArea, ArrayList overflow) {
        PageRenderer2 renderer = series.aegz();
        if (pending.Count < 1) {
            return;
        }
        float gap = BaseScale;
        PointCollection points = series.aehh();
        int first = (int)pending[0];
        LabelElement firstLabel = points.fxb(first).aouy();
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(first);
        // After this call, pending holds only indices whose alignment differs from the first
        // label's.
        CollectChain(series, chain, pending, firstLabel);
        int alignment = firstLabel.ascs();
        switch (alignment) {
            case 1: {
                SortSegment(series, chain, 0, chain.Count - 1, true);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                // For alignments 1 and 3, the neighbour index wraps to point 0 past the last
                // point, so the points are treated as a closed ring.
                if ((int)chain[0] != points.Count - 1)
                    neighbour = points.fxb((int)chain[0] + 1).aouy();
                else
                    neighbour = points.fxb(0).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Y - current.ascd.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y -= half;
                        neighbour.ascd.Y += half;
                    } else {
                        current.ascd.Y -= overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Y - next.ascd.Bottom);
                    next.ascd.Y -= shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                if (last.ascd.Y < 0f) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            case 2: {
                SortSegment(series, chain, 0, chain.Count - 1, false);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                // For alignments 2 and 4, the neighbour is the previous point, wrapping to the
                // last point when chain[0] is 0.
                if ((int)chain[0] != 0)
                    neighbour = points.fxb((int)chain[0] - 1).aouy();
                else
                    neighbour = points.fxb(points.Count - 1).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Bottom - current.ascd.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y += half;
                        neighbour.ascd.Y -= half;
                    } else {
                        current.ascd.Y += overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Bottom - next.ascd.Y);
                    next.ascd.Y += shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                // A downward group counts as overflowing when its last label's top lies below
                // ContentHeight(); the whole chain is then appended.
                if (last.ascd.Y > renderer.ContentHeight()) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            case 3: {
                SortSegment(series, chain, 0, chain.Count - 1, true);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                if ((int)chain[0] != points.Count - 1)
                    neighbour = points.fxb((int)chain[0] + 1).aouy();
                else
                    neighbour = points.fxb(0).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Bottom - current.ascd.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y += half;
                        neighbour.ascd.Y -= half;
                    } else {
                        current.ascd.Y += overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Bottom - next.ascd.Y);
                    next.ascd.Y += shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                if (last.ascd.Y > renderer.ContentHeight()) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            case 4: {
                SortSegment(series, chain, 0, chain.Count - 1, false);
                LabelElement current = series.aehh().fxb((int)chain[0]).aouy();
                LabelElement neighbour;
                if ((int)chain[0] != 0)
                    neighbour = points.fxb((int)chain[0] - 1).aouy();
                else
                    neighbour = points.fxb(points.Count - 1).aouy();
                if (RectanglesTouch(current.ascd, neighbour.ascd, gap)) {
                    float overlap = Math.Abs(neighbour.ascd.Y - current.ascd.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.ascj) {
                        current.ascd.Y -= half;
                        neighbour.ascd.Y += half;
                    } else {
                        current.ascd.Y -= overlap + gap;
                    }
                }
                for (int index = 1; index < chain.Count; index++) {
                    LabelElement next = series.aehh().fxb((int)chain[index]).aouy();
                    float shift = Math.Abs(current.ascd.Y - next.ascd.Bottom);
                    next.ascd.Y -= shift + gap;
                    current = next;
                }
                LabelElement last = series.aehh().fxb((int)chain[chain.Count - 1]).aouy();
                // An upward group whose last label ends above the top edge is appended to overflow
                // whole, keeping its shifted positions.
                if (last.ascd.Y < 0f) {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
        }
        // ArrangeItems continues with the remaining groups and stops once pending is empty.
        ArrangeItems(series, pending, bounds, plotArea, overflow);
    }
}
