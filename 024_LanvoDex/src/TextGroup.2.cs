/*
 * Groups layout elements that form one run of text: a main list of path elements and container
 * markers, plus optional leading and trailing side lists. Elements enter through the constructors
 * or Add, which flattens nested groups, segment lists and element groups into single elements.
 * InsertLeading and AddTrailing fill the side lists. Most changes end in UpdateBounds, which
 * refreshes the cached rectangle that Bounds returns. Recognize sorts every fragment and merges
 * neighbours into words, placing gap text between them and spaces before markers, while Style
 * works out a dominant font style lazily and caches it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextGroup : SegmentList2
{
    /// <summary>
    /// Share of the group's characters, between 0 and 1, that one style must exceed for
    /// ComputeFontStyle to report that style.
    /// </summary>
    private static float wrapRatio;
    /// <summary>
    /// Comparer obtained from WordFragment.FitText(); CollectFragments uses it to sort fragments,
    /// so the order Recognize sees comes from this comparer and not from insertion order.
    /// </summary>
    private static IComparer sortComparer;

    /// <summary>
    /// Set by InsertLeading and AddTrailing and never cleared; every member reads the side lists
    /// only when the matching flag is true.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private SegmentList2 leadingElements;
    private SegmentList2 trailingElements;
    /// <summary>
    /// Cached rectangle returned by Bounds(); it is rebuilt in UpdateBounds and shifted in
    /// SetLocation, and is separate from the base rectangle that ContentBounds returns.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// FontStyle.Undefined marks the cache as stale; Style() then recomputes it.
    /// </summary>
    private FontStyle fontStyle;

    static TextGroup()
    {
        wrapRatio = 0.7f;
        sortComparer = WordFragment.FitText();
    }

    internal TextGroup(SegmentList2 list)
    {
        for (int i = 0; i < list.CountPoints(); i++)
        {
            // Goes through the overridden Add, so nested groups and lists in the source are
            // flattened and not stored whole.
            Add(list.GetItem(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextGroup(ElementCollection2 nodes)
    {
        foreach (ChildNode node in nodes)
        {
            Add(node.GetElement());
            // Each node is released once its element has been copied into this group.
            node.Release();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextGroup(ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextGroup(PathElement path)
        : base((LayoutElement)path)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal override void Render(ElementContainer container)
    {
        base.RenderElements(container);
        RenderHelper.Draw(container, Bounds(), RenderHelper.FontPrimary);
        if (hasTrailing)
        {
            trailingElements.Render(container);
            RenderHelper.Draw(container, trailingElements.Bounds(), RenderHelper.FontTrailing);
        }
        if (hasLeading)
        {
            leadingElements.Render(container);
            RenderHelper.Draw(container, leadingElements.Bounds(), RenderHelper.FontLeading);
        }
    }

    internal override bool Add(LayoutElement element)
    {
        bool added = true;
        // Paths and markers are the only kinds stored directly; every other accepted type is
        // broken down into these by recursion.
        if (element is PathElement || element is ContainerMarker)
        {
            base.Add(element);
        }
        else
        {
            // This test must come before the SegmentList2 test: every TextGroup is a SegmentList2,
            // and the general branch would not send the source's side-list elements to AddTrailing
            // and InsertLeading.
            TextGroup group = element as TextGroup;
            if (group != null)
            {
                for (int i = 0; i < group.CountPoints(); i++)
                {
                    Add(group.GetItem(i));
                }
                if (group.hasTrailing)
                {
                    for (int i = 0; i < group.trailingElements.CountPoints(); i++)
                    {
                        AddTrailing(group.trailingElements.GetItem(i));
                    }
                }
                if (group.hasLeading)
                {
                    for (int i = 0; i < group.leadingElements.CountPoints(); i++)
                    {
                        InsertLeading(group.leadingElements.GetItem(i));
                    }
                }
            }
            else
            {
                SegmentList2 list = element as SegmentList2;
                if (list != null)
                {
                    foreach (ChildNode node in list)
                    {
                        Add(node.GetElement());
                    }
                }
                else
                {
                    ElementGroup elementGroup = element as ElementGroup;
                    if (elementGroup != null)
                    {
                        foreach (ChildNode node in elementGroup)
                        {
                            Add(node.GetElement());
                        }
                    }
                    else
                    {
                        // Any other element type is rejected, and the group's bounds and cached
                        // style stay as they were.
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            UpdateBounds();
            // The group's text has changed, so the cached style is marked stale.
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the leading side list, which CollectFragments turns into superscript fragments. Only
    /// PathElement and TextGroup are accepted; any other type throws InvalidOperationException.
    /// </summary>
    internal void InsertLeading(LayoutElement element)
    {
        hasLeading = true;
        if (leadingElements == null)
        {
            leadingElements = new SegmentList2();
        }
        if (element is PathElement)
        {
            leadingElements.Add(element);
        }
        else if (element is TextGroup)
        {
            // A nested group is flattened completely: its main, trailing and leading elements all
            // land in this leading list, so their own roles are lost.
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.CountPoints(); i++)
            {
                leadingElements.Add(group.GetItem(i));
            }
            if (group.hasTrailing)
            {
                for (int i = 0; i < group.trailingElements.CountPoints(); i++)
                {
                    leadingElements.Add(group.trailingElements.GetItem(i));
                }
            }
            if (group.hasLeading)
            {
                for (int i = 0; i < group.leadingElements.CountPoints(); i++)
                {
                    leadingElements.Add(group.leadingElements.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors InsertLeading for the trailing side list, which CollectFragments turns into
    /// subscript fragments; a nested group's main, trailing and leading elements all become
    /// trailing here.
    /// </summary>
    internal void AddTrailing(LayoutElement element)
    {
        hasTrailing = true;
        if (trailingElements == null)
        {
            trailingElements = new SegmentList2();
        }
        if (element is PathElement)
        {
            trailingElements.Add(element);
        }
        else if (element is TextGroup)
        {
            TextGroup group = (TextGroup)element;
            for (int i = 0; i < group.CountPoints(); i++)
            {
                trailingElements.Add(group.GetItem(i));
            }
            if (group.hasTrailing)
            {
                for (int i = 0; i < group.trailingElements.CountPoints(); i++)
                {
                    trailingElements.Add(group.trailingElements.GetItem(i));
                }
            }
            if (group.hasLeading)
            {
                for (int i = 0; i < group.leadingElements.CountPoints(); i++)
                {
                    trailingElements.Add(group.leadingElements.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Recalculates the base bounds, then rebuilds the cached rectangle from an empty start,
    /// widening it by the side lists. Leading elements can move its top, left and right edges but
    /// never its bottom, and trailing elements can move its bottom, left and right edges but never
    /// its top. Example: cached Left 10, Width 20 (Right 30) and an element spanning 5 to 40 give
    /// Width 25 with X 5, then Width 35, so Right is 40.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        bounds = GeometryUtil.CreateEmptyBounds();
        if (hasLeading)
        {
            for (int i = 0; i < leadingElements.CountPoints(); i++)
            {
                RectangleF element = leadingElements.GetItem(i).Bounds();
                if (bounds.Top > element.Top)
                {
                    bounds.Height += (bounds.Top - element.Top);
                    // The height is grown before Y moves down to the element's top, so the bottom
                    // edge stays where it was.
                    bounds.Y = element.Y;
                }
                if (bounds.Left > element.Left)
                {
                    bounds.Width += (bounds.Left - element.Left);
                    bounds.X = element.X;
                }
                if (bounds.Right < element.Right)
                {
                    bounds.Width += (element.Right - bounds.Right);
                }
            }
        }
        if (hasTrailing)
        {
            for (int i = 0; i < trailingElements.CountPoints(); i++)
            {
                RectangleF element = trailingElements.GetItem(i).Bounds();
                if (bounds.Bottom < element.Bottom)
                {
                    bounds.Height += (element.Bottom - bounds.Bottom);
                }
                if (bounds.Left > element.Left)
                {
                    bounds.Width += (bounds.Left - element.Left);
                    bounds.X = element.X;
                }
                if (bounds.Right < element.Right)
                {
                    bounds.Width += (element.Right - bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Adds up text lengths by style flag, so an element that is both bold and italic counts toward
    /// both. Each total is divided by the group's character count, and every share above wrapRatio
    /// ORs in its flag. Example: 8 bold characters out of 10 give 0.8, so Bold is set; 6 out of 10
    /// give 0.6, so no flag is set and the result is Mixed. With no text, 0/0 gives NaN for every
    /// share, no comparison passes, and the result is Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] lengths = new float[3];
        int total = 0;
        for (int i = 0; i < CountPoints(); i++)
        {
            LayoutElement element = GetItem(i);
            if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                lengths[0] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                lengths[1] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                lengths[2] += element.Text().Length;
            }
            total += element.Text().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            lengths[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (lengths[i] > wrapRatio)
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

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Turns the group into a list of word fragments and container markers. pending collects the
    /// merged text of the current word, pendingCount counts the gap characters inserted into it,
    /// and position is a running value that every FitText call shares by reference.
    /// </summary>
    internal ArrayList Recognize(bool option, RecognitionMode mode, float startX, float limit)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList fragments = CollectFragments(option);
        StringBuilder pending = new StringBuilder(CountPoints());
        WordFragment current = null;
        WordFragment previous = null;
        int pendingCount = 0;
        float position = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            WordFragment fragment = fragments[index] as WordFragment;
            if (fragment != null)
            {
                if (index == 0)
                {
                    // Only the first fragment gets text that fills the space from startX to its
                    // own start, and that text is put in front of it.
                    string prefix = fragment.FitText(startX, limit, ref position);
                    if (prefix.Length > 0)
                    {
                        fragment.FitText(string.Concat(prefix, fragment.GetText()));
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // The gap is measured from the right edge of current's text; its length later
                    // moves the finished word's character offset.
                    string gap = fragment.FitText(current.GetX() + current.GetTextBounds().Width, limit, ref position);
                    pendingCount += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    // When the fragment does not join current, current closes the word: it takes
                    // all text collected since the last break, its offset moves by the inserted
                    // gap count, and both counters reset. If it returns true, the text stays in
                    // pending and the next fragment takes over as current.
                    if (!fragment.FitText((object)current))
                    {
                        current.FitText(pending.ToString());
                        current.FitText(current.GetCharOffset() + pendingCount);
                        pending.Length = 0;
                        pendingCount = 0;
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.FitText(fragment.GetContent());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                ContainerMarker marker = fragments[index] as ContainerMarker;
                if (marker != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // Measures in space widths the distance from the end of current's text
                            // to the marker's right edge. Spaces are added only past 0.6, and a
                            // fraction over 0.6 rounds up. Examples: 2.7 gives 3 spaces, 2.5 gives
                            // 2, and 0.5 gives none.
                            double spaceCount = (marker.Bounds().Right - current.GetTextBounds().Right) / current.GetSpaceWidth();
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                int count = (spaceCount - whole > 0.6f) ? (whole + 1) : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.FitText(pending.ToString());
                        current.FitText(current.GetCharOffset() + pendingCount);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.FitText(fragment.GetContent());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(marker);
                    pending.Length = 0;
                    pendingCount = 0;
                }
            }
            // previous keeps the fragment before current, which the tail step after the loop
            // needs.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        if (current != null)
        {
            // Leftover pending text from merged fragments goes in front of the last fragment, with
            // a tail string measured from previous. One specific tail value adds one more to the
            // offset count.
            if (pending.Length != 0 && previous != null)
            {
                string tail = previous.FitText(current.GetX() + current.GetTextSize().Width, limit, ref position);
                if (tail == LanvoDex.Actions.PdfNamedAction.b("", 2))
                {
                    pendingCount++;
                }
                current.FitText(current.GetCharOffset() + pendingCount);
                current.FitText(string.Concat(pending.ToString(), tail, current.GetText()));
            }
            // The last open fragment is always emitted, even when nothing was merged into it.
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Builds the unsorted list in this order: leading paths as superscript, trailing paths as
    /// subscript, then main paths as regular fragments and markers. Markers are taken from the main
    /// list only, and non-path items in the side lists are skipped.
    /// </summary>
    private ArrayList CollectFragments(bool option)
    {
        ArrayList fragments = new ArrayList();
        if (hasLeading)
        {
            foreach (ChildNode node in leadingElements)
            {
                PathElement path = node.GetElement() as PathElement;
                if (path != null)
                {
                    fragments.Add(new WordFragment(path, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing)
        {
            foreach (ChildNode node in trailingElements)
            {
                PathElement path = node.GetElement() as PathElement;
                if (path != null)
                {
                    fragments.Add(new WordFragment(path, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ChildNode node in this)
        {
            PathElement path = node.GetElement() as PathElement;
            if (path != null)
            {
                fragments.Add(new WordFragment(path, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                ContainerMarker marker = node.GetElement() as ContainerMarker;
                if (marker != null)
                {
                    fragments.Add(marker);
                }
            }
        }
        fragments.Sort(sortComparer);
        return fragments;
    }

    /// <summary>
    /// Returns the side-list nodes only, trailing before leading; the main elements are not
    /// included.
    /// </summary>
    internal ElementCollection2 Elements()
    {
        ElementCollection2 nodes = new ElementCollection2();
        if (hasTrailing)
        {
            foreach (ChildNode node in trailingElements)
            {
                nodes.Add(node);
            }
        }
        if (hasLeading)
        {
            foreach (ChildNode node in leadingElements)
            {
                nodes.Add(node);
            }
        }
        return nodes;
    }

    internal override string Text()
    {
        // Without side lists the base text is used as is, with no sorting and no suffix.
        if (!(hasTrailing || hasLeading))
        {
            return base.Text();
        }
        ArrayList elements = new ArrayList();
        for (int i = 0; i < CountPoints(); i++)
        {
            elements.Add(GetItem(i));
        }
        if (hasTrailing)
        {
            for (int i = 0; i < trailingElements.CountPoints(); i++)
            {
                elements.Add(trailingElements.GetItem(i));
            }
        }
        if (hasLeading)
        {
            for (int i = 0; i < leadingElements.CountPoints(); i++)
            {
                elements.Add(leadingElements.GetItem(i));
            }
        }
        // Main and side elements are interleaved by position, so superscript and subscript text
        // ends up next to the characters near it.
        ListUtil.SortByPosition(elements);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < elements.Count; i++)
        {
            builder.Append(((LayoutElement)elements[i]).Text());
        }
        // A fixed suffix is appended only on this path, not on the base-text path above.
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
        return builder.ToString();
    }

    internal RectangleF ContentBounds()
    {
        // Base-list bounds alone, unlike Bounds(), which also covers the side lists.
        return GetBounds();
    }

    internal override FontStyle Style()
    {
        // The style is computed at most once between changes, because Add resets it to Undefined.
        if (fontStyle == FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// Uses the first point of the main list. When that list is empty, it falls back to the first
    /// trailing element, then the first leading element, and throws if there are none.
    /// </summary>
    internal override PointF Location()
    {
        if (CountPoints() != 0)
        {
            return base.GetFirstPoint();
        }
        if (hasTrailing)
        {
            return trailingElements.GetItem(0).GetFirstPoint();
        }
        if (hasLeading)
        {
            return leadingElements.GetItem(0).GetFirstPoint();
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    internal override void SetLocation(PointF location)
    {
        // The shift comes from the main list's first point. Example: first point (10,20) moved to
        // (15,18) gives an offset of (5,-2), which is then applied to the main list and both side
        // lists.
        PointF offset = new PointF(location.X - base.GetFirstPoint().X, location.Y - base.GetFirstPoint().Y);
        OffsetAll(offset);
        if (hasTrailing)
        {
            trailingElements.OffsetAll(offset);
        }
        if (hasLeading)
        {
            leadingElements.OffsetAll(offset);
        }
        // The cached rectangle is shifted by the same offset instead of being rebuilt through
        // UpdateBounds.
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool HasTrailing()
    {
        return hasTrailing;
    }

    internal bool HasLeading()
    {
        return hasLeading;
    }
}
