/*
 * Groups layout elements into a single text run that keeps its main elements plus separate
 * superscript and subscript collections, and caches a bounding rectangle that is widened to cover
 * those extra collections. Elements enter through the constructors, AddElement, AddToSuperscript
 * or AddToSubscript, and each path recomputes the cached bounds through UpdateBounds. Every
 * constructor and every successful AddElement call resets the cached font style to Undefined, so
 * the Style getter recomputes it from character counts on its next read. SplitIntoLines sorts all
 * pieces into reading order and joins neighbouring segments into LineSegment lines, inserting
 * spacing text between them, with leaf elements kept as separate entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : ElementCollection
{
    /// <summary>
    /// A style must cover strictly more than this fraction of the run's characters before
    /// DetermineStyle assigns it.
    /// </summary>
    private static readonly float StyleThreshold = 0.7f;
    /// <summary>
    /// Shared comparer that orders LineSegment and leaf items in GetLineItems before SplitIntoLines
    /// walks them.
    /// </summary>
    private static readonly IComparer LineComparer = LineSegment.CreateComparer();

    /// <summary>
    /// The flags and their collections are set together by AddToSubscript and AddToSuperscript, and
    /// every reader checks the flag before touching the collection, which stays null until first
    /// use.
    /// </summary>
    private bool hasSubscript;
    private bool hasSuperscript;
    private ElementCollection subscriptElements;
    private ElementCollection superscriptElements;
    /// <summary>
    /// Cached rectangle returned by Bounds; it is rebuilt by UpdateBounds and shifted in place by
    /// Move.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; the Style getter fills it in lazily.
    /// </summary>
    private FontStyle fontStyle;

    internal TextRun(ElementCollection elements)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            ((ElementListBase)this).Add(elements.GetElement(i));
            // Bounds are recomputed after each element rather than once after the loop.
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(ItemList items)
    {
        foreach (ElementItem item in items)
        {
            ((ElementListBase)this).Add(item.Element);
            // Marks each consumed item so the source list can tell which elements now belong to
            // this run.
            item.MarkUsed();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextRun(ContainerElement element)
        : base((LayoutElement)element)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        ElementPainter.DrawBounds(context, Bounds, ElementPainter.RunPen);
        if (hasSuperscript)
        {
            superscriptElements.Draw(context);
            ElementPainter.DrawBounds(context, superscriptElements.Bounds, ElementPainter.SuperscriptPen);
        }
        if (hasSubscript)
        {
            subscriptElements.Draw(context);
            ElementPainter.DrawBounds(context, subscriptElements.Bounds, ElementPainter.SubscriptPen);
        }
    }

    /// <summary>
    /// Returns false, leaving the run and its cached style untouched, when the element is none of
    /// the handled kinds.
    /// </summary>
    internal override bool AddElement(LayoutElement element)
    {
        bool added = true;
        if (element is ContainerElement || element is LeafElement)
        {
            base.AddElement(element);
        }
        else
        {
            // The TextRun test must come before the ElementCollection test, because a TextRun is
            // itself an ElementCollection and would otherwise lose its superscript and subscript
            // parts.
            TextRun run = element as TextRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count; i++)
                {
                    ((ElementListBase)this).Add(run.GetElement(i));
                }
                // The other run's superscript and subscript pieces go through AddToSuperscript and
                // AddToSubscript, so they keep their role here instead of joining the main
                // elements.
                if (run.hasSuperscript)
                {
                    for (int i = 0; i < run.superscriptElements.Count; i++)
                    {
                        AddToSuperscript(run.superscriptElements.GetElement(i));
                    }
                }
                if (run.hasSubscript)
                {
                    for (int i = 0; i < run.subscriptElements.Count; i++)
                    {
                        AddToSubscript(run.subscriptElements.GetElement(i));
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    foreach (ElementItem item in collection)
                    {
                        ((ElementListBase)this).Add(item.Element);
                    }
                }
                else
                {
                    NodeList nodes = element as NodeList;
                    if (nodes != null)
                    {
                        foreach (ElementItem item in nodes)
                        {
                            ((ElementListBase)this).Add(item.Element);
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
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// A ContainerElement is stored as is; a TextRun is flattened, so its main, superscript and
    /// subscript elements all land in this run's subscript collection; any other type throws. The
    /// flag and collection are set before the type check, so they remain set even when it throws.
    /// </summary>
    internal void AddToSubscript(LayoutElement element)
    {
        hasSubscript = true;
        if (subscriptElements == null)
            subscriptElements = new ElementCollection();
        if (element is ContainerElement)
        {
            ((ElementListBase)subscriptElements).Add(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run == null)
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 14));
            for (int i = 0; i < run.Count; i++)
            {
                ((ElementListBase)subscriptElements).Add(run.GetElement(i));
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscriptElements.Count; i++)
                {
                    ((ElementListBase)subscriptElements).Add(run.superscriptElements.GetElement(i));
                }
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscriptElements.Count; i++)
                {
                    ((ElementListBase)subscriptElements).Add(run.subscriptElements.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddToSubscript: a ContainerElement is stored directly, a TextRun is flattened into
    /// the superscript collection, and any other type throws after the flag has already been set.
    /// </summary>
    internal void AddToSuperscript(LayoutElement element)
    {
        hasSuperscript = true;
        if (superscriptElements == null)
            superscriptElements = new ElementCollection();
        if (element is ContainerElement)
        {
            ((ElementListBase)superscriptElements).Add(element);
        }
        else
        {
            TextRun run = element as TextRun;
            if (run == null)
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
            for (int i = 0; i < run.Count; i++)
            {
                ((ElementListBase)superscriptElements).Add(run.GetElement(i));
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscriptElements.Count; i++)
                {
                    ((ElementListBase)superscriptElements).Add(run.superscriptElements.GetElement(i));
                }
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscriptElements.Count; i++)
                {
                    ((ElementListBase)superscriptElements).Add(run.subscriptElements.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle RectangleFactory.Create returns and grows it: subscript elements
    /// can extend its top, left and right edges, superscript elements its bottom, left and right
    /// edges. For example, with Y 10 and height 5, an element whose top is 7 makes height 8 and Y
    /// 7, so the bottom stays at 15.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        bounds = RectangleFactory.Create();
        if (hasSubscript)
        {
            for (int i = 0; i < subscriptElements.Count; i++)
            {
                RectangleF elementBounds = subscriptElements.GetElement(i).Bounds;
                if (bounds.Top > elementBounds.Top)
                {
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
        if (hasSuperscript)
        {
            for (int i = 0; i < superscriptElements.Count; i++)
            {
                RectangleF elementBounds = superscriptElements.GetElement(i).Bounds;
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
    /// Counts the characters carrying each flag, divides by the total, and ORs in every flag whose
    /// share is above the threshold. Flags can overlap, so two can pass: with 10 characters of
    /// which 8 are bold and 8 italic, both shares are 0.8 and the result is Bold | Italic. If
    /// nothing passes, the style becomes Mixed. With no text at all each share is NaN, no
    /// comparison succeeds, and the result is Mixed.
    /// </summary>
    private void DetermineStyle()
    {
        float[] lengths = new float[3];
        int totalLength = 0;
        for (int i = 0; i < Count; i++)
        {
            LayoutElement element = base.GetElement(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
                lengths[0] += element.Text.Length;
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
                lengths[1] += element.Text.Length;
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
                lengths[2] += element.Text.Length;
            totalLength += element.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            lengths[i] /= totalLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (lengths[i] > StyleThreshold)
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
            fontStyle = FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Walks the sorted items keeping the previous segment in current and its accumulated text in
    /// pending. Each new segment appends current's text and the computed gap to pending; when the
    /// new segment does not continue current, pending becomes current's text and current is
    /// emitted. A leaf element flushes any current segment, is emitted by itself, and clears the
    /// state.
    /// </summary>
    internal ArrayList SplitIntoLines(bool lineFlag, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
            return lines;
        ArrayList items = GetLineItems(lineFlag);
        StringBuilder pending = new StringBuilder(Count);
        LineSegment current = null;
        LineSegment previous = null;
        int insertedLength = 0;
        // Threaded by reference through every GetSpacing call, so whatever it accumulates carries
        // from one gap to the next across the whole run.
        float carry = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            LineSegment segment = items[index] as LineSegment;
            if (segment != null)
            {
                // Only the first sorted item gets leading spacing measured from lineStart; later
                // items get spacing measured from the previous segment's right edge.
                if (index == 0)
                {
                    string indent = segment.GetSpacing(lineStart, spaceWidth, ref carry);
                    if (indent.Length > 0)
                        segment.Text = indent + segment.Text;
                }
                if (current != null)
                {
                    pending.Append(current.Text);
                    string gap = segment.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref carry);
                    insertedLength += gap.Length;
                    if (gap.Length > 0)
                        pending.Append(gap);
                    // When the segment breaks the line, the gap already appended to pending
                    // becomes part of the emitted text.
                    if (!segment.Continues(current))
                    {
                        current.Text = pending.ToString();
                        current.InsertedLength += insertedLength;
                        pending.Length = 0;
                        insertedLength = 0;
                        // A segment that is not Regular takes the baseline of the following
                        // segment so it aligns with the surrounding line.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = segment.Baseline;
                        lines.Add(current);
                    }
                }
            }
            else
            {
                LeafElement leaf = items[index] as LeafElement;
                if (leaf != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.Text);
                        // Only in the default recognition mode is the gap before a leaf filled
                        // with spaces, one per space width, rounding up only when the fractional
                        // part is above 0.6. For example, a gap of 14 with width 5 gives 2.8 and
                        // three spaces, a gap of 12 gives 2.4 and two, and a gap of 2 gives 0.4
                        // and none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = leaf.Bounds.Right - current.TextBounds.Right;
                            float charWidth = current.SpaceWidth;
                            double ratio = gapWidth / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.Text = pending.ToString();
                        current.InsertedLength += insertedLength;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = segment.Baseline;
                        lines.Add(current);
                    }
                    previous = null;
                    current = null;
                    lines.Add(leaf);
                    pending.Length = 0;
                    insertedLength = 0;
                }
            }
            // current always becomes this item's segment, which is null for a leaf, so a leaf ends
            // any pending line.
            if (current != null)
                previous = current;
            current = segment;
        }
        if (current == null)
            return lines;
        // The final segment has not been emitted yet; if text is pending from earlier continuing
        // segments, that text and one more gap are prefixed to it.
        if (pending.Length != 0 && previous != null)
        {
            string gap = previous.GetSpacing(current.Left + current.Size.Width, spaceWidth, ref carry);
            // A gap equal to this fixed string adds one character to the inserted-length count.
            if (gap == PdfNamedAction.DecryptString("", 10))
                insertedLength++;
            current.InsertedLength += insertedLength;
            current.Text = pending.ToString() + gap + current.Text;
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Wraps each container from the subscript, superscript and main collections in a LineSegment
    /// with a SuperscriptStateEnum tag, the main ones tagged Regular, and keeps leaf elements from
    /// the main collection as they are. Leaves in the other two collections are left out.
    /// Everything is then sorted into one list with the shared comparer.
    /// </summary>
    private ArrayList GetLineItems(bool lineFlag)
    {
        ArrayList items = new ArrayList();
        if (hasSubscript)
        {
            foreach (ElementItem item in subscriptElements)
            {
                ContainerElement container = item.Element as ContainerElement;
                if (container != null)
                    items.Add(new LineSegment(container, lineFlag, SuperscriptStateEnum.Superscript));
            }
        }
        if (hasSuperscript)
        {
            foreach (ElementItem item in superscriptElements)
            {
                ContainerElement container = item.Element as ContainerElement;
                if (container != null)
                    items.Add(new LineSegment(container, lineFlag, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementItem item in this)
        {
            ContainerElement container = item.Element as ContainerElement;
            if (container != null)
            {
                items.Add(new LineSegment(container, lineFlag, SuperscriptStateEnum.Regular));
            }
            else
            {
                LeafElement leaf = item.Element as LeafElement;
                if (leaf != null)
                    items.Add(leaf);
            }
        }
        items.Sort(LineComparer);
        return items;
    }

    /// <summary>
    /// Returns only the superscript items followed by the subscript items; the main elements are
    /// not included.
    /// </summary>
    internal ItemList FlatElements
    {
        get
        {
            ItemList items = new ItemList();
            if (hasSuperscript)
            {
                foreach (ElementItem item in superscriptElements)
                {
                    items.Add(item);
                }
            }
            if (hasSubscript)
            {
                foreach (ElementItem item in subscriptElements)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }

    internal override string Text
    {
        get
        {
            // Without superscript or subscript pieces the base text is used; otherwise all three
            // groups are merged, sorted by LineBuilder.SortElements and concatenated, with a fixed
            // suffix appended.
            if (!(hasSuperscript || hasSubscript))
                return base.Text;
            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                elements.Add(base.GetElement(i));
            }
            if (hasSuperscript)
            {
                for (int i = 0; i < superscriptElements.Count; i++)
                {
                    elements.Add(superscriptElements.GetElement(i));
                }
            }
            if (hasSubscript)
            {
                for (int i = 0; i < subscriptElements.Count; i++)
                {
                    elements.Add(subscriptElements.GetElement(i));
                }
            }
            LineBuilder.SortElements(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                builder.Append(((LayoutElement)elements[i]).Text);
            }
            builder.Append(PdfNamedAction.DecryptString("", 5));
            return builder.ToString();
        }
    }

    internal new RectangleF ContentBounds
    {
        get { return base.ContentBounds; }
    }

    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
                DetermineStyle();
            return fontStyle;
        }
    }

    /// <summary>
    /// Falls back to the first superscript element, then the first subscript element, when the main
    /// collection is empty, and throws when all three are empty.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (Count != 0)
                return base.Location;
            if (hasSuperscript)
                return superscriptElements.GetElement(0).Location;
            if (hasSubscript)
                return subscriptElements.GetElement(0).Location;
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 17));
        }
    }

    /// <summary>
    /// The offset is measured from the main elements' location and applied equally to all three
    /// collections; the cached bounds are shifted by the same amount rather than rebuilt.
    /// </summary>
    internal override void Move(PointF location)
    {
        PointF offset = new PointF(location.X - base.Location.X, location.Y - base.Location.Y);
        Offset(offset);
        if (hasSuperscript)
            superscriptElements.Offset(offset);
        if (hasSubscript)
            subscriptElements.Offset(offset);
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool HasSuperscript
    {
        get { return hasSuperscript; }
    }

    internal bool HasSubscript
    {
        get { return hasSubscript; }
    }
}
