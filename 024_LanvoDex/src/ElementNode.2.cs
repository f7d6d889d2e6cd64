/*
 * Groups text elements and inline objects into a main group, plus two side groups of superscripts
 * and subscripts, and keeps one bounding rectangle that covers all three. The constructors and
 * TryAddElement fill the main group, while CollectLeftElements and CollectRightElements fill the
 * superscript and subscript groups; each change ends by recomputing the combined bounds through
 * UpdateNodeBounds. The dominant font style is cached and cleared to Undefined when elements are
 * added, then worked out again by the Style getter on next read. BuildLines turns all three groups
 * into sorted TextLine objects, merges lines that continue one another into joined text with gap
 * spaces, and splits the result wherever an inline object occurs.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

internal class ElementNode : ElementGroup
{
    /// <summary>
    /// Share of characters a style flag must exceed in ComputeStyle to count as dominant; the
    /// static constructor sets it to 0.7.
    /// </summary>
    private static readonly float styleThreshold;
    /// <summary>
    /// Orders the mixed list of TextLine and InlineObject items built by CollectLines before
    /// BuildLines walks it.
    /// </summary>
    private static readonly IComparer lineComparer;

    /// <summary>
    /// Cached result of ComputeStyle; Undefined means the cache is stale and the Style getter
    /// recomputes it.
    /// </summary>
    private FontStyle style;
    /// <summary>
    /// Set to true only by CollectRightElements and by no other code here; it guards every read of
    /// the subscripts group.
    /// </summary>
    private bool hasSubscripts;
    /// <summary>
    /// Set to true only by CollectLeftElements; it guards every read of the superscripts group.
    /// </summary>
    private bool hasSuperscripts;
    private ElementGroup superscripts;
    private ElementGroup subscripts;
    /// <summary>
    /// Combined rectangle of the main group and both side groups, so it can be larger than
    /// region.ToRectangle().
    /// </summary>
    private RectangleF bounds;

    static ElementNode()
    {
        styleThreshold = 0.7f;
        lineComparer = TextLine.CreateComparer();
    }

    /// <summary>
    /// Copies each element of the given group into the main group, recomputing bounds after every
    /// single add rather than once at the end.
    /// </summary>
    internal ElementNode(ElementGroup group)
    {
        for (int i = 0; i < group.Count(); i++)
        {
            Add(group.GetAt(i));
            UpdateNodeBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Each item's element is taken before Release is called on the item, so the element outlives
    /// its layout item.
    /// </summary>
    internal ElementNode(ElementList list)
    {
        foreach (LayoutItem item in list)
        {
            Add(item.GetElement());
            item.Release();
            UpdateNodeBounds();
        }
        style = FontStyle.Undefined;
    }

    internal ElementNode(ArrayList elements) : base(elements)
    {
        UpdateNodeBounds();
        style = FontStyle.Undefined;
    }

    internal ElementNode(TextElement element) : base((FlowElement)element)
    {
        UpdateNodeBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// The node outline is drawn with Bounds, which already includes both side groups; each side
    /// group is then rendered and outlined in its own colour.
    /// </summary>
    internal override void Render(DrawContext context)
    {
        base.Render(context);
        OutlineRenderer.Draw(context, Bounds, OutlineRenderer.ElementColor);
        if (hasSubscripts)
        {
            subscripts.Render(context);
            OutlineRenderer.Draw(context, subscripts.Bounds, OutlineRenderer.SubscriptColor);
        }
        if (hasSuperscripts)
        {
            superscripts.Render(context);
            OutlineRenderer.Draw(context, superscripts.Bounds, OutlineRenderer.SuperscriptColor);
        }
    }

    /// <summary>
    /// Text elements and inline objects go to the base group. A nested ElementNode is flattened:
    /// its main items join this main group, its subscripts go through CollectRightElements and its
    /// superscripts through CollectLeftElements. Plain groups and tables give up their items'
    /// elements. Any other type is refused: false is returned and neither bounds nor the cached
    /// style change.
    /// </summary>
    internal override bool TryAddElement(FlowElement element)
    {
        bool added = true;
        if (element is TextElement || element is InlineObject)
        {
            base.TryAddElement(element);
        }
        else
        {
            ElementNode node = element as ElementNode;
            if (node != null)
            {
                for (int i = 0; i < node.Count(); i++)
                {
                    Add(node.GetAt(i));
                }
                if (node.hasSubscripts)
                {
                    for (int i = 0; i < node.subscripts.Count(); i++)
                    {
                        CollectRightElements(node.subscripts.GetAt(i));
                    }
                }
                if (node.hasSuperscripts)
                {
                    for (int i = 0; i < node.superscripts.Count(); i++)
                    {
                        CollectLeftElements(node.superscripts.GetAt(i));
                    }
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (LayoutItem item in group)
                    {
                        Add(item.GetElement());
                    }
                }
                else
                {
                    TableLayout table = element as TableLayout;
                    if (table != null)
                    {
                        foreach (LayoutItem item in table)
                        {
                            Add(item.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Bounds and the style cache are refreshed only after a successful add, so a refused
        // element leaves the node exactly as it was.
        if (added)
        {
            UpdateNodeBounds();
            style = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the superscript group, creating it on first use. A TextElement is added as is; an
    /// ElementNode contributes its main, subscript and superscript elements all to this superscript
    /// group, so their sub/super split is lost. Any other type raises InvalidOperationException.
    /// </summary>
    internal void CollectLeftElements(FlowElement element)
    {
        hasSuperscripts = true;
        if (superscripts == null)
        {
            superscripts = new ElementGroup();
        }
        if (element is TextElement)
        {
            superscripts.Add(element);
        }
        else if (element is ElementNode)
        {
            ElementNode node = (ElementNode)element;
            for (int i = 0; i < node.Count(); i++)
            {
                superscripts.Add(node.GetAt(i));
            }
            if (node.hasSubscripts)
            {
                for (int i = 0; i < node.subscripts.Count(); i++)
                {
                    superscripts.Add(node.subscripts.GetAt(i));
                }
            }
            if (node.hasSuperscripts)
            {
                for (int i = 0; i < node.superscripts.Count(); i++)
                {
                    superscripts.Add(node.superscripts.GetAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(Pdf3DRendermode.DecodeString("", 11));
        }
        UpdateNodeBounds();
    }

    /// <summary>
    /// Mirror of CollectLeftElements for the subscript group: a nested node's main, subscript and
    /// superscript elements all end up as subscripts here.
    /// </summary>
    internal void CollectRightElements(FlowElement element)
    {
        hasSubscripts = true;
        if (subscripts == null)
        {
            subscripts = new ElementGroup();
        }
        if (element is TextElement)
        {
            subscripts.Add(element);
        }
        else if (element is ElementNode)
        {
            ElementNode node = (ElementNode)element;
            for (int i = 0; i < node.Count(); i++)
            {
                subscripts.Add(node.GetAt(i));
            }
            if (node.hasSubscripts)
            {
                for (int i = 0; i < node.subscripts.Count(); i++)
                {
                    subscripts.Add(node.subscripts.GetAt(i));
                }
            }
            if (node.hasSuperscripts)
            {
                for (int i = 0; i < node.superscripts.Count(); i++)
                {
                    subscripts.Add(node.superscripts.GetAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(Pdf3DRendermode.DecodeString("", 17));
        }
        UpdateNodeBounds();
    }

    /// <summary>
    /// Starts from the main group's region and grows it to take in the side groups. Superscripts
    /// can extend it upward, left and right but not downward; subscripts can extend it downward,
    /// left and right but not upward.
    /// </summary>
    private void UpdateNodeBounds()
    {
        base.UpdateBounds();
        bounds = region.ToRectangle();
        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.Count(); i++)
            {
                RectangleF itemBounds = superscripts.GetAt(i).Bounds;
                if (bounds.Top > itemBounds.Top)
                {
                    // Height grows by the old Top minus the item's Top before Y moves, which keeps
                    // Bottom fixed. For example, bounds Y=20, H=10 and a superscript at Y=15 give
                    // H=15 and Y=15, with Bottom still at 30.
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    // Widening by the left overhang before moving X keeps Right in place; e.g.
                    // X=10, W=50 and an item at X=4 give W=56 and X=4.
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    // Only Width changes here because X stays put; e.g. Right=60 and an item
                    // Right=70 give W+10.
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts)
        {
            for (int i = 0; i < subscripts.Count(); i++)
            {
                RectangleF itemBounds = subscripts.GetAt(i).Bounds;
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
    /// Counts characters per flag over the main group only, with side groups ignored. An element
    /// carrying several flags adds its length to each of them, so more than one share can pass the
    /// threshold. Example: 8 bold and 2 regular characters give shares 0.8 and 0.2, so only Bold is
    /// ORed in. When no share exceeds 0.7, the style becomes Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < Count(); i++)
        {
            if ((GetAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += GetAt(i).Text.Length;
            }
            if ((GetAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += GetAt(i).Text.Length;
            }
            if ((GetAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += GetAt(i).Text.Length;
            }
            total += GetAt(i).Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool matched = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > styleThreshold)
            {
                switch (i)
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
    /// Returns the cached combined rectangle, not the base group's bounds.
    /// </summary>
    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Produces an ordered list of TextLine and InlineObject items. The current line collects text
    /// in pending together with gap text toward the next line, and it is written out when the next
    /// line does not continue it or when an inline object interrupts it. The same carry value is
    /// passed by reference to every GetGapText call, so whatever it accumulates flows from one gap
    /// to the next. An empty node yields an empty list.
    /// </summary>
    internal ArrayList BuildLines(bool preserveSpacing, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
        {
            return lines;
        }
        ArrayList items = CollectLines(preserveSpacing);
        StringBuilder pending = new StringBuilder(Count());
        TextLine current = null;
        TextLine previous = null;
        int addedSpaces = 0;
        float carry = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextLine line = items[index] as TextLine;
            if (line == null)
            {
                InlineObject inline = items[index] as InlineObject;
                if (inline != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // Padding is added only in the default recognition mode. It is the gap
                        // from the line's right edge to the inline's right edge divided by the
                        // average character width. The count is the whole part, plus one when the
                        // fractional part exceeds 0.6, and nothing is added when the ratio is at
                        // or below 0.6. Example: gap 27 and width 10 give ratio 2.7 and 3 spaces,
                        // while gap 25 gives 2.5 and 2 spaces.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            RectangleF inlineBounds = inline.Bounds;
                            float gap = inlineBounds.Right - current.GetBounds().Right;
                            float charWidth = current.GetAverageCharWidth();
                            double ratio = gap / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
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
                            current.SetBaseline(line.GetBaseline());
                        }
                        lines.Add(current);
                    }
                    // An inline object always ends the current run: it is added after the flushed
                    // line, and the merge state is cleared so the next text line starts fresh.
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    pending.Length = 0;
                    addedSpaces = 0;
                }
            }
            else
            {
                // Only the very first item gets leading gap text, measured from lineStart to where
                // that line begins.
                if (index == 0)
                {
                    string leading = line.GetGapText(lineStart, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        line.SetText(leading + line.GetText());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // The gap is measured from the current line's right edge (left plus width) to
                    // the next line, and its length is added to addedSpaces so the space count can
                    // be adjusted when the run is written out.
                    string gapText = line.GetGapText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref carry);
                    addedSpaces += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        pending.Append(gapText);
                    }
                    // When the next line does not continue the current one, the accumulated text
                    // replaces the current line's text and the line is emitted; otherwise pending
                    // keeps growing across iterations.
                    if (!line.Continues(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
                        pending.Length = 0;
                        addedSpaces = 0;
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(line.GetBaseline());
                        }
                        lines.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = line;
        }
        // A null current here means the last item was an inline object, which was already emitted.
        if (current == null)
        {
            return lines;
        }
        // A run still pending at the end is prefixed to the last line's own text, with gap text in
        // between. A gap equal to the decoded constant adds one more to the space count.
        if (pending.Length != 0 && previous != null)
        {
            string gapText = previous.GetGapText(current.GetLeft() + current.GetSize().Width, spaceWidth, ref carry);
            if (gapText == Pdf3DRendermode.DecodeString("", 13))
            {
                addedSpaces++;
            }
            current.SetSpaceCount(current.GetSpaceCount() + addedSpaces);
            current.SetText(pending.ToString() + gapText + current.GetText());
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Superscript lines are added first, then subscripts, then the main text and inline objects,
    /// each tagged with its state. The final sort with lineComparer sets the order BuildLines sees,
    /// so insertion order does not matter. Main items that are neither text nor inline, and side
    /// items that are not text, are skipped.
    /// </summary>
    private ArrayList CollectLines(bool preserveSpacing)
    {
        ArrayList lines = new ArrayList();
        if (hasSuperscripts)
        {
            foreach (LayoutItem item in superscripts)
            {
                TextElement text = item.GetElement() as TextElement;
                if (text != null)
                {
                    lines.Add(new TextLine(text, preserveSpacing, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts)
        {
            foreach (LayoutItem item in subscripts)
            {
                TextElement text = item.GetElement() as TextElement;
                if (text != null)
                {
                    lines.Add(new TextLine(text, preserveSpacing, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (LayoutItem item in this)
        {
            TextElement text = item.GetElement() as TextElement;
            if (text != null)
            {
                lines.Add(new TextLine(text, preserveSpacing, SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineObject inline = item.GetElement() as InlineObject;
                if (inline != null)
                {
                    lines.Add(inline);
                }
            }
        }
        lines.Sort(lineComparer);
        return lines;
    }

    /// <summary>
    /// A new list on each read holding only side-group items, subscripts first and superscripts
    /// after; the main group's items are not included.
    /// </summary>
    internal ElementList Children
    {
        get
        {
            ElementList list = new ElementList();
            if (hasSubscripts)
            {
                foreach (LayoutItem item in subscripts)
                {
                    list.Add(item);
                }
            }
            if (hasSuperscripts)
            {
                foreach (LayoutItem item in superscripts)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Without side groups this is the base text. Otherwise main, subscript and superscript
    /// elements are pooled, put in order by ElementSorter, concatenated, and followed by a decoded
    /// constant.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasSubscripts | hasSuperscripts))
            {
                return base.Text;
            }
            ArrayList all = new ArrayList();
            for (int i = 0; i < Count(); i++)
            {
                all.Add(GetAt(i));
            }
            if (hasSubscripts)
            {
                for (int i = 0; i < subscripts.Count(); i++)
                {
                    all.Add(subscripts.GetAt(i));
                }
            }
            if (hasSuperscripts)
            {
                for (int i = 0; i < superscripts.Count(); i++)
                {
                    all.Add(superscripts.GetAt(i));
                }
            }
            ElementSorter.Sort(all);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < all.Count; i++)
            {
                builder.Append(((FlowElement)all[i]).Text);
            }
            builder.Append(Pdf3DRendermode.DecodeString("", 11));
            return builder.ToString();
        }
    }

    /// <summary>
    /// Computed lazily, so the first read after a change pays for ComputeStyle and later reads
    /// reuse the cached value.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    /// <summary>
    /// The getter prefers the main group's origin, then falls back to the first subscript, then the
    /// first superscript, and throws when all three are empty.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (Count() != 0)
            {
                return base.Origin;
            }
            if (hasSubscripts)
            {
                return subscripts.GetAt(0).Origin;
            }
            if (hasSuperscripts)
            {
                return superscripts.GetAt(0).Origin;
            }
            throw new InvalidOperationException(Pdf3DRendermode.DecodeString("", 6));
        }
        set
        {
            // The delta comes from the main group's origin, and all three groups move by that same
            // amount so their relative layout is kept.
            PointF delta = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Offset(delta);
            if (hasSubscripts)
            {
                subscripts.Offset(delta);
            }
            if (hasSuperscripts)
            {
                superscripts.Offset(delta);
            }
            // The cached bounds are shifted by the same delta instead of being recomputed, so
            // their size stays the same.
            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    /// <summary>
    /// Returns the subscript flag unchanged.
    /// </summary>
    internal bool HasLeadingSpace
    {
        get { return hasSubscripts; }
    }

    /// <summary>
    /// Returns the superscript flag unchanged.
    /// </summary>
    internal bool HasTrailingSpace
    {
        get { return hasSuperscripts; }
    }
}
