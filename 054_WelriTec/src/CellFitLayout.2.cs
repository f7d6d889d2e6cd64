/*
 * Lays out one inline document item (a text range, text segment, break, field, symbol, picture and
 * so on) inside a rectangle and decides whether it fits. LayoutElement measures the host and
 * adjusts that size for column breaks, wrapping, tab stops and first-line indents. It then runs a
 * chain of checks that set an acceptance flag. An accepted item goes to LayoutParagraphPart or is
 * placed with LayoutSegment and marked Fitted or Breaked. A rejected item may still be split
 * around a wrapping region, or is marked NotFitted with verticalOverflow recorded. The shared
 * fields layoutArea, layoutResult and State carry results between the helpers, so SetLayoutArea
 * must run first and DoLayoutAfter must run before the result is finished.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class CellFitLayout : TableLayoutBase
{
    /// <summary>
    /// Returns early with whatever LayoutTextRuns or LayoutParagraphPart produced when they return
    /// non-null. Otherwise the result is the layoutResult field, which can still be null after
    /// DoLayoutAfter.
    /// </summary>
    public override LayoutElement LayoutElement(RectangleF rect)
    {
        // Must come first, because every later client-area check reads layoutArea, which this call
        // sets from rect.
        SetLayoutArea(rect);
        // The original width is saved before ArrangeWrappedLayout can change rect by ref; the
        // rejected path places the item with this saved value.
        float width = rect.Width;
        DocumentElement host = GetHost();
        SizeF size = host.Measure(GetDrawingContext());
        // A column break takes no width but claims the whole remaining height (a rect height of
        // 500 gives a size of 0×500), so the rest of the column is used up. The owning section,
        // when one is found, is flagged as having column breaks.
        if (host is Break && (host as Break).BreakType == BreakType.ColumnBreak)
        {
            size = new SizeF(0f, rect.Height);
            Section section = FindOwnerSection(host as Break);
            if (section != null)
            {
                section.IsColumnsBreak = true;
            }
        }
        // May move or shrink rect around wrapped content, so every later use of rect sees the
        // adjusted area.
        ArrangeWrappedLayout(host, size, ref rect);
        if (GetHost() is TextRange)
        {
            // layoutResult is assigned even when the call returns null, and a null result lets the
            // general path continue.
            layoutResult = LayoutTextRuns(rect, size);
            if (layoutResult != null)
            {
                return layoutResult;
            }
        }
        // Resolves the underlying text range: the host itself, or the original range behind a
        // segment. For any other host it is null, which turns off the frame, indent and several
        // acceptance checks below.
        TextRange textRange;
        if (GetHost() is TextRange)
        {
            textRange = GetHost() as TextRange;
        }
        else if (GetHost() is TextSegment && (GetHost() as TextSegment).GetOriginalTextRange() is TextRange)
        {
            textRange = (GetHost() as TextSegment).GetOriginalTextRange() as TextRange;
        }
        else
        {
            textRange = null;
        }
        LayoutContext2 layoutContext = ((LayoutItem2)host).GetLayoutInfo() as LayoutContext2;
        if (layoutContext != null)
        {
            if (textRange != null)
            {
                Paragraph paragraph = textRange.OwnerParagraph ?? textRange.OwnerEmptyParagraph;
                // float.MinValue marks an unset frame X position, so the frame is applied only
                // when the paragraph layout holds a real one.
                if (paragraph != null && paragraph.Format.IsFrame
                    && (paragraph.ParagraphLayoutInfo as ParagraphLayout).GetFramePositionX() != float.MinValue)
                {
                    layoutContext.ApplyFrame(paragraph, (paragraph.ParagraphLayoutInfo as ParagraphLayout).GetFramePositionX(), layoutContext);
                }
            }
            // Tab stops can change both rect and size by ref, so this step runs before the
            // right-edge and fit checks that use them.
            LayoutTabStops(ref rect, ref size);
            if ((layoutWidget as LayoutContext).IsHiddenWidget() || (layoutWidget as LayoutContext).IsEmptyWidget())
            {
                (host as TextRange).Text = ColumnCollection.DecryptString("", 1);
            }
        }
        // A skipped owner drops any indent offset, so the offset is not applied to this item.
        if (GetOwnerInfo().IsSkip() && layoutArea.GetIndentOffset() != 0d)
        {
            layoutArea.ResetIndentOffset();
        }
        // The right edge is taken from size before the indent is added, so the frame-bounds test
        // compares the unindented width.
        float right = rect.X + size.Width;
        SizeF measured = size;
        if (textRange != null)
        {
            string hostText = GetHost() is TextRange ? (GetHost() as TextRange).Text : (GetHost() as TextSegment).GetText();
            Paragraph ownerParagraph = textRange.OwnerParagraph;
            // Only the first piece of a run carries the paragraph's first-line indent, meaning
            // StartPos is 0 and the host text equals the whole range text. For example, a word 40
            // wide with a first-line indent of 10 is fitted as 50 wide.
            if (textRange.StartPos == 0 && !string.IsNullOrEmpty(hostText) && hostText == textRange.Text && ownerParagraph != null)
            {
                Paragraph.LayoutMetrics metrics = ((LayoutItem2)ownerParagraph).GetLayoutInfo() as Paragraph.LayoutMetrics;
                measured.Width += metrics.GetFirstLineIndent();
            }
        }
        // This fit result starts the acceptance chain, and later branches can still turn a
        // rejection into acceptance.
        bool fitted = LayoutCurrentItem(measured);
        bool isAccepted;
        // When LayoutCurrentItem returns false the item is accepted outright; the size tests below
        // run only when it returns true.
        if (!fitted)
        {
            isAccepted = true;
        }
        else if (layoutContext != null && right <= layoutContext.FrameBounds.GetRight()
            && size.Height <= layoutArea.GetClientArea().Height)
        {
            // Inside a frame, the right edge is checked against the frame's right bound instead of
            // the client width.
            isAccepted = true;
        }
        else if (size.Width < layoutArea.GetClientArea().Width && size.Height <= layoutArea.GetClientArea().Height)
        {
            // The width must be strictly less than the client width, while the height may equal
            // the client height.
            isAccepted = true;
        }
        else if (host is Symbol && size.Width < layoutArea.GetClientArea().Width)
        {
            isAccepted = size.Height <= layoutArea.GetClientArea().Height;
        }
        else
        {
            isAccepted = false;
        }
        // When no active width is left, page-number and page-count fields, and a text range just
        // before such a field, are still accepted so they are not pushed away.
        if (layoutArea.GetClientActiveArea().Width <= 0f && !isAccepted)
        {
            object item = host;
            if (item is TextRange && (item as TextRange).NextSibling is Field
                && ((item as TextRange).NextSibling as Field).DocumentObjectType == DocumentObjectType.Field
                && (((item as TextRange).NextSibling as Field).Type == FieldType.FieldPage
                    || ((item as TextRange).NextSibling as Field).Type == FieldType.FieldNumPages))
            {
                isAccepted = true;
            }
            else if (item is Field && (item as Field).DocumentObjectType == DocumentObjectType.Field
                && ((item as Field).Type == FieldType.FieldPage || (item as Field).Type == FieldType.FieldNumPages))
            {
                isAccepted = true;
            }
            else if (item is TextRange && (item as TextRange).NextSibling is FieldMark
                && ((item as TextRange).NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
                && (item as TextRange).PreviousSibling is FieldMark
                && ((item as TextRange).PreviousSibling as FieldMark).Type == default(FieldMarkType))
            {
                // A text range with a field mark of the default type before it and a field end
                // after it is also accepted here.
                isAccepted = true;
            }
        }
        // Text in an empty paragraph of a cell whose body holds at most one item is accepted
        // whenever any height remains, so the cell still gets its single line.
        if (!isAccepted && host is TextRange && (host as TextRange).OwnerEmptyParagraph != null
            && (host as TextRange).OwnerEmptyParagraph.IsInCell && rect.Height > 0f
            && (host as TextRange).OwnerEmptyParagraph.OwnerTextBody != null
            && (host as TextRange).OwnerEmptyParagraph.OwnerTextBody.Items.Count <= 1)
        {
            isAccepted = true;
        }
        // With less than one unit of height left, text whose paragraph sits in a cell is still
        // accepted when the third owner up from that paragraph, read as a table, is a frame.
        if (!isAccepted && rect.Height < 1f)
        {
            Paragraph cellParagraph = null;
            if (host is TextRange || (host is TextSegment && (host as TextSegment).GetOriginalTextRange() is TextRange))
            {
                TextRange range = host is TextRange ? host as TextRange : (host as TextSegment).GetOriginalTextRange() as TextRange;
                cellParagraph = range.OwnerParagraph ?? range.OwnerEmptyParagraph;
            }
            if (cellParagraph != null && cellParagraph.IsInCell && (cellParagraph.Owner.Owner.Owner as Table).IsFrame)
            {
                isAccepted = true;
            }
        }
        // Punctuation that may end a line but not start one stays on this line. A single such
        // character is accepted, and a longer text is accepted when the text without its last
        // character fits rect and the paragraph allows punctuation overflow.
        if (!isAccepted && host is TextRange)
        {
            string text = (host as TextRange).Text;
            if (text.Length == 1 && GetDrawingContext().IsLineEndPunctuation(text[0])
                && !GetDrawingContext().IsLineStartPunctuation(text[0]))
            {
                isAccepted = true;
            }
            else if (text.Length > 1 && GetDrawingContext().IsLineEndPunctuation(text[text.Length - 1])
                && !GetDrawingContext().IsLineStartPunctuation(text[text.Length - 1]))
            {
                SizeF trimmedSize = GetDrawingContext().MeasureString(host as TextRange, text.Substring(0, text.Length - 1));
                Paragraph paragraph = (host as TextRange).OwnerParagraph;
                if (trimmedSize.Width <= rect.Width && trimmedSize.Height <= rect.Height
                    && paragraph != null && paragraph.Format.OverflowPunc)
                {
                    isAccepted = true;
                }
            }
        }
        if (!isAccepted && (host is TextRange || host is TextSegment))
        {
            string text = host is TextRange ? (host as TextRange).Text : (host as TextSegment).GetText();
            TextRange range = host is TextRange ? host as TextRange : (host as TextSegment).GetOriginalTextRange() as TextRange;
            if (!string.IsNullOrEmpty(text) && !text.Contains(ColumnCollection.DecryptString("", 1))
                && range != null && range.OwnerEmptyParagraph == null)
            {
                // Trailing spaces do not have to fit, so the text is measured with them trimmed.
                // For example, "ab  " is measured as "ab" and accepted if that width and height
                // fit rect. Text made only of spaces needs only a fitting height.
                text = text.TrimEnd(' ');
                SizeF textSize = GetDrawingContext().MeasureString(range, text);
                if ((text.Length > 0 && rect.Width > 0f && rect.Height > 0f && textSize.Width <= rect.Width && textSize.Height <= rect.Height)
                    || (text.Length <= 0 && rect.Height > 0f && textSize.Height <= rect.Height))
                {
                    if (!text.Contains(ColumnCollection.DecryptString("", 1)) && !text.Contains(ColumnCollection.DecryptString("", 1)))
                    {
                        isAccepted = true;
                    }
                }
            }
        }
        // A merge field whose text contains the decrypted string is rejected again when its size
        // exceeds the client area by more than one unit in either dimension.
        if (isAccepted && host is MergeField && (host as MergeField).Text.Contains(ColumnCollection.DecryptString("", 1))
            && (size.Width - layoutArea.GetClientArea().Width > 1f || size.Height - layoutArea.GetClientArea().Height > 1f))
        {
            isAccepted = false;
        }
        if (isAccepted)
        {
            // LayoutParagraphPart gets the first chance to build the element, using the remaining
            // active width. A non-null element is returned without State being set here.
            LayoutElement element = LayoutParagraphPart(GetHost(), size, rect, layoutArea.GetClientActiveArea().Width);
            if (element != null)
            {
                return element;
            }
            // Records the measured size on the item before the result is examined.
            UpdateItemSize(size, (LayoutItem2)host);
            string text;
            if (host is TextRange)
            {
                text = (host as TextRange).Text;
            }
            else if (host is TextSegment)
            {
                text = (host as TextSegment).GetText();
            }
            else
            {
                text = null;
            }
            // layoutResult is read here, so the steps above are expected to have filled it. The
            // clip region is the page's wrapping region that overlaps the result.
            ClipRegionShape region = GetDrawingContext().GetPageInfo().GetClipRegion(layoutResult.GetBounds(), layoutResult.GetItem());
            if ((layoutResult.GetItem() is TextRange || layoutResult.GetItem() is TextSegment)
                && !region.Bounds().IsEmpty
                && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.Inline
                && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.Behind
                && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.InFrontOfText
                && text != null
                && (!text.Contains(ColumnCollection.DecryptString("", 1)) || text.Length != 1))
            {
                LayoutBox box = GetHost() as LayoutBox;
                // Inside a wrapping region that is not inline, behind or in front of text, the
                // item is placed only if its height fits, is within half a unit of the client
                // height, or HasMatchingText holds.
                if (box != null && (size.Height <= layoutArea.GetClientArea().Height
                    || Math.Abs(layoutArea.GetClientArea().Height - size.Height) <= 0.5
                    || HasMatchingText()))
                {
                    LayoutSegment(box, layoutArea.GetClientActiveArea().Width);
                    RectangleF bounds = layoutResult.GetBounds();
                    // The placed bounds are cut at the region's bottom. For example, a bottom of
                    // 120 against a region bottom of 100 with a height of 30 leaves a height of
                    // 10.
                    if (bounds.Bottom > region.Bounds().Bottom)
                    {
                        float height = bounds.Height - (bounds.Bottom - region.Bounds().Bottom);
                        layoutResult.SetBounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, height)));
                    }
                }
                else
                {
                    // Nothing is placed; verticalOverflow tells the caller whether the height was
                    // the reason.
                    State = LayoutState.NotFitted;
                    verticalOverflow = size.Height > layoutArea.GetClientArea().Height;
                }
            }
            else
            {
                ParagraphLayout ownerLayout = GetOwnerInfo() as ParagraphLayout;
                bool hasPendingBreak = ownerLayout != null ? ownerLayout.HasPendingBreak() : false;
                // A pending break in the owning paragraph layout turns Fitted into Breaked unless
                // the owner suppresses breaks.
                if (hasPendingBreak && !GetOwnerInfo().IsBreakSuppressed())
                {
                    State = LayoutState.Breaked;
                }
                else
                {
                    State = LayoutState.Fitted;
                }
            }
        }
        else
        {
            // Rejected path: when this range and the range before it both have text and do not
            // meet at punctuation or at the decrypted string, the text may be split around a
            // wrapping region instead of moving as a whole.
            IDocumentObject previous = GetHost() is TextRange && (GetHost() as TextRange).PreviousSibling != null
                ? (GetHost() as TextRange).PreviousSibling
                : null;
            string previousText = previous is TextRange ? (previous as TextRange).Text : string.Empty;
            string currentText = GetHost() is TextRange ? (GetHost() as TextRange).Text : string.Empty;
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(ColumnCollection.DecryptString("", 1))
                && currentText.Length > 0 && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousText) && !previousText.EndsWith(ColumnCollection.DecryptString("", 1))
                && previousText.Length > 0 && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                float offset = 0f;
                RectangleF area = rect;
                RectangleF itemRect = new RectangleF(rect.Location, size);
                ClipRegionShape region = GetDrawingContext().GetPageInfo().GetClipRegion(itemRect, (LayoutItem2)GetHost());
                if (GetHost() is TextRange && !region.Bounds().IsEmpty
                    && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.Inline
                    && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.Behind
                    && region.Transform().GetTextWrappingStyle() != TextWrappingStyle.InFrontOfText)
                {
                    // The offset is the width to skip. When the item starts before the region, it
                    // is the gap up to the region's left edge (rect.X 50 and region X 80 give 30).
                    // Otherwise it is the space between the region's right edge and the right edge
                    // of the active area.
                    if (rect.X < region.Bounds().X)
                    {
                        offset = region.Bounds().X - rect.X;
                    }
                    else
                    {
                        offset = layoutArea.GetClientActiveArea().Right - region.Bounds().Right;
                    }
                    LayoutElement element = LayoutParagraphPart(GetHost(), size, area, offset);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
            LayoutBox box = GetHost() as LayoutBox;
            // Skipped text items may be placed whenever any client height remains.
            bool skipped = GetHost() is TextRange || GetHost() is TextSegment
                ? ((LayoutItem2)GetHost()).GetLayoutInfo().IsSkip()
                : false;
            if (box != null && (size.Height <= layoutArea.GetClientArea().Height
                || Math.Abs(layoutArea.GetClientArea().Height - size.Height) <= 0.5
                || HasMatchingText()
                || (skipped && layoutArea.GetClientArea().Height > 0f)))
            {
                // Uses the width saved before wrapping adjusted rect.
                LayoutSegment(box, width);
            }
            else
            {
                // The item does not fit here; verticalOverflow records whether its height exceeded
                // the client area.
                State = LayoutState.NotFitted;
                verticalOverflow = size.Height > layoutArea.GetClientArea().Height;
            }
        }
        // Runs on every path that did not return early, and a null layoutResult after it is
        // returned as it is.
        DoLayoutAfter();
        if (layoutResult == null)
        {
            return layoutResult;
        }
        // A line break directly after this text, or after the range behind a segment, is flagged
        // on the result so the line ends here.
        if ((host is TextRange && (host as TextRange).NextSibling is Break
                && ((host as TextRange).NextSibling as Break).BreakType == BreakType.LineBreak)
            || (host is TextSegment && (host as TextSegment).GetOriginalTextRange() is TextRange
                && ((host as TextSegment).GetOriginalTextRange() as TextRange).NextSibling is Break
                && (((host as TextSegment).GetOriginalTextRange() as TextRange).NextSibling as Break).BreakType == BreakType.LineBreak))
        {
            layoutResult.SetLineBreakAfter(true);
        }
        // When the drawing context clips inline pictures, an inline picture whose right edge
        // passes the page width is marked as overflowing horizontally.
        if (GetDrawingContext().ClipsInlinePictures() && layoutResult.GetItem() is DocPicture
            && (layoutResult.GetItem() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
            && layoutResult.GetBounds().Right > GetDrawingContext().GetPageInfo().GetPageSetup().PageSize.Width)
        {
            layoutResult.SetHorizontalOverflow(true);
        }
        // The column break's bounds collapse to zero size at the same location, so the full-height
        // size used for fitting takes no visible space.
        if (host is Break && (host as Break).BreakType == BreakType.ColumnBreak)
        {
            layoutResult.SetBounds(new RectangleF(layoutResult.GetBounds().Location, new SizeF()));
        }
        return layoutResult;
    }
}
