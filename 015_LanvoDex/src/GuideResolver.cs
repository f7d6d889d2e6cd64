/*
 * Repeatedly combines the layout items of an element sequence into text blocks until a full pass
 * changes nothing. Each pass runs three steps in a fixed order: joining consecutive runs accepted
 * by a pairwise evaluator test, folding overlapping neighbours into one item's content, and
 * attaching items to neighbouring text blocks as primary or secondary parts. A merge replaces an
 * item's content through hly and calls hlt on the absorbed item, so later steps and passes work on
 * the reduced sequence. The evaluator's global value read and set through vmr is shared static
 * state, which ResolveWithScale swaps in and restores around a full resolution.
 */
using System;
using System.Collections;

internal class GuideResolver
{
    internal static void ResolveAll(ElementSequence sequence)
    {
        // The loop ends only after a pass in which no step reports a change. With |= all three
        // steps still run even after an earlier one reports a change. Each pass is bracketed by
        // gey and __n71ee45a3c0db9a9865f7313d.
        bool changed;
        do
        {
            changed = false;
            sequence.gey();
            changed |= MergeRuns(sequence);
            changed |= MergeOverlapping(sequence);
            changed |= AttachToNeighbours(sequence);
            sequence.__n71ee45a3c0db9a9865f7313d();
        }
        while (changed);
    }

    internal static void ResolveWithScale(ElementSequence sequence, float scale)
    {
        // Saves the evaluator's current global value, sets the given scale for the whole
        // resolution, then puts the saved value back.
        float previousScale = GuideEvaluator.vmr();
        GuideEvaluator.vmr(scale);
        ResolveAll(sequence);
        GuideEvaluator.vmr(previousScale);
    }

    private static bool MergeRuns(ElementSequence sequence)
    {
        bool changed = false;

        // Items read from the cursor form runs. An item that passes vmq against the previously
        // accepted item joins the run, so each test compares consecutive members, not each member
        // against first. Example: for A, B, C, D with vmq(A,B) and vmq(B,C) true and vmq(C,D)
        // false, D closes the run [B,C], A gets a TextBlock built from it, and D starts the next
        // run.
        GuideCursor cursor = sequence.gex();
        while (cursor.__nd4735e3a265e16eee03f5971())
        {
            bool merged = false;
            if (cursor.__n4e07408562bedb8b60ce05c1())
            {
                ElementList run = new ElementList();
                LayoutItem first = cursor.__n4b227777d4dd1fc61c6f884f();
                // When vmp is set and the first item's content has no letter among its first two
                // characters, that item is skipped and the next one starts the run. If there is no
                // next item, the outer loop tries again.
                if (GuideEvaluator.vmp && !StartsWithLetter(first.hlx()))
                {
                    if (!cursor.__n4e07408562bedb8b60ce05c1())
                    {
                        continue;
                    }
                    first = cursor.__n4b227777d4dd1fc61c6f884f();
                }
                LayoutItem previous = first;
                while (cursor.__n4e07408562bedb8b60ce05c1())
                {
                    LayoutItem next = cursor.__n4b227777d4dd1fc61c6f884f();
                    if (GuideEvaluator.vmq(previous.hlx(), next.hlx()))
                    {
                        run.Add(next);
                        previous = next;
                    }
                    else
                    {
                        if (!run.wwq())
                        {
                            merged = true;
                            // wwu adds first to the run before the TextBlock is built. wwm then
                            // readies the same list for the next run.
                            run.wwu(first);
                            first.hly(new TextBlock(run));
                            run.wwm();
                        }
                        first = next;
                        previous = first;
                    }
                }
                // Closes a run still open when the items run out.
                if (!run.wwq())
                {
                    merged = true;
                    run.wwu(first);
                    first.hly(new TextBlock(run));
                    run.wwm();
                }
            }
            changed |= merged;
        }
        sequence.__n71ee45a3c0db9a9865f7313d();
        return changed;
    }

    /// <summary>
    /// Checks for a letter in either of the first two characters, because &amp;&amp; binds tighter
    /// than ||. "(a" gives true, "12" gives false, and "" gives false.
    /// </summary>
    static bool StartsWithLetter(LayoutItem2 item)
    {
        return item.Text().Length > 0 && char.IsLetter(item.Text()[0]) || item.Text().Length > 1 && char.IsLetter(item.Text()[1]);
    }

