/*
 * Represents a text block made of main-position elements plus two optional side collections:
 * leading parts, which are treated as superscript, and trailing parts, which are treated as
 * subscript. The block caches one bounding box that covers all three. The constructors, Add,
 * AppendLeading and AppendTrailing refresh that box through UpdateBounds, and Add also clears the
 * cached font style so Style recomputes it lazily from character counts. MergeSegments turns the
 * contents into a position-sorted list in which adjacent text segments are joined with space
 * padding measured from their gaps. Text, Origin and SetLocation extend the base behaviour so the
 * side collections are included.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledTextBlock : ElementCollection
{
    /// <summary>
    /// Copies each item through the overridden Add, so nested blocks and collections are flattened,
    /// and refreshes the bounds after every item.
    /// </summary>
    internal StyledTextBlock(ElementCollection A_0)
    {
        for (var i = 0; i < A_0.ItemCount(); i++)
        {
            this.Add(A_0.ItemAt(i));
            this.UpdateBounds();
        }
        this.currentFontStyle = FontStyle.Undefined;
    }

    internal StyledTextBlock(ElementSequence A_0)
    {
        // Each wrapped element is unwrapped and added, then its wrapper is released.
        foreach (IWrappedElement page in A_0)
        {
            this.Add(page.GetElement());
            page.Release();
            this.UpdateBounds();
        }
        this.currentFontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the whole list, and the bounds are computed once afterwards.
    /// </summary>
    internal StyledTextBlock(ArrayList A_0) :
        base(A_0)
    {
        this.UpdateBounds();
        this.currentFontStyle = FontStyle.Undefined;
    }

    internal StyledTextBlock(GroupElement A_0) :
        base((DocumentNode)A_0)
    {
        this.UpdateBounds();
        this.currentFontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// A style must cover more than 70 percent of the block's characters to be reported by Style.
    /// The comparer sets the position order used by CollectSegments.
    /// </summary>
    static StyledTextBlock()
    {
        fontRatioThreshold = 0.7f;
        positionComparer = TextSegment.CreateComparer();
    }

    /// <summary>
    /// Children are drawn first, then the block outline, then each side collection with its own
    /// outline style, so the overlays sit on top of the content.
    /// </summary>
    internal override void Render(RenderContext2 A_0)
    {
        base.RenderChildren(A_0);
        BoundsOverlay.DrawRectangle(A_0, this.Bounds(), BoundsOverlay.BlockStyle);
        if (trailingPresent)
        {
            this.trailingParts.Render(A_0);
            BoundsOverlay.DrawRectangle(A_0, this.trailingParts.Bounds(), BoundsOverlay.TrailingStyle);
        }
        if (leadingPresent)
        {
            this.leadingParts.Render(A_0);
            BoundsOverlay.DrawRectangle(A_0, this.leadingParts.Bounds(), BoundsOverlay.LeadingStyle);
        }
    }

    /// <summary>
    /// GroupElement and TextElement are stored directly. A nested StyledTextBlock is flattened: its
    /// items are re-added, its trailing parts become trailing parts here and its leading parts
    /// become leading parts here. Other collections and sets are unwrapped recursively. Any other
    /// node returns false and leaves the bounds and the style cache untouched.
    /// </summary>
    internal override bool Add(DocumentNode A_0)
    {
        var added = true;
        if (A_0 is GroupElement || A_0 is TextElement)
        {
            base.Add(A_0);
        }
        else
        {
            var doc = A_0 as StyledTextBlock;
            if (doc != null)
            {
                for (int i = 0; i < doc.ItemCount(); i++)
                {
                    this.Add(doc.ItemAt(i));
                }
                if (doc.trailingPresent)
                {
                    for (int i = 0; i < doc.trailingParts.ItemCount(); i++)
                    {
                        this.AppendTrailing(doc.trailingParts.ItemAt(i));
                    }
                }
                if (doc.leadingPresent)
                {
                    for (int i = 0; i < doc.leadingParts.ItemCount(); i++)
                    {
                        this.AppendLeading(doc.leadingParts.ItemAt(i));
                    }
                }
            }
            else
            {
                var collection = A_0 as ElementCollection;
                if (collection != null)
                {
                    foreach (IWrappedElement item in collection)
                    {
                        this.Add(item.GetElement());
                    }
                }
                else
                {
                    var set = A_0 as ElementSet;
                    if (set != null)
                    {
                        foreach (IWrappedElement page in set)
                        {
                            this.Add(page.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Clearing the style to Undefined makes the next Style call recompute it from the new
        // contents.
        if (added)
        {
            this.UpdateBounds();
            this.currentFontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Leading parts accept a GroupElement as is. For a StyledTextBlock, its main items and both of
    /// its side collections all go into this block's leading parts, so the side distinction is
    /// lost. Any other type throws InvalidOperationException. The collection is created on first
    /// use.
    /// </summary>
    internal void AppendLeading(DocumentNode A_0)
    {
        this.leadingPresent = true;
        if (this.leadingParts == null)
        {
            this.leadingParts = new ElementCollection();
        }
        if (A_0 is GroupElement)
        {
            this.leadingParts.Add(A_0);
        }
        else
        {
            var doc = A_0 as StyledTextBlock;
            if (doc == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 17));
            }
            for (int i = 0; i < doc.ItemCount(); i++)
            {
                this.leadingParts.Add(doc.ItemAt(i));
            }
            if (doc.trailingPresent)
            {
                for (int i = 0; i < doc.trailingParts.ItemCount(); i++)
                {
                    this.leadingParts.Add(doc.trailingParts.ItemAt(i));
                }
            }
            if (doc.leadingPresent)
            {
                for (int i = 0; i < doc.leadingParts.ItemCount(); i++)
                {
                    this.leadingParts.Add(doc.leadingParts.ItemAt(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendLeading. Group elements and the full contents of a nested block, including
    /// both of its side collections, go into the trailing parts, and any other type throws.
    /// </summary>
    internal void AppendTrailing(DocumentNode A_0)
    {
        this.trailingPresent = true;
        if (this.trailingParts == null)
        {
            this.trailingParts = new ElementCollection();
        }
        if (A_0 is GroupElement)
        {
            this.trailingParts.Add(A_0);
        }
        else
        {
            var doc = A_0 as StyledTextBlock;
            if (doc == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 5));
            }
            for (int i = 0; i < doc.ItemCount(); i++)
            {
                this.trailingParts.Add(doc.ItemAt(i));
            }
            if (doc.trailingPresent)
            {
                for (int i = 0; i < doc.trailingParts.ItemCount(); i++)
                {
                    this.trailingParts.Add(doc.trailingParts.ItemAt(i));
                }
            }
            if (doc.leadingPresent)
            {
                for (int i = 0; i < doc.leadingParts.ItemCount(); i++)
                {
                    this.trailingParts.Add(doc.leadingParts.ItemAt(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the base content area. Leading parts can widen the box to the left or right and
    /// raise its top, but they never lower its bottom. Trailing parts can widen it and lower its
    /// bottom, but they never raise its top.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        boundingBox = ContentArea.ToRectangleF();
        if (leadingPresent)
        {
            for (var i = 0; i < leadingParts.ItemCount(); i++)
            {
                var rect = leadingParts.ItemAt(i).Bounds();
                if (boundingBox.Top > rect.Top)
                {
                    // Height grows before Y moves, so the bottom edge stays fixed. For example,
                    // with top 100 and height 20 (bottom 120), a leading rect at top 90 gives
                    // height 30 and Y 90, and the bottom is still 120.
                    boundingBox.Height += boundingBox.Top - rect.Top;
                    boundingBox.Y = rect.Y;
                }
                if (boundingBox.Left > rect.Left)
                {
                    boundingBox.Width += boundingBox.Left - rect.Left;
                    boundingBox.X = rect.X;
                }
                if (boundingBox.Right < rect.Right)
                {
                    boundingBox.Width += rect.Right - boundingBox.Right;
                }
            }
        }
        if (trailingPresent)
        {
            for (var i = 0; i < trailingParts.ItemCount(); i++)
            {
                var rect = trailingParts.ItemAt(i).Bounds();
                if (boundingBox.Bottom < rect.Bottom)
                {
                    boundingBox.Height += rect.Bottom - boundingBox.Bottom;
                }
                if (boundingBox.Left > rect.Left)
                {
                    boundingBox.Width += boundingBox.Left - rect.Left;
                    boundingBox.X = rect.X;
                }
                if (boundingBox.Right < rect.Right)
                {
                    boundingBox.Width += rect.Right - boundingBox.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each item's style flags by the length of its text, testing each flag on its own so a
    /// bold italic item counts toward both. For example, 80 regular characters and 20 bold
    /// characters give ratios 0.8, 0.2 and 0, which yields Regular. Every flag above the threshold
    /// is ORed in, and if none passes, the style becomes Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] hCount = new float[3];
        int count = 0;
        for (var i = 0; i < ItemCount(); i++)
        {
            var line = ItemAt(i);
            if ((line.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                hCount[0] += line.Text().Length;
            }
            if ((line.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                hCount[1] += line.Text().Length;
            }
            if ((line.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                hCount[2] += line.Text().Length;
            }
            count += line.Text().Length;
        }
        for (var i = 0; i < 3; i++)
        {
            // Turns the per-style character counts into fractions of all characters in the block.
            hCount[i] /= count;
        }
        var isOKFontStyle = false;
        for (var i = 0; i < 3; i++)
        {
            if (hCount[i] > fontRatioThreshold)
            {
                switch (i)
                {
                    case 0:
                        this.currentFontStyle |= FontStyle.Regular;
                        isOKFontStyle = true;
                        break;
                    case 1:
                        this.currentFontStyle |= FontStyle.Bold;
                        isOKFontStyle = true;
                        break;
                    case 2:
                        this.currentFontStyle |= FontStyle.Italic;
                        isOKFontStyle = true;
                        break;
                }
            }
        }
        if (!isOKFontStyle)
        {
            this.currentFontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached box without recomputing it. It stays correct only while changes go
    /// through the methods that call UpdateBounds or SetLocation.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return boundingBox;
    }

    /// <summary>
    /// Walks the sorted output of CollectSegments. The variable line holds the previous segment, sb
    /// builds up text that will be carried forward, and extra counts the padding characters
    /// inserted. A TextElement flushes the pending segment and is then emitted itself, which resets
    /// all of that state. A_2 and A_3 are passed on to PaddingFrom, and A_1 only decides whether
    /// spaces are added before a TextElement.
    /// </summary>
    internal ArrayList MergeSegments(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        var results = new ArrayList();
        if (IsEmpty())
        {
            return results;
        }
        var pages = this.CollectSegments(A_0);
        StringBuilder sb = new StringBuilder(this.ItemCount());
        TextSegment line = null;
        TextSegment super = null;
        int extra = 0;
        float space = 0;
        for (var j = 0; j < pages.Count; j++)
        {
            var segment = pages[j] as TextSegment;
            if (segment == null)
            {
                var tp = pages[j] as TextElement;
                if (tp != null)
                {
                    if (line != null)
                    {
                        sb.Append(line.GetText());
                        if (A_1 == default(RecognitionMode))
                        {
                            var gap = new StringBuilder();
                            // The gap is measured in space widths. A fraction above 0.6 rounds up
                            // and anything else rounds down. For example, a gap of 14 with space
                            // width 5 gives 2.8 and 3 spaces, a gap of 13 gives 2.6 and 2 spaces,
                            // and a ratio of 0.6 or less adds no spaces.
                            double ratio = (tp.Bounds().Right - line.Area().Right) / line.SpaceWidth();
                            if (ratio > 0.6f)
                            {
                                var whole = (int)Math.Floor(ratio);
                                var count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (var k = 0; k < count; k++)
                                {
                                    gap.Append(' ');
                                }
                            }
                            sb.Append(gap.ToString());
                        }
                        line.SetText(sb.ToString());
                        line.SetExtraChars(line.ExtraChars() + extra);
                        if (line.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            line.SetBaseline(segment.Baseline());
                        }
                        results.Add(line);
                    }
                    super = null;
                    line = null;
                    results.Add(tp);
                    sb.Length = 0;
                    extra = 0;
                }
            }
            else
            {
                // Only the first entry in sorted order gets leading padding, measured from the A_2
                // position.
                if (j == 0)
                {
                    var lead = segment.PaddingFrom(A_2, A_3, ref space);
                    if (lead.Length > 0)
                    {
                        segment.SetText(string.Concat(lead, segment.GetText()));
                    }
                }
                if (line != null)
                {
                    sb.Append(line.GetText());
                    // Padding is measured from the previous segment's right edge, which is its
                    // Left plus its Width. The padding length is counted in extra so the
                    // extra-character total can be kept on the segment.
                    var fill = segment.PaddingFrom(line.Left() + line.Size().Width, A_3, ref space);
                    extra += fill.Length;
                    if (fill.Length > 0)
                    {
                        sb.Append(fill);
                    }
                    // When the current segment joins the previous one, the previous text and
                    // padding stay in sb and are carried forward instead of being emitted. A run
                    // of joined segments therefore builds up text until one does not join or the
                    // loop ends.
                    if (!segment.Joins(line))
                    {
                        line.SetText(sb.ToString());
                        line.SetExtraChars(line.ExtraChars() + extra);
                        sb.Length = 0;
                        extra = 0;
                        if (line.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            line.SetBaseline(segment.Baseline());
                        }
                        results.Add(line);
                    }
                }
            }
            // super keeps the segment before line so the final flush can measure padding from it.
            if (line != null)
            {
                super = line;
            }
            line = segment;
        }
        // If carried text remains, the last segment becomes the carried text, then the tail
        // padding, then its own text. Otherwise it is emitted unchanged.
        if (line != null)
        {
            if (sb.Length != 0 && super != null)
            {
                var tail = super.PaddingFrom(line.Left() + line.Size().Width, A_3, ref space);
                // When the padding equals this fixed string, one more extra character is counted.
                if (tail == PdfNamedAction.b("", 14))
                {
                    extra++;
                }
                line.SetExtraChars(line.ExtraChars() + extra);
                line.SetText(string.Concat(sb.ToString(), tail, line.GetText()));
            }
            results.Add(line);
        }
        return results;
    }

    /// <summary>
    /// Wraps leading groups as Superscript segments, trailing groups as Subscript segments and main
    /// groups as Regular segments. TextElements pass through unchanged, and other node types are
    /// dropped. A_0 goes to every segment, and the final sort makes the result order follow
    /// position rather than source collection.
    /// </summary>
    private ArrayList CollectSegments(bool A_0)
    {
        var results = new ArrayList();
        if (leadingPresent)
        {
            foreach (IWrappedElement item in leadingParts)
            {
                var page = item.GetElement() as GroupElement;
                if (page != null)
                {
                    results.Add(new TextSegment(page, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (trailingPresent)
        {
            foreach (IWrappedElement item in trailingParts)
            {
                var line = item.GetElement() as GroupElement;
                if (line != null)
                {
                    results.Add(new TextSegment(line, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IWrappedElement item in this)
        {
            var page = item.GetElement() as GroupElement;
            if (page != null)
            {
                results.Add(new TextSegment(page, A_0, SuperscriptStateEnum.Regular));
            }
            else
            {
                var tp = item.GetElement() as TextElement;
                if (tp != null)
                {
                    results.Add(tp);
                }
            }
        }
        results.Sort(positionComparer);
        return results;
    }

    /// <summary>
    /// Returns only the side parts, trailing parts first and then leading parts, with no main
    /// items. The sequence is empty when neither side collection is present.
    /// </summary>
    internal ElementSequence FlatRuns()
    {
        var results = new ElementSequence();
        if (this.trailingPresent)
        {
            foreach (IWrappedElement page in this.trailingParts)
            {
                results.Add(page);
            }
        }
        if (this.leadingPresent)
        {
            foreach (IWrappedElement page in this.leadingParts)
            {
                results.Add(page);
            }
        }
        return results;
    }

    /// <summary>
    /// Without side parts, the base text is used. Otherwise all items from the three collections
    /// are sorted by position before concatenation, so superscripts and subscripts fall into
    /// reading order, and a fixed suffix is appended.
    /// </summary>
    internal override string Text()
    {
        if (!(this.trailingPresent | this.leadingPresent))
        {
            return base.Text();
        }
        var lines = new ArrayList();
        for (var i = 0; i < this.ItemCount(); i += 1)
        {
            lines.Add(this.ItemAt(i));
        }
        if (this.trailingPresent)
        {
            for (var i = 0; i < this.trailingParts.ItemCount(); i += 1)
            {
                lines.Add(this.trailingParts.ItemAt(i));
            }
        }
        if (this.leadingPresent)
        {
            for (var i = 0; i < this.leadingParts.ItemCount(); i += 1)
            {
                lines.Add(this.leadingParts.ItemAt(i));
            }
        }
        ElementUtil.SortByPosition(lines);
        var sb = new StringBuilder();
        for (var i = 0; i < lines.Count; i += 1)
        {
            sb.Append(((DocumentNode)lines[i]).Text());
        }
        sb.Append(PdfNamedAction.b("", 17));
        var result = sb.ToString();
        return result;
    }

    /// <summary>
    /// Computes the style only once after each change, because Add resets it to Undefined.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.currentFontStyle == FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return this.currentFontStyle;
    }

    /// <summary>
    /// A block with no main items falls back to the first trailing part's location, then to the
    /// first leading part's location, and throws when neither side collection is present.
    /// </summary>
    internal override PointF Origin()
    {
        if (this.ItemCount() == 0)
        {
            if (this.trailingPresent)
            {
                return this.trailingParts.ItemAt(0).Location();
            }
            if (this.leadingPresent)
            {
                return this.leadingParts.ItemAt(0).Location();
            }
            throw new InvalidOperationException(PdfNamedAction.b("", 19));
        }
        return base.Location();
    }

    /// <summary>
    /// The offset is taken from the main items' location, and the same offset is applied to both
    /// side collections and to the cached box. This keeps the relative layout intact without
    /// recomputing the bounds. For example, moving from (10,20) to (15,18) shifts everything by
    /// (5,-2).
    /// </summary>
    internal override void SetLocation(PointF A_0)
    {
        var offset = new PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
        this.Translate(offset);
        if (this.trailingPresent)
        {
            this.trailingParts.Translate(offset);
        }
        if (this.leadingPresent)
        {
            this.leadingParts.Translate(offset);
        }
        boundingBox.X += offset.X;
        boundingBox.Y += offset.Y;
    }

    internal bool HasTrailing()
    {
        return trailingPresent;
    }

    internal bool HasLeading()
    {
        return leadingPresent;
    }
}
