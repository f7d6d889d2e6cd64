/*
 * Groups the elements of a ContentStream2 in rounds: MergeRuns turns chains of neighbouring
 * holders into PageCache groups, then AttachAdjacentScripts and AttachScripts fold nearby elements
 * into groups as subscripts or superscripts. ProcessUntilStable repeats rounds until none reports
 * a change; AttachAdjacentScripts always returns false, so only the other two steps decide whether
 * another round runs. ProcessScaled runs the same loop under a temporary Helpers.aikl scale.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class ContentProcessor
{
    /// <summary>
    /// The steps are combined with |= rather than ||, so all three run in every round even after an
    /// earlier one reported a change.
    /// </summary>
    internal static void ProcessUntilStable(ContentStream2 content)
    {
        bool changed;
        do
        {
            changed = false;
            content.ljg();
            changed |= MergeRuns(content);
            changed |= AttachAdjacentScripts(content);
            changed |= AttachScripts(content);
            content.__n0b918943df0962bc7a1824c0();
        }
        while (changed);
    }

    /// <summary>
    /// The saved Helpers.aikl value is put back afterwards, so scale only holds during this call.
    /// </summary>
    internal static void ProcessScaled(ContentStream2 content, float scale)
    {
        float previous = Helpers.aikl();
        Helpers.aikl(scale);
        ProcessUntilStable(content);
        Helpers.aikl(previous);
    }

    /// <summary>
    /// Collects runs of holders whose consecutive elements satisfy Helpers.aikk and replaces the
    /// first holder's element with a PageCache built from the run; returns true if any group was
    /// made.
    /// </summary>
    private static bool MergeRuns(ContentStream2 content)
    {
        bool changed = false;
        Cursor cursor = content.ljf();
        while (cursor.__nd4735e3a265e16eee03f5971())
        {
            bool merged = false;
            if (!cursor.__n4e07408562bedb8b60ce05c1())
            {
                continue;
            }
            ElementSequence2 run = new ElementSequence2();
            ElementHolder first = cursor.__n4b227777d4dd1fc61c6f884f();
            // With Helpers.aikj set, a first element rejected by BeginsWithLetter cannot open a
            // run, so the following holder becomes first.
            if (Helpers.aikj && !BeginsWithLetter(first.nyc()))
            {
                if (!cursor.__n4e07408562bedb8b60ce05c1())
                {
                    continue;
                }
                first = cursor.__n4b227777d4dd1fc61c6f884f();
            }
            ElementHolder previous = first;
            while (cursor.__n4e07408562bedb8b60ce05c1())
            {
                ElementHolder next = cursor.__n4b227777d4dd1fc61c6f884f();
                if (Helpers.aikk(previous.nyc(), next.nyc()))
                {
                    run.Add(next);
                    previous = next;
                    continue;
                }
                // A pair failing Helpers.aikk closes the run: if run.akel() is false, first joins
                // through akei, the group goes into first's holder, run.akeh() is called, and next
                // starts a new run.
                if (!run.akel())
                {
                    merged = true;
                    run.akei(first);
                    PageCache group = new PageCache(run);
                    first.nyc((ElementBase3)group);
                    run.akeh();
                }
                first = next;
                previous = first;
            }
            // Closes a run still open when the inner loop runs out of holders.
            if (!run.akel())
            {
                merged = true;
                run.akei(first);
                PageCache group = new PageCache(run);
                first.nyc((ElementBase3)group);
                run.akeh();
            }
            changed |= merged;
        }
        content.__n0b918943df0962bc7a1824c0();
        return changed;
    }

    /// <summary>
    /// True when the first character is a letter, or when there are at least two characters and the
    /// second is a letter; "(a" gives true, "12" and "" give false.
    /// </summary>
    private static bool BeginsWithLetter(ElementBase3 element)
    {
        if (element.Text().Length > 0 && char.IsLetter(element.Text()[0]))
        {
            return true;
        }
        if (element.Text().Length <= 1 || char.IsLetter(element.Text()[0]))
        {
            return false;
        }
        return char.IsLetter(element.Text()[1]);
    }

    /// <summary>
    /// Pass 0 searches content.ljl and pass 1 content.ljh with tolerance 1, hanging the holder's
    /// element on the first PageCache neighbour that accepts it, as a subscript on pass 0 and a
    /// superscript on pass 1.
    /// </summary>
    private static bool AttachScripts(ContentStream2 content)
    {
        bool changed = false;
        foreach (ElementHolder holder in content)
        {
            bool attached = false;
            ElementBase3 element = holder.nyc();
            float tolerance = 1f;
            for (int pass = 0; pass <= 1; pass++)
            {
                ElementSequence2 neighbours = pass == 0
                    ? content.ljl(holder, tolerance, tolerance)
                    : content.ljh(holder, tolerance, tolerance);
                foreach (ElementHolder neighbour in neighbours)
                {
                    PageCache target = neighbour.nyc() as PageCache;
                    if (target == null)
                    {
                        continue;
                    }
                    PageCache group = element as PageCache;
                    // A holder that is itself a group is skipped on pass 1 if it has subscripts
                    // and on pass 0 if it has superscripts.
                    if (group != null && ((group.HasSubscripts() && pass == 1) || (group.HasSuperscripts() && pass == 0)))
                    {
                        continue;
                    }
                    if (TryAttachScript(element, target, pass == 1, content))
                    {
                        attached = true;
                        // break leaves only the neighbour loop, so pass 1 still runs for the same
                        // holder after a pass 0 attach.
                        neighbour.nyc((ElementBase3)target);
                        holder.nxy();
                        break;
                    }
                }
            }
            changed |= attached;
        }
        return changed;
    }

    /// <summary>
    /// After Helpers.aikl(script, target) succeeds, attaches script at the first leaf passing both
    /// Helpers.aikm and the three-argument Helpers.aikl; with no such leaf, target is unchanged and
    /// false is returned.
    /// </summary>
    private static bool TryAttachScript(ElementBase3 script, PageCache target, bool asSuperscript, ContentStream2 content)
    {
        if (!Helpers.aikl(script, target))
        {
            return false;
        }
        for (int index = 0; index < target.LeafCount(); index++)
        {
            TextElement leaf = (TextElement)((ShapeGroup)target).__n5feceb66ffc86f38d952786c(index);
            if (!Helpers.aikm(leaf, script))
            {
                continue;
            }
            if (!Helpers.aikl((ElementBase3)leaf, script, content))
            {
                continue;
            }
            if (asSuperscript)
            {
                target.AddSuperscripts(script);
            }
            else
            {
                target.AddSubscripts(script);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists content.ljj(group, item) for every leaf, taking groups in reverse of the order
    /// ArrayHelpers.ilz gives for their widths; order [2, 0, 1] visits groups 1, 0, 2.
    /// </summary>
    private static ArrayList CollectByWidth(ContentStream2 content)
    {
        ArrayList result = new ArrayList();
        float[] widths = new float[content.ljs()];
        for (int index = 0; index < content.ljs(); index++)
        {
            RectangleF bounds = content.ljb(index).Bounds2();
            widths[index] = bounds.Width;
        }
        int[] order = ArrayHelpers.ilz(widths);
        for (int rank = 0; rank < content.ljs(); rank++)
        {
            int group = order[content.ljs() - 1 - rank];
            for (int item = 0; item < content.ljb(group).LeafCount(); item++)
            {
                result.Add(content.ljj(group, item));
            }
        }
        return result;
    }

    /// <summary>
    /// Each qualifying neighbour from ljl, and from ljh when content.__n5feceb66ffc86f38d952786c()
    /// is true, is merged into the holder's element and then gets nxy().
    /// </summary>
    private static bool AttachAdjacentScripts(ContentStream2 content)
    {
        foreach (ElementHolder holder in CollectByWidth(content))
        {
            ElementSequence2 before = content.ljl(holder, Helpers.aikh, Helpers.aikh);
            foreach (ElementHolder neighbour in before)
            {
                if (!Helpers.aikm(holder.nyc(), neighbour.nyc()))
                {
                    continue;
                }
                if (!Helpers.aikl(holder.nyc(), neighbour.nyc(), content))
                {
                    continue;
                }
                if (neighbour.nyc() is PageCache && ((PageCache)neighbour.nyc()).HasSuperscripts())
                {
                    continue;
                }
                // The narrower element becomes the script: a holder 4 wide beside a neighbour 10
                // wide becomes the neighbour's subscript; otherwise the neighbour becomes the
                // holder's superscript.
                if (IsNarrower(holder, neighbour))
                {
                    holder.nyc(CombineScript(neighbour.nyc(), holder.nyc(), false));
                }
                else
                {
                    holder.nyc(CombineScript(holder.nyc(), neighbour.nyc(), true));
                }
                neighbour.nxy();
            }
            if (!content.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }
            ElementSequence2 after = content.ljh(holder, Helpers.aikh, Helpers.aikh);
            foreach (ElementHolder neighbour in after)
            {
                if (!Helpers.aikm(holder.nyc(), neighbour.nyc()))
                {
                    continue;
                }
                if (!Helpers.aikl(holder.nyc(), neighbour.nyc(), content))
                {
                    continue;
                }
                if (neighbour.nyc() is PageCache && ((PageCache)neighbour.nyc()).HasSubscripts())
                {
                    continue;
                }
                // Mirrors the before side: a narrower holder becomes a superscript, otherwise the
                // neighbour becomes a subscript.
                if (IsNarrower(holder, neighbour))
                {
                    holder.nyc(CombineScript(neighbour.nyc(), holder.nyc(), true));
                }
                else
                {
                    holder.nyc(CombineScript(holder.nyc(), neighbour.nyc(), false));
                }
                neighbour.nxy();
            }
        }
        return false;
    }

    /// <summary>
    /// Equal widths return false, so in a tie the first holder is treated as the base.
    /// </summary>
    private static bool IsNarrower(ElementHolder first, ElementHolder second)
    {
        RectangleF bounds = first.nyd().Bounds2();
        return bounds.Width < second.nyd().Bounds2().Width;
    }

    /// <summary>
    /// A PageCache base gets the script added in place and is returned; a TextElement is wrapped in
    /// a new PageCache; any other element throws InvalidOperationException.
    /// </summary>
    private static ElementBase3 CombineScript(ElementBase3 baseElement, ElementBase3 script, bool asSuperscript)
    {
        PageCache group = baseElement as PageCache;
        if (group != null)
        {
            if (asSuperscript)
            {
                group.AddSuperscripts(script);
            }
            else
            {
                group.AddSubscripts(script);
            }
            return baseElement;
        }
        TextElement text = baseElement as TextElement;
        if (text == null)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 4));
        }
        PageCache created = new PageCache(text);
        if (asSuperscript)
        {
            created.AddSuperscripts(script);
        }
        else
        {
            created.AddSubscripts(script);
        }
        return created;
    }
}
