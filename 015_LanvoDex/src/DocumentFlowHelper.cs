/*
 * Groups a page's layout elements into text groups through repeated merge passes. Each round of
 * ProcessDocument runs three passes in order: it merges adjacent elements within each line, then
 * merges neighbours taken from the widest column to the narrowest, then joins leftover elements
 * into existing groups. The page is rebuilt after each round, and rounds repeat while any pass
 * reports a change. MergeRules supplies the adjacency, alignment and merge tests, plus a static
 * tolerance that ProcessAtSize swaps for one run.
 */
using System;
using System.Collections;
using System.Drawing;

internal class DocumentFlowHelper
{
    /// <summary>
    /// Reset runs before the passes and Rebuild after them, so each round starts from a consistent
    /// page; the loop ends after the first round in which no pass returns true.
    /// </summary>
    internal static void ProcessDocument(LayoutPage page)
    {
        bool changed;
        do
        {
            changed = false;
            page.Reset();
            changed |= MergeLines(page);
            changed |= MergeNeighbours(page);
            changed |= MergeIntoGroups(page);
            page.Rebuild();
        }
        while (changed);
    }

    /// <summary>
    /// MergeRules.Tolerance is static and read by the merge rules, so the new value applies to the
    /// whole run and the earlier value is put back once ProcessDocument returns.
    /// </summary>
    internal static void ProcessAtSize(LayoutPage page, float tolerance)
    {
        float previous = MergeRules.Tolerance;
        MergeRules.Tolerance = tolerance;
        ProcessDocument(page);
        MergeRules.Tolerance = previous;
    }

    /// <summary>
    /// Collapses each maximal run of adjacent elements on a line into a TextGroup stored at the
    /// run's first cursor; for A,B,C,D where A-B and B-C are adjacent but C-D is not, reaching D
    /// flushes the group A,B,C into A's cursor and D starts a new run.
    /// </summary>
    private static bool MergeLines(LayoutPage page)
    {
        bool changed = false;
        LineIterator iterator = page.CreateIterator();
        while (iterator.MoveToNextLine())
        {
            bool lineChanged = false;
            if (iterator.HasNext())
            {
                ElementList pending = new ElementList();
                Cursor first = iterator.Next();
                // With SkipNonWordStart set, a first element that does not start a word is kept
                // out of every run, and a line holding only that element is skipped.
                if (MergeRules.SkipNonWordStart && !StartsWord(first.Element))
                {
                    if (!iterator.HasNext())
                        continue;
                    first = iterator.Next();
                }

                Cursor last = first;
                while (iterator.HasNext())
                {
                    Cursor next = iterator.Next();
                    // Adjacency is tested against the run's last member, so a run can grow in a
                    // chain even when its ends are far apart.
                    if (MergeRules.AreAdjacent(last.Element, next.Element))
                    {
                        pending.Add(next);
                        last = next;
                        continue;
                    }

                    if (!pending.IsEmpty)
                    {
                        lineChanged = true;
                        pending.AddFirst(first);
                        TextGroup group = new TextGroup(pending);
                        first.Element = group;
                        pending.Clear();
                    }
                    first = next;
                    last = first;
                }

                // The loop only flushes a run when adjacency breaks, so a run that reaches the end
                // of the line is flushed here.
                if (!pending.IsEmpty)
                {
                    lineChanged = true;
                    pending.AddFirst(first);
                    TextGroup group = new TextGroup(pending);
                    first.Element = group;
                    pending.Clear();
                }
            }
            changed |= lineChanged;
        }
        // Rebuilds the page so the next pass sees the new groups in place of their members.
        page.Rebuild();
        return changed;
    }

    /// <summary>
    /// Returns true if the label starts with a letter, or if only its second character is a letter;
    /// "(a" gives true, while "12" and an empty label give false.
    /// </summary>
    private static bool StartsWord(LayoutElement element)
    {
        string label = element.Label;
        if (label.Length > 0 && char.IsLetter(label[0]))
            return true;
        if (label.Length <= 1)
            return false;
        if (char.IsLetter(label[0]))
            return false;
        return char.IsLetter(label[1]);
    }

