/*
 * Groups layout elements into one block of text, with two optional side lists: leading elements
 * become superscript runs and trailing elements become subscript runs when segments are built.
 * Every way of adding content recomputes a cached bounding rectangle that covers the main elements
 * and stretches to take in the side lists. Adding to the main list also resets the cached font
 * style, which Style recomputes lazily from character shares. BuildSegments gathers runs from all
 * three lists, sorts them, then merges neighbouring runs that match, inserting gap text between
 * them and emitting LayoutBox items as separators. Text, StartPoint and Render likewise combine
 * the main list with both side lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementList
{
    /// <summary>
    /// A style must cover strictly more than this share of the block's characters before
    /// ComputeStyle marks the block with it; with 100 characters, 71 bold characters qualify and 70
    /// do not.
    /// </summary>
    private static readonly float emphasisRatio = 0.7f;
    /// <summary>
    /// One comparer shared by all blocks, used by CollectRuns to order the mixed list of TextRun
    /// and LayoutBox items.
    /// </summary>
    private static readonly IComparer segmentComparer = TextRun.CreateComparer();

    /// <summary>
    /// Set by AddToLeading and never cleared here; it guards every access to leadingElements, which
    /// stays null until the first leading add.
    /// </summary>
    private bool hasLeading;
    /// <summary>
    /// Set by AddToTrailing and never cleared here; it guards every access to trailingElements,
    /// which stays null until the first trailing add.
    /// </summary>
    private bool hasTrailing;
    private ElementList leadingElements;
    private ElementList trailingElements;
    /// <summary>
    /// Cached union of the content area and the side-list element bounds; UpdateBounds rebuilds it
    /// and the StartPoint setter shifts it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; Style calls ComputeStyle on demand, and TryAdd and the
    /// constructors reset it.
    /// </summary>
    private FontStyle fontStyle;

    /// <summary>
    /// Copies the elements of source by index and refreshes bounds after each one; unlike the
    /// sequence constructor, nothing is detached from source.
    /// </summary>
    internal TextBlock(ElementList source)
    {
        for (int i = 0; i < source.TotalCount; i++)
        {
            ((IElementCollection)this).Add(source.ElementAt(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each entry is detached right after its element is added here, which the list constructor
    /// does not do.
    /// </summary>
    internal TextBlock(ElementSequence sequence)
    {
        foreach (ElementEntry entry in sequence)
        {
            ((IElementCollection)this).Add(entry.Element);
            entry.Detach();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so bounds are computed once, afterwards.
    /// </summary>
    internal TextBlock(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock(TextElement element) : base((LayoutElement)element)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The block rectangle drawn here comes from Bounds, which already includes the side lists;
    /// each side list is then rendered and outlined with its own pen.
    /// </summary>
    internal override void Render(DrawState state)
    {
        base.Render(state);
        DebugOverlay.DrawRectangle(state, Bounds, DebugOverlay.BlockPen);
        if (hasTrailing)
        {
            trailingElements.Render(state);
            DebugOverlay.DrawRectangle(state, trailingElements.Bounds, DebugOverlay.TrailingPen);
        }
        if (hasLeading)
        {
            leadingElements.Render(state);
            DebugOverlay.DrawRectangle(state, leadingElements.Bounds, DebugOverlay.LeadingPen);
        }
    }

    /// <summary>
    /// Returns false, and changes nothing, only when element is none of TextElement, LayoutBox,
    /// TextBlock, ElementList or ElementGroup. TextBlock is tested before ElementList because a
    /// TextBlock is itself an ElementList; testing the list case first would drop the other block's
    /// side lists. For TextElement and LayoutBox the base result is not read, so they report true.
    /// </summary>
    internal override bool TryAdd(LayoutElement element)
    {
        bool added = true;
        if (element is TextElement || element is LayoutBox)
        {
            base.TryAdd(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.TotalCount; i++)
                    ((IElementCollection)this).Add(block.ElementAt(i));
                // The merged block's side lists go into this block's matching side lists, so
                // leading stays leading and trailing stays trailing.
                if (block.hasTrailing)
                {
                    for (int i = 0; i < block.trailingElements.TotalCount; i++)
                        AddToTrailing(block.trailingElements.ElementAt(i));
                }
                if (block.hasLeading)
                {
                    for (int i = 0; i < block.leadingElements.TotalCount; i++)
                        AddToLeading(block.leadingElements.ElementAt(i));
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementEntry entry in list)
                        ((IElementCollection)this).Add(entry.Element);
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementEntry entry in group)
                            ((IElementCollection)this).Add(entry.Element);
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Bounds and the cached style are refreshed only when something was actually added.
        if (added)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts a TextElement or a TextBlock; a block is flattened, and its main, trailing and
    /// leading elements all land in this leading list, so its own side distinctions are lost. Any
    /// other type throws InvalidOperationException.
    /// </summary>
    internal void AddToLeading(LayoutElement element)
    {
        hasLeading = true;
        if (leadingElements == null)
            leadingElements = new ElementList();

        if (element is TextElement)
        {
            ((IElementCollection)leadingElements).Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.TotalCount; i++)
                ((IElementCollection)leadingElements).Add(block.ElementAt(i));
            if (block.hasTrailing)
            {
                for (int i = 0; i < block.trailingElements.TotalCount; i++)
                    ((IElementCollection)leadingElements).Add(block.trailingElements.ElementAt(i));
            }
            if (block.hasLeading)
            {
                for (int i = 0; i < block.leadingElements.TotalCount; i++)
                    ((IElementCollection)leadingElements).Add(block.leadingElements.ElementAt(i));
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddToLeading for the trailing list: a TextBlock is flattened, with all three of
    /// its lists going into trailingElements, and other types throw.
    /// </summary>
    internal void AddToTrailing(LayoutElement element)
    {
        hasTrailing = true;
        if (trailingElements == null)
            trailingElements = new ElementList();

        if (element is TextElement)
        {
            ((IElementCollection)trailingElements).Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.TotalCount; i++)
                ((IElementCollection)trailingElements).Add(block.ElementAt(i));
            if (block.hasTrailing)
            {
                for (int i = 0; i < block.trailingElements.TotalCount; i++)
                    ((IElementCollection)trailingElements).Add(block.trailingElements.ElementAt(i));
            }
            if (block.hasLeading)
            {
                for (int i = 0; i < block.leadingElements.TotalCount; i++)
                    ((IElementCollection)trailingElements).Add(block.leadingElements.ElementAt(i));
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 14));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base content area, then widens it for each side-list element. Leading
    /// elements can extend it up, left or right, never down; trailing elements can extend it down,
    /// left or right, never up. Example: bounds with Y 100 and height 20 and a leading element with
    /// top 95 give Y 95 and height 25, so the bottom stays at 120.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateContentArea();
        bounds = contentArea.ToRectangle();

        if (hasLeading)
        {
            for (int i = 0; i < leadingElements.TotalCount; i++)
            {
                RectangleF area = leadingElements.ElementAt(i).Bounds;
                if (bounds.Top > area.Top)
                {
                    bounds.Height += bounds.Top - area.Top;
                    bounds.Y = area.Y;
                }
                // Width grows by the overhang before X moves, so the right edge stays where it
                // was.
                if (bounds.Left > area.Left)
                {
                    bounds.Width += bounds.Left - area.Left;
                    bounds.X = area.X;
                }
                if (bounds.Right < area.Right)
                    bounds.Width += area.Right - bounds.Right;
            }
        }

        if (hasTrailing)
        {
            for (int i = 0; i < trailingElements.TotalCount; i++)
            {
                RectangleF area = trailingElements.ElementAt(i).Bounds;
                if (bounds.Bottom < area.Bottom)
                    bounds.Height += area.Bottom - bounds.Bottom;
                if (bounds.Left > area.Left)
                {
                    bounds.Width += bounds.Left - area.Left;
                    bounds.X = area.X;
                }
                if (bounds.Right < area.Right)
                    bounds.Width += area.Right - bounds.Right;
            }
        }
    }

    /// <summary>
    /// Sums the text length of the main elements for each style flag; an element carrying several
    /// flags counts toward each of them. Side lists are not counted. Each sum is divided by the
    /// total length, and every style whose share is above emphasisRatio is ORed in. Example: 80
    /// bold and 30 italic characters out of 100 give shares 0.8 and 0.3, so only Bold is set. If no
    /// style qualifies, the result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < TotalCount; i++)
        {
            LayoutElement element = ElementAt(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
                shares[0] += element.Text.Length;
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
                shares[1] += element.Text.Length;
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
                shares[2] += element.Text.Length;
            total += element.Text.Length;
        }

        // total is converted to float, so an empty block gives 0/0 = NaN instead of an exception;
        // the negated comparison below then skips every entry and the style becomes Mixed.
        for (int i = 0; i < 3; i++)
            shares[i] /= total;

        bool matched = false;
        for (int i = 0; i < 3; i++)
        {
            if (!(shares[i] > emphasisRatio))
                continue;
            switch (i)
            {
                case 0:
                    fontStyle |= FontStyle.Regular;
                    matched = true;
                    break;
                case 1:
                    fontStyle |= FontStyle.Bold;
                    matched = true;
                    break;
                case 2:
                    fontStyle |= FontStyle.Italic;
                    matched = true;
                    break;
            }
        }

        if (!matched)
            fontStyle = FontStyle.Mixed;
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Returns an empty list for an empty block. Otherwise it walks the sorted runs while current
    /// holds the run waiting to be output and text collects the text of runs merged so far. Each
    /// new run appends current's text plus gap text. When the new run does not match current,
    /// current takes the collected text and is emitted. A LayoutBox flushes current, padded with
    /// spaces in Flow mode, then is emitted itself. startX and tolerance feed GetGapText.
    /// </summary>
    internal ArrayList BuildSegments(bool useHorizontalOrder, RecognitionMode mode, float startX, float tolerance)
    {
        ArrayList segments = new ArrayList();
        if (IsEmpty())
            return segments;

        ArrayList items = CollectRuns(useHorizontalOrder);
        StringBuilder text = new StringBuilder(TotalCount);
        TextRun current = null;
        TextRun previous = null;
        int addedChars = 0;
        float gap = 0f;

        for (int index = 0; index < items.Count; index++)
        {
            TextRun run = items[index] as TextRun;
            if (run != null)
            {
                // Only the first run gets gap text measured from startX, and that text is
                // prepended to it.
                if (index == 0)
                {
                    string lead = run.GetGapText(startX, tolerance, ref gap);
                    if (lead.Length > 0)
                        run.Text = lead + run.Text;
                }

                if (current != null)
                {
                    text.Append(current.Text);
                    // The gap is measured from current's right edge (Left plus width); gap is
                    // passed by ref, so one variable is shared by every GetGapText call.
                    string spacing = run.GetGapText(current.Left + current.Size.Width, tolerance, ref gap);
                    addedChars += spacing.Length;
                    if (spacing.Length > 0)
                        text.Append(spacing);

                    if (!run.Matches(current))
                    {
                        current.Text = text.ToString();
                        // CharacterCount grows only by the spacing characters inserted since the
                        // last flush, not by the merged run text.
                        current.CharacterCount = current.CharacterCount + addedChars;
                        text.Length = 0;
                        addedChars = 0;
                        // A superscript or subscript run takes the baseline of the run that
                        // follows it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = run.Baseline;
                        segments.Add(current);
                    }
                }
            }
            else
            {
                LayoutBox box = items[index] as LayoutBox;
                if (box != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder padding = new StringBuilder();
                            // The run is padded up to the box's right edge: distance divided by
                            // character width, no padding below 0.6, otherwise the floor plus one
                            // when the fraction exceeds 0.6. Example: width 10 and distance 25
                            // give 2 spaces, 27 gives 3, 5 gives none. These spaces are not added
                            // to CharacterCount.
                            float distance = box.Bounds.Right - current.Bounds.Right;
                            float charWidth = current.CharWidth;
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                    padding.Append(' ');
                            }
                            text.Append(padding.ToString());
                        }
                        current.Text = text.ToString();
                        current.CharacterCount = current.CharacterCount + addedChars;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Baseline = run.Baseline;
                        segments.Add(current);
                    }

                    // Clearing previous and current makes the box start a fresh merge, so the tail
                    // step below never joins runs across a box.
                    previous = null;
                    current = null;
                    segments.Add(box);
                    text.Length = 0;
                    addedChars = 0;
                }
            }

            // previous takes current's old value only when it was set, so it lags one run behind;
            // after a box, current becomes null because run is null there.
            if (current != null)
                previous = current;
            current = run;
        }

        // When the last item was a box, current is null and nothing remains to flush.
        if (current == null)
            return segments;

        // With merged text pending, the last run is joined as the collected text, then a gap
        // string measured by previous from current's right edge, then current's own text.
        // addedChars gains one extra only when that gap string equals one specific constant.
        if (text.Length != 0 && previous != null)
        {
            string tail = previous.GetGapText(current.Left + current.Size.Width, tolerance, ref gap);
            if (tail == PdfNamedAction.DecryptString("", 11))
                addedChars++;
            current.CharacterCount = current.CharacterCount + addedChars;
            current.Text = string.Concat(text.ToString(), tail, current.Text);
        }

        segments.Add(current);
        return segments;
    }

    /// <summary>
    /// Wraps leading text elements as superscript runs, trailing ones as subscript runs and main
    /// ones as regular runs, and passes main LayoutBox items through unchanged. Side-list elements
    /// that are not TextElement are skipped, as are main elements that are neither text nor box.
    /// The whole list is then put in comparer order, so side runs interleave with main runs rather
    /// than staying grouped.
    /// </summary>
    private ArrayList CollectRuns(bool useHorizontalOrder)
    {
        ArrayList runs = new ArrayList();

        if (hasLeading)
        {
            foreach (ElementEntry entry in leadingElements)
            {
                TextElement element = entry.Element as TextElement;
                if (element != null)
                    runs.Add(new TextRun(element, useHorizontalOrder, SuperscriptStateEnum.Superscript));
            }
        }

        if (hasTrailing)
        {
            foreach (ElementEntry entry in trailingElements)
            {
                TextElement element = entry.Element as TextElement;
                if (element != null)
                    runs.Add(new TextRun(element, useHorizontalOrder, SuperscriptStateEnum.Subscript));
            }
        }

        foreach (ElementEntry entry in this)
        {
            TextElement element = entry.Element as TextElement;
            if (element != null)
            {
                runs.Add(new TextRun(element, useHorizontalOrder, SuperscriptStateEnum.Regular));
            }
            else
            {
                LayoutBox box = entry.Element as LayoutBox;
                if (box != null)
                    runs.Add(box);
            }
        }

        runs.Sort(segmentComparer);
        return runs;
    }

    /// <summary>
    /// Yields trailing entries followed by leading entries; main elements are not included, and the
    /// sequence is empty when there are no side lists.
    /// </summary>
    internal ElementSequence Flatten
    {
        get
        {
            ElementSequence sequence = new ElementSequence();
            if (hasTrailing)
            {
                foreach (ElementEntry entry in trailingElements)
                    sequence.Append(entry);
            }
            if (hasLeading)
            {
                foreach (ElementEntry entry in leadingElements)
                    sequence.Append(entry);
            }
            return sequence;
        }
    }

    /// <summary>
    /// Without side lists this is the base text. Otherwise all three lists are gathered, ordered by
    /// ElementSorter, concatenated and given a constant suffix that only this path appends.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasTrailing | hasLeading))
                return base.Text;

            ArrayList parts = new ArrayList();
            for (int i = 0; i < TotalCount; i++)
                parts.Add(ElementAt(i));
            if (hasTrailing)
            {
                for (int i = 0; i < trailingElements.TotalCount; i++)
                    parts.Add(trailingElements.ElementAt(i));
            }
            if (hasLeading)
            {
                for (int i = 0; i < leadingElements.TotalCount; i++)
                    parts.Add(leadingElements.ElementAt(i));
            }

            ElementSorter.Sort(parts);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
                builder.Append(((LayoutElement)parts[i]).Text);
            builder.Append(PdfNamedAction.DecryptString("", 2));
            return builder.ToString();
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
                ComputeStyle();
            return fontStyle;
        }
    }

    /// <summary>
    /// Uses the base start point when the main list has elements, then falls back to the first
    /// trailing element and then the first leading one, and throws when all are empty.
    /// </summary>
    internal override PointF StartPoint
    {
        get
        {
            if (TotalCount != 0)
                return base.StartPoint;
            if (hasTrailing)
                return trailingElements.ElementAt(0).StartPoint;
            if (hasLeading)
                return leadingElements.ElementAt(0).StartPoint;
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 14));
        }
        // The offset is taken from base.StartPoint and applied to all three lists; bounds is
        // shifted by the same amount rather than recomputed. Example: origin (10, 20) and value
        // (15, 18) give offset (5, -2).
        set
        {
            PointF origin = base.StartPoint;
            PointF offset = new PointF(value.X - origin.X, value.Y - origin.Y);
            OffsetAll(offset);
            if (hasTrailing)
                trailingElements.OffsetAll(offset);
            if (hasLeading)
                leadingElements.OffsetAll(offset);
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