    private static bool AttachToNeighbours(ElementSequence sequence)
    {
        bool changed = false;

        // Pass 0 takes neighbours from gfa and attaches the item as secondary. Pass 1 takes them
        // from gfb and attaches it as primary. Both use a tolerance of 1 on each side.
        foreach (LayoutItem item in sequence)
        {
            bool merged = false;
            LayoutItem2 content = item.hlx();
            float tolerance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementList neighbours = (pass == 0) ? sequence.gfa(item, tolerance, tolerance) : sequence.gfb(item, tolerance, tolerance);
                foreach (LayoutItem neighbour in neighbours)
                {
                    TextBlock block = neighbour.hlx() as TextBlock;
                    if (block == null)
                    {
                        continue;
                    }
                    TextBlock ownBlock = content as TextBlock;
                    if (ownBlock != null)
                    {
                        // An item that is already a block skips the pass matching a part it
                        // already has.
                        if (ownBlock.HasSecondary() && pass == 1)
                        {
                            continue;
                        }
                        if (ownBlock.HasPrimary() && pass == 0)
                        {
                            continue;
                        }
                    }
                    if (!TryAttach(content, block, pass == 1, sequence))
                    {
                        continue;
                    }
                    merged = true;
                    neighbour.hly(block);
                    item.hlt();
                    // Ends only this pass's neighbour scan; the loop still goes on to the other
                    // pass.
                    break;
                }
            }
            changed |= merged;
        }
        return changed;
    }

    /// <summary>
    /// The item must first pass vmr against the whole block. It is then given to the first element
    /// that passes vms and vmr against it. Each element is cast to GuideName, so an element of any
    /// other type throws InvalidCastException.
    /// </summary>
    private static bool TryAttach(LayoutItem2 item, TextBlock block, bool asPrimary, ElementSequence sequence)
    {
        if (!GuideEvaluator.vmr(item, block))
        {
            return false;
        }
        for (int index = 0; index < block.Count(); index++)
        {
            GuideName name = (GuideName)((CurveList)block).__n5feceb66ffc86f38d952786c(index);
            if (GuideEvaluator.vms(name, item) && GuideEvaluator.vmr((LayoutItem2)name, item, sequence))
            {
                if (!asPrimary)
                {
                    block.AddSecondary(item);
                }
                else
                {
                    block.AddPrimary(item);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lists the items of every group, taking groups in the order of ekj's index array read from
    /// the last entry back. With three groups, rank 0 takes order[2] and rank 2 takes order[0].
    /// Items within a group keep their positions.
    /// </summary>
    private static ArrayList CollectByWidth(ElementSequence sequence)
    {
        ArrayList result = new ArrayList();

        float[] widths = new float[sequence.gfj()];

        for (int index = 0; index < sequence.gfj(); index++)
        {
            widths[index] = sequence.ges(index).Bounds().Width;
        }

        int[] order = ArrayUtil2.ekj(widths);

        for (int rank = 0; rank < sequence.gfj(); rank++)
        {
            int group = order[sequence.gfj() - 1 - rank];

            for (int position = 0; position < sequence.ges(group).Count(); position++)
            {
                result.Add(sequence.gfa(group, position));
            }
        }

        return result;
    }

    private static bool MergeOverlapping(ElementSequence sequence)
    {
        bool changed = false;

        // Each item absorbs the overlapping neighbours that pass vms and vmr. Neighbours on the
        // gfa side are skipped if they are blocks that already have a primary part; neighbours on
        // the gfb side are skipped if they have a secondary part. The wider content becomes the
        // base and the other is added to it. On the gfa side that addition is primary when the
        // item is the base and secondary otherwise, and the gfb side swaps these. The result
        // always becomes the item's content and the neighbour gets hlt.
        foreach (LayoutItem item in CollectByWidth(sequence))
        {
            bool merged = false;

            ElementList firstNeighbours = sequence.gfa(item, GuideEvaluator.vmn, GuideEvaluator.vmn);
            foreach (LayoutItem neighbour in firstNeighbours)
            {
                if (!GuideEvaluator.vms(item.hlx(), neighbour.hlx()))
                {
                    continue;
                }
                if (!GuideEvaluator.vmr(item.hlx(), neighbour.hlx(), sequence))
                {
                    continue;
                }
                if (neighbour.hlx() is TextBlock && ((TextBlock)neighbour.hlx()).HasPrimary())
                {
                    continue;
                }
                if (!IsNarrower(item, neighbour))
                {
                    item.hly(Combine(item.hlx(), neighbour.hlx(), true));
                }
                else
                {
                    item.hly(Combine(neighbour.hlx(), item.hlx(), false));
                }
                neighbour.hlt();
            }

            ElementList secondNeighbours = sequence.gfb(item, GuideEvaluator.vmn, GuideEvaluator.vmn);
            foreach (LayoutItem neighbour in secondNeighbours)
            {
                if (!GuideEvaluator.vms(item.hlx(), neighbour.hlx()))
                {
                    continue;
                }
                if (!GuideEvaluator.vmr(item.hlx(), neighbour.hlx(), sequence))
                {
                    continue;
                }
                if (neighbour.hlx() is TextBlock && ((TextBlock)neighbour.hlx()).HasSecondary())
                {
                    continue;
                }
                if (!IsNarrower(item, neighbour))
                {
                    item.hly(Combine(item.hlx(), neighbour.hlx(), false));
                }
                else
                {
                    item.hly(Combine(neighbour.hlx(), item.hlx(), true));
                }
                neighbour.hlt();
            }

            changed |= merged;
        }

        return changed;
    }

    /// <summary>
    /// Strict comparison: for equal widths, such as 10 and 10, it returns false, so in
    /// MergeOverlapping the item's own content becomes the base.
    /// </summary>
    private static bool IsNarrower(LayoutItem first, LayoutItem second)
    {
        return first.hlz().Bounds().Width < second.hlz().Bounds().Width;
    }

    /// <summary>
    /// A TextBlock base is extended in place and returned. A GuideName base is wrapped in a new
    /// TextBlock that receives second. Any other base throws InvalidOperationException.
    /// </summary>
    static LayoutItem2 Combine(LayoutItem2 first, LayoutItem2 second, bool asPrimary)
    {
        LayoutItem2 result = first;

        TextBlock block = first as TextBlock;
        if (block == null)
        {
            GuideName name = first as GuideName;
            if (name == null)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            TextBlock created = new TextBlock(name);
            if (!asPrimary)
            {
                created.AddSecondary(second);
            }
            else
            {
                created.AddPrimary(second);
            }
            result = created;
        }
        else if (!asPrimary)
        {
            block.AddSecondary(second);
        }
        else
        {
            block.AddPrimary(second);
        }
        return result;
    }

}
