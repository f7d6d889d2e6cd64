/*
 * Groups text runs into one line-level unit that keeps three run lists: its own main list plus
 * optional primary and secondary lists, which are tagged superscript and subscript when line text
 * is built. Every add path flattens nested groups, run lists and element groups into single text
 * or paragraph elements, then recomputes a cached rectangle that grows only upward for primary
 * runs and only downward for secondary runs. CreateLineRuns merges all three lists, sorts them by
 * position and joins neighbouring runs into ScriptRun pieces with computed gap text. Style is
 * worked out lazily from the main runs and cleared whenever Add succeeds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal partial class TextRunGroup : RunList
{
    /// <summary>
    /// Sets the share a style must pass in DetermineStyle, and the comparer GetSortedRuns uses to
    /// order runs before lines are built.
    /// </summary>
    static TextRunGroup()
    {
        scriptRatioThreshold = 0.7f;
        positionComparer = ScriptRun.pnd();
    }

    internal TextRunGroup(RunList runs)
    {
        // Bounds are recomputed after every single add, so the cost grows with the square of the
        // run count.
        for (int i = 0; i < runs.wrb(); i++)
        {
            Add(runs.__n5feceb66ffc86f38d952786c(i));
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextRunGroup(ElementCollection elements)
    {
        foreach (IElementHolder item in elements)
        {
            // Only the element returned by mwd() is stored; mvz() is then called on the holder it
            // came from.
            Add(item.mwd());
            item.mvz();
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal TextRunGroup(ArrayList elements) : base(elements)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal TextRunGroup(TextElement element) : base((LayoutElement)element)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Paints the base content and an outline of the widened bounds, then each side list with its
    /// own outline constant, secondary before primary.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext context)
    {
        base.klm(context);
        PaintHelper.akgj(context, Bounds(), PaintHelper.akgd);
        if (hasSecondaryRuns)
        {
            secondaryRuns.__n5feceb66ffc86f38d952786c(context);
            PaintHelper.akgj(context, secondaryRuns.Bounds(), PaintHelper.akge);
        }
        if (hasPrimaryRuns)
        {
            primaryRuns.__n5feceb66ffc86f38d952786c(context);
            PaintHelper.akgj(context, primaryRuns.Bounds(), PaintHelper.akgf);
        }
    }

    /// <summary>
    /// Returns false and leaves bounds and style untouched when the element is not text, a
    /// paragraph or one of the three list kinds; nested items go back through Add, so any depth of
    /// nesting ends up flat.
    /// </summary>
    internal override bool Add(LayoutElement element)
    {
        bool result = true;
        if (element is TextElement || element is ParagraphElement)
        {
            base.Add(element);
        }
        else
        {
            TextRunGroup group = element as TextRunGroup;
            if (group != null)
            {
                for (int i = 0; i < group.wrb(); i++)
                {
                    Add(group.__n5feceb66ffc86f38d952786c(i));
                }
                // The nested group's side runs are moved into this group's side lists of the same
                // kind, so their primary or secondary role is kept.
                if (group.hasSecondaryRuns)
                {
                    for (int j = 0; j < group.secondaryRuns.wrb(); j++)
                    {
                        AddSecondaryRun(group.secondaryRuns.__n5feceb66ffc86f38d952786c(j));
                    }
                }
                if (group.hasPrimaryRuns)
                {
                    for (int k = 0; k < group.primaryRuns.wrb(); k++)
                    {
                        AddPrimaryRun(group.primaryRuns.__n5feceb66ffc86f38d952786c(k));
                    }
                }
            }
            else
            {
                RunList runList = element as RunList;
                if (runList != null)
                {
                    foreach (IElementHolder item in runList)
                    {
                        Add(item.mwd());
                    }
                }
                else
                {
                    ElementGroup elementGroup = element as ElementGroup;
                    if (elementGroup != null)
                    {
                        foreach (IElementHolder item in elementGroup)
                        {
                            Add(item.mwd());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            RecalculateBounds();
            style = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Both the flag and the list are set before the type check, so they stay set even when the
    /// call throws for an element that is neither text nor a TextRunGroup.
    /// </summary>
    internal void AddPrimaryRun(LayoutElement element)
    {
        hasPrimaryRuns = true;
        if (primaryRuns == null)
        {
            primaryRuns = new RunList();
        }
        if (element is TextElement)
        {
            primaryRuns.Add(element);
        }
        else
        {
            if (!(element is TextRunGroup))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 11));
            }
            // All three lists of the nested group, main runs included, end up in primaryRuns, so
            // their earlier roles are lost.
            TextRunGroup group = (TextRunGroup)element;
            for (int i = 0; i < group.wrb(); i++)
            {
                primaryRuns.Add(group.__n5feceb66ffc86f38d952786c(i));
            }
            if (group.hasSecondaryRuns)
            {
                for (int j = 0; j < group.secondaryRuns.wrb(); j++)
                {
                    primaryRuns.Add(group.secondaryRuns.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (group.hasPrimaryRuns)
            {
                for (int k = 0; k < group.primaryRuns.wrb(); k++)
                {
                    primaryRuns.Add(group.primaryRuns.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddPrimaryRun; a nested group's main, secondary and primary runs all become
    /// secondary runs here.
    /// </summary>
    internal void AddSecondaryRun(LayoutElement element)
    {
        hasSecondaryRuns = true;
        if (secondaryRuns == null)
        {
            secondaryRuns = new RunList();
        }
        if (element is TextElement)
        {
            secondaryRuns.Add(element);
        }
        else
        {
            if (!(element is TextRunGroup))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 17));
            }
            TextRunGroup group = (TextRunGroup)element;
            for (int i = 0; i < group.wrb(); i++)
            {
                secondaryRuns.Add(group.__n5feceb66ffc86f38d952786c(i));
            }
            if (group.hasSecondaryRuns)
            {
                for (int j = 0; j < group.secondaryRuns.wrb(); j++)
                {
                    secondaryRuns.Add(group.secondaryRuns.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (group.hasPrimaryRuns)
            {
                for (int k = 0; k < group.primaryRuns.wrb(); k++)
                {
                    secondaryRuns.Add(group.primaryRuns.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the rectangle given by RectangleHelper.aqcn() and only ever grows it. Example:
    /// start X=10, Width=50 (Right 60) and a primary run from Left 5 to Right 70 gives X=5, Width
    /// 55, then Width 65, so Right becomes 70.
    /// </summary>
    private void RecalculateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        currentBounds = RectangleHelper.aqcn();
        if (hasPrimaryRuns)
        {
            for (int i = 0; i < primaryRuns.wrb(); i++)
            {
                RectangleF runBounds = primaryRuns.__n5feceb66ffc86f38d952786c(i).Bounds();
                // Primary runs may raise the top edge but never move the bottom.
                if (currentBounds.Top > runBounds.Top)
                {
                    currentBounds.Height += currentBounds.Top - runBounds.Top;
                    currentBounds.Y = runBounds.Y;
                }
                if (currentBounds.Left > runBounds.Left)
                {
                    currentBounds.Width += currentBounds.Left - runBounds.Left;
                    currentBounds.X = runBounds.X;
                }
                if (currentBounds.Right < runBounds.Right)
                {
                    currentBounds.Width += runBounds.Right - currentBounds.Right;
                }
            }
        }
        if (hasSecondaryRuns)
        {
            for (int j = 0; j < secondaryRuns.wrb(); j++)
            {
                RectangleF runBounds = secondaryRuns.__n5feceb66ffc86f38d952786c(j).Bounds();
                // Secondary runs may lower the bottom edge but never move the top.
                if (currentBounds.Bottom < runBounds.Bottom)
                {
                    currentBounds.Height += runBounds.Bottom - currentBounds.Bottom;
                }
                if (currentBounds.Left > runBounds.Left)
                {
                    currentBounds.Width += currentBounds.Left - runBounds.Left;
                    currentBounds.X = runBounds.X;
                }
                if (currentBounds.Right < runBounds.Right)
                {
                    currentBounds.Width += runBounds.Right - currentBounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style flag over the main runs only, so side runs never affect the
    /// result. Example: 8 bold and 2 regular characters give shares 0.2, 0.8 and 0; only bold
    /// passes 0.7, so Bold is added. With 6 bold and 4 italic none passes and the style becomes
    /// Mixed.
    /// </summary>
    private void DetermineStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int i = 0; i < wrb(); i++)
        {
            LayoutElement run = base.__n5feceb66ffc86f38d952786c(i);
            FontStyle runStyle = run.Style();
            int length = run.Text().Length;
            // Each flag is tested separately, so a run carrying several flags counts toward each
            // of them.
            if ((runStyle & FontStyle.Regular) == FontStyle.Regular)
            {
                ratios[0] += length;
            }
            if ((runStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                ratios[1] += length;
            }
            if ((runStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                ratios[2] += length;
            }
            totalLength += length;
        }
        for (int j = 0; j < 3; j++)
        {
            ratios[j] /= totalLength;
        }
        bool matched = false;
        for (int k = 0; k < 3; k++)
        {
            if (ratios[k] > scriptRatioThreshold)
            {
                switch (k)
                {
                    case 0:
                        style |= FontStyle.Regular;
                        matched = true;
                        break;
                    case 1:
                        style |= FontStyle.Bold;
                        matched = true;
                        break;
                    case 2:
                        style |= FontStyle.Italic;
                        matched = true;
                        break;
                }
            }
        }
        if (!matched)
        {
            style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle kept by RecalculateBounds and the position setter, not one
    /// measured again from the runs.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return currentBounds;
    }

    /// <summary>
    /// Returns an empty list when klz() is true; otherwise the list holds finished ScriptRun pieces
    /// and paragraph elements in sorted order.
    /// </summary>
    internal ArrayList CreateLineRuns(bool option, RecognitionMode mode, float lineStartX, float spacing)
    {
        ArrayList result = new ArrayList();
        if (klz())
        {
            return result;
        }
        ArrayList runs = GetSortedRuns(option);
        StringBuilder pending = new StringBuilder(wrb());
        ScriptRun current = null;
        ScriptRun previous = null;
        int pendingLength = 0;
        // Carry is passed by reference into every gap calculation, so an amount left over from one
        // gap can be used by the next.
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;
            if (run != null)
            {
                // Only the first sorted run gets leading text, measured from lineStartX.
                if (index == 0)
                {
                    string leading = run.pnd(lineStartX, spacing, ref carry);
                    if (leading.Length > 0)
                    {
                        run.pnd(string.Concat(leading, run.png()));
                    }
                }
                // The earlier run's text and the gap after it build up in pending until
                // run.pnd(current) returns false; only then does the earlier run take on the
                // joined text and grow its pnf() value by the gap characters counted.
                if (current != null)
                {
                    pending.Append(current.png());
                    // The gap is measured from the earlier run's right edge, pni() plus the width
                    // of pnp().
                    string gap = run.pnd(current.pni() + current.pnp().Width, spacing, ref carry);
                    pendingLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    if (!run.pnd((object)current))
                    {
                        current.pnd(pending.ToString());
                        current.pnd(current.pnf() + pendingLength);
                        pending.Length = 0;
                        pendingLength = 0;
                        // A non-regular piece takes run.pne() from the run that follows it.
                        if (current.pnj() != SuperscriptStateEnum.Regular)
                        {
                            current.pnd(run.pne());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                ParagraphElement paragraph = runs[index] as ParagraphElement;
                // A paragraph always closes the current piece, adds itself to the output and
                // clears all pending state, so joining never crosses a paragraph.
                if (paragraph != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.png());
                        // Only in the default recognition mode is the piece padded with spaces out
                        // to the paragraph's right edge.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float gapWidth = paragraph.Bounds().Right - current.pnn().Right;
                            float charWidth = current.pnq();
                            double spaceCount = gapWidth / charWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                // Rounds the space count up only when the fraction passes 0.6.
                                // Example: a gap of 27 with character width 10 gives 2.7, so 3
                                // spaces; a gap of 25 gives 2.5, so 2 spaces.
                                int count = (spaceCount - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }
                        current.pnd(pending.ToString());
                        current.pnd(current.pnf() + pendingLength);
                        if (current.pnj() != SuperscriptStateEnum.Regular && run != null)
                        {
                            current.pnd(run.pne());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(paragraph);
                    pending.Length = 0;
                    pendingLength = 0;
                }
            }
            // Current becomes the loop's run even after a paragraph, where it is null, so the next
            // run starts a fresh piece.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        if (current == null)
        {
            return result;
        }
        // Text still pending when the loop ends is put in front of the last run together with one
        // more gap, measured from the previous run.
        if (pending.Length != 0 && previous != null)
        {
            string trailingGap = previous.pnd(current.pni() + current.pnp().Width, spacing, ref carry);
            // When that gap equals this fixed string, one more character is counted into pnf().
            if (trailingGap == PdfNamedAction.b("", 9))
            {
                pendingLength++;
            }
            current.pnd(current.pnf() + pendingLength);
            current.pnd(string.Concat(pending.ToString(), trailingGap, current.png()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Primary runs are wrapped as superscript, secondary as subscript and main runs as regular,
    /// while paragraphs pass through unwrapped; order comes only from the sort, not from which list
    /// a run came from.
    /// </summary>
    private ArrayList GetSortedRuns(bool option)
    {
        ArrayList runs = new ArrayList();
        if (hasPrimaryRuns)
        {
            foreach (IElementHolder item in primaryRuns)
            {
                TextElement text = item.mwd() as TextElement;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondaryRuns)
        {
            foreach (IElementHolder item in secondaryRuns)
            {
                TextElement text = item.mwd() as TextElement;
                if (text != null)
                {
                    runs.Add(new ScriptRun(text, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        // Main-list items that are neither text nor paragraph are skipped.
        foreach (IElementHolder item in this)
        {
            TextElement text = item.mwd() as TextElement;
            if (text != null)
            {
                runs.Add(new ScriptRun(text, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                ParagraphElement paragraph = item.mwd() as ParagraphElement;
                if (paragraph != null)
                {
                    runs.Add(paragraph);
                }
            }
        }
        runs.Sort(positionComparer);
        return runs;
    }

    /// <summary>
    /// Collects only the side runs, secondary first; main-list items are not included.
    /// </summary>
    internal ElementCollection Elements()
    {
        ElementCollection elements = new ElementCollection();
        if (hasSecondaryRuns)
        {
            foreach (IElementHolder item in secondaryRuns)
            {
                elements.Add(item);
            }
        }
        if (hasPrimaryRuns)
        {
            foreach (IElementHolder item in primaryRuns)
            {
                elements.Add(item);
            }
        }
        return elements;
    }

    /// <summary>
    /// With no side runs this is just the base text; otherwise all three lists are merged, passed
    /// to ElementListHelper.aeqp, joined and ended with a fixed suffix.
    /// </summary>
    internal override string Text()
    {
        if (!(hasSecondaryRuns || hasPrimaryRuns))
        {
            return base.Text();
        }
        ArrayList elements = new ArrayList();
        for (int i = 0; i < wrb(); i++)
        {
            elements.Add(base.__n5feceb66ffc86f38d952786c(i));
        }
        if (hasSecondaryRuns)
        {
            for (int j = 0; j < secondaryRuns.wrb(); j++)
            {
                elements.Add(secondaryRuns.__n5feceb66ffc86f38d952786c(j));
            }
        }
        if (hasPrimaryRuns)
        {
            for (int k = 0; k < primaryRuns.wrb(); k++)
            {
                elements.Add(primaryRuns.__n5feceb66ffc86f38d952786c(k));
            }
        }
        ElementListHelper.aeqp(elements);
        StringBuilder text = new StringBuilder();
        for (int n = 0; n < elements.Count; n++)
        {
            text.Append(((LayoutElement)elements[n]).Text());
        }
        text.Append(PdfNamedAction.b("", 6));
        return text.ToString();
    }

    /// <summary>
    /// Returns the base list's wqz() value rather than the widened rectangle returned by Bounds().
    /// </summary>
    internal RectangleF InitialBounds()
    {
        return wqz();
    }

    /// <summary>
    /// The style is computed once and cached until a successful Add resets it; adding side runs
    /// never resets it.
    /// </summary>
    internal override FontStyle Style()
    {
        if (style == FontStyle.Undefined)
        {
            DetermineStyle();
        }
        return style;
    }

    /// <summary>
    /// Falls back from the main list to the first secondary run, then to the first primary run, and
    /// throws when all three are empty.
    /// </summary>
    internal override PointF Origin()
    {
        if (wrb() != 0)
        {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (hasSecondaryRuns)
        {
            return secondaryRuns.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        if (!hasPrimaryRuns)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 19));
        }
        return primaryRuns.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
    }

    /// <summary>
    /// Moves all three lists and the cached rectangle by one offset, taken from the base origin
    /// rather than from Origin(), so their relative layout is kept.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF value)
    {
        PointF origin = base.__nd4735e3a265e16eee03f5971();
        PointF offset = new PointF(value.X - origin.X, value.Y - origin.Y);
        wqy(offset);
        if (hasSecondaryRuns)
        {
            secondaryRuns.wqy(offset);
        }
        if (hasPrimaryRuns)
        {
            primaryRuns.wqy(offset);
        }
        currentBounds.X += offset.X;
        currentBounds.Y += offset.Y;
    }

    internal bool HasSecondaryRuns()
    {
        return hasSecondaryRuns;
    }

    internal bool HasPrimaryRuns()
    {
        return hasPrimaryRuns;
    }
}