    /// <summary>
    /// For each element, this searches vertical neighbours on pass 0 and then horizontal neighbours
    /// on pass 1, within distance 1, looking for a TextGroup to join. An element that is itself a
    /// group closed in a direction is not joined in that direction's pass. A successful join
    /// removes the element's cursor and ends the scan of that pass's candidates.
    /// </summary>
    private static bool MergeIntoGroups(LayoutPage page)
    {
        bool changed = false;
        foreach (Cursor cursor in page)
        {
            bool merged = false;
            LayoutElement element = cursor.Element;
            float distance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementList candidates = pass == 0
                    ? page.FindVerticalNeighbours(cursor, distance, distance)
                    : page.FindHorizontalNeighbours(cursor, distance, distance);
                foreach (Cursor candidate in candidates)
                {
                    TextGroup group = candidate.Element as TextGroup;
                    if (group == null)
                        continue;

                    TextGroup own = element as TextGroup;
                    if (own != null)
                    {
                        if (own.IsClosedHorizontally && pass == 1)
                            continue;
                        if (own.IsClosedVertically && pass == 0)
                            continue;
                    }

                    if (!TryJoin(element, group, pass == 1, page))
                        continue;

                    merged = true;
                    candidate.Element = group;
                    cursor.Remove();
                    break;
                }
            }
            changed |= merged;
        }
        return changed;
    }

    /// <summary>
    /// Joins only when CanJoin holds and some item of the group is both aligned with and mergeable
    /// with the element; append places it at the group's end, otherwise at its start.
    /// </summary>
    private static bool TryJoin(LayoutElement element, TextGroup group, bool append, LayoutPage page)
    {
        if (!MergeRules.CanJoin(element, group))
            return false;

        for (int index = 0; index < group.ItemCount; index++)
        {
            // A group item of any other type makes this cast throw InvalidCastException.
            FlowTextElement item = (FlowTextElement)group.GetItem(index);
            if (!MergeRules.AreAligned(item, element))
                continue;
            if (!MergeRules.CanMerge(item, element, page))
                continue;

            if (append)
                group.Append(element);
            else
                group.Prepend(element);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns all cursors column by column, reading the indices from SortIndices backwards, with
    /// row order kept within each column.
    /// </summary>
    private static ArrayList CollectCursorsByWidth(LayoutPage page)
    {
        ArrayList cursors = new ArrayList();
        float[] widths = new float[page.ColumnCount];
        for (int index = 0; index < page.ColumnCount; index++)
        {
            RectangleF rectangle = page.GetColumn(index).Rectangle;
            widths[index] = rectangle.Width;
        }

        int[] order = MathHelper2.SortIndices(widths);
        for (int index = 0; index < page.ColumnCount; index++)
        {
            int column = order[page.ColumnCount - 1 - index];
            for (int row = 0; row < page.GetColumn(column).ItemCount; row++)
                cursors.Add(page.GetCursor(column, row));
        }
        return cursors;
    }

    /// <summary>
    /// For each cursor, this absorbs vertical neighbours within DefaultTolerance that are aligned,
    /// mergeable and not vertically closed groups. Each absorbed neighbour's cursor is removed.
    /// Horizontal neighbours are handled the same way only when the page merges horizontally.
    /// </summary>
    private static bool MergeNeighbours(LayoutPage page)
    {
        bool changed = false;
        foreach (Cursor cursor in CollectCursorsByWidth(page))
        {
            bool merged = false;

            ElementList vertical = page.FindVerticalNeighbours(cursor, MergeRules.DefaultTolerance, MergeRules.DefaultTolerance);
            foreach (Cursor other in vertical)
            {
                if (!MergeRules.AreAligned(cursor.Element, other.Element))
                    continue;
                if (!MergeRules.CanMerge(cursor.Element, other.Element, page))
                    continue;
                if (other.Element is TextGroup && ((TextGroup)other.Element).IsClosedVertically)
                    continue;

                // If the cursor's column is narrower, the neighbour becomes the target and the
                // cursor's element is prepended; otherwise the neighbour is appended. The result
                // is stored at the cursor either way.
                if (IsNarrower(cursor, other))
                    cursor.Element = Combine(other.Element, cursor.Element, false);
                else
                    cursor.Element = Combine(cursor.Element, other.Element, true);
                other.Remove();
            }

            if (page.MergesHorizontally)
            {
                ElementList horizontal = page.FindHorizontalNeighbours(cursor, MergeRules.DefaultTolerance, MergeRules.DefaultTolerance);
                foreach (Cursor other in horizontal)
                {
                    if (!MergeRules.AreAligned(cursor.Element, other.Element))
                        continue;
                    if (!MergeRules.CanMerge(cursor.Element, other.Element, page))
                        continue;
                    if (other.Element is TextGroup && ((TextGroup)other.Element).IsClosedHorizontally)
                        continue;

                    // The sides are reversed from the vertical case: a narrower cursor column
                    // appends its element onto the neighbour, otherwise the neighbour is
                    // prepended.
                    if (IsNarrower(cursor, other))
                        cursor.Element = Combine(other.Element, cursor.Element, true);
                    else
                        cursor.Element = Combine(cursor.Element, other.Element, false);
                    other.Remove();
                }
            }

            changed |= merged;
        }
        return changed;
    }

    /// <summary>
    /// Compares the widths of the owning columns; equal widths return false.
    /// </summary>
    private static bool IsNarrower(Cursor first, Cursor second)
    {
        RectangleF rectangle = first.Owner.Rectangle;
        return rectangle.Width < second.Owner.Rectangle.Width;
    }

    /// <summary>
    /// A group target is extended in place and returned, a FlowTextElement is first wrapped in a
    /// new group, and any other target type throws.
    /// </summary>
    private static LayoutElement Combine(LayoutElement target, LayoutElement other, bool append)
    {
        TextGroup group = target as TextGroup;
        if (group != null)
        {
            if (append)
                group.Append(other);
            else
                group.Prepend(other);
            return target;
        }

        FlowTextElement element = target as FlowTextElement;
        if (element == null)
            throw new InvalidOperationException("The layout element cannot be grouped.");

        TextGroup created = new TextGroup(element);
        if (append)
            created.Append(other);
        else
            created.Prepend(other);
        return created;
    }
}
