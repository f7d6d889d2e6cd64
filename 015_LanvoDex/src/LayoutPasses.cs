/*
 * Merges the items of a layout table in repeated rounds until a round changes nothing. Each round
 * wraps chains of joinable items on a line into one merged group, combines items with aligned
 * neighbours found within a default distance, and attaches items to nearby merged groups. The
 * tolerance used by the rules is held as static state in LayoutRules, so RunWithValue swaps it in
 * for one run and then puts the old value back. Each round is framed by BeginPass and Refresh on
 * the table.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
/// Runs the merging passes over a layout table.
/// </summary>
internal class LayoutPasses
{
    #region Methods

    /// <summary>
    /// Runs all merging passes until none of them changes the table.
    /// </summary>
    internal static void RunPassesUntilStable(LayoutTable table)
    {
        bool changed;
        do
        {
            // The flag is reset at the start of every round, so the loop stops after the first
            // round in which no pass reports a change.
            changed = false;
            table.BeginPass();
            // The non-short-circuiting |= makes all three passes run in every round, even after an
            // earlier pass has already reported a change.
            changed |= MergeRuns(table);
            changed |= MergeNeighbours(table);
            changed |= AttachToGroups(table);
            table.Refresh();
        } while (changed);
    }

    /// <summary>
    /// Runs the passes with the given tolerance and restores the previous one afterwards.
    /// </summary>
    internal static void RunWithValue(LayoutTable table, float value)
    {
        // The tolerance is read from and written to static state, so the old value is saved here
        // and written back after the run.
        float previous = LayoutRules.GetTolerance();
        LayoutRules.SetTolerance(value);
        RunPassesUntilStable(table);
        LayoutRules.SetTolerance(previous);
    }

    /// <summary>
    /// Walks the table line by line. The first item on a line is the anchor. Each later item that
    /// CanJoin accepts next to the previously joined item goes into the run. When a non-joinable
    /// item is met, the anchor plus the run become one MergedElement stored on the anchor, and the
    /// breaking item becomes the new anchor. For example, with A B C D where A-B and B-C join but
    /// C-D does not, A ends up holding the group [A,B,C] and D becomes the anchor.
    /// </summary>
    private static bool MergeRuns(LayoutTable table)
    {
        bool changed = false;
        LineCursor cursor = table.CreateCursor();
        while (cursor.MoveToNextLine())
        {
            bool merged = false;
            if (cursor.HasNextItem())
            {
                ElementCollection run = new ElementCollection();
                LayoutItem anchor = cursor.NextItem();
                // When a leading letter is required and the first item fails the check, that item
                // is skipped and the next one becomes the anchor. A line holding only that item is
                // passed over.
                if (LayoutRules.RequireLeadingLetter && !StartsWithLetter(anchor.GetElement()))
                {
                    if (!cursor.HasNextItem())
                    {
                        continue;
                    }
                    anchor = cursor.NextItem();
                }
                LayoutItem previous = anchor;
                while (cursor.HasNextItem())
                {
                    LayoutItem current = cursor.NextItem();
                    // The test is made against the last joined item rather than the anchor, so
                    // each item only needs to join with the one before it.
                    if (LayoutRules.CanJoin(previous.GetElement(), current.GetElement()))
                    {
                        run.Add(current);
                        previous = current;
                    }
                    else
                    {
                        // If nothing was joined, the anchor is left as it is, so a lone item is
                        // never wrapped in a group.
                        if (!run.IsEmpty())
                        {
                            merged = true;
                            run.AddFirst(anchor);
                            MergedElement group = new MergedElement(run);
                            anchor.SetElement(group);
                            run.Clear();
                        }
                        anchor = current;
                        previous = anchor;
                    }
                }
                // Flushes a run that is still open when the line ends.
                if (!run.IsEmpty())
                {
                    merged = true;
                    run.AddFirst(anchor);
                    MergedElement group = new MergedElement(run);
                    anchor.SetElement(group);
                    run.Clear();
                }
            }
            changed |= merged;
        }
        table.Refresh();
        return changed;
    }

    /// <summary>
    /// Returns true if the first or second character is a letter. For example, "(a" gives true,
    /// while "12" and an empty string give false. The length checks keep both indexes in range.
    /// </summary>
    private static bool StartsWithLetter(DocumentElement element)
    {
        string text = element.GetText();
        if (text.Length > 0 && char.IsLetter(text[0]))
        {
            return true;
        }
        return text.Length > 1 && char.IsLetter(text[1]);
    }

    /// <summary>
    /// For each item, pass 0 looks at items after it and pass 1 at items before it, within a
    /// distance of 1. Only candidates holding a MergedElement are tried. A merged source with a
    /// fixed start is not tried in pass 0, and one with a fixed end is not tried in pass 1. On
    /// success the item is removed and the remaining candidates of that pass are skipped.
    /// </summary>
    private static bool AttachToGroups(LayoutTable table)
    {
        bool changed = false;
        foreach (LayoutItem item in table)
        {
            bool attached = false;
            DocumentElement element = item.GetElement();
            float distance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementCollection candidates;
                if (pass == 0)
                {
                    candidates = table.FindItemsAfter(item, distance, distance);
                }
                else
                {
                    candidates = table.FindItemsBefore(item, distance, distance);
                }
                foreach (LayoutItem candidate in candidates)
                {
                    MergedElement target = candidate.GetElement() as MergedElement;
                    if (target == null)
                    {
                        continue;
                    }
                    MergedElement source = element as MergedElement;
                    if (source != null)
                    {
                        if (source.HasFixedEnd() && pass == 1)
                        {
                            continue;
                        }
                        if (source.HasFixedStart() && pass == 0)
                        {
                            continue;
                        }
                    }
                    // Pass 1 appends the element to the group and pass 0 prepends it.
                    if (TryAttach(element, target, pass == 1, table))
                    {
                        attached = true;
                        // Writes the changed group back onto the candidate that holds it.
                        candidate.SetElement(target);
                        item.Remove();
                        break;
                    }
                }
            }
            changed |= attached;
        }
        return changed;
    }

    /// <summary>
    /// Succeeds only if CanAttach accepts the pair and at least one child of the group is aligned
    /// with the element and mergeable with it. The first such child decides, and the element is
    /// added once at the chosen end. An empty group always gives false.
    /// </summary>
    private static bool TryAttach(DocumentElement element, MergedElement target, bool append, LayoutTable table)
    {
        if (!LayoutRules.CanAttach(element, target))
        {
            return false;
        }
        for (int index = 0; index < target.GetTotalCount(); index++)
        {
            // Each child must be a ChildNode, or the cast throws InvalidCastException.
            ChildNode child = (ChildNode)((LayoutGroup)target).GetItem(index);
            if (LayoutRules.AreAligned(child, element) && LayoutRules.CanMerge(child, element, table))
            {
                if (append)
                {
                    target.Append(element);
                }
                else
                {
                    target.Prepend(element);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a flat list of every cell, column by column and row by row within each column. The
    /// columns are ordered by their rectangle widths through the sorted index array. Because the
    /// list is built up front, the order in which MergeNeighbours visits items is fixed before any
    /// merging starts.
    /// </summary>
    private static ArrayList CollectItemsByColumnWidth(LayoutTable table)
    {
        ArrayList items = new ArrayList();
        float[] widths = new float[table.GetColumnCount()];
        for (int column = 0; column < table.GetColumnCount(); column++)
        {
            RectangleF bounds = ((LayoutGrid)table).GetColumn(column).GetRectangle();
            widths[column] = bounds.Width;
        }
        int[] order = ArrayHelper.GetSortedIndices(widths);
        for (int index = 0; index < table.GetColumnCount(); index++)
        {
            // The index array is read from its last entry to its first. For example, with 3
            // columns, index 0 takes order[2] and index 2 takes order[0].
            int column = order[table.GetColumnCount() - 1 - index];
            for (int row = 0; row < ((LayoutGrid)table).GetColumn(column).GetTotalCount(); row++)
            {
                items.Add(table.GetCell(column, row));
            }
        }
        return items;
    }

    /// <summary>
    /// For each item, merges aligned and mergeable items found after it, skipping groups with a
    /// fixed start. If the table merges backward, it does the same with items before it, skipping
    /// groups with a fixed end. The combined element is stored on the item and the absorbed
    /// neighbour is removed.
    /// </summary>
    private static bool MergeNeighbours(LayoutTable table)
    {
        bool changed = false;
        foreach (LayoutItem item in CollectItemsByColumnWidth(table))
        {
            bool merged = false;
            ElementCollection following = table.FindItemsAfter(item, LayoutRules.DefaultDistance, LayoutRules.DefaultDistance);
            foreach (LayoutItem other in following)
            {
                if (!LayoutRules.AreAligned(item.GetElement(), other.GetElement()))
                {
                    continue;
                }
                if (!LayoutRules.CanMerge(item.GetElement(), other.GetElement(), table))
                {
                    continue;
                }
                if (other.GetElement() is MergedElement)
                {
                    MergedElement group = (MergedElement)other.GetElement();
                    if (group.HasFixedStart())
                    {
                        continue;
                    }
                }
                // The wider of the two elements becomes the base. For example, with widths 10 and
                // 40 the item is narrower, so the neighbour's element is the base and the item's
                // element is prepended to it. Either way the result is stored on the item.
                if (IsNarrower(item, other))
                {
                    item.SetElement(Combine(other.GetElement(), item.GetElement(), false));
                }
                else
                {
                    item.SetElement(Combine(item.GetElement(), other.GetElement(), true));
                }
                other.Remove();
            }
            if (table.MergesBackward())
            {
                ElementCollection preceding = table.FindItemsBefore(item, LayoutRules.DefaultDistance, LayoutRules.DefaultDistance);
                foreach (LayoutItem other in preceding)
                {
                    if (!LayoutRules.AreAligned(item.GetElement(), other.GetElement()))
                    {
                        continue;
                    }
                    if (!LayoutRules.CanMerge(item.GetElement(), other.GetElement(), table))
                    {
                        continue;
                    }
                    if (other.GetElement() is MergedElement)
                    {
                        MergedElement group = (MergedElement)other.GetElement();
                        if (group.HasFixedEnd())
                        {
                            continue;
                        }
                    }
                    // For preceding neighbours the ends are swapped. A narrower item is appended
                    // after the neighbour's element, and otherwise the neighbour is prepended to
                    // the item's element.
                    if (IsNarrower(item, other))
                    {
                        item.SetElement(Combine(other.GetElement(), item.GetElement(), true));
                    }
                    else
                    {
                        item.SetElement(Combine(item.GetElement(), other.GetElement(), false));
                    }
                    other.Remove();
                }
            }
            changed |= merged;
        }
        return changed;
    }

    /// <summary>
    /// Uses a strict comparison, so equal widths give false and the item's own element is kept as
    /// the base.
    /// </summary>
    private static bool IsNarrower(LayoutItem first, LayoutItem second)
    {
        RectangleF bounds = first.GetFrame().GetRectangle();
        return bounds.Width < second.GetFrame().GetRectangle().Width;
    }

    /// <summary>
    /// A MergedElement passed as first is changed in place and returned as the same object. A
    /// ChildNode is wrapped in a new MergedElement before second is added. Anything else throws
    /// InvalidOperationException.
    /// </summary>
    private static DocumentElement Combine(DocumentElement first, DocumentElement second, bool append)
    {
        MergedElement group = first as MergedElement;
        if (group != null)
        {
            if (append)
            {
                group.Append(second);
            }
            else
            {
                group.Prepend(second);
            }
            return first;
        }
        ChildNode node = first as ChildNode;
        if (node == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 14));
        }
        MergedElement created = new MergedElement(node);
        if (append)
        {
            created.Append(second);
        }
        else
        {
            created.Prepend(second);
        }
        return created;
    }

    #endregion
}
