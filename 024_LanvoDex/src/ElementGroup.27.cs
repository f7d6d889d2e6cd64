/*
 * Groups text elements and text lines into one block that it can draw, measure and turn into text
 * runs. Besides its main elements it keeps two side collections: leading elements, which become
 * superscript runs, and trailing elements, which become subscript runs. Add flattens nested
 * groups, collections and sequences, and it sends a nested group's side elements to
 * DistributeLeading and DistributeTrailing so they keep their role. Each change recomputes the
 * cached bounds, and Add clears the cached font style so the next FontStyle read recalculates it.
 * BuildTextRuns sorts every run and line, then merges neighbouring runs of the same format into
 * single runs, with computed spaces between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : ElementCollection
{
    /// <summary>
    /// Share of the group's text length, from 0 to 1, that one style must exceed to count as
    /// dominant in CalculateFontStyle.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Orders the mixed list of TextRun2 and TextLine items in CollectRuns, so the output order
    /// does not depend on the order elements were added.
    /// </summary>
    private static readonly IComparer RunComparer;

    /// <summary>
    /// True once DistributeLeading has been called; the leading collection is only read while this
    /// is set.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    /// <summary>
    /// Created on the first DistributeLeading call and null until then, so every read is guarded by
    /// hasLeading.
    /// </summary>
    private ElementCollection leading;
    private ElementCollection trailing;
    /// <summary>
    /// Cached outer rectangle, widened by the side elements; RecalculateBounds rebuilds it after
    /// each change and the Origin setter shifts it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached dominant style; Undefined means it must be recomputed on the next FontStyle read.
    /// </summary>
    private FontStyle fontStyle;

    static ElementGroup()
    {
        StyleThreshold = 0.7f;
        RunComparer = TextRun2.CreateComparer();
    }

    /// <summary>
    /// RecalculateBounds runs after each element here, although Add already recalculates for every
    /// element it accepts.
    /// </summary>
    internal ElementGroup(ElementCollection elements)
    {
        for (int index = 0; index < elements.GetCount(); index++)
        {
            Add(elements.GetElement(index));
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each holder is detached right after its element is taken, so the holders no longer carry the
    /// elements once the group has them.
    /// </summary>
    internal ElementGroup(ElementList2 holders)
    {
        foreach (IElementHolder holder in holders)
        {
            Add(holder.GetElement());
            holder.Detach();
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so only the bounds and the style cache need setting
    /// here.
    /// </summary>
    internal ElementGroup(ArrayList elements)
        : base(elements)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal ElementGroup(TextElement2 element)
        : base((IPageItem)element)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal ArrayList Elements2Placeholder
    {
        get { return null; }
    }

    /// <summary>
    /// Draws the main elements, then a frame around the whole group, then each side collection with
    /// its own frame pen so the roles can be told apart.
    /// </summary>
    internal override void Draw(BoundsSize context)
    {
        base.Draw(context);
        Painter.DrawBounds(context, Bounds, Painter.GroupPen);
        if (hasTrailing)
        {
            trailing.Draw(context);
            Painter.DrawBounds(context, trailing.Bounds, Painter.TrailingPen);
        }
        if (hasLeading)
        {
            leading.Draw(context);
            Painter.DrawBounds(context, leading.Bounds, Painter.LeadingPen);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for any type it does not know. The ElementGroup test must
    /// come before the ElementCollection test: ElementGroup derives from ElementCollection, so the
    /// collection branch would otherwise catch nested groups and drop their leading and trailing
    /// elements.
    /// </summary>
    internal override bool Add(IPageItem element)
    {
        bool added = true;
        if (element is TextElement2 || element is TextLine)
        {
            base.Add(element);
        }
        else
        {
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
                // The nested group's main elements go through Add again, so they are flattened the
                // same way.
                for (int index = 0; index < group.GetCount(); index++)
                {
                    Add(group.GetElement(index));
                }
                if (group.hasTrailing)
                {
                    for (int index = 0; index < group.trailing.GetCount(); index++)
                    {
                        DistributeTrailing(group.trailing.GetElement(index));
                    }
                }
                if (group.hasLeading)
                {
                    for (int index = 0; index < group.leading.GetCount(); index++)
                    {
                        DistributeLeading(group.leading.GetElement(index));
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    // Each element inside the collection goes through Add again, so nested
                    // collections are flattened to their text elements and lines.
                    foreach (IElementHolder holder in collection)
                    {
                        Add(holder.GetElement());
                    }
                }
                else
                {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (IElementHolder holder in sequence)
                        {
                            Add(holder.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Takes a TextElement2 or an ElementGroup. A group's main, trailing and leading elements all
    /// become leading elements here, so the nested group's roles are merged into one. Any other
    /// type, a TextLine included, throws InvalidOperationException.
    /// </summary>
    internal void DistributeLeading(IPageItem element)
    {
        hasLeading = true;
        if (leading == null)
        {
            leading = new ElementCollection();
        }
        if (element is TextElement2)
        {
            leading.Add(element);
        }
        else if (element is ElementGroup)
        {
            ElementGroup group = (ElementGroup)element;
            for (int index = 0; index < group.GetCount(); index++)
            {
                leading.Add(group.GetElement(index));
            }
            if (group.hasTrailing)
            {
                for (int index = 0; index < group.trailing.GetCount(); index++)
                {
                    leading.Add(group.trailing.GetElement(index));
                }
            }
            if (group.hasLeading)
            {
                for (int index = 0; index < group.leading.GetCount(); index++)
                {
                    leading.Add(group.leading.GetElement(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors DistributeLeading, but fills the trailing collection, which CollectRuns turns into
    /// subscript runs.
    /// </summary>
    internal void DistributeTrailing(IPageItem element)
    {
        hasTrailing = true;
        if (trailing == null)
        {
            trailing = new ElementCollection();
        }
        if (element is TextElement2)
        {
            trailing.Add(element);
        }
        else if (element is ElementGroup)
        {
            ElementGroup group = (ElementGroup)element;
            for (int index = 0; index < group.GetCount(); index++)
            {
                trailing.Add(group.GetElement(index));
            }
            if (group.hasTrailing)
            {
                for (int index = 0; index < group.trailing.GetCount(); index++)
                {
                    trailing.Add(group.trailing.GetElement(index));
                }
            }
            if (group.hasLeading)
            {
                for (int index = 0; index < group.leading.GetCount(); index++)
                {
                    trailing.Add(group.leading.GetElement(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Leading elements widen the rectangle up, left and right but never down, and trailing
    /// elements widen it down, left and right but never up. Example: a rectangle with Top 10 and
    /// Height 20 and a leading element with Top 4 gets Height 26 and Y 4, so its Bottom stays at
    /// 30.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        bounds = RectangleFactory.Create();
        if (hasLeading)
        {
            for (int index = 0; index < leading.GetCount(); index++)
            {
                RectangleF elementBounds = leading.GetElement(index).Bounds;
                if (bounds.Top > elementBounds.Top)
                {
                    // Height grows by the distance moved before Y changes, so the bottom edge
                    // stays where it was.
                    bounds.Height += bounds.Top - elementBounds.Top;
                    bounds.Y = elementBounds.Y;
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }
        if (hasTrailing)
        {
            for (int index = 0; index < trailing.GetCount(); index++)
            {
                RectangleF elementBounds = trailing.GetElement(index).Bounds;
                if (bounds.Bottom < elementBounds.Bottom)
                {
                    bounds.Height += elementBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Each style's share is the text length of the elements carrying that flag divided by the
    /// total length, and an element with several flags counts toward each of them. Example: 8 bold
    /// and 2 regular characters give a bold share of 0.8, above 0.7, so the result is Bold; 6 bold
    /// and 4 regular give no share above the threshold, so the result is Mixed.
    /// </summary>
    private void CalculateFontStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < GetCount(); index++)
        {
            if ((GetElement(index).FontStyle & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += GetElement(index).Text.Length;
            }
            if ((GetElement(index).FontStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += GetElement(index).Text.Length;
            }
            if ((GetElement(index).FontStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += GetElement(index).Text.Length;
            }
            totalLength += GetElement(index).Text.Length;
        }
        for (int index = 0; index < 3; index++)
        {
            shares[index] /= totalLength;
        }
        bool dominant = false;
        for (int index = 0; index < 3; index++)
        {
            // More than one style can pass only when single elements carry several flags, and the
            // passing styles are ORed together.
            if (shares[index] > StyleThreshold)
            {
                switch (index)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        dominant = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        dominant = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        dominant = true;
                        break;
                }
            }
        }
        // With no style above the threshold, the cache is set to Mixed rather than left Undefined,
        // so it is not computed again.
        if (!dominant)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Walks the sorted runs while holding back the last run in current. Its text, plus the spaces
    /// that GetSpacesBefore computes for the gap up to the next run, is added to pending. A run is
    /// only finished and added to the result when the next run has a different format or a TextLine
    /// comes. carry is passed by reference into every GetSpacesBefore call, so whatever it holds
    /// moves from one gap to the next.
    /// </summary>
    internal ArrayList BuildTextRuns(bool runOption, RecognitionMode mode, float startX, float spacing)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList runs = CollectRuns(runOption);
        StringBuilder pending = new StringBuilder(GetCount());
        TextRun2 current = null;
        TextRun2 previous = null;
        int addedSpaces = 0;
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun2 run = runs[index] as TextRun2;
            if (run != null)
            {
                // Only the first run is given spaces for the distance from startX, which keeps the
                // first run's offset from the starting position.
                if (index == 0)
                {
                    string leadingSpaces = run.GetSpacesBefore(startX, spacing, ref carry);
                    if (leadingSpaces.Length > 0)
                    {
                        run.SetText(leadingSpaces + run.GetText());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    string spaces = run.GetSpacesBefore(current.GetLeft() + current.GetSize().Width, spacing, ref carry);
                    addedSpaces += spaces.Length;
                    if (spaces.Length > 0)
                    {
                        pending.Append(spaces);
                    }
                    // When the formats differ, the collected text, with the gap spaces at its end,
                    // becomes current's text. A superscript or subscript run takes the next run's
                    // baseline.
                    if (!run.HasSameFormat(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
                        pending.Length = 0;
                        addedSpaces = 0;
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                TextLine line = runs[index] as TextLine;
                if (line != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // In Layout mode the run is padded up to the line's right edge in whole
                        // spaces, rounding up only when the fraction is above 0.6. Example: a gap
                        // of 3.7 space widths gives 4 spaces, 3.4 gives 3, and 0.5 gives none.
                        if (mode == RecognitionMode.Layout)
                        {
                            StringBuilder padding = new StringBuilder();
                            double spaceCount = (line.Bounds.Right - current.GetBounds().Right) / current.GetSpaceWidth();
                            if (spaceCount > 0.6f)
                            {
                                int wholeSpaces = (int)Math.Floor(spaceCount);
                                int paddingLength = spaceCount - wholeSpaces > 0.6f ? wholeSpaces + 1 : wholeSpaces;
                                for (int count = 0; count < paddingLength; count++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(run.GetBaseline());
                        }
                        result.Add(current);
                    }
                    // A line ends the merge chain, so the run before it and the run after it are
                    // never joined.
                    previous = null;
                    current = null;
                    result.Add(line);
                    pending.Length = 0;
                    addedSpaces = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a TextLine entry run is null, so current becomes null and the next run starts a
            // new chain.
            current = run;
        }
        if (current == null)
        {
            return result;
        }
        // If pending is not empty, the last run ends a chain of runs with the same format, so the
        // collected text goes in front of its own text. If GetSpacesBefore gives no spaces, the
        // space count still goes up by one.
        if (pending.Length != 0 && previous != null)
        {
            string spaces = previous.GetSpacesBefore(current.GetLeft() + current.GetSize().Width, spacing, ref carry);
            if (spaces == "")
            {
                addedSpaces++;
            }
            current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
            current.SetText(pending.ToString() + spaces + current.GetText());
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Leading elements become superscript runs, trailing elements subscript runs and main text
    /// elements regular runs. Main TextLine items are added as they are, and any other element type
    /// is left out.
    /// </summary>
    private ArrayList CollectRuns(bool runOption)
    {
        ArrayList runs = new ArrayList();
        if (hasLeading)
        {
            foreach (IElementHolder holder in leading)
            {
                TextElement2 element = holder.GetElement() as TextElement2;
                if (element != null)
                {
                    runs.Add(new TextRun2(element, runOption, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing)
        {
            foreach (IElementHolder holder in trailing)
            {
                TextElement2 element = holder.GetElement() as TextElement2;
                if (element != null)
                {
                    runs.Add(new TextRun2(element, runOption, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElementHolder holder in this)
        {
            TextElement2 element = holder.GetElement() as TextElement2;
            if (element != null)
            {
                runs.Add(new TextRun2(element, runOption, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextLine line = holder.GetElement() as TextLine;
                if (line != null)
                {
                    runs.Add(line);
                }
            }
        }
        runs.Sort(RunComparer);
        return runs;
    }

    /// <summary>
    /// Returns only the trailing holders, then the leading holders; the main elements are not
    /// included.
    /// </summary>
    internal ElementList2 Elements
    {
        get
        {
            ElementList2 elements = new ElementList2();
            if (hasTrailing)
            {
                foreach (IElementHolder holder in trailing)
                {
                    elements.Add(holder);
                }
            }
            if (hasLeading)
            {
                foreach (IElementHolder holder in leading)
                {
                    elements.Add(holder);
                }
            }
            return elements;
        }
    }

    /// <summary>
    /// With no side elements this is the base text. Otherwise main, trailing and leading elements
    /// are put in one list, ordered with ElementListUtil.SortByPosition and joined with no
    /// separator.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasTrailing | hasLeading))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int index = 0; index < GetCount(); index++)
            {
                elements.Add(GetElement(index));
            }
            if (hasTrailing)
            {
                for (int index = 0; index < trailing.GetCount(); index++)
                {
                    elements.Add(trailing.GetElement(index));
                }
            }
            if (hasLeading)
            {
                for (int index = 0; index < leading.GetCount(); index++)
                {
                    elements.Add(leading.GetElement(index));
                }
            }
            ElementListUtil.SortByPosition(elements);
            StringBuilder text = new StringBuilder();
            for (int index = 0; index < elements.Count; index++)
            {
                text.Append(((IPageItem)elements[index]).Text);
            }
            text.Append("");
            return text.ToString();
        }
    }

    /// <summary>
    /// Unlike Bounds, which includes the side elements, this returns whatever the base
    /// GetContentBounds gives.
    /// </summary>
    internal RectangleF ContentBounds
    {
        get { return GetContentBounds(); }
    }

    internal override FontStyle FontStyle
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
            {
                CalculateFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// Comes from the main elements when there are any; a group with only side elements uses its
    /// first trailing element, then its first leading one, and an empty group throws.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            PointF origin;
            if (GetCount() != 0)
            {
                origin = base.Origin;
            }
            else if (hasTrailing)
            {
                origin = trailing.GetElement(0).Origin;
            }
            else if (hasLeading)
            {
                origin = leading.GetElement(0).Origin;
            }
            else
            {
                throw new InvalidOperationException($"either regular or overflow properties must be initialized");
            }
            return origin;
        }
        set
        {
            // The offset is measured from base.Origin, not from this property's getter, so every
            // part moves by the same vector from the main elements' origin.
            PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Offset(offset);
            if (hasTrailing)
            {
                trailing.Offset(offset);
            }
            if (hasLeading)
            {
                leading.Offset(offset);
            }
            // The cached bounds move by the same offset instead of being recalculated, because a
            // move does not change their size.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing
    {
        get { return hasTrailing; }
    }

    internal bool HasLeading
    {
        get { return hasLeading; }
    }
}
