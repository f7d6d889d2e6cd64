/*
 * Groups a line's main text fragments with optional leading and trailing fragment lists, which
 * segmentation treats as superscript and subscript text. Construction and Absorb merge incoming
 * fragments, keeping a nested box's leading and trailing parts on their side, re-measure the
 * cached bounds and clear the cached font style so Style recomputes it on next read. WrapToWidth
 * turns the contents into TextSegments and Spans in comparer order, merges runs that continue one
 * another and adds gap text from TextSegment.Fit. Setting Origin shifts all three lists and the
 * cached bounds together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// The base list holds only the main fragments; leading and trailing are separate lists, so Count
/// and the indexer see only the main fragments.
/// </summary>
internal class InlineBox : FragmentList
{
    /// <summary>
    /// Re-measures after every add; with an empty list RecalculateBounds never runs and bounds
    /// keeps its default value.
    /// </summary>
    internal InlineBox(FragmentList fragments)
    {
        for (int i = 0; i < fragments.Count; i++)
        {
            this.Add(fragments[i]);
            RecalculateBounds();
        }
        // Undefined marks the font style cache stale, so the Style getter computes it on first
        // read.
        fontStyle = FontStyle.Undefined;
    }
    /// <summary>
    /// Takes the content out of each cell and calls Reset on the cell only after that content has
    /// been added.
    /// </summary>
    internal InlineBox(FragmentCollection cells)
    {
        foreach (ChildCell cell in cells)
        {
            this.Add(cell.Content);
            cell.Reset();
            RecalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }
    internal InlineBox(ArrayList arrayList) :
        base(arrayList)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }
    internal InlineBox(TextRun run) :
        base(run)
    {
        RecalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main fragments, then a frame around the whole box, then each side list with a
    /// frame in its own colour, trailing before leading.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        FramePainter.Draw(context, Bounds, FramePainter.BoxColor);
        if (hasTrailing)
        {
            trailing.Render(context);
            FramePainter.Draw(context, trailing.Bounds, FramePainter.TrailingColor);
        }
        if (hasLeading)
        {
            leading.Render(context);
            FramePainter.Draw(context, leading.Bounds, FramePainter.LeadingColor);
        }
    }
    /// <summary>
    /// Returns false and leaves the box untouched for fragment kinds it doesn't handle. The
    /// InlineBox test must come before the FragmentList test, since a box is also a FragmentList
    /// and the list branch would copy only its main cells, dropping its leading and trailing parts.
    /// </summary>
    internal override bool Absorb(IFragment fragment)
    {
        bool absorbed = true;
        if (fragment is TextRun || fragment is Span)
        {
            // The result of base.Absorb is not used; a TextRun or Span always counts as absorbed
            // here.
            base.Absorb(fragment);
        }
        else
        {
            InlineBox box = fragment as InlineBox;
            if (box != null)
            {
                for (int i = 0; i < box.Count; i++) { this.Add(box[i]); }
                if (box.hasTrailing)
                {
                    // Nested side fragments go through InsertTrailing and InsertLeading, so they
                    // stay on the same side in this box.
                    for (int i = 0; i < box.trailing.Count; i++) { InsertTrailing(box.trailing[i]); }
                }
                if (box.hasLeading)
                {
                    for (int i = 0; i < box.leading.Count; i++) { InsertLeading(box.leading[i]); }
                }
            }
            else
            {
                FragmentList list = fragment as FragmentList;
                if (list != null)
                {
                    foreach (ChildCell cell in list) { this.Add(cell.Content); }
                }
                else
                {
                    ElementGroup group = fragment as ElementGroup;
                    if (group != null)
                    {
                        foreach (ChildCell cell in group) { this.Add(cell.Content); }
                    }
                    else
                    {
                        absorbed = false;
                    }
                }
            }
        }
        // Only a successful merge re-measures and invalidates the style cache.
        if (absorbed)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return absorbed;
    }
    /// <summary>
    /// Adds to the leading list, created on first use. A nested InlineBox is flattened: its main,
    /// trailing and leading fragments all land in this leading list. Any other fragment type throws
    /// InvalidOperationException.
    /// </summary>
    internal void InsertLeading(IFragment fragment)
    {
        hasLeading = true;
        if (leading == null) { leading = new FragmentList(); }
        if (fragment is TextRun)
        {
            leading.Add(fragment);
        }
        else
        {
            InlineBox box = fragment as InlineBox;
            if (box == null) { throw new InvalidOperationException(); }
            for (int i = 0; i < box.Count; i++) { leading.Add(box[i]); }
            if (box.hasTrailing)
            {
                for (int i = 0; i < box.trailing.Count; i++) { leading.Add(box.trailing[i]); }
            }
            if (box.hasLeading)
            {
                for (int i = 0; i < box.leading.Count; i++) { leading.Add(box.leading[i]); }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Mirrors InsertLeading for the trailing list; every fragment of a nested box becomes a
    /// trailing fragment.
    /// </summary>
    internal void InsertTrailing(IFragment fragment)
    {
        hasTrailing = true;
        if (trailing == null) { trailing = new FragmentList(); }
        if (fragment is TextRun)
        {
            trailing.Add(fragment);
        }
        else
        {
            InlineBox box = fragment as InlineBox;
            if (box == null) { throw new InvalidOperationException(); }
            for (int i = 0; i < box.Count; i++) { trailing.Add(box[i]); }
            if (box.hasTrailing)
            {
                for (int i = 0; i < box.trailing.Count; i++) { trailing.Add(box.trailing[i]); }
            }
            if (box.hasLeading)
            {
                for (int i = 0; i < box.leading.Count; i++) { trailing.Add(box.leading[i]); }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Starts from RectangleHelper.Empty and grows it by the side lists: leading fragments can push
    /// the top up and the left and right edges out, trailing fragments the bottom down and the
    /// edges out. Example: Y 10, height 20 and a leading fragment with top 6 give height 24 at Y 6,
    /// bottom still 30.
    /// </summary>
    private void RecalculateBounds()
    {
        base.Measure();
        bounds = RectangleHelper.Empty();
        if (hasLeading)
        {
            for (int i = 0; i < leading.Count; i++)
            {
                if (bounds.Top > leading[i].Bounds.Top) { bounds.Height += bounds.Top - leading[i].Bounds.Top; bounds.Y = leading[i].Bounds.Y; }
                if (bounds.Left > leading[i].Bounds.Left) { bounds.Width += bounds.Left - leading[i].Bounds.Left; bounds.X = leading[i].Bounds.X; }
                if (bounds.Right < leading[i].Bounds.Right) { bounds.Width += leading[i].Bounds.Right - bounds.Right; }
            }
        }
        if (hasTrailing)
        {
            for (int i = 0; i < trailing.Count; i++)
            {
                if (bounds.Bottom < trailing[i].Bounds.Bottom) { bounds.Height += trailing[i].Bounds.Bottom - bounds.Bottom; }
                if (bounds.Left > trailing[i].Bounds.Left) { bounds.Width += bounds.Left - trailing[i].Bounds.Left; bounds.X = trailing[i].Bounds.X; }
                if (bounds.Right < trailing[i].Bounds.Right) { bounds.Width += trailing[i].Bounds.Right - bounds.Right; }
            }
        }
    }
    /// <summary>
    /// Sums each style's share of the main fragments' characters; a fragment whose Style carries
    /// several flags counts toward each. Every style over FontStyleShareThreshold is ORed in,
    /// otherwise the result is Mixed. Example: 8 bold italic characters and 2 regular give shares
    /// 0.8, 0.8, 0.2, so Bold | Italic. Side fragments are not counted.
    /// </summary>
    private void GetFontStyle()
    {
        float[] temp = new float[3];
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            if ((this[i].Style & FontStyle.Regular) == FontStyle.Regular)
            {
                temp[0] += this[i].Text.Length;
            }
            if ((this[i].Style & FontStyle.Bold) == FontStyle.Bold)
            {
                temp[1] += this[i].Text.Length;
            }
            if ((this[i].Style & FontStyle.Italic) == FontStyle.Italic)
            {
                temp[2] += this[i].Text.Length;
            }
            total += this[i].Text.Length;
        }
        // When total is zero the float division yields NaN, no threshold test succeeds, and the
        // style becomes Mixed.
        for (int j = 0; j < 3; j++)
        {
            temp[j] = temp[j] / total;
        }
        bool isFinded = false;
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            if (temp[index] > FontStyleShareThreshold)
            {
                switch (index)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        isFinded = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        isFinded = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        isFinded = true;
                        break;
                }
            }
        }
        if (!isFinded)
        {
            fontStyle = FontStyle.Mixed;
        }
    }
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }
    /// <summary>
    /// Returns segments and spans in comparer order. Segments that continue one another are merged
    /// into the last of the chain; gap text from TextSegment.Fit is added to the text, and count
    /// tracks those gap characters for CharCount.
    /// </summary>
    internal ArrayList WrapToWidth(bool isWholeWord, RecognitionMode mode, float startX, float maxWidth)
    {
        ArrayList retList = new ArrayList();
        if (IsEmpty) { return retList; }
        ArrayList segments = GetSegments(isWholeWord);
        StringBuilder baseStr = new StringBuilder(Count);
        TextSegment currentSegment = null;
        TextSegment previousSegment = null;
        int count = 0;
        float boundWidth = 0;

        for (int index = 0; index < segments.Count; index++)
        {
            TextSegment segment = segments[index] as TextSegment;
            if (segment == null)
            {
                Span span = segments[index] as Span;
                if (span != null)
                {
                    if (currentSegment != null)
                    {
                        baseStr.Append(currentSegment.Text);
                        if (mode == RecognitionMode.OpticalRecognition)
                        {
                            StringBuilder baseSpaceStr = new StringBuilder();
                            // The gap from the segment's right edge to the span's right edge, in
                            // units of segment height, becomes spaces: over 0.6 starts padding and
                            // a fractional part over 0.6 rounds up. Example: 2.7 gives floor 2
                            // plus one, three spaces; 1.3 gives one; 0.5 gives none.
                            double avgClearSpace = (span.Bounds.Right - currentSegment.Bounds.Right) / currentSegment.Height;
                            if (avgClearSpace > 0.6f)
                            {
                                int spaceCount = (int)Math.Floor(avgClearSpace);
                                if (avgClearSpace - spaceCount > 0.6f) { spaceCount++; }
                                for (int i = 0; i < spaceCount; i++) { baseSpaceStr.Append(' '); }
                            }
                            baseStr.Append(baseSpaceStr.ToString());
                        }
                        currentSegment.Text = baseStr.ToString();
                        currentSegment.CharCount = currentSegment.CharCount + count;
                        if (currentSegment.SuperscriptState != SuperscriptStateEnum.Regular && segment != null)
                        {
                            currentSegment.Extent = segment.Extent;
                        }
                        retList.Add(currentSegment);
                    }
                    // After a span the chain restarts with no predecessor and no pending text.
                    previousSegment = null;
                    currentSegment = null;
                    retList.Add(span);
                    baseStr.Length = 0;
                    count = 0;
                }
            }
            else
            {
                // Only the very first item gets lead text fitted from startX; if that item is a
                // span, none is added.
                if (index == 0)
                {
                    string leadText = segment.Fit(startX, maxWidth, ref boundWidth);
                    if (leadText.Length > 0) { segment.Text = string.Concat(leadText, segment.Text); }
                }
                if (currentSegment != null)
                {
                    baseStr.Append(currentSegment.Text);
                    // The gap is fitted from the right end of the pending segment.
                    string gapText = segment.Fit(currentSegment.Left + currentSegment.Size.Width, maxWidth, ref boundWidth);
                    count += gapText.Length;
                    if (gapText.Length > 0) { baseStr.Append(gapText); }
                    // While segments continue one another, the text stays in baseStr and the
                    // earlier segment is never added to the result. A super- or subscript segment
                    // being closed takes the Extent of the segment that follows it.
                    if (!segment.Continues(currentSegment))
                    {
                        currentSegment.Text = baseStr.ToString();
                        currentSegment.CharCount = currentSegment.CharCount + count;
                        baseStr.Length = 0;
                        count = 0;
                        if (currentSegment.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            currentSegment.Extent = segment.Extent;
                        }
                        retList.Add(currentSegment);
                    }
                }
            }
            // previousSegment trails one step behind, for the tail fit after the loop.
            if (currentSegment != null) { previousSegment = currentSegment; }
            currentSegment = segment;
        }

        // If the last item was a span, everything has already been flushed.
        if (currentSegment == null) { return retList; }
        // A chain still pending at the end is joined into the last segment as accumulated text,
        // fitted tail text, then its own text; an empty tail still adds one to CharCount.
        if (baseStr.Length != 0 && previousSegment != null)
        {
            string tailText = previousSegment.Fit(currentSegment.Left + currentSegment.Size.Width, maxWidth, ref boundWidth);
            if (tailText == "") { count++; }
            currentSegment.CharCount = currentSegment.CharCount + count;
            currentSegment.Text = string.Concat(baseStr.ToString(), tailText, currentSegment.Text);
        }
        retList.Add(currentSegment);
        return retList;
    }
    /// <summary>
    /// Leading runs become superscript segments, trailing runs subscript and main runs regular;
    /// spans pass through unchanged and other content is dropped. The comparer thus receives both
    /// TextSegment and Span items and sets the order WrapToWidth walks.
    /// </summary>
    private ArrayList GetSegments(bool isWholeWord)
    {
        ArrayList arrayList = new ArrayList();
        if (hasLeading)
        {
            foreach (ChildCell cell in leading)
            {
                TextRun run = cell.Content as TextRun;
                if (run != null)
                {
                    arrayList.Add(new TextSegment(run, isWholeWord, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing)
        {
            foreach (ChildCell cell in trailing)
            {
                TextRun run = cell.Content as TextRun;
                if (run != null)
                {
                    arrayList.Add(new TextSegment(run, isWholeWord, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ChildCell cell in this)
        {
            TextRun run = cell.Content as TextRun;
            if (run != null)
            {
                arrayList.Add(new TextSegment(run, isWholeWord, SuperscriptStateEnum.Regular));
            }
            else
            {
                Span span = cell.Content as Span;
                if (span != null)
                {
                    arrayList.Add(span);
                }
            }
        }
        arrayList.Sort(SegmentComparer);
        return arrayList;
    }
    /// <summary>
    /// Builds a new collection of the side cells only, trailing before leading; main fragments are
    /// left out.
    /// </summary>
    internal FragmentCollection Children
    {
        get
        {
            FragmentCollection children = new FragmentCollection();
            if (hasTrailing)
            {
                foreach (ChildCell cell in trailing) { children.Add(cell); }
            }
            if (hasLeading)
            {
                foreach (ChildCell cell in leading) { children.Add(cell); }
            }
            return children;
        }
    }
    /// <summary>
    /// With side fragments present, all three lists are merged and put in FragmentOrder order
    /// before concatenation, so side text appears where that ordering places it.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasTrailing | hasLeading))
            {
                return base.Text;
            }
            ArrayList fragments = new ArrayList();
            for (int i = 0; i < Count; i++) { fragments.Add(this[i]); }
            if (hasTrailing)
            {
                for (int i = 0; i < trailing.Count; i++) { fragments.Add(trailing[i]); }
            }
            if (hasLeading)
            {
                for (int i = 0; i < leading.Count; i++) { fragments.Add(leading[i]); }
            }
            FragmentOrder.Sort(fragments);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < fragments.Count; i++)
            {
                text.Append(((IFragment)fragments[i]).Text);
            }
            text.Append("");
            return text.ToString();
        }
    }
    /// <summary>
    /// Computed lazily while fontStyle is Undefined. InsertLeading and InsertTrailing don't reset
    /// it, which GetFontStyle doesn't need since it reads only main fragments.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined) { GetFontStyle(); }
            return fontStyle;
        }
    }
    /// <summary>
    /// Falls back to the first trailing, then first leading fragment when the main list is empty,
    /// and throws when there is nothing.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (Count != 0)
            {
                return base.Origin;
            }
            if (hasTrailing)
            {
                return trailing[0].Origin;
            }
            if (hasLeading)
            {
                return leading[0].Origin;
            }
            throw new InvalidOperationException();
        }
        set
        {
            // The offset comes from base.Origin, not the getter's fallbacks; all three lists and
            // the cached bounds shift by it, so no re-measure is needed. Example: base origin (10,
            // 5) set to (12, 8) moves everything by (2, 3).
            PointF offsetF = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Move(offsetF);
            if (hasTrailing)
            {
                trailing.Move(offsetF);
            }
            if (hasLeading)
            {
                leading.Move(offsetF);
            }
            bounds.X += offsetF.X; bounds.Y += offsetF.Y;
        }
    }
    internal bool HasTrailing
    {
        get
        {
            return hasTrailing;
        }
    }
    internal bool HasLeading
    {
        get
        {
            return hasLeading;
        }
    }

    /// <summary>
    /// A style counts only if its character share is strictly above this fraction.
    /// </summary>
    private static readonly float FontStyleShareThreshold = 0.7f;
    /// <summary>
    /// Shared by all instances; orders the mixed TextSegment and Span list built in GetSegments.
    /// </summary>
    private static readonly IComparer SegmentComparer = TextSegment.CreateComparer();
    /// <summary>
    /// Undefined means stale; reset on construction and by a successful Absorb.
    /// </summary>
    private FontStyle fontStyle;
    /// <summary>
    /// These flags guard leading and trailing, which stay null until the first insert.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    private FragmentList leading;
    private FragmentList trailing;
    /// <summary>
    /// Set by RecalculateBounds, shifted by the Origin setter and returned as-is by Bounds.
    /// </summary>
    private RectangleF bounds;
}
