/*
 * Groups the layout elements of one line with two optional side groups, a primary group and an
 * alternate group, and turns them into positioned text runs. Elements arrive through the
 * constructors, MatchElement and the two Append methods, which refresh a cached bounding box;
 * MatchElement also clears the cached font style so Style() recomputes it from character counts.
 * SplitIntoRuns relies on CollectRuns, which tags primary items as superscript runs, alternate
 * items as subscript runs and base items as regular runs, then sorts them. The sorted runs are
 * merged with gap text, and inline objects break each merge. GetText, GetElements and Location
 * read the same three collections.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


internal class ElementHolder : ElementGroup
{
    /// <summary>
    /// Share of characters a style must strictly exceed for ComputeStyle to set that style's flag;
    /// assigned in the static constructor.
    /// </summary>
    private static readonly float styleThreshold;
    /// <summary>
    /// Sorts the mixed list from CollectRuns, so it has to accept both TextRun and InlineObject
    /// entries.
    /// </summary>
    private static readonly IComparer runComparer;

    /// <summary>
    /// Set to true only by AppendElement and never cleared in this class; it guards every access to
    /// primaryGroup, which stays null until then.
    /// </summary>
    private bool hasPrimary;
    /// <summary>
    /// Set to true only by AppendAltElement and never cleared in this class; it guards every access
    /// to alternateGroup, which stays null until then.
    /// </summary>
    private bool hasAlternate;
    private ElementGroup primaryGroup;
    private ElementGroup alternateGroup;
    /// <summary>
    /// Cached box returned by Bounds(); UpdateBounds rebuilds it, while the Location setter only
    /// shifts it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined marks the cached style as stale, so Style() recomputes it on the next read.
    /// </summary>
    private FontStyle style;

    internal ElementHolder(ElementGroup group)
    {
        // Bounds are refreshed after each added item; for an empty group the loop never runs and
        // bounds keeps the default empty rectangle.
        for (int k = 0; k < group.ItemCount(); k++)
        {
            Add(group.ItemAt(k));
            UpdateBounds();
        }

        this.style = FontStyle.Undefined;
    }

    internal ElementHolder(ItemSequence oneSetLineContent)
    {
        // Each wrapper is unwrapped so the holder stores the element itself.
        foreach (ElementWrapper s in oneSetLineContent)
        {
            Add(s.Element());
            s.Bounds();
            UpdateBounds();
        }

        this.style = FontStyle.Undefined;
    }
    internal ElementHolder(ArrayList list)
        : base(list)
    {
        // The base constructor fills the items but cannot set this class's private bounds field,
        // so it is computed here.
        UpdateBounds();
        this.style = FontStyle.Undefined;
    }
    internal ElementHolder(TextElement element)
        : base((LayoutElement)element)
    {
        // Same as the list constructor: the cached bounds must be built from the single base
        // element.
        UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal override void RenderElement(IRenderContext context)
    {
        base.RenderElement(context);

        // The holder outline is drawn after the base items and before the side groups, each of
        // which gets its own outline kind.
        BoundsOutline.Draw(context, Bounds(), BoundsOutline.Holder);

        if (this.hasAlternate)
        {
            this.alternateGroup.RenderElement(context);
            BoundsOutline.Draw(context, this.alternateGroup.Bounds(), BoundsOutline.Alternate);
        }
        if (this.hasPrimary)
        {
            this.primaryGroup.RenderElement(context);
            BoundsOutline.Draw(context, this.primaryGroup.Bounds(), BoundsOutline.Primary);
        }
    }

    internal override bool MatchElement(LayoutElement e)
    {
        bool matched = true;

        // Single text or inline elements go to the base items; matched stays true whatever
        // base.MatchElement returns.
        if (e is TextElement || e is InlineObject)
        {
            base.MatchElement(e);
        }
        else
        {
            // ElementHolder is tested before ElementGroup because every ElementHolder is also an
            // ElementGroup; in the other order the other holder's primary and alternate items
            // would be skipped.
            ElementHolder it = e as ElementHolder;
            if (it != null)
            {
                for (int i = 0; i < it.ItemCount(); i++)
                {
                    Add(it.ItemAt(i));
                }

                // Routing through AppendAltElement and AppendElement keeps the other holder's side
                // items in this holder's matching side groups rather than in the base.
                if (it.hasAlternate)
                {
                    for (int i = 0; i < it.alternateGroup.ItemCount(); i++)
                    {
                        AppendAltElement(it.alternateGroup.ItemAt(i));
                    }
                }

                if (it.hasPrimary)
                {
                    for (int i = 0; i < it.primaryGroup.ItemCount(); i++)
                    {
                        AppendElement(it.primaryGroup.ItemAt(i));
                    }
                }
            }
            else
            {
                ElementGroup chd = e as ElementGroup;
                if (chd != null)
                {
                    foreach (ElementWrapper v in chd)
                    {
                        Add(v.Element());
                    }
                }
                else
                {
                    ContainerElement container = e as ContainerElement;
                    if (container != null)
                    {
                        foreach (ElementWrapper v in container)
                        {
                            Add(v.Element());
                        }
                    }
                    else
                    {
                        matched = false;
                    }
                }
            }
        }

        // New items can change both extent and style, so bounds are rebuilt and the style is left
        // for Style() to recompute.
        if (matched)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }

        return matched;
    }

    /// <summary>
    /// A TextElement is added as is; an ElementHolder is flattened, so its base, alternate and
    /// primary items all land in this primary group; any other type throws
    /// InvalidOperationException.
    /// </summary>
    internal void AppendElement(LayoutElement e)
    {
        hasPrimary = true;

        if (primaryGroup == null)
            primaryGroup = new ElementGroup();

        if (e is TextElement)
        {
            primaryGroup.Add(e);
        }
        else
        {
            if (!(e is ElementHolder))
                throw new System.InvalidOperationException(Constant.InvalidPrimaryElement);

            ElementHolder lie = (ElementHolder)e;

            for (int i = 0; i < lie.ItemCount(); i++)
            {
                primaryGroup.Add(lie.ItemAt(i));
            }

            if (lie.hasAlternate)
            {
                for (int i = 0; i < lie.alternateGroup.ItemCount(); i++)
                {
                    primaryGroup.Add(lie.alternateGroup.ItemAt(i));
                }
            }

            if (lie.hasPrimary)
            {
                for (int i = 0; i < lie.primaryGroup.ItemCount(); i++)
                {
                    primaryGroup.Add(lie.primaryGroup.ItemAt(i));
                }
            }
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AppendElement for the alternate group, with the same flattening of a holder's
    /// three collections and the same exception for other types.
    /// </summary>
    internal void AppendAltElement(LayoutElement e)
    {
        hasAlternate = true;

        if (alternateGroup == null)
            alternateGroup = new ElementGroup();

        if (e is TextElement)
        {
            alternateGroup.Add(e);
        }
        else
        {
            if (!(e is ElementHolder))
                throw new System.InvalidOperationException(Constant.InvalidAlternateElement);

            ElementHolder lie = (ElementHolder)e;

            for (int i = 0; i < lie.ItemCount(); i++)
            {
                alternateGroup.Add(lie.ItemAt(i));
            }

            if (lie.hasAlternate)
            {
                for (int i = 0; i < lie.alternateGroup.ItemCount(); i++)
                {
                    alternateGroup.Add(lie.alternateGroup.ItemAt(i));
                }
            }

            if (lie.hasPrimary)
            {
                for (int i = 0; i < lie.primaryGroup.ItemCount(); i++)
                {
                    alternateGroup.Add(lie.primaryGroup.ItemAt(i));
                }
            }
        }

        UpdateBounds();
    }


    /// <summary>
    /// Starts from the base extent and grows it: primary items may push the top, left and right
    /// edges, alternate items the bottom, left and right edges. Example: bounds Y=100, Height=20
    /// and a primary item with Top=92 give Y=92, Height=28, so the bottom stays at 120.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateExtent();
        this.bounds = extentTracker.GetBounds();

        if (hasPrimary)
        {
            for (int i = 0; i < this.primaryGroup.ItemCount(); i++)
            {
                // Adding the difference to Height before moving Y keeps the bottom edge fixed
                // while the top moves up.
                if (this.bounds.Top > this.primaryGroup.ItemAt(i).Bounds().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.primaryGroup.ItemAt(i).Bounds().Top;
                    this.bounds.Y = this.primaryGroup.ItemAt(i).Bounds().Y;
                }

                // Left extension works the same way: Width grows by the difference so the right
                // edge stays put while X moves left.
                if (this.bounds.Left > this.primaryGroup.ItemAt(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.primaryGroup.ItemAt(i).Bounds().Left;
                    this.bounds.X = this.primaryGroup.ItemAt(i).Bounds().X;
                }

                if (this.bounds.Right < this.primaryGroup.ItemAt(i).Bounds().Right)
                {
                    this.bounds.Width += this.primaryGroup.ItemAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }

        if (hasAlternate)
        {
            for (int i = 0; i < this.alternateGroup.ItemCount(); i++)
            {
                // Alternate items never move the top edge; only Height grows so the bottom reaches
                // theirs.
                if (this.bounds.Bottom < this.alternateGroup.ItemAt(i).Bounds().Bottom)
                {
                    this.bounds.Height += this.alternateGroup.ItemAt(i).Bounds().Bottom - this.bounds.Bottom;
                }

                if (this.bounds.Left > this.alternateGroup.ItemAt(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.alternateGroup.ItemAt(i).Bounds().Left;
                    this.bounds.X = this.alternateGroup.ItemAt(i).Bounds().X;
                }

                if (this.bounds.Right < this.alternateGroup.ItemAt(i).Bounds().Right)
                {
                    this.bounds.Width += this.alternateGroup.ItemAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Counts the characters of base items per style and sets each style whose share exceeds
    /// styleThreshold. Example: bold "abc" and regular "defghijk" give 11 characters, regular
    /// 8/11≈0.73 sets Regular, bold 3/11≈0.27 does not.
    /// </summary>
    private void ComputeStyle()
    {
        // Slots hold character counts for regular, bold and italic, later turned into shares; an
        // item with several flags counts in each.
        float[] ol = new float[3];

        // start accumulates the total character count of all base items.
        int start = 0;

        for (int i = 0; i < ItemCount(); i++)
        {
            LayoutElement s2 = base.ItemAt(i);

            if ((s2.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                ol[0] += s2.GetText().Length;
            }

            if ((s2.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                ol[1] += s2.GetText().Length;
            }

            if ((s2.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                ol[2] += s2.GetText().Length;
            }

            start += s2.GetText().Length;
        }

        for (int k = 0; k < 3; k++)
        {
            // With no characters this is 0f/0, which is NaN; no comparison below holds and the
            // style becomes Mixed.
            ol[k] /= start;
        }

        bool findOneStype = false;
        for (int i = 0; i < 3; i++)
        {
            // The test is strict: a share of exactly 0.7 does not set the flag. Flags are OR-ed
            // onto the field's current value.
            if (ol[i] > styleThreshold)
            {
                switch (i)
                {
                    case 0:
                        {
                            style |= FontStyle.Regular;
                            findOneStype = true;
                            break;
                        }
                    case 1:
                        {
                            style |= FontStyle.Bold;
                            findOneStype = true;
                            break;
                        }
                    case 2:
                        {
                            style |= FontStyle.Italic;
                            findOneStype = true;
                            break;
                        }
                }
            }
        }

        // Mixed is used when no single style covers more than the threshold share.
        if (findOneStype == false)
            style = FontStyle.Mixed;
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns the holder's content as an ordered list of TextRun and InlineObject entries. Runs
    /// that continue each other are merged into one run whose text includes the gap text between
    /// them; an inline object ends the current merge and is added between runs. An empty holder
    /// yields an empty list.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool createNewObjects, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList result = new ArrayList();

        if (IsEmpty())
        {
            return result;
        }

        // The list is already sorted by runComparer, so neighbours in it are neighbours on the
        // line.
        ArrayList lineList = CollectRuns(createNewObjects);
        StringBuilder str = new StringBuilder(ItemCount());

        TextRun current = null;
        TextRun previous = null;
        // Counts gap characters inserted since the last flush; it is added to the start index of
        // the run that is flushed.
        int offsetUnicodes = 0;
        // Passed by reference through every GapText call, so each call sees the value the previous
        // one left.
        float position = 0f;

        for (int index = 0; index < lineList.Count; index++)
        {
            TextRun run = lineList[index] as TextRun;
            if (run != null)
            {
                // Only the first entry gets leading gap text, measured from startX.
                if (index == 0)
                {
                    string lead = run.GapText(startX, spaceWidth, ref position);
                    if (lead.Length > 0)
                    {
                        run.SetText(lead + run.Text());
                    }
                }

                if (current != null)
                {
                    str.Append(current.Text());

                    // The gap is measured from the right edge of current, Left plus Width, up to
                    // run.
                    string point = run.GapText(current.Left() + current.Size().Width, spaceWidth, ref position);
                    offsetUnicodes += point.Length;

                    if (point.Length > 0)
                    {
                        str.Append(point);
                    }

                    // When run does not continue current, str holds the merged text of the chain
                    // ending with current plus the gap, and it is flushed into current; otherwise
                    // str carries over into run.
                    if (!run.IsContinuationOf(current))
                    {
                        current.SetText(str.ToString());
                        current.SetStartIndex(current.StartIndex() + offsetUnicodes);
                        str.Length = 0;
                        offsetUnicodes = 0;

                        // Superscript and subscript runs take the baseline of the run that follows
                        // them.
                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.Baseline());
                        }

                        result.Add(current);
                    }
                }
            }
            else
            {
                InlineObject portDone = lineList[index] as InlineObject;
                if (portDone != null)
                {
                    if (current != null)
                    {
                        str.Append(current.Text());

                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // Padding spaces fill the distance from the text's right edge to the
                            // object's right edge. Example: count 3.7 gives whole 3, fraction 0.7
                            // > 0.6, so 4 spaces; count 3.5 gives 3; count 0.5 gives none.
                            double count = (portDone.Bounds().Right - current.TextBounds().Right) / current.CharWidth();

                            if (count > 0.6f)
                            {
                                int whole = (int)Math.Floor(count);
                                int total = count - whole > 0.6f ? whole + 1 : whole;

                                for (int k = 0; k < total; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            str.Append(spaces.ToString());
                        }

                        current.SetText(str.ToString());
                        current.SetStartIndex(current.StartIndex() + offsetUnicodes);

                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.Baseline());
                        }

                        result.Add(current);
                    }

                    // The inline object ends the chain, so the builder, offset and run references
                    // all start fresh.
                    previous = null;
                    current = null;
                    result.Add(portDone);
                    str.Length = 0;
                    offsetUnicodes = 0;
                }
            }

            // previous keeps the run before current; after an inline object current becomes null
            // because run is null there.
            if (current != null)
            {
                previous = current;
            }

            current = run;
        }

        // The last entry was an inline object, so no run is pending.
        if (current == null)
        {
            return result;
        }

        // Text left over from a continuation chain is put in front of the last run, joined by a
        // gap measured from previous; a gap equal to the separator counts as one more shifted
        // character.
        if (str.Length != 0 && previous != null)
        {
            string tail = previous.GapText(current.Left() + current.Size().Width, spaceWidth, ref position);

            if (tail == Constant.GapSeparator)
            {
                offsetUnicodes++;
            }

            current.SetStartIndex(current.StartIndex() + offsetUnicodes);
            current.SetText(str.ToString() + tail + current.Text());
        }

        result.Add(current);

        return result;
    }
    /// <summary>
    /// Wraps primary text as superscript runs, alternate text as subscript runs and base text as
    /// regular runs, adds base inline objects directly, and sorts everything with runComparer.
    /// Non-text items in the side groups are skipped.
    /// </summary>
    private ArrayList CollectRuns(bool isCreateNewObj)
    {
        ArrayList retList = new ArrayList();

        if (hasPrimary)
        {
            foreach (ElementWrapper v in primaryGroup)
            {
                TextElement text = v.Element() as TextElement;
                if (text == null)
                    continue;

                retList.Add(new TextRun(text, isCreateNewObj, SuperscriptStateEnum.Superscript));
            }
        }

        if (hasAlternate)
        {
            foreach (ElementWrapper v in alternateGroup)
            {
                TextElement text = v.Element() as TextElement;
                if (text == null)
                    continue;

                retList.Add(new TextRun(text, isCreateNewObj, SuperscriptStateEnum.Subscript));
            }
        }

        foreach (ElementWrapper v in this)
        {
            TextElement text = v.Element() as TextElement;
            if (text != null)
            {
                retList.Add(new TextRun(text, isCreateNewObj, SuperscriptStateEnum.Regular));
                continue;
            }

            InlineObject inline = v.Element() as InlineObject;
            if (inline != null)
            {
                retList.Add(inline);
            }
        }

        retList.Sort(runComparer);

        return retList;
    }
    /// <summary>
    /// Returns the alternate wrappers followed by the primary ones; base items are not included,
    /// and the result is empty when neither group exists.
    /// </summary>
    internal ItemSequence GetElements()
    {
        ItemSequence ret = new ItemSequence();

        if (hasAlternate)
            foreach (ElementWrapper hw in alternateGroup)
                ret.Add(hw);

        if (hasPrimary)
            foreach (ElementWrapper hw in primaryGroup)
                ret.Add(hw);

        return ret;
    }
    /// <summary>
    /// Without side groups this is the base text. Otherwise base, alternate and primary elements
    /// are sorted together by position, their texts joined, and Constant.TextEnd appended, which
    /// only happens in this combined case.
    /// </summary>
    internal override string GetText()
    {
        string ret = null;
        ArrayList tempList;

        if (!hasAlternate && !hasPrimary)
            ret = base.GetText();
        else
        {
            tempList = new ArrayList();

            for (int i = 0; i < ItemCount(); i++)
                tempList.Add(base.ItemAt(i));

            if (hasAlternate)
            {
                for (int i = 0; i < alternateGroup.ItemCount(); i++)
                    tempList.Add(alternateGroup.ItemAt(i));
            }

            if (hasPrimary)
            {
                for (int i = 0; i < primaryGroup.ItemCount(); i++)
                    tempList.Add(primaryGroup.ItemAt(i));
            }

            ElementSorter.SortByPosition(tempList);

            StringBuilder bl = new StringBuilder();
            for (int i = 0; i < tempList.Count; i++)
                bl.Append(((LayoutElement)tempList[i]).GetText());

            bl.Append(Constant.TextEnd);

            ret = bl.ToString();
        }

        return ret;
    }

    /// <summary>
    /// The style is computed lazily and cached until MatchElement resets it.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.style == FontStyle.Undefined)
            ComputeStyle();

        return this.style;
    }

    internal override PointF Location()
    {
        PointF ret;

        // Falls back to the first alternate item, then the first primary item, when the base holds
        // nothing; with no items at all it throws.
        if (this.ItemCount() != 0)
            ret = base.Location();
        else if (hasAlternate)
            ret = alternateGroup.ItemAt(0).Location();
        else if (hasPrimary)
            ret = primaryGroup.ItemAt(0).Location();
        else
            throw new System.InvalidOperationException(Constant.NoLocation);

        return ret;
    }

    internal override void Location(PointF value)
    {
        // The shift is taken from the base location, not from this.Location(), and applied to all
        // three collections. Example: base at (10,20) and value (15,18) give a shift of (5,-2).
        PointF v = new PointF(value.X - base.Location().X, value.Y - base.Location().Y);

        this.Offset(v);

        if (hasAlternate)
        {
            this.alternateGroup.Offset(v);
        }

        if (hasPrimary)
        {
            this.primaryGroup.Offset(v);
        }

        // The cached bounds are shifted by the same amount instead of being rebuilt.
        this.bounds.X += v.X;
        this.bounds.Y += v.Y;
    }

    internal bool IsOpen()
    {
        // True once AppendAltElement has run for this holder.
        return this.hasAlternate;
    }

    internal bool IsClosed()
    {
        // True once AppendElement has run for this holder.
        return this.hasPrimary;
    }

    static ElementHolder()
    {
        styleThreshold = 0.7f; // Experience value

        // The comparer comes from TextRun and is shared by every instance for sorting in
        // CollectRuns.
        runComparer = TextRun.CreateComparer();
    }

}
