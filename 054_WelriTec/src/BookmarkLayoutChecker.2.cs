/*
 * Decides how one document element is placed in the remaining layout area and returns the
 * resulting layout item, with State set to Fitted, Breaked or NotFitted. LayoutContent first
 * rejects floating shapes and text whose line height exceeds the area. It lays out a footnote body
 * only while the element's footnote-laid-out flag is unset, and registers it on the page. It then
 * measures the element and computes a required size that includes footnote height. A chain of
 * fallbacks decides whether the element may be placed anyway: placed content may be split or
 * wrapped around a floating item, and unplaced content is retried as a paragraph or marked
 * NotFitted.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
    /// <summary>
    /// Returns CurrentLayoutContext or a split item; several early returns leave before
    /// CompleteLayout is reached, so the final box adjustments near the end run only on the full
    /// path.
    /// </summary>
    public override LayoutItem LayoutContent(RectangleF area)
    {
        // Key passed to every BookmarkStart.DecryptString call in this method.
        int stringKey = 6;
        // BeginLayout opens the pass for area; CompleteLayout near the end closes it, and the
        // early returns for unfitting lines, CreateLayoutItem results and split results skip that
        // call.
        BeginLayout(area);
        // Holds the area width unless character spacing compression widens the cell content bounds
        // further down, in which case it takes the widened width.
        float availableWidth = area.Width;
        // element is the host captured once; later code also calls GetHost() again, and both refer
        // to the same element being laid out.
        LayoutElement element = GetHost();

        // A ShapeObject counts as floating for any wrapping style but Inline, while a
        // ShapeWrapper's shape counts only for Behind or InFrontOfText, so other wrapping styles
        // through a wrapper skip the line height check below.
        bool isFloatingShape = GetHost() is ShapeObject && (GetHost() as ShapeObject).TextWrappingStyle != TextWrappingStyle.Inline;
        if (!isFloatingShape && GetHost() is ShapeWrapper && (GetHost() as ShapeWrapper).GetShape() != null)
        {
            TextWrappingStyle wrapperStyle = (GetHost() as ShapeWrapper).GetShape().TextWrappingStyle;
            isFloatingShape = wrapperStyle == TextWrappingStyle.Behind || wrapperStyle == TextWrappingStyle.InFrontOfText;
        }

        if (isFloatingShape)
        {
            // Line height is measured from the paragraph's last text range and then adjusted by
            // the spacing rule: AtLeast keeps the larger value (rule 12, measured 14.5 gives
            // 14.5), Exactly uses the rule value, and other rules keep the measured height.
            Paragraph shapeParagraph = (GetHost() as ParagraphBase).GetParagraph();
            TextRange lastRange = shapeParagraph.GetLastTextRange();
            float lineHeight = GetLayouter().MeasureString(lastRange, BookmarkStart.DecryptString("", stringKey)).Height;
            switch (shapeParagraph.Format.LineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    lineHeight = Math.Max(shapeParagraph.Format.LineSpacing, lineHeight);
                    break;
                case LineSpacingRule.Exactly:
                    lineHeight = shapeParagraph.Format.LineSpacing;
                    break;
            }
            // In a row with an exact height the line height is capped at that row height, so a
            // tall line inside a fixed row does not force NotFitted.
            if (shapeParagraph.IsInCell)
            {
                TableCell cell = shapeParagraph.GetOwnerCell();
                if (cell.OwnerRow.RowFormat.HeightType == TableRowHeightType.Exactly)
                {
                    lineHeight = Math.Min(lineHeight, cell.OwnerRow.RowFormat.Height);
                }
            }
            // A line taller than the remaining area is not placed; IsOverflowing additionally
            // marks a line taller than the whole client bounds height.
            if (FloatComparer.Compare((double)lineHeight, (double)area.Height, false) > 0)
            {
                State = LayoutState.NotFitted;
                IsOverflowing = lineHeight > PageMetrics.GetClientBounds().Height;
                return CurrentLayoutContext;
            }
        }

        // Stays empty unless a footnote body is laid out below; its height is later added to the
        // required height.
        SizeF footnoteSize = SizeF.Empty;
        SizeF size = element.Measure(GetLayouter());

        // The same spacing rule adjustment runs for text and field results, using the range's
        // empty-paragraph owner when set and its paragraph otherwise.
        if (element is TextRange || element is FieldResult)
        {
            TextRange elementRange = (element is TextRange ? element : (element as FieldResult).GetResultElement()) as TextRange;
            Paragraph rangeParagraph = elementRange.OwnerEmptyParagraph != null ? elementRange.OwnerEmptyParagraph : elementRange.GetParagraph();
            float rangeHeight = size.Height;
            if (rangeParagraph != null)
            {
                switch (rangeParagraph.Format.LineSpacingRule)
                {
                    case LineSpacingRule.AtLeast:
                        rangeHeight = Math.Max(rangeParagraph.Format.LineSpacing, rangeHeight);
                        break;
                    case LineSpacingRule.Exactly:
                        rangeHeight = rangeParagraph.Format.LineSpacing;
                        break;
                }
                // Rejected only when spacing is not ignored, the rule is not Multiple, the height
                // exceeds the area, the height is still smaller than the page client area, and the
                // row is not exact-height. Example: area 10, rangeHeight 14, client area 700 gives
                // NotFitted; a height of 800 would skip this branch.
                if (!rangeParagraph.IsSpacingIgnored()
                    && rangeParagraph.Format.LineSpacingRule != LineSpacingRule.Multiple
                    && FloatComparer.Compare((double)rangeHeight, (double)area.Height, false) > 0
                    && FloatComparer.Compare((double)GetLayouter().GetPageLayout().GetClientArea().Height, (double)rangeHeight, false) > 0
                    && (!rangeParagraph.IsInCell || rangeParagraph.GetOwnerCell().OwnerRow.RowFormat.HeightType != TableRowHeightType.Exactly))
                {
                    State = LayoutState.NotFitted;
                    IsOverflowing = rangeHeight > PageMetrics.GetClientBounds().Height;
                    return CurrentLayoutContext;
                }
            }
        }

        // Only real footnotes whose body has not yet been laid out enter here; the flag set a few
        // lines below stops the body being laid out again when this element is retried.
        Footnote footnote = element as Footnote;
        if (footnote != null
            && footnote.FootnoteType == FootnoteType.Footnote
            && !(((DocumentElement2)element).GetLayoutInfo() as BreakStyleInfo).IsFootnoteLaidOut())
        {
            Paragraph footnoteParagraph = footnote.OwnerParagraph;
            Section footnoteSection = footnoteParagraph.GetOwnerSection();
            ContentNode footnoteBody = footnote.TextBody;
            // The body is laid out in a box with the page client area's height and the width set
            // just below.
            LayoutBase2 footnoteLayout = LayoutBase2.Create((DocumentElement2)footnoteBody, GetLayoutSettings(), area.Width);
            RectangleF footnoteArea = GetLayouter().GetPageLayout().GetClientArea();
            // Width comes from the single column when the section has exactly one column of
            // nonzero width, otherwise from the page cell client bounds.
            if (footnoteSection.Columns.Count == 1 && footnoteSection.Columns[0].Width != 0f)
            {
                footnoteArea.Width = footnoteSection.Columns[0].Width;
            }
            else
            {
                footnoteArea.Width = GetLayouter().GetPageCellBounds().GetClientBounds().Width;
            }
            // The footnote height is stored on the element's size adjuster, and the item is added
            // to the page footnote list only if absent, so a repeated layout does not list it
            // twice.
            LayoutItem footnoteItem = footnoteLayout.Layout(footnoteArea);
            (((DocumentElement2)element).GetLayoutInfo() as SizeAdjuster).SetHeight(footnoteItem.Box.Height);
            footnoteSize = footnoteItem.Box.Size;
            if (!GetLayouter().GetPageLayout().GetFootnotes().Contains(footnoteItem))
            {
                GetLayouter().GetPageLayout().GetFootnotes().AddItem(footnoteItem);
            }
            (footnoteSection.LayoutData as BreakStyleInfo).SetHasFootnotes(true);
            (footnoteParagraph.LayoutData as BreakStyleInfo).SetHasFootnotes(true);
            (((DocumentElement2)element).GetLayoutInfo() as BreakStyleInfo).SetFootnoteLaidOut(true);
            // Inside a cell, the row and table are flagged too and their footnote heights
            // accumulate: a row already holding 20 plus a footnote of 15 records 35.
            if (footnoteParagraph.IsInCell)
            {
                // The paragraph's owner's owner is taken as the row, which is the text body's
                // cell's row.
                TableRow footnoteRow = footnoteParagraph.Owner.Owner as TableRow;
                (footnoteRow.LayoutData as BreakStyleInfo).SetHasFootnotes(true);
                BreakStyleInfo rowInfo = footnoteRow.LayoutData as BreakStyleInfo;
                rowInfo.SetFootnoteHeight(rowInfo.GetFootnoteHeight() + footnoteItem.Box.Height);
                (footnoteRow.OwnerTable.LayoutData as BreakStyleInfo).SetHasFootnotes(true);
                BreakStyleInfo tableInfo = footnoteRow.OwnerTable.LayoutData as BreakStyleInfo;
                tableInfo.SetFootnoteHeight(tableInfo.GetFootnoteHeight() + footnoteItem.Box.Height);
            }
        }

        // A column break takes zero width and the whole remaining height, and marks its section as
        // having a pending column break; its box is collapsed to empty after CompleteLayout.
        Break columnBreak = element as Break;
        if (columnBreak != null && columnBreak.BreakType == BreakType.ColumnBreak)
        {
            size = new SizeF(0f, area.Height);
            Section breakSection = columnBreak.GetSection();
            if (breakSection != null)
            {
                ((DocumentElement2)breakSection).GetLayoutInfo().SetColumnBreakPending(true);
            }
        }

        // May narrow area by reference; every later fit test uses the narrowed area.
        NarrowFreeRectangle(element, size, ref area);
        // Text range hosts get CreateLayoutItem first, and a non-null item is returned at once.
        if (GetHost() is TextRange)
        {
            CurrentLayoutContext = CreateLayoutItem(area, size);
            if (CurrentLayoutContext != null)
            {
                return CurrentLayoutContext;
            }
        }

        // resultRange is the text range behind the host: the host itself, the result element of a
        // field result, or null for other hosts.
        TextRange resultRange;
        if (GetHost() is TextRange)
        {
            resultRange = GetHost() as TextRange;
        }
        else if (GetHost() is FieldResult)
        {
            resultRange = (GetHost() as FieldResult).GetResultElement() as TextRange;
        }
        else
        {
            resultRange = null;
        }

        // Only elements whose layout info is a TabLayout run the tab steps.
        TabLayout tabLayout = ((DocumentElement2)element).GetLayoutInfo() as TabLayout;
        if (tabLayout != null)
        {
            if (resultRange != null)
            {
                Paragraph tabParagraph = resultRange.OwnerParagraph != null ? resultRange.OwnerParagraph : resultRange.OwnerEmptyParagraph;
                // Frame paragraphs apply their tabs with the frame offset, but only once that
                // offset differs from float.MinValue, which marks it as unset.
                if (tabParagraph != null
                    && tabParagraph.Format.IsFrame
                    && (tabParagraph.LayoutData as BoxMetrics).GetFrameOffset() != float.MinValue)
                {
                    tabLayout.ApplyTabs(tabParagraph, (tabParagraph.LayoutData as BoxMetrics).GetFrameOffset(), tabLayout);
                }
            }
            // ArrangeTableCell may change both area and size by reference before the fit tests.
            ArrangeTableCell(ref area, ref size);
            // On a page that already has content or is continued, the range text is replaced with
            // the DecryptString result.
            if ((Container as LayoutPage).HasContent || (Container as LayoutPage).IsContinued)
            {
                resultRange.Text = BookmarkStart.DecryptString("", stringKey);
            }
        }

        // A pending parent with a nonzero pending height has that height cleared before the fit
        // tests.
        if (GetParentInfo().IsPending() && PageMetrics.GetPendingHeight() != 0d)
        {
            PageMetrics.ResetPendingHeight();
        }

        // Right edge the element would reach, compared later with the active tab stop position.
        float rightEdge = area.X + size.Width;
        SizeF requiredSize = size;
        // The required height adds footnote height, plus 12 more when this is the only footnote on
        // the page: size 14 with a first footnote of 30 needs 56.
        requiredSize.Height += footnoteSize.Height;
        if (footnoteSize.Height != 0f && GetLayouter().GetPageLayout().GetFootnotes().Count == 1)
        {
            requiredSize.Height += 12f;
        }

        // Set when a paragraph mark is measured in place of the element, which later replaces size
        // and enables the fixed bottom adjustment.
        bool measuredParagraphMark = false;
        if (resultRange != null)
        {
            string hostText = GetHost() is TextRange ? (GetHost() as TextRange).Text : (GetHost() as FieldResult).GetResultText();
            Paragraph resultParagraph = resultRange.OwnerParagraph;
            // When the host text equals the whole range text starting at position 0, the
            // paragraph's trailing width is added to the required width.
            if (resultRange.StartPos == 0
                && !string.IsNullOrEmpty(hostText)
                && hostText == resultRange.Text
                && resultParagraph != null)
            {
                ParagraphLayout paragraphLayout = ((DocumentElement2)resultParagraph).GetLayoutInfo() as ParagraphLayout;
                requiredSize.Width += paragraphLayout.GetTrailingWidth();
            }
            else if (resultParagraph == null
                && resultRange.OwnerEmptyParagraph != null
                && ((DocumentElement2)GetHost()).GetLayoutInfo().IsParagraphEnd())
            {
                // For the end of an empty paragraph, the required width becomes the width of the
                // DecryptString result measured with the paragraph's break character format.
                Paragraph emptyParagraph = resultRange.OwnerEmptyParagraph;
                SizeF markSize = GetLayouter().MeasureString(BookmarkStart.DecryptString("", stringKey), emptyParagraph.BreakCharacterFormat);
                requiredSize.Width = markSize.Width;
                measuredParagraphMark = true;
            }
        }

        // size takes requiredSize only after CanFitInPage has run, so the mark width feeds the
        // later steps but not that call.
        bool fitsInPage = CanFitInPage(requiredSize);
        if (measuredParagraphMark)
        {
            size = requiredSize;
        }

        bool fits;
        // When CanFitInPage returns false the element is accepted. Otherwise it is accepted if it
        // ends before the active tab stop and fits the client height, or is narrower and no taller
        // than the client bounds; the Symbol branch applies the same width and height test.
        if (!fitsInPage)
        {
            fits = true;
        }
        else if (tabLayout != null && rightEdge <= tabLayout.ActiveStop.GetPosition() && size.Height <= PageMetrics.GetClientBounds().Height)
        {
            fits = true;
        }
        else if (size.Width < PageMetrics.GetClientBounds().Width && size.Height <= PageMetrics.GetClientBounds().Height)
        {
            fits = true;
        }
        else if (element is Symbol && size.Width < PageMetrics.GetClientBounds().Width)
        {
            fits = size.Height <= PageMetrics.GetClientBounds().Height;
        }
        else
        {
            fits = false;
        }

        bool canPlace = fits;
        // These exceptions apply only when the content width is zero or less and the paragraph is
        // outside a cell: page-number fields, text just before one, and text between a field begin
        // mark and a field end mark.
        if (PageMetrics.GetContentBounds().Width <= 0f && !canPlace)
        {
            Paragraph elementParagraph = GetOwnerParagraph(element);
            object current = element;
            if (elementParagraph != null && !elementParagraph.IsInCell)
            {
                TextRange currentRange = current as TextRange;
                if (currentRange != null
                    && currentRange.NextSibling is Field
                    && (currentRange.NextSibling as Field).DocumentObjectType == DocumentObjectType.Field
                    && ((currentRange.NextSibling as Field).Type == FieldType.FieldPage
                        || (currentRange.NextSibling as Field).Type == FieldType.FieldNumPages))
                {
                    canPlace = true;
                }
                else if (current is Field
                    && (current as Field).DocumentObjectType == DocumentObjectType.Field
                    && ((current as Field).Type == FieldType.FieldPage
                        || (current as Field).Type == FieldType.FieldNumPages))
                {
                    canPlace = true;
                }
                else if (currentRange != null
                    && currentRange.NextSibling is FieldMark
                    && (currentRange.NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
                    && currentRange.PreviousSibling is FieldMark
                    && (currentRange.PreviousSibling as FieldMark).Type == FieldMarkType.FieldBegin)
                {
                    canPlace = true;
                }
            }
        }

        if (!canPlace)
        {
            // Text in an empty paragraph is accepted when the paragraph is in a cell whose text
            // body has at most one item and the area has positive height.
            TextRange cellRange = element as TextRange;
            if (cellRange != null
                && cellRange.OwnerEmptyParagraph != null
                && cellRange.OwnerEmptyParagraph.IsInCell
                && area.Height > 0f
                && cellRange.OwnerEmptyParagraph.OwnerTextBody != null
                && cellRange.OwnerEmptyParagraph.OwnerTextBody.Items.Count <= 1)
            {
                canPlace = true;
            }
        }

        // With less than one unit of height left, text whose paragraph sits in a cell of a frame
        // table is still accepted.
        if (!canPlace && area.Height < 1f)
        {
            Paragraph rangeOwner = null;
            if (element is TextRange || (element is FieldResult && (element as FieldResult).GetResultElement() is TextRange))
            {
                TextRange ownedRange = element is TextRange ? element as TextRange : (element as FieldResult).GetResultElement() as TextRange;
                if (ownedRange.OwnerParagraph != null)
                {
                    rangeOwner = ownedRange.OwnerParagraph;
                }
                else if (ownedRange.OwnerEmptyParagraph != null)
                {
                    rangeOwner = ownedRange.OwnerEmptyParagraph;
                }
            }
            if (rangeOwner != null && rangeOwner.IsInCell && (rangeOwner.Owner.Owner.Owner as Table).IsFrame)
            {
                canPlace = true;
            }
        }

        // A bookmark end that reached this point is always accepted.
        if (!canPlace && element is BookmarkEnd)
        {
            canPlace = true;
        }

        // Trailing punctuation may overflow: "word." is measured as "word", and if that fits the
        // area and the paragraph's OverflowPunc is set, the text is accepted. Opening punctuation
        // and one-character text are excluded.
        if (!canPlace && element is TextRange)
        {
            string text = (element as TextRange).Text;
            if (text.Length > 1
                && TextPunctuation.IsPunctuation(text[text.Length - 1])
                && !TextPunctuation.IsOpeningPunctuation(text[text.Length - 1]))
            {
                SizeF trimmedSize = GetLayouter().MeasureString(element as TextRange, text.Substring(0, text.Length - 1));
                Paragraph textParagraph = (element as TextRange).OwnerParagraph;
                if (trimmedSize.Width <= area.Width
                    && trimmedSize.Height <= area.Height
                    && textParagraph != null
                    && textParagraph.Format.OverflowPunc)
                {
                    canPlace = true;
                }
            }
        }

        // Text outside empty paragraphs is measured without trailing spaces and not containing the
        // DecryptString result; if it fits, it is accepted and marked for splitting. Text made
        // only of spaces trims to empty and is accepted when its measured height fits a positive
        // area.
        if (!canPlace && (element is TextRange || element is FieldResult))
        {
            string rangeText = element is TextRange ? (element as TextRange).Text : (element as FieldResult).GetResultText();
            TextRange measureRange = element is TextRange ? element as TextRange : (element as FieldResult).GetResultElement() as TextRange;
            if (!string.IsNullOrEmpty(rangeText)
                && !rangeText.Contains(BookmarkStart.DecryptString("", stringKey))
                && measureRange != null
                && measureRange.OwnerEmptyParagraph == null)
            {
                rangeText = rangeText.TrimEnd(new char[] { ' ' });
                SizeF textSize = GetLayouter().MeasureString(measureRange, rangeText);
                bool textFits;
                if (rangeText.Length > 0 && area.Width > 0f && area.Height > 0f && textSize.Width <= area.Width)
                {
                    textFits = textSize.Height <= area.Height;
                }
                else
                {
                    textFits = rangeText.Length <= 0 && area.Height > 0f && textSize.Height <= area.Height;
                }
                if (textFits
                    && !rangeText.Contains(BookmarkStart.DecryptString("", stringKey))
                    && !rangeText.Contains(BookmarkStart.DecryptString("", stringKey)))
                {
                    canPlace = true;
                    ((DocumentElement2)element).GetLayoutInfo().SetSplitRequested(true);
                }
            }
            // Text taller than both the section's client height and the client bounds, by more
            // than 0.005, is accepted so it is placed rather than retried.
            if (!canPlace && measureRange != null)
            {
                Section rangeSection = measureRange.GetSection();
                if (rangeSection != null
                    && FloatComparer.Compare(size.Height, rangeSection.PageSetup.ClientHeight, 0.005f) > 0
                    && FloatComparer.Compare(size.Height, PageMetrics.GetClientBounds().Height, 0.005f) > 0)
                {
                    canPlace = true;
                }
            }
        }

        // A merge field whose text contains the DecryptString result is rejected again if it
        // exceeds the client bounds by more than one unit in either dimension.
        if (canPlace && element is MergeField && (element as MergeField).Text.Contains(BookmarkStart.DecryptString("", stringKey)))
        {
            if (size.Width - PageMetrics.GetClientBounds().Width > 1f || size.Height - PageMetrics.GetClientBounds().Height > 1f)
            {
                canPlace = false;
            }
        }

        if (canPlace)
        {
            // SplitTextToFit gets the full content width; a non-null item or a NotFitted state is
            // returned at once, skipping CompleteLayout.
            LayoutItem splitItem = SplitTextToFit(GetHost(), size, area, PageMetrics.GetContentBounds().Width);
            if (splitItem != null || State == LayoutState.NotFitted)
            {
                return splitItem;
            }
            ArrangeFloatingPicture(size, (DocumentElement2)element);
            string elementText = element is TextRange ? (element as TextRange).Text : (element is FieldResult ? (element as FieldResult).GetResultText() : null);
            // Looks up the floating item relevant to the current box and owner; its bounds decide
            // whether text wraps around it.
            FloatingItem ownerFloatingItem = GetLayouter().GetPageLayout().FindFloatingItem(CurrentLayoutContext.Box, CurrentLayoutContext.Owner);
            IDocumentObject previousSibling = GetHost() is TextRange ? (GetHost() as TextRange).PreviousSibling : null;
            string previousText = previousSibling is TextRange ? (previousSibling as TextRange).Text : string.Empty;

            // Text wraps when the owner is text or a field result, the floating item has non-empty
            // bounds and a wrapping style other than Inline, Behind or InFrontOfText, and neither
            // the element text nor the previous sibling's text is one character containing the
            // DecryptString result.
            bool wrapsAroundFloating = false;
            if (CurrentLayoutContext.Owner is TextRange || CurrentLayoutContext.Owner is FieldResult)
            {
                wrapsAroundFloating = !ownerFloatingItem.GetBounds().IsEmpty
                    && ownerFloatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.Inline
                    && ownerFloatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.Behind
                    && ownerFloatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.InFrontOfText
                    && elementText != null
                    && !(elementText.Contains(BookmarkStart.DecryptString("", stringKey)) && elementText.Length == 1)
                    && !(previousText != null && previousText.Contains(BookmarkStart.DecryptString("", stringKey)) && previousText.Length == 1);
                // A field owner wraps only when its layout info is NodeProperties and is not
                // hidden.
                if (wrapsAroundFloating && CurrentLayoutContext.Owner is Field)
                {
                    NodeProperties ownerProperties = CurrentLayoutContext.Owner.GetLayoutInfo() as NodeProperties;
                    wrapsAroundFloating = ownerProperties != null && !ownerProperties.IsHidden();
                }
            }

            // A wrapping ColumnLayoutInfo host that fits the client height, is within 0.5 of it,
            // or has a matching bookmark is laid out as a paragraph in the content width;
            // otherwise it is NotFitted.
            if (wrapsAroundFloating)
            {
                ColumnLayoutInfo columnInfo = GetHost() as ColumnLayoutInfo;
                if (columnInfo != null
                    && (size.Height <= PageMetrics.GetClientBounds().Height
                        || Math.Abs(PageMetrics.GetClientBounds().Height - size.Height) <= 0.5
                        || HasMatchingBookmark()))
                {
                    LayoutParagraph(columnInfo, PageMetrics.GetContentBounds().Width);
                    RectangleF layoutBox = CurrentLayoutContext.Box;
                    // The box is cut to end at the floating item's bottom: box bottom 300 with
                    // height 40 against a floating bottom of 280 leaves height 20.
                    if (layoutBox.Bottom > ownerFloatingItem.GetBounds().Bottom)
                    {
                        float trimmedHeight = layoutBox.Height - (layoutBox.Bottom - ownerFloatingItem.GetBounds().Bottom);
                        CurrentLayoutContext.Box = new RectangleF(layoutBox.Location, new SizeF(layoutBox.Width, trimmedHeight));
                    }
                }
                else
                {
                    State = LayoutState.NotFitted;
                    IsOverflowing = size.Height > PageMetrics.GetClientBounds().Height;
                }
            }
            else
            {
                // Without wrapping, an element at the page start becomes Breaked unless the parent
                // requested a split; every other case is Fitted.
                BoxMetrics parentMetrics = GetParentInfo() as BoxMetrics;
                bool atPageStart = parentMetrics != null && parentMetrics.IsAtPageStart();
                if (atPageStart && !GetParentInfo().IsSplitRequested())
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
            IDocumentObject previousSibling = GetHost() is TextRange ? (GetHost() as TextRange).PreviousSibling : null;
            string previousText = previousSibling is TextRange ? (previousSibling as TextRange).Text : string.Empty;
            string currentText = GetHost() is TextRange ? (GetHost() as TextRange).Text : string.Empty;
            // Unplaced text tries to fit beside a floating item only if it does not start with the
            // DecryptString result, the previous text does not end with it, and neither the first
            // character of the text nor the last of the previous text is punctuation.
            if (!string.IsNullOrEmpty(currentText)
                && !currentText.StartsWith(BookmarkStart.DecryptString("", stringKey))
                && currentText.Length > 0
                && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousText)
                && !previousText.EndsWith(BookmarkStart.DecryptString("", stringKey))
                && previousText.Length > 0
                && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                float floatingOffset = 0f;
                RectangleF textArea = new RectangleF(area.Location, size);
                FloatingItem floatingItem = GetLayouter().GetPageLayout().FindFloatingItem(textArea, (DocumentElement2)GetHost());
                if (GetHost() is TextRange
                    && !floatingItem.GetBounds().IsEmpty
                    && floatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.Inline
                    && floatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.Behind
                    && floatingItem.GetShape().GetWrappingStyle() != TextWrappingStyle.InFrontOfText)
                {
                    // The offset is the gap the text can use: from the area's left edge to the
                    // floating item when the item lies to the right (area X 50, item X 200 gives
                    // 150), otherwise from the item's right edge to the content bounds' right
                    // edge.
                    if (area.X < floatingItem.GetBounds().X)
                    {
                        floatingOffset = floatingItem.GetBounds().X - area.X;
                    }
                    else
                    {
                        floatingOffset = PageMetrics.GetContentBounds().Right - floatingItem.GetBounds().Right;
                    }
                    // A successful split beside the floating item is returned at once.
                    LayoutItem splitResult = SplitTextToFit(GetHost(), size, area, floatingOffset);
                    if (splitResult != null)
                    {
                        return splitResult;
                    }
                }
            }

            // Unplaced content is retried as a paragraph when the host is a ColumnLayoutInfo and
            // it fits the client height, is within 0.5 of it, has a matching bookmark, or is a
            // pending text host with positive client height.
            ColumnLayoutInfo paragraphInfo = GetHost() as ColumnLayoutInfo;
            bool hostPending = false;
            if (GetHost() is TextRange || GetHost() is FieldResult)
            {
                hostPending = ((DocumentElement2)GetHost()).GetLayoutInfo().IsPending();
            }

            if (paragraphInfo != null
                && (size.Height <= PageMetrics.GetClientBounds().Height
                    || Math.Abs(PageMetrics.GetClientBounds().Height - size.Height) <= 0.5
                    || HasMatchingBookmark()
                    || (hostPending && PageMetrics.GetClientBounds().Height > 0f)))
            {
                TextRange hostRange;
                if (GetHost() is TextRange)
                {
                    hostRange = GetHost() as TextRange;
                }
                else if (GetHost() is FieldResult)
                {
                    hostRange = (GetHost() as FieldResult).GetResultElement() as TextRange;
                }
                else
                {
                    hostRange = null;
                }

                // Stays zero unless character spacing compression is on, so the bounds changes
                // below then have no effect.
                float indentShift = 0f;
                Section hostSection = hostRange.GetSection();
                // With any compression setting but doNotCompress, MeasureLineSpacing gives a shift
                // that widens both the cell content bounds and the client bounds to the left, and
                // availableWidth takes the widened width.
                if (hostSection != null && hostSection.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress)
                {
                    indentShift = GetHandler().GetCurrentItem().MeasureLineSpacing(hostRange, GetLayouter());
                    GetHandler().GetCurrentItem().ColumnIndex = GetHandler().GetCurrentItem().Children.Count;
                    CellBounds handlerBounds = GetHandler().GetCellBounds();
                    RectangleF contentBounds = PageMetrics.GetContentBounds();
                    handlerBounds.SetContentBounds(new RectangleF(contentBounds.X - indentShift, contentBounds.Y, contentBounds.Width + indentShift, contentBounds.Height));
                    RectangleF shiftedClient = PageMetrics.GetClientBounds();
                    PageMetrics.SetClientBounds(new RectangleF(shiftedClient.X - indentShift, shiftedClient.Y, shiftedClient.Width + indentShift, shiftedClient.Height));
                    availableWidth = GetHandler().GetCellBounds().GetContentBounds().Width;

                    // If the shift covers the required width, or the text is one non-opening
                    // punctuation character, it is placed as-is and marked Fitted instead of being
                    // laid out as a paragraph.
                    if (indentShift >= requiredSize.Width
                        || (hostRange.Text.Length == 1
                            && TextPunctuation.IsPunctuation(hostRange.Text[0])
                            && !TextPunctuation.IsOpeningPunctuation(hostRange.Text[0])))
                    {
                        ArrangeFloatingPicture(size, (DocumentElement2)GetHost());
                        State = LayoutState.Fitted;
                    }
                    else
                    {
                        LayoutParagraph(paragraphInfo, availableWidth);
                    }
                    // The context is marked dirty after the compression branch changed the bounds.
                    CurrentLayoutContext.IsDirty = true;
                }
                else
                {
                    // Without compression, a single non-opening punctuation character is placed
                    // as-is; other text is laid out as a paragraph in the available width.
                    if (hostRange.Text.Length == 1
                        && TextPunctuation.IsPunctuation(hostRange.Text[0])
                        && !TextPunctuation.IsOpeningPunctuation(hostRange.Text[0]))
                    {
                        ArrangeFloatingPicture(size, (DocumentElement2)GetHost());
                        State = LayoutState.Fitted;
                    }
                    else
                    {
                        LayoutParagraph(paragraphInfo, availableWidth);
                    }
                }

                // The client bounds are moved left and widened by indentShift once more; with
                // indentShift zero they are unchanged.
                RectangleF clientBounds = PageMetrics.GetClientBounds();
                PageMetrics.SetClientBounds(new RectangleF(clientBounds.X - indentShift, clientBounds.Y, clientBounds.Width + indentShift, clientBounds.Height));
                RemoveTrailingElement();
            }
            else
            {
                // Content that cannot be retried is NotFitted, and marked overflowing when taller
                // than the client bounds.
                State = LayoutState.NotFitted;
                IsOverflowing = size.Height > PageMetrics.GetClientBounds().Height;
            }
        }

        // CompleteLayout may leave no context, which is returned as null.
        CompleteLayout();
        if (CurrentLayoutContext == null)
        {
            return CurrentLayoutContext;
        }

        CurrentLayoutContext.CurrentField = GetLayouter().CurrentField;
        // Line breaks mark their item as selected.
        if (element is Break && (element as Break).BreakType == BreakType.LineBreak)
        {
            CurrentLayoutContext.IsSelected = true;
        }

        // Under legacy layout, an inline picture in a document whose compatibility version is
        // below 15 is kept together when its box's right edge exceeds the page width according to
        // FloatComparer with 20 as the third argument.
        if (GetLayouter().UsesLegacyLayout()
            && CurrentLayoutContext.Owner is DocPicture
            && (CurrentLayoutContext.Owner as DocPicture).Document.Settings.GetCompatibilityVersion() < 15
            && (CurrentLayoutContext.Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
            && FloatComparer.Compare((double)CurrentLayoutContext.Box.Right, (double)GetLayouter().GetPageLayout().GetPageSetup().PageSize.Width, 20d) > 0)
        {
            CurrentLayoutContext.IsKeptTogether = true;
        }
        else if (GetLayouter().UsesLegacyLayout()
            && CurrentLayoutContext.Owner is DocOleObject
            && size.Width > PageMetrics.GetClientBounds().Width
            && PageMetrics.GetClientBounds().X + size.Width > GetLayouter().GetPageLayout().GetPageSetup().PageSize.Width
            && canPlace)
        {
            CurrentLayoutContext.IsKeptTogether = true;
        }

        // A column break keeps its location but gets an empty box, so it takes no space once laid
        // out.
        if (element is Break && (element as Break).BreakType == BreakType.ColumnBreak)
        {
            CurrentLayoutContext.Box = new RectangleF(CurrentLayoutContext.Box.Location, SizeF.Empty);
        }

        // An unplaced paragraph-end mark whose fixed bottom is set (not float.MinValue) stretches
        // its box down to that bottom when the gap is between 0 and the box height. Example:
        // bottom 100, height 14, fixed bottom 108 gives a gap of 8 and a height of 22, and the
        // adjustment is recorded as applied.
        if (measuredParagraphMark
            && !canPlace
            && ((DocumentElement2)element).GetLayoutInfo().IsParagraphEnd()
            && ((DocumentElement2)element).GetLayoutInfo().GetFixedBottom() != float.MinValue)
        {
            float bottomGap = ((DocumentElement2)element).GetLayoutInfo().GetFixedBottom() - CurrentLayoutContext.Box.Bottom;
            if (FloatComparer.Compare((double)bottomGap, 0d, 0.005) > 0
                && FloatComparer.Compare((double)bottomGap, (double)CurrentLayoutContext.Box.Height, 0.005) < 0)
            {
                RectangleF box = CurrentLayoutContext.Box;
                CurrentLayoutContext.Box = new RectangleF(box.Location, new SizeF(box.Width, box.Height + bottomGap));
                ((DocumentElement2)element).GetLayoutInfo().SetFixedBottomApplied(true);
            }
        }

        return CurrentLayoutContext;
    }
}
