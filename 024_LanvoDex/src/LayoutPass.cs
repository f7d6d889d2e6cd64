/*
 * Restructures an ElementBuffer in rounds until no pass reports a change. Each round groups
 * consecutive same-line cells into StyledGroups, merges aligned cells in an order set by group
 * width, and attaches elements to neighbouring groups at their first or second slot.
 * buffer.ResolveNested runs after every round. LayoutAtScale runs the same loop under a temporary
 * scale held in the shared Defaults2 settings.
 */
using System;
using System.Collections;

internal class LayoutPass
{
    internal static void LayoutUntilStable(ElementBuffer buffer)
    {
        bool changed;
        do
        {
            // Each pass is combined with |=, which still calls the pass when changed is already
            // true, so all three passes run in every round; the loop stops only after a round
            // where none reported a change.
            changed = false;
            buffer.IsFinalized();
            changed |= LayoutPass.GroupLines(buffer);
            changed |= LayoutPass.MergeNeighbours(buffer);
            changed |= LayoutPass.AttachAdjacent(buffer);
            buffer.ResolveNested();
        }
        while (changed);
    }

    internal static void LayoutAtScale(ElementBuffer buffer, float scale)
    {
        // The scale lives in shared Defaults2 state, so the layout code sees the given scale for
        // the whole loop; the earlier value is set back once the loop ends.
        float previousScale = Defaults2.GetScale();
        Defaults2.SetScale(scale);
        LayoutPass.LayoutUntilStable(buffer);
        Defaults2.SetScale(previousScale);
    }

    /// <summary>
    /// Per line, collects runs of consecutive cells that Defaults2.OnSameLine links to the cell
    /// before; each run of two or more becomes a StyledGroup stored at the run's first cell.
    /// Example: A, B, C, D where B follows A and C follows B but D does not: the strand holds B and
    /// C, A is prepended, the group (A, B, C) replaces A, and D becomes the new head.
    /// </summary>
    private static bool GroupLines(ElementBuffer buffer)
    {
        bool result = false;
        IElementContainer container = buffer.AsContainer();
        while (container.NextLine())
        {
            bool changed = false;
            if (container.HasNext())
            {
                ElementGroup2 strand = new ElementGroup2();
                CellCursor head = container.Next();
                // A first cell that does not start a word is passed over and the next cell becomes
                // head; a line holding only that cell is skipped by continue.
                if (Defaults2.RequireWordStart && !LayoutPass.StartsWord(head.Current()))
                {
                    if (!container.HasNext())
                    {
                        continue;
                    }
                    head = container.Next();
                }
                CellCursor previous = head;
                while (container.HasNext())
                {
                    CellCursor next = container.Next();
                    // Comparing with previous rather than head lets a chain of cells grow, each
                    // linked only to the one before it.
                    if (Defaults2.OnSameLine(previous.Current(), next.Current()))
                    {
                        strand.Add(next);
                        previous = next;
                    }
                    else
                    {
                        // A head with no same-line follower leaves the strand empty and stays
                        // ungrouped.
                        if (!strand.IsEmpty())
                        {
                            changed = true;
                            strand.Prepend(head);
                            Element3 group = new StyledGroup(strand);
                            head.Current(group);
                            strand.Clear();
                        }
                        head = next;
                        previous = head;
                    }
                }
                // Flushes the strand still open when the line runs out of cells.
                if (!strand.IsEmpty())
                {
                    changed = true;
                    strand.Prepend(head);
                    Element3 group = new StyledGroup(strand);
                    head.Current(group);
                    strand.Clear();
                }
            }
            result |= changed;
        }
        buffer.ResolveNested();
        return result;
    }

    /// <summary>
    /// True when the first character is a letter or, for text of two or more characters, when the
    /// second is: "(a" gives true, "1" and "" give false.
    /// </summary>
    private static bool StartsWord(Element3 element)
    {
        if (element.ToText().Length > 0 && char.IsLetter(element.ToText()[0]))
        {
            return true;
        }
        if (element.ToText().Length <= 1)
        {
            return false;
        }
        return char.IsLetter(element.ToText()[1]);
    }

