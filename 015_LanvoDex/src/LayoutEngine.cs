/*
 * Rewrites the elements of a TextFlowLayout into TextLine groups, repeating until a whole round
 * changes nothing. Each round first joins adjacent items in sequence order. It then merges rows
 * found through compact and flipped row layouts, and finally attaches leftover elements to
 * existing TextLines, with ApplyNested run between steps. All geometric tests and thresholds come
 * from DefaultValues, whose scale is shared static state that LayoutScaled swaps around a run. In
 * the merge and attach steps, the slot whose item was absorbed is Reset.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;

class LayoutEngine
{
    internal static void LayoutAll(TextFlowLayout layout)
    {
        bool changed;
        // A change in one step can create new neighbours or TextLines for the others, so every
        // step reruns until a full round reports no change.
        do
        {
            changed = false;
            layout.HasOverflow();
            changed |= JoinAdjacentElements(layout);
            changed |= MergeRows(layout);
            changed |= AttachToLines(layout);
            layout.ApplyNested();
        }
        while (changed);
    }

    internal static void LayoutScaled(TextFlowLayout layout, float scale)
    {
        // The scale lives as shared static state in DefaultValues, so the old value is saved and
        // put back after LayoutAll returns.
        float previous = DefaultValues.GetScale();
        DefaultValues.SetScale(scale);
        LayoutAll(layout);
        DefaultValues.SetScale(previous);
    }

    /// <summary>
    /// Walks the element sequence and folds each run of items, each adjacent to the one before it
    /// by DefaultValues.AreAdjacent, into one TextLine stored in the run's first slot. Example:
    /// A,B,C,D with A~B and B~C but not C~D give TextLine(A,B,C) in A's slot, and D starts a new
    /// run.
    /// </summary>
    private static bool JoinAdjacentElements(TextFlowLayout layout)
    {
        bool result = false;
        ILayerStateful sequence = layout.AsElementCollection();
        while (sequence.IsActive())
        {
            bool changed = false;
            if (sequence.IsVisible())
            {
                ElementCollection3 group = new ElementCollection3();
                ItemLocation first = sequence.Layer();
                // With MergeLabels on, a head whose label fails StartsWithLetter is passed over
                // and the next item takes its place; if no item is visible, the outer loop starts
                // over.
                if (DefaultValues.MergeLabels && !StartsWithLetter(first.Item))
                {
                    if (!sequence.IsVisible())
                    {
                        continue;
                    }
                    first = sequence.Layer();
                }
                ItemLocation previous = first;
                while (sequence.IsVisible())
                {
                    ItemLocation next = sequence.Layer();
                    if (DefaultValues.AreAdjacent(previous.Item, next.Item))
                    {
                        group.Add(next);
                        previous = next;
                    }
                    else
                    {
                        // A break in adjacency closes the run; only runs of two or more items
                        // become a TextLine, with the head inserted in front of the collected
                        // followers.
                        if (!group.IsEmpty())
                        {
                            changed = true;
                            group.InsertFirst(first);
                            TextLine line = new TextLine(group);
                            first.Item = line;
                            group.ClearItems();
                        }
                        // The item that broke adjacency becomes the head of the next run.
                        first = next;
                        previous = first;
                    }
                }
                // Flushes the run still open when the sequence ends, by the same rule.
                if (!group.IsEmpty())
                {
                    changed = true;
                    group.InsertFirst(first);
                    TextLine line = new TextLine(group);
                    first.Item = line;
                    group.ClearItems();
                }
            }
            result |= changed;
        }
        layout.ApplyNested();
        return result;
    }

    /// <summary>
    /// True when the first or second character of the label is a letter, so "a1" and "(a" pass
    /// while "12", "1" and an empty label fail.
    /// </summary>
    private static bool StartsWithLetter(LayoutElement element)
    {
        if (element.Label().Length > 0 && char.IsLetter(element.Label()[0]))
        {
            return true;
        }
        if (element.Label().Length <= 1)
        {
            return false;
        }
        if (char.IsLetter(element.Label()[0]))
        {
            return false;
        }
        return char.IsLetter(element.Label()[1]);
    }

    /// <summary>
    /// For each element, looks for a neighbouring TextLine to join. Pass 0 scans the compact row
    /// layout and adds the element as a secondary run. Pass 1 scans the flipped layout and adds it
    /// as a primary run. Both passes use a factor of 1.
    /// </summary>
    private static bool AttachToLines(TextFlowLayout layout)
    {
        bool result = false;
        foreach (ItemLocation location in layout)
        {
            bool changed = false;
            LayoutElement element = location.Item;
            float factor = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementCollection3 candidates = pass == 0
                    ? layout.LayoutRowCompact(location, factor, factor)
                    : layout.LayoutRowFlipped(location, factor, factor);
                foreach (ItemLocation candidate in candidates)
                {
                    TextLine line = candidate.Item as TextLine;
                    if (line == null)
                    {
                        continue;
                    }
                    // An element that is itself a TextLine is not offered in pass 1 once it has
                    // secondary runs, nor in pass 0 when AllValid is set.
                    TextLine own = element as TextLine;
                    if (own != null)
                    {
                        if (own.HasSecondaryRuns && pass == 1)
                        {
                            continue;
                        }
                        if (own.AllValid && pass == 0)
                        {
                            continue;
                        }
                    }
                    if (TryAttach(element, line, pass == 1, layout))
                    {
                        changed = true;
                        // The extended line is written back to its slot and the element's own slot
                        // is reset, as the element now sits inside that line; break stops scanning
                        // this pass's candidates.
                        candidate.Item = line;
                        location.Reset();
                        break;
                    }
                }
            }
            result |= changed;
        }
        return result;
    }

    /// <summary>
    /// Refuses elements not aligned with the line, then succeeds on the first flat part that is on
    /// the same line as the element and that CanJoin accepts. The element is added as a primary run
    /// when leading and as a secondary run otherwise.
    /// </summary>
    private static bool TryAttach(LayoutElement element, TextLine line, bool leading, TextFlowLayout layout)
    {
        if (!DefaultValues.IsAlignedWith(element, line))
        {
            return false;
        }
        for (int index = 0; index < line.FlatCount(); index++)
        {
            // Each flat item must be a PageElementSequence that is also a LayoutElement, or the
            // casts throw InvalidCastException.
            PageElementSequence part = (PageElementSequence)((RowCollection)line).FlatItemAt(index);
            if (!DefaultValues.AreOnSameLine(part, element))
            {
                continue;
            }
            if (!DefaultValues.CanJoin((LayoutElement)part, element, layout))
            {
                continue;
            }
            if (leading)
            {
                line.AddToPrimary(element);
            }
            else
            {
                line.AddToSecondary(element);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists one element per flat item of every row, taking rows in the ArgSort order of their
    /// widths read back to front, which is the order MergeRows visits them.
    /// </summary>
    private static ArrayList CollectRowElements(TextFlowLayout layout)
    {
        ArrayList elements = new ArrayList();
        float[] widths = new float[layout.Count()];
        for (int i = 0; i < layout.Count(); i++)
        {
            widths[i] = layout.ItemAt(i).Bounds().Width;
        }
        int[] order = GraphicsUtils.ArgSort(widths);
        for (int i = 0; i < layout.Count(); i++)
        {
            // Example: widths [5, 9, 2] with an ascending ArgSort result [2, 0, 1] take rows 1, 0,
            // 2.
            int row = order[layout.Count() - 1 - i];
            for (int j = 0; j < layout.ItemAt(row).FlatCount(); j++)
            {
                elements.Add(layout.CreateElement(row, j));
            }
        }
        return elements;
    }

    /// <summary>
    /// For each collected row element, absorbs joinable neighbours on the same line from the
    /// compact row layout. When the layout supports it, it does the same with the flipped layout.
    /// Each absorbed neighbour's slot is then reset.
    /// </summary>
    private static bool MergeRows(TextFlowLayout layout)
    {
        bool result = false;
        foreach (ItemLocation row in CollectRowElements(layout))
        {
            bool changed = false;
            ElementCollection3 compact = layout.LayoutRowCompact(row, DefaultValues.RowTolerance, DefaultValues.RowTolerance);
            foreach (ItemLocation other in compact)
            {
                if (!DefaultValues.AreOnSameLine(row.Item, other.Item))
                {
                    continue;
                }
                if (!DefaultValues.CanJoin(row.Item, other.Item, layout))
                {
                    continue;
                }
                TextLine line = other.Item as TextLine;
                // Compact neighbours that are TextLines with AllValid are left alone, as flipped
                // ones with secondary runs are below.
                if (line != null && line.AllValid)
                {
                    continue;
                }
                // The wider of the two becomes the target. A narrower row is added to the
                // neighbour as a secondary run; otherwise the neighbour is added to the row as a
                // primary run. Equal widths keep the row as target, and the result is always
                // stored in the row's slot.
                if (IsNarrower(row, other))
                {
                    row.Item = Combine(other.Item, row.Item, false);
                }
                else
                {
                    row.Item = Combine(row.Item, other.Item, true);
                }
                other.Reset();
            }
            if (layout.SupportsFlipped())
            {
                ElementCollection3 flipped = layout.LayoutRowFlipped(row, DefaultValues.RowTolerance, DefaultValues.RowTolerance);
                foreach (ItemLocation other in flipped)
                {
                    if (!DefaultValues.AreOnSameLine(row.Item, other.Item))
                    {
                        continue;
                    }
                    if (!DefaultValues.CanJoin(row.Item, other.Item, layout))
                    {
                        continue;
                    }
                    TextLine line = other.Item as TextLine;
                    if (line != null && line.HasSecondaryRuns)
                    {
                        continue;
                    }
                    // Same choice as the compact case with the sides swapped: a narrower row
                    // becomes a primary run of the neighbour, otherwise the neighbour becomes a
                    // secondary run of the row.
                    if (IsNarrower(row, other))
                    {
                        row.Item = Combine(other.Item, row.Item, true);
                    }
                    else
                    {
                        row.Item = Combine(row.Item, other.Item, false);
                    }
                    other.Reset();
                }
            }
            result |= changed;
        }
        return result;
    }

    private static bool IsNarrower(ItemLocation first, ItemLocation second)
    {
        RectangleF bounds = first.GetView().Bounds();
        return bounds.Width < second.GetView().Bounds().Width;
    }

    /// <summary>
    /// A TextLine target is extended in place and returned, and a PageElementSequence target is
    /// wrapped in a new TextLine that receives the addition. Any other target throws
    /// InvalidOperationException. leading picks the primary side, otherwise the secondary side.
    /// </summary>
    private static LayoutElement Combine(LayoutElement target, LayoutElement addition, bool leading)
    {
        TextLine line = target as TextLine;
        if (line != null)
        {
            if (leading)
            {
                line.AddToPrimary(addition);
            }
            else
            {
                line.AddToSecondary(addition);
            }
            return target;
        }
        PageElementSequence sequence = target as PageElementSequence;
        if (sequence == null)
        {
            throw new InvalidOperationException();
        }
        TextLine created = new TextLine(sequence);
        if (leading)
        {
            created.AddToPrimary(addition);
        }
        else
        {
            created.AddToSecondary(addition);
        }
        return created;
    }
}
