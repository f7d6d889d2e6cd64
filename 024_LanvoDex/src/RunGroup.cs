/*
 * Groups a main run of layout elements with two optional side lists: members of the primary list
 * become superscript segments and members of the secondary list become subscript segments when
 * lines are rebuilt. The constructors and TryMerge fill the main list, while AppendPrimary and
 * AppendSecondary fill the side lists and flatten any nested RunGroup into them. Every change ends
 * in UpdateBounds, which caches one rectangle covering the main run and both side lists.
 * SplitLines sorts all three lists into one position order and joins neighbouring runs into line
 * objects, padding gaps with spaces. The font style is computed on first request and cached until
 * the next successful merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal class RunGroup : ElementList
{
    /// <summary>
    /// Share of the main run's text length that a style must strictly exceed to count as dominant
    /// in ComputeFontStyle; the static constructor sets it to 0.7.
    /// </summary>
    private static float DominantShare;

    /// <summary>
    /// Comparer built by TextSegment.CreateComparer; CollectSegments uses it to sort, so SplitLines
    /// follows the comparer's order rather than list order.
    /// </summary>
    private static IComparer segmentComparer;

    /// <summary>
    /// Set by AppendPrimary; primaryElements is read only while this is true, because that list is
    /// created on first append and stays null until then.
    /// </summary>
    private bool hasPrimary;

    /// <summary>
    /// Set by AppendSecondary; guards secondaryElements in the same way hasPrimary guards the
    /// primary list.
    /// </summary>
    private bool hasSecondary;

    private ElementList primaryElements;

    private ElementList secondaryElements;

    /// <summary>
    /// Cached outline that GetBounds returns instead of the base bounds; UpdateBounds rebuilds it
    /// and Translate shifts it in place.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Cached result of ComputeFontStyle; the value Undefined means GetFontStyle must compute it
    /// again.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Copies every item of the list into the main run, refreshing the bounds after each add.
    /// </summary>
    internal RunGroup(ElementList A_0)
    {
        for (int i = 0; i < A_0.Count(); i++)
        {
            Add(A_0.GetItem(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Unwraps each FlowItem to its element before adding it to the main run.
    /// </summary>
    internal RunGroup(ElementCollection A_0)
    {
        foreach (FlowItem item in A_0)
        {
            Add(item.GetElement());
            item.GetBounds();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the items, so only the bounds and style cache need setting here.
    /// </summary>
    internal RunGroup(ArrayList A_0)
        : base(A_0)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal RunGroup(FormattedElement A_0)
        : base(A_0)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content and the group outline first, then each side list with its own outline
    /// colour, so primary content is painted last and ends up on top.
    /// </summary>
    internal override void Draw(RenderContext A_0)
    {
        base.Draw(A_0);
        BoundsRenderer.DrawRectangle(A_0, GetBounds(), BoundsRenderer.GroupColor);
        if (hasSecondary)
        {
            secondaryElements.Draw(A_0);
            BoundsRenderer.DrawRectangle(A_0, secondaryElements.GetBounds(), BoundsRenderer.SecondaryColor);
        }
        if (hasPrimary)
        {
            primaryElements.Draw(A_0);
            BoundsRenderer.DrawRectangle(A_0, primaryElements.GetBounds(), BoundsRenderer.PrimaryColor);
        }
    }

    /// <summary>
    /// Text and formatted elements go to the base merge; a RunGroup brings its main items into this
    /// main run and its side lists into the matching side lists; plain lists and element groups are
    /// unwrapped item by item. Any other type returns false and leaves the group unchanged.
    /// </summary>
    internal override bool TryMerge(LayoutElement A_0)
    {
        bool merged = true;
        if (A_0 is FormattedElement || A_0 is TextElement)
        {
            base.TryMerge(A_0);
        }
        else
        {
            RunGroup group = A_0 as RunGroup;
            if (group != null)
            {
                for (int i = 0; i < group.Count(); i++)
                {
                    Add(group.GetItem(i));
                }
                if (group.hasSecondary)
                {
                    for (int i = 0; i < group.secondaryElements.Count(); i++)
                    {
                        AppendSecondary(group.secondaryElements.GetItem(i));
                    }
                }
                if (group.hasPrimary)
                {
                    for (int i = 0; i < group.primaryElements.Count(); i++)
                    {
                        AppendPrimary(group.primaryElements.GetItem(i));
                    }
                }
            }
            else
            {
                ElementList list = A_0 as ElementList;
                if (list != null)
                {
                    foreach (FlowItem item in list)
                    {
                        Add(item.GetElement());
                    }
                }
                else
                {
                    ElementGroup elementGroup = A_0 as ElementGroup;
                    if (elementGroup != null)
                    {
                        foreach (FlowItem item in elementGroup)
                        {
                            Add(item.GetElement());
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }
        // Resetting the style to Undefined makes the next GetFontStyle recount over the enlarged
        // run.
        if (merged)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// A formatted element is stored as it is, but a RunGroup is flattened: its main, secondary and
    /// primary items all land in the primary list, so their own nesting is lost. Any other type
    /// throws InvalidOperationException.
    /// </summary>
    internal void AppendPrimary(LayoutElement A_0)
    {
        hasPrimary = true;
        if (primaryElements == null)
        {
            primaryElements = new ElementList();
        }
        if (A_0 is FormattedElement)
        {
            primaryElements.Add(A_0);
        }
        else if (A_0 is RunGroup)
        {
            RunGroup group = (RunGroup)A_0;
            for (int i = 0; i < group.Count(); i++)
            {
                primaryElements.Add(group.GetItem(i));
            }
            if (group.hasSecondary)
            {
                for (int i = 0; i < group.secondaryElements.Count(); i++)
                {
                    primaryElements.Add(group.secondaryElements.GetItem(i));
                }
            }
            if (group.hasPrimary)
            {
                for (int i = 0; i < group.primaryElements.Count(); i++)
                {
                    primaryElements.Add(group.primaryElements.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 13));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendPrimary: a RunGroup's main, secondary and primary items all land in the
    /// secondary list, and any type other than a formatted element or RunGroup throws
    /// InvalidOperationException.
    /// </summary>
    internal void AppendSecondary(LayoutElement A_0)
    {
        hasSecondary = true;
        if (secondaryElements == null)
        {
            secondaryElements = new ElementList();
        }
        if (A_0 is FormattedElement)
        {
            secondaryElements.Add(A_0);
        }
        else if (A_0 is RunGroup)
        {
            RunGroup group = (RunGroup)A_0;
            for (int i = 0; i < group.Count(); i++)
            {
                secondaryElements.Add(group.GetItem(i));
            }
            if (group.hasSecondary)
            {
                for (int i = 0; i < group.secondaryElements.Count(); i++)
                {
                    secondaryElements.Add(group.secondaryElements.GetItem(i));
                }
            }
            if (group.hasPrimary)
            {
                for (int i = 0; i < group.primaryElements.Count(); i++)
                {
                    secondaryElements.Add(group.primaryElements.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Primary items can only raise the top edge and secondary items can only lower the bottom
    /// edge, while both kinds can widen left and right. For example, a rectangle spanning 10 to 30
    /// vertically, with a primary item whose top is 6, gets Y 6 and height 24; a secondary item
    /// reaching 35 then adds 5 to the height.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        // Building a fresh rectangle on each call keeps earlier side-list extents from lingering
        // after the content changes.
        bounds = GeometryFactory.CreateRectangle();
        if (hasPrimary)
        {
            for (int i = 0; i < primaryElements.Count(); i++)
            {
                RectangleF itemBounds = primaryElements.GetItem(i).GetBounds();
                if (bounds.Top > itemBounds.Top)
                {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        if (hasSecondary)
        {
            for (int i = 0; i < secondaryElements.Count(); i++)
            {
                RectangleF itemBounds = secondaryElements.GetItem(i).GetBounds();
                if (bounds.Bottom < itemBounds.Bottom)
                {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts only the main run. Each item's text length is added to every style bit it carries,
    /// then each sum is divided by the total length. With "abcdefgh" bold and "de" regular, bold is
    /// 0.8 and wins. With "abc" bold and "de" regular, the shares are 0.6 and 0.4, so neither
    /// passes and the style becomes Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < Count(); i++)
        {
            if ((GetItem(i).GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += GetItem(i).GetText().Length;
            }
            if ((GetItem(i).GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += GetItem(i).GetText().Length;
            }
            if ((GetItem(i).GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += GetItem(i).GetText().Length;
            }
            totalLength += GetItem(i).GetText().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        bool found = false;
        // More than one style can pass the threshold only when items carry several bits at once;
        // the passing styles are OR-ed together.
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > DominantShare)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    [SpecialName]
    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns TextSegments and TextElements in sorted order. A_0 is passed to each TextSegment,
    /// A_1 chooses whether space padding is added before text elements, A_2 is the start position
    /// for the first segment's leading gap, and A_3 is passed to every BuildGap call. The carry
    /// value is threaded by reference through all BuildGap calls.
    /// </summary>
    internal ArrayList SplitLines(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
        {
            return lines;
        }
        ArrayList segments = CollectSegments(A_0);
        StringBuilder pending = new StringBuilder(Count());
        TextSegment current = null;
        TextSegment previous = null;
        int pendingLength = 0;
        float carry = 0f;
        for (int h = 0; h < segments.Count; h++)
        {
            TextSegment segment = segments[h] as TextSegment;
            if (segment != null)
            {
                // Only a segment at the very start receives a leading gap measured from A_2.
                if (h == 0)
                {
                    string lead = segment.BuildGap(A_2, A_3, ref carry);
                    if (lead.Length > 0)
                    {
                        segment.SetText(string.Concat(lead, segment.GetText()));
                    }
                }
                // The previous segment's text and the gap from its right edge (left plus width) to
                // this segment go into the pending buffer. While segments continue one another the
                // buffer keeps growing; otherwise the buffered text is written back into the
                // earlier segment and that segment is emitted as one line.
                if (current != null)
                {
                    pending.Append(current.GetText());
                    string gap = segment.BuildGap(current.GetLeft() + current.GetSize().Width, A_3, ref carry);
                    pendingLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    if (!segment.IsContinuedBy(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetLength(current.GetLength() + pendingLength);
                        pending.Length = 0;
                        pendingLength = 0;
                        // A superscript or subscript line takes the baseline of the segment that
                        // follows it.
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                // A text element breaks the run: any open segment is closed and emitted, then the
                // element itself follows as its own entry.
                TextElement element = segments[h] as TextElement;
                if (element != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // In the default recognition mode, the gap is filled with spaces sized by
                        // the average character width. Distance 14 with width 5 gives a ratio of
                        // 2.8, so three spaces; distance 12 gives 2.4, so two. A ratio of 0.6 or
                        // less adds none.
                        if (A_1 == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = element.GetBounds().Right - current.GetRectangle().Right;
                            float charWidth = current.GetAverageCharWidth();
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < spaceCount; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetLength(current.GetLength() + pendingLength);
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        lines.Add(current);
                    }
                    // Clearing both segment references and the buffer makes the next segment start
                    // a fresh run.
                    previous = null;
                    current = null;
                    lines.Add(element);
                    pending.Length = 0;
                    pendingLength = 0;
                }
            }
            // current always becomes the item just read, which is null after a text element, while
            // previous keeps the last non-null segment.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // The final segment is closed here: buffered text and one more gap are placed in front of
        // its own text, and a gap equal to a fixed string counts one extra character of length.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string gap = previous.BuildGap(current.GetLeft() + current.GetSize().Width, A_3, ref carry);
                if (gap == PdfNamedAction.b("", 8))
                {
                    pendingLength++;
                }
                current.SetLength(current.GetLength() + pendingLength);
                current.SetText(string.Concat(pending.ToString(), gap, current.GetText()));
            }
            lines.Add(current);
        }
        return lines;
    }

    /// <summary>
    /// Primary items become superscript segments, secondary items subscript, and formatted items of
    /// the main run regular; text elements pass through unchanged and all other items are dropped.
    /// </summary>
    private ArrayList CollectSegments(bool A_0)
    {
        ArrayList segments = new ArrayList();
        if (hasPrimary)
        {
            foreach (FlowItem item in primaryElements)
            {
                FormattedElement formatted = item.GetElement() as FormattedElement;
                if (formatted != null)
                {
                    segments.Add(new TextSegment(formatted, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondary)
        {
            foreach (FlowItem item in secondaryElements)
            {
                FormattedElement formatted = item.GetElement() as FormattedElement;
                if (formatted != null)
                {
                    segments.Add(new TextSegment(formatted, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (FlowItem item in this)
        {
            FormattedElement formatted = item.GetElement() as FormattedElement;
            if (formatted != null)
            {
                segments.Add(new TextSegment(formatted, A_0, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextElement element = item.GetElement() as TextElement;
                if (element != null)
                {
                    segments.Add(element);
                }
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }

    /// <summary>
    /// Holds only side-list items, secondary before primary; the main run is not included.
    /// </summary>
    [SpecialName]
    internal ElementCollection Flatten()
    {
        ElementCollection collection = new ElementCollection();
        if (hasSecondary)
        {
            foreach (FlowItem item in secondaryElements)
            {
                collection.Add(item);
            }
        }
        if (hasPrimary)
        {
            foreach (FlowItem item in primaryElements)
            {
                collection.Add(item);
            }
        }
        return collection;
    }

    /// <summary>
    /// Without side lists this is just the base text. Otherwise all three lists are sorted together
    /// by position, their texts are concatenated, and a fixed suffix is appended.
    /// </summary>
    [SpecialName]
    internal override string GetText()
    {
        if (!(hasSecondary | hasPrimary))
        {
            return base.GetText();
        }
        ArrayList elements = new ArrayList();
        for (int i = 0; i < Count(); i++)
        {
            elements.Add(GetItem(i));
        }
        if (hasSecondary)
        {
            for (int i = 0; i < secondaryElements.Count(); i++)
            {
                elements.Add(secondaryElements.GetItem(i));
            }
        }
        if (hasPrimary)
        {
            for (int i = 0; i < primaryElements.Count(); i++)
            {
                elements.Add(primaryElements.GetItem(i));
            }
        }
        ListUtil.SortByPosition(elements);
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < elements.Count; i++)
        {
            text.Append(((LayoutElement)elements[i]).GetText());
        }
        text.Append(PdfNamedAction.b("", 16));
        return text.ToString();
    }

    [SpecialName]
    internal override FontStyle GetFontStyle()
    {
        if (fontStyle == FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// Falls back to the first secondary item, then the first primary item, when the main run is
    /// empty; a group with no items anywhere throws.
    /// </summary>
    [SpecialName]
    internal override PointF GetOffset()
    {
        if (Count() != 0)
        {
            return base.GetOffset();
        }
        if (hasSecondary)
        {
            return secondaryElements.GetItem(0).GetOffset();
        }
        if (hasPrimary)
        {
            return primaryElements.GetItem(0).GetOffset();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// A_0 is the target position of the main run's offset. The difference is applied to all three
    /// lists and to the cached bounds, so the group moves as one unit without recomputing its
    /// bounds. With base offset (10,20) and target (15,18), everything shifts by (5,-2).
    /// </summary>
    [SpecialName]
    internal override void Translate(PointF A_0)
    {
        // Both offset reads happen before Shift, so they see the position from before the move.
        PointF offset = new PointF(A_0.X - base.GetOffset().X, A_0.Y - base.GetOffset().Y);
        Shift(offset);
        if (hasSecondary)
        {
            secondaryElements.Shift(offset);
        }
        if (hasPrimary)
        {
            primaryElements.Shift(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    [SpecialName]
    internal bool HasSecondary()
    {
        return hasSecondary;
    }

    [SpecialName]
    internal bool HasPrimary()
    {
        return hasPrimary;
    }

    /// <summary>
    /// Sets the dominance threshold and the segment comparer once for all instances.
    /// </summary>
    static RunGroup()
    {
        DominantShare = 0.7f;
        segmentComparer = TextSegment.CreateComparer();
    }
}