    /// <summary>
    /// For each cell, searches the aligned neighbour cell (pass 0), then the justified one (pass
    /// 1), both with tolerance 1. The first StyledGroup neighbour that TryMerge accepts takes the
    /// element, as its second part in pass 0 and as its first in pass 1. break leaves only the
    /// inner loop, so pass 1 still runs after a pass 0 merge.
    /// </summary>
    private static bool AttachAdjacent(ElementBuffer buffer)
    {
        bool result = false;
        foreach (object obj in buffer)
        {
            CellCursor cursor = (CellCursor)obj;
            bool changed = false;
            Element3 element = cursor.Current();
            float tolerance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementGroup2 neighbours = pass == 0
                    ? buffer.BuildAlignedCell(cursor, tolerance, tolerance)
                    : buffer.BuildJustifiedCell(cursor, tolerance, tolerance);
                foreach (object obj2 in neighbours)
                {
                    CellCursor neighbour = (CellCursor)obj2;
                    StyledGroup group = neighbour.Current() as StyledGroup;
                    if (group == null)
                    {
                        continue;
                    }
                    // An element that is itself a StyledGroup is not offered in pass 1 if it
                    // already holds a second part, nor in pass 0 if it already holds a first part.
                    StyledGroup ownGroup = element as StyledGroup;
                    if (ownGroup != null)
                    {
                        if (ownGroup.HasSecond() && pass == 1)
                        {
                            continue;
                        }
                        if (ownGroup.HasFirst() && pass == 0)
                        {
                            continue;
                        }
                    }
                    if (LayoutPass.TryMerge(element, group, pass == 1, buffer))
                    {
                        changed = true;
                        neighbour.Current(group);
                        cursor.AddDefaultItem();
                        break;
                    }
                }
            }
            result |= changed;
        }
        return result;
    }

    /// <summary>
    /// Fails at once if Defaults2.CanMerge refuses; otherwise stops at the first item of the group
    /// that is adjacent to the element and fits within the buffer, and adds the element first or
    /// second by atStart. With no match the group is left unchanged.
    /// </summary>
    private static bool TryMerge(Element3 element, StyledGroup group, bool atStart, ElementBuffer buffer)
    {
        if (!Defaults2.CanMerge(element, group))
        {
            return false;
        }
        for (int i = 0; i < group.TotalCount(); i++)
        {
            // The cast throws InvalidCastException for an item that is not a FontRunEnumerator.
            FontRunEnumerator run = (FontRunEnumerator)((ElementCollection)group).ItemAt(i);
            if (Defaults2.IsAdjacent(run, element) && Defaults2.FitsWithin(run, element, buffer))
            {
                if (atStart)
                {
                    group.AddFirst(element);
                }
                else
                {
                    group.AddSecond(element);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns one entry per item of every group, grouped by group, with groups taken by reading
    /// the sorted index array from its last slot back to its first. Example: widths 5, 9, 2 and an
    /// ascending order 2, 0, 1 give groups 1, 0, 2.
    /// </summary>
    private static ArrayList CursorsByWidth(ElementBuffer buffer)
    {
        ArrayList arrayList = new ArrayList();
        float[] widths = new float[buffer.Count()];
        int num = 0;
        for (int i = 0; i < buffer.Count(); i++)
        {
            widths[num++] = buffer.GroupAt(i).Bounds3().Width;
        }
        int[] order = DrawingUtils.SortIndices(widths);
        for (int j = 0; j < buffer.Count(); j++)
        {
            int index = order[buffer.Count() - 1 - j];
            for (int k = 0; k < buffer.GroupAt(index).TotalCount(); k++)
            {
                arrayList.Add(buffer.CreateEntry(index, k));
            }
        }
        return arrayList;
    }

    /// <summary>
    /// For each cursor, absorbs aligned neighbours that pass IsAligned and FitsWithin, then, in a
    /// two-sided buffer, justified ones the same way. The wider element hosts the group; the
    /// narrower one is added to it, and the absorbed neighbour then gets AddDefaultItem.
    /// </summary>
    private static bool MergeNeighbours(ElementBuffer buffer)
    {
        bool result = false;
        foreach (object obj in LayoutPass.CursorsByWidth(buffer))
        {
            CellCursor cursor = (CellCursor)obj;
            ElementGroup2 aligned = buffer.BuildAlignedCell(cursor, Defaults2.NeighbourTolerance, Defaults2.NeighbourTolerance);
            foreach (object obj2 in aligned)
            {
                CellCursor other = (CellCursor)obj2;
                if (!Defaults2.IsAligned(cursor.Current(), other.Current()) || !Defaults2.FitsWithin(cursor.Current(), other.Current(), buffer))
                {
                    continue;
                }
                StyledGroup otherGroup = other.Current() as StyledGroup;
                // An aligned neighbour whose group already holds a first part is left alone.
                if (otherGroup != null && otherGroup.HasFirst())
                {
                    continue;
                }
                // A narrower cursor is added as the other's second part; otherwise the other
                // becomes the cursor's first part.
                if (LayoutPass.IsNarrower(cursor, other))
                {
                    cursor.Current(LayoutPass.Combine(other.Current(), cursor.Current(), false));
                }
                else
                {
                    cursor.Current(LayoutPass.Combine(cursor.Current(), other.Current(), true));
                }
                other.AddDefaultItem();
            }
            if (buffer.IsTwoSided())
            {
                ElementGroup2 justified = buffer.BuildJustifiedCell(cursor, Defaults2.NeighbourTolerance, Defaults2.NeighbourTolerance);
                foreach (object obj3 in justified)
                {
                    CellCursor other = (CellCursor)obj3;
                    if (!Defaults2.IsAligned(cursor.Current(), other.Current()) || !Defaults2.FitsWithin(cursor.Current(), other.Current(), buffer))
                    {
                        continue;
                    }
                    StyledGroup otherGroup = other.Current() as StyledGroup;
                    // In the justified loop the slots swap: a neighbour holding a second part is
                    // skipped, and a narrower cursor goes in as the first part.
                    if (otherGroup != null && otherGroup.HasSecond())
                    {
                        continue;
                    }
                    if (LayoutPass.IsNarrower(cursor, other))
                    {
                        cursor.Current(LayoutPass.Combine(other.Current(), cursor.Current(), true));
                    }
                    else
                    {
                        cursor.Current(LayoutPass.Combine(cursor.Current(), other.Current(), false));
                    }
                    other.AddDefaultItem();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Equal widths count as not narrower, so then the cursor's own element hosts the group.
    /// </summary>
    private static bool IsNarrower(CellCursor first, CellCursor second)
    {
        return first.Items().Bounds3().Width < second.Items().Bounds3().Width;
    }

    /// <summary>
    /// A StyledGroup target is extended in place and returned; a FontRunEnumerator target is
    /// wrapped in a new StyledGroup; any other element throws InvalidOperationException.
    /// </summary>
    private static Element3 Combine(Element3 target, Element3 addition, bool atStart)
    {
        StyledGroup group = target as StyledGroup;
        if (group == null)
        {
            FontRunEnumerator run = target as FontRunEnumerator;
            if (run == null)
            {
                throw new InvalidOperationException("Element cannot be grouped.");
            }
            StyledGroup newGroup = new StyledGroup(run);
            if (atStart)
            {
                newGroup.AddFirst(addition);
            }
            else
            {
                newGroup.AddSecond(addition);
            }
            return newGroup;
        }
        if (atStart)
        {
            group.AddFirst(addition);
        }
        else
        {
            group.AddSecond(addition);
        }
        return target;
    }
}
