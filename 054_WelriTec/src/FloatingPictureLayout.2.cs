/*
 * Lays out one inline element (text range, text fragment, footnote reference, break, shape, field
 * or bookmark end) in a given rectangle and decides whether it is placed, split, breaks or does
 * not fit. The element is measured first, with early exits when a line is taller than the area for
 * anchored shapes or fixed-spacing text. Footnote bodies are laid out and added to the owning row
 * and table heights. A fits flag is then computed and adjusted by a chain of exceptions. The
 * element is then placed, wrapped beside or clipped to a floating obstacle, or split, and the
 * outcome is reported through the shared GeometryHelper, ovu and owd before final adjustments to
 * GeometryHelper.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class FloatingPictureLayout : LayoutBase2
{
    /// <summary>
    /// Returns GeometryHelper, or a LayoutItem from LayoutRun or ClearPendingLayout; ovu carries
    /// the status (NotFitted, Split or Break) and owd is set on the NotFitted paths.
    /// </summary>
    public override LayoutItem LayoutBlock(RectangleF area)
    {
        // Every BookmarkStart.b call below uses this one key, so all the text comparisons against
        // that string test the same value.
        int textKey = 10;
        owx(area);
        // Starts as the area width and is replaced by the widened tlv width when character spacing
        // control is on.
        float availableWidth = area.Width;
        Document2 owner = Owner();

        // True for a non-inline ShapeObject, or for a ShapeContainer3 whose yls() result wraps
        // Behind or InFrontOfText; only these get the early line-height check.
        bool anchoredShape = (Owner() is ShapeObject && (Owner() as ShapeObject).TextWrappingStyle != TextWrappingStyle.Inline)
            || (Owner() is ShapeContainer3 && (Owner() as ShapeContainer3).yls() != null
                && ((Owner() as ShapeContainer3).yls().TextWrappingStyle == TextWrappingStyle.Behind
                    || (Owner() as ShapeContainer3).yls().TextWrappingStyle == TextWrappingStyle.InFrontOfText));
        if (anchoredShape)
        {
            Paragraph paragraph = (Owner() as ParagraphBase).hg();
            TextRange firstRange = paragraph.adnh();
            // The measured height is then overridden by paragraph spacing: AtLeast takes the
            // larger value, so 14 measured against 12 gives 14, and Exactly replaces it, so 12.
            // Other rules keep the measured height.
            float lineHeight = owl().eli(firstRange, BookmarkStart.b("", textKey)).Height;
            switch (paragraph.Format.LineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    lineHeight = Math.Max(paragraph.Format.LineSpacing, lineHeight);
                    break;

                case LineSpacingRule.Exactly:
                    lineHeight = paragraph.Format.LineSpacing;
                    break;
            }
            // An exact-height row caps the line, so a 20-point line in a 15-point row counts as
            // 15.
            if (paragraph.IsInCell)
            {
                TableCell cell = paragraph.adnf();
                if (cell.OwnerRow.RowFormat.HeightType == TableRowHeightType.Exactly)
                {
                    lineHeight = Math.Min(lineHeight, cell.OwnerRow.RowFormat.Height);
                }
            }
            // A line taller than the area returns NotFitted with GeometryHelper unchanged; owd
            // records whether it is also taller than LayoutHelper.tlu().
            if (FloatComparer.taldaren(lineHeight, area.Height, false) > 0)
            {
                ovu = LayoutStatus.NotFitted;
                owd = lineHeight > LayoutHelper.tlu().Height;
                return GeometryHelper;
            }
        }

        SizeF footnoteSize = SizeF.Empty;
        // Raw size of the element; the footnote and paragraph extras are kept separately in
        // footnoteSize and totalSize.
        SizeF size = owner.__nd4735e3a265e16eee03f5971(owl());
        if (owner is TextRange || owner is TextFragment)
        {
            Document2 rangeSource = owner is TextRange ? owner : (owner as TextFragment).mku();
            TextRange range = rangeSource as TextRange;
            // The empty paragraph that holds the range is used in preference to the one from hg().
            Paragraph rangeParagraph = range.OwnerEmptyParagraph != null ? range.OwnerEmptyParagraph : range.hg();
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
                // NotFitted only when all hold: adnb() is false, spacing is not Multiple, the
                // spaced height exceeds the area, the area from owl().ehu().lhx() is taller than
                // that height, and the paragraph is not in an exact-height row.
                if (!rangeParagraph.adnb()
                    && rangeParagraph.Format.LineSpacingRule != LineSpacingRule.Multiple
                    && FloatComparer.taldaren(rangeHeight, area.Height, false) > 0
                    && FloatComparer.taldaren(owl().ehu().lhx().Height, rangeHeight, false) > 0
                    && !(rangeParagraph.IsInCell && rangeParagraph.adnf().OwnerRow.RowFormat.HeightType == TableRowHeightType.Exactly))
                {
                    ovu = LayoutStatus.NotFitted;
                    owd = rangeHeight > LayoutHelper.tlu().Height;
                    return GeometryHelper;
                }
            }
        }

        Footnote footnote = owner as Footnote;
        // Only true footnotes (not endnotes) qualify, and only while eur() on the owner's
        // CellRunList is false; eus(true) is called on that same object at the end of this branch.
        if (footnote != null && footnote.FootnoteType == FootnoteType.Footnote
            && !(((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e() as CellRunList).eur())
        {
            Paragraph footnoteParagraph = footnote.OwnerParagraph;
            Section section = footnoteParagraph.adne();
            BodyElement body = footnote.TextBody;
            // The body is built for the current area width but laid out in a rectangle whose width
            // is the single section column's width when there is exactly one non-zero column, and
            // the width of owl().elh().tlu() otherwise.
            LayoutBase2 bodyLayout = LayoutBase2.ows((LayoutItem2)body, owv(), area.Width);
            RectangleF bodyArea = owl().ehu().lhx();
            if ((section.Columns.Count == 1) && (section.Columns[0].Width != 0f))
            {
                bodyArea.Width = section.Columns[0].Width;
            }
            else
            {
                bodyArea.Width = owl().elh().tlu().Width;
            }
            LayoutItem bodyItem = bodyLayout.ows(bodyArea);
            (((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e() as ShapeSizeHandler).lij(bodyItem.itg().Height);
            // This height is added to the element's height below, so the reference is only placed
            // where its footnote body also fits.
            footnoteSize = bodyItem.itg().Size;
            // The membership test keeps a repeated layout of the same reference from adding its
            // body to lgu() twice.
            if (!owl().ehu().lgu().Contains(bodyItem))
            {
                owl().ehu().lgu().iuc(bodyItem);
            }
            (section.hj as CellRunList).euq(true);
            (footnoteParagraph.hj as CellRunList).euq(true);
            (((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e() as CellRunList).eus(true);
            // In a table cell the body height is added to the running eut() value of both the row
            // and the table, so 30 plus an 18-point body gives 48.
            if (footnoteParagraph.IsInCell)
            {
                TableRow row = footnoteParagraph.Owner.Owner as TableRow;
                (row.hj as CellRunList).euq(true);
                CellRunList rowRuns = row.hj as CellRunList;
                rowRuns.euu(rowRuns.eut() + bodyItem.itg().Height);
                (row.OwnerTable.hj as CellRunList).euq(true);
                CellRunList tableRuns = row.OwnerTable.hj as CellRunList;
                tableRuns.euu(tableRuns.eut() + bodyItem.itg().Height);
            }
        }

        if ((owner is Break) && ((owner as Break).BreakType == BreakType.ColumnBreak))
        {
            // A column break takes no width and the whole remaining height; its geometry is
            // reduced to an empty size near the end.
            size = new SizeF(0f, area.Height);
            Section breakSection = (owner as Break).aom();
            if (breakSection != null)
            {
                ((LayoutItem2)breakSection).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367(true);
            }
        }
        // May change area through the ref argument, so every fit test below uses the adjusted
        // rectangle.
        AdjustTextWrapBounds(owner, size, ref area);
        if (Owner() is TextRange)
        {
            // For text ranges, a non-null result from ClearPendingLayout ends the layout at once.
            GeometryHelper = ClearPendingLayout(area, size);
            if (GeometryHelper != null)
            {
                return GeometryHelper;
            }
        }

        // Resolves the range directly or through the fragment's mku(); null for every other kind
        // of owner.
        TextRange textRange = Owner() is TextRange
            ? Owner() as TextRange
            : ((Owner() is TextFragment) && ((Owner() as TextFragment).mku() is TextRange) ? (Owner() as TextFragment).mku() as TextRange : null);
        FrameLayoutContext frameContext = ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
        if (frameContext != null)
        {
            if (textRange != null)
            {
                Paragraph frameParagraph = textRange.OwnerParagraph ?? textRange.OwnerEmptyParagraph;
                if (frameParagraph != null && frameParagraph.Format.IsFrame
                    && (frameParagraph.hj as BaseDocumentFormatter).pbl() != float.MinValue)
                {
                    frameContext.kr(frameParagraph, (frameParagraph.hj as BaseDocumentFormatter).pbl(), frameContext);
                }
            }
            // Both area and size may be changed here, before the fit tests use them.
            ArrangeTabRuns(ref area, ref size);
            if ((currentTableCell as PageLayoutItem).IsSelected() || (currentTableCell as PageLayoutItem).IsVisible())
            {
                textRange.Text = BookmarkStart.b("", textKey);
            }
        }
        if (owj().__n5feceb66ffc86f38d952786c() && LayoutHelper.tlm() != 0d)
        {
            LayoutHelper.tll();
        }

        // Right edge the element would have at area.X, checked against the frame limit in the fit
        // test.
        float right = area.X + size.Width;
        SizeF totalSize = size;
        // Example: a 14-point range with a 30-point footnote body needs 44 points, or 56 when
        // lgu() holds exactly one item, which adds a 12-point gap.
        totalSize.Height += footnoteSize.Height;
        if ((footnoteSize.Height != 0f) && (owl().ehu().lgu().Count == 1))
        {
            totalSize.Height += 12f;
        }
        bool usesBreakMark = false;
        if (textRange != null)
        {
            string ownerText = Owner() is TextRange ? (Owner() as TextRange).Text : (Owner() as TextFragment).mkt();
            Paragraph ownerParagraph = textRange.OwnerParagraph;
            // When the range starts at position 0 and the owner's text equals the whole range
            // text, the paragraph formatter's pbr() width is added.
            if (textRange.StartPos == 0 && !string.IsNullOrEmpty(ownerText) && ownerText == textRange.Text && ownerParagraph != null)
            {
                ParagraphLayoutFormatter paragraphFormatter = ((LayoutItem2)ownerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter;
                totalSize.Width += paragraphFormatter.pbr();
            }
            else if (ownerParagraph == null && textRange.OwnerEmptyParagraph != null
                && ((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90())
            {
                Paragraph emptyParagraph = textRange.OwnerEmptyParagraph;
                totalSize.Width = owl().eli(BookmarkStart.b("", textKey), emptyParagraph.BreakCharacterFormat).Width;
                usesBreakMark = true;
            }
        }
        bool exceeds = ClassifyCurrentElement(totalSize);
        // Only the break-mark case carries the new width into size; otherwise size stays the
        // element's own measure without footnote or pbr extras.
        if (usesBreakMark)
        {
            size = totalSize;
        }

        // Fits when the classifier reports no excess, when inside a frame with the right edge
        // within km.evd() and the height within tlu(), or when strictly narrower and no taller
        // than tlu().
        bool fits = !exceeds
            || (frameContext != null && right <= frameContext.km.evd() && size.Height <= LayoutHelper.tlu().Height)
            || (size.Width < LayoutHelper.tlu().Width && size.Height <= LayoutHelper.tlu().Height);

        // Each block below runs only while fits is false and can only turn it true. This one, for
        // a zero-width tlv outside tables, accepts page and page-count fields and a range followed
        // by a FieldEnd mark and preceded by a mark of type 0.
        if (LayoutHelper.tlv().Width <= 0f && !fits)
        {
            Paragraph hostParagraph = FindOwningParagraph(owner);
            if (hostParagraph != null && !hostParagraph.IsInCell)
            {
                TextRange ownerRange = owner as TextRange;
                Field nextField = ownerRange != null ? ownerRange.NextSibling as Field : null;
                Field ownerField = owner as Field;
                FieldMark nextMark = ownerRange != null ? ownerRange.NextSibling as FieldMark : null;
                FieldMark previousMark = ownerRange != null ? ownerRange.PreviousSibling as FieldMark : null;
                if ((nextField != null && nextField.DocumentObjectType == DocumentObjectType.Field
                        && (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages))
                    || (ownerField != null && ownerField.DocumentObjectType == DocumentObjectType.Field
                        && (ownerField.Type == FieldType.FieldPage || ownerField.Type == FieldType.FieldNumPages))
                    || (nextMark != null && nextMark.Type == FieldMarkType.FieldEnd && previousMark != null && previousMark.Type == 0))
                {
                    fits = true;
                }
            }
        }

        if (!fits && owner is TextRange)
        {
            Paragraph emptyOwner = (owner as TextRange).OwnerEmptyParagraph;
            // A range in an empty cell paragraph is accepted when the area has some height and its
            // text body holds at most one item.
            if (emptyOwner != null && emptyOwner.IsInCell && area.Height > 0f
                && emptyOwner.OwnerTextBody != null && emptyOwner.OwnerTextBody.Items.Count <= 1)
            {
                fits = true;
            }
        }

        // With less than one point of height left, a range in a paragraph of a framed table is
        // still accepted.
        if (!fits && area.Height < 1f)
        {
            Paragraph cellParagraph = null;
            if (owner is TextRange || (owner is TextFragment && (owner as TextFragment).mku() is TextRange))
            {
                TextRange cellRange = owner is TextRange ? owner as TextRange : (owner as TextFragment).mku() as TextRange;
                if (cellRange.OwnerParagraph != null)
                {
                    cellParagraph = cellRange.OwnerParagraph;
                }
                else if (cellRange.OwnerEmptyParagraph != null)
                {
                    cellParagraph = cellRange.OwnerEmptyParagraph;
                }
            }
            if (cellParagraph != null && cellParagraph.IsInCell && (cellParagraph.Owner.Owner.Owner as Table).IsFrame)
            {
                fits = true;
            }
        }

        if (!fits && owner is BookmarkEnd)
        {
            fits = true;
        }

        // If the last character passes CharClassifier.ess and fails est, the text is measured
        // without it ("abc" becomes "ab"); when that fits the area and the paragraph allows
        // OverflowPunc, the character may hang past the edge.
        if (!fits && owner is TextRange)
        {
            string rangeText = (owner as TextRange).Text;
            if (rangeText.Length > 1 && CharClassifier.ess(rangeText[rangeText.Length - 1]) && !CharClassifier.est(rangeText[rangeText.Length - 1]))
            {
                SizeF trimmedSize = owl().eli(owner as TextRange, rangeText.Substring(0, rangeText.Length - 1));
                Paragraph punctuationParagraph = (owner as TextRange).OwnerParagraph;
                if (trimmedSize.Width <= area.Width && trimmedSize.Height <= area.Height
                    && punctuationParagraph != null && punctuationParagraph.Format.OverflowPunc)
                {
                    fits = true;
                }
            }
        }

        if (!fits && (owner is TextRange || owner is TextFragment))
        {
            string fragmentText = owner is TextRange ? (owner as TextRange).Text : (owner as TextFragment).mkt();
            TextRange fragmentRange = owner is TextRange ? owner as TextRange : (owner as TextFragment).mku() as TextRange;
            // Text containing the key string and ranges in empty paragraphs are skipped. Trailing
            // spaces are trimmed, so "ab   " is measured as "ab". Nonempty text must fit both
            // dimensions of a non-empty area; text of spaces only needs a positive area height and
            // to fit that height.
            if (!string.IsNullOrEmpty(fragmentText) && !fragmentText.Contains(BookmarkStart.b("", textKey))
                && fragmentRange != null && fragmentRange.OwnerEmptyParagraph == null)
            {
                fragmentText = fragmentText.TrimEnd(' ');
                SizeF trimmedTextSize = owl().eli(fragmentRange, fragmentText);
                bool textFits = fragmentText.Length > 0
                    ? (area.Width > 0f && area.Height > 0f && trimmedTextSize.Width <= area.Width && trimmedTextSize.Height <= area.Height)
                    : (area.Height > 0f && trimmedTextSize.Height <= area.Height);
                if (textFits && !fragmentText.Contains(BookmarkStart.b("", textKey)) && !fragmentText.Contains(BookmarkStart.b("", textKey)))
                {
                    fits = true;
                    ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e().__n4523540f1504cd17100c4835(true);
                }
            }
            // An element taller than both the section's client height and tlu() (tolerance 0.005)
            // is accepted, since it exceeds even the page's client height.
            if (!fits && fragmentRange != null)
            {
                Section pageSection = fragmentRange.aom();
                if (pageSection != null
                    && FloatComparer.taldaren(size.Height, pageSection.PageSetup.ClientHeight, 0.005f) > 0
                    && FloatComparer.taldaren(size.Height, LayoutHelper.tlu().Height, 0.005f) > 0)
                {
                    fits = true;
                }
            }
        }

        // A merge field containing the key string is rejected again when it exceeds tlu() by more
        // than one point in either dimension, so 102 against 100 wide fails.
        if (fits && owner is MergeField && (owner as MergeField).Text.Contains(BookmarkStart.b("", textKey))
            && (size.Width - LayoutHelper.tlu().Width > 1f || size.Height - LayoutHelper.tlu().Height > 1f))
        {
            fits = false;
        }

        if (fits)
        {
            // A non-null run item is returned as is, as is a null result when LayoutRun set ovu to
            // NotFitted.
            LayoutItem runItem = LayoutRun(Owner(), size, area, LayoutHelper.tlv().Width);
            if (runItem != null || ovu == LayoutStatus.NotFitted)
            {
                return runItem;
            }
            PositionFloatingPicture(size, (LayoutItem2)owner);
            string placedText = owner is TextRange ? (owner as TextRange).Text : (owner is TextFragment ? (owner as TextFragment).mkt() : null);
            // Looks up the floating item that meets the placed bounds, to decide whether the text
            // must flow around it.
            FloatingItem floating = owl().ehu().lgx(GeometryHelper.itg(), GeometryHelper.itk());
            IDocumentObject previous = Owner() is TextRange ? (Owner() as TextRange).PreviousSibling : null;
            string previousText = previous is TextRange ? (previous as TextRange).Text : string.Empty;
            // Wrapping applies to placed text or fragments beside a non-empty obstacle that wraps
            // text, when neither this text nor the previous sibling's is exactly the key string,
            // and the item is not a field whose handler is missing or is an enabled ViewState.
            bool wraps = (GeometryHelper.itk() is TextRange || GeometryHelper.itk() is TextFragment)
                && !floating.hif().IsEmpty
                && floating.hih().hhr() != TextWrappingStyle.Inline
                && floating.hih().hhr() != TextWrappingStyle.Behind
                && floating.hih().hhr() != TextWrappingStyle.InFrontOfText
                && placedText != null
                && !(placedText.Contains(BookmarkStart.b("", textKey)) && placedText.Length == 1)
                && !(previousText != null && previousText.Contains(BookmarkStart.b("", textKey)) && previousText.Length == 1)
                && !(GeometryHelper.itk() is Field
                    && (!(GeometryHelper.itk().__n6b86b273ff34fce19d6b804e() is ViewState)
                        || (GeometryHelper.itk().__n6b86b273ff34fce19d6b804e() as ViewState).IsEnabled));
            if (wraps)
            {
                DocumentElement2 wrappedElement = Owner() as DocumentElement2;
                if (wrappedElement != null
                    && (size.Height <= LayoutHelper.tlu().Height
                        || Math.Abs(LayoutHelper.tlu().Height - size.Height) <= 0.5
                        || HasMatchingBookmarkText()))
                {
                    LayoutRange(wrappedElement, LayoutHelper.tlv().Width);
                    RectangleF bounds = GeometryHelper.itg();
                    // The placed rectangle is cut at the obstacle's bottom: Y 100 with height 30
                    // ends at 130, so an obstacle ending at 120 leaves height 20.
                    if (bounds.Bottom > floating.hif().Bottom)
                    {
                        float clippedHeight = bounds.Height - (bounds.Bottom - floating.hif().Bottom);
                        GeometryHelper.irv(new RectangleF(bounds.Location, new SizeF(bounds.Width, clippedHeight)));
                    }
                }
                else
                {
                    // Text that must wrap but is taller than tlu() by more than half a point,
                    // without matching bookmark text, is reported NotFitted.
                    ovu = LayoutStatus.NotFitted;
                    owd = size.Height > LayoutHelper.tlu().Height;
                }
            }
            else
            {
                // Without wrapping the status is Split, unless the formatter reports paq() and
                // owj() has its flag cleared, which gives Break.
                BaseDocumentFormatter documentFormatter = owj() as BaseDocumentFormatter;
                bool splittable = documentFormatter != null && documentFormatter.paq();
                if (!splittable || owj().__n4523540f1504cd17100c4835())
                {
                    ovu = LayoutStatus.Split;
                }
                else
                {
                    ovu = LayoutStatus.Break;
                }
            }
        }
        else
        {
            IDocumentObject previousSibling = Owner() is TextRange ? (Owner() as TextRange).PreviousSibling : null;
            string previousRangeText = previousSibling is TextRange ? (previousSibling as TextRange).Text : string.Empty;
            string currentText = Owner() is TextRange ? (Owner() as TextRange).Text : string.Empty;
            // A retry beside an obstacle is attempted only between two text ranges in running
            // text: both nonempty, the current one not starting with the key string or
            // punctuation, the previous one not ending with them.
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(BookmarkStart.b("", textKey))
                && currentText.Length > 0 && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousRangeText) && !previousRangeText.EndsWith(BookmarkStart.b("", textKey))
                && previousRangeText.Length > 0 && !char.IsPunctuation(previousRangeText, previousRangeText.Length - 1))
            {
                float wrapWidth = 0f;
                RectangleF probe = new RectangleF(area.Location, size);
                FloatingItem obstacle = owl().ehu().lgx(probe, (LayoutItem2)Owner());
                if (Owner() is TextRange
                    && !obstacle.hif().IsEmpty
                    && obstacle.hih().hhr() != TextWrappingStyle.Inline
                    && obstacle.hih().hhr() != TextWrappingStyle.Behind
                    && obstacle.hih().hhr() != TextWrappingStyle.InFrontOfText)
                {
                    // Width before an obstacle that lies to the right, so area.X 50 and obstacle X
                    // 200 give 150; otherwise the width from the obstacle's right edge to tlv's
                    // right edge.
                    if (area.X < obstacle.hif().X)
                    {
                        wrapWidth = obstacle.hif().X - area.X;
                    }
                    else
                    {
                        wrapWidth = LayoutHelper.tlv().Right - obstacle.hif().Right;
                    }
                    LayoutItem wrapped = LayoutRun(Owner(), size, area, wrapWidth);
                    if (wrapped != null)
                    {
                        return wrapped;
                    }
                }
            }

            DocumentElement2 splitElement = Owner() as DocumentElement2;
            bool ownerFlag = (Owner() is TextRange || Owner() is TextFragment)
                && ((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c();
            // Splitting proceeds when the height fits tlu() or is within half a point, bookmark
            // text matches, or a text owner's flag is set and tlu() has height; otherwise
            // NotFitted.
            if (splitElement != null
                && (size.Height <= LayoutHelper.tlu().Height
                    || Math.Abs(LayoutHelper.tlu().Height - size.Height) <= 0.5
                    || HasMatchingBookmarkText()
                    || (ownerFlag && LayoutHelper.tlu().Height > 0f)))
            {
                TextRange splitRange = Owner() is TextRange
                    ? Owner() as TextRange
                    : ((Owner() is TextFragment) && ((Owner() as TextFragment).mku() is TextRange) ? (Owner() as TextFragment).mku() as TextRange : null);
                float spacingOffset = 0f;
                Section rangeSection = splitRange.aom();
                // With character spacing control the tlv and tlu rectangles are widened to the
                // left by the offset from irt: offset 5 on X 72, width 400 gives X 67, width 405.
                if (rangeSection != null && rangeSection.PageSetup.CharacterSpacingControl != 0)
                {
                    spacingOffset = Context().owm().irt(splitRange, owl());
                    Context().owm().irt(Context().owm().itl().Count);
                    RectangleF client = LayoutHelper.tlv();
                    Context().owk().tlq(new RectangleF(client.X - spacingOffset, client.Y, client.Width + spacingOffset, client.Height));
                    RectangleF widened = LayoutHelper.tlu();
                    LayoutHelper.tlp(new RectangleF(widened.X - spacingOffset, widened.Y, widened.Width + spacingOffset, widened.Height));
                    availableWidth = Context().owk().tlv().Width;
                    // When the offset covers the whole width or the range is a single
                    // ess-but-not-est character, it is positioned and reported Split instead of
                    // laid out.
                    if (spacingOffset >= totalSize.Width
                        || (splitRange.Text.Length == 1 && CharClassifier.ess(splitRange.Text[0]) && !CharClassifier.est(splitRange.Text[0])))
                    {
                        PositionFloatingPicture(size, (LayoutItem2)Owner());
                        ovu = LayoutStatus.Split;
                    }
                    else
                    {
                        LayoutRange(splitElement, availableWidth);
                    }
                    GeometryHelper.irq(true);
                }
                else if (splitRange.Text.Length == 1 && CharClassifier.ess(splitRange.Text[0]) && !CharClassifier.est(splitRange.Text[0]))
                {
                    PositionFloatingPicture(size, (LayoutItem2)Owner());
                    ovu = LayoutStatus.Split;
                }
                else
                {
                    LayoutRange(splitElement, availableWidth);
                }
                // tlu() is widened once more by spacingOffset here; with spacing control off the
                // offset is zero and tlu() is unchanged.
                RectangleF current = LayoutHelper.tlu();
                LayoutHelper.tlp(new RectangleF(current.X - spacingOffset, current.Y, current.Width + spacingOffset, current.Height));
                EditSelection();
            }
            else
            {
                ovu = LayoutStatus.NotFitted;
                owd = size.Height > LayoutHelper.tlu().Height;
            }
        }

        __n4b227777d4dd1fc61c6f884f();
        if (GeometryHelper != null)
        {
            GeometryHelper.irt(owl().ekh);
            // irt first takes owl().ekh and is then forced true for line breaks.
            if ((owner is Break) && ((owner as Break).BreakType == BreakType.LineBreak))
            {
                GeometryHelper.irt(true);
            }
            // Sets irs for an inline picture when owl().elm() holds, the settings' zid() is below
            // 15 and its right edge passes the page width by more than the tolerance of 20.
            if (owl().elm() && GeometryHelper.itk() is DocPicture
                && (GeometryHelper.itk() as DocPicture).Document.Settings.zid() < 15
                && (GeometryHelper.itk() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
                && FloatComparer.taldaren(GeometryHelper.itg().Right, owl().ehu().lhl().PageSize.Width, 20d) > 0)
            {
                GeometryHelper.irs(true);
            }
            // The column break's geometry keeps its location but has no size, so it occupies no
            // space in the placed line.
            if ((owner is Break) && ((owner as Break).BreakType == BreakType.ColumnBreak))
            {
                GeometryHelper.irv(new RectangleF(GeometryHelper.itg().Location, SizeF.Empty));
            }
            // In the break-mark case without a fit, a positive gap smaller than the item's height
            // between the handler's stored position and the item's bottom is added to the height:
            // bottom 200, height 12 and 205 stored give height 17.
            if (usesBreakMark && !fits
                && ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90()
                && ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb() != float.MinValue)
            {
                float gap = ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb() - GeometryHelper.itg().Bottom;
                if (FloatComparer.taldaren(gap, 0d, 0.005) > 0 && FloatComparer.taldaren(gap, GeometryHelper.itg().Height, 0.005) < 0)
                {
                    RectangleF placed = GeometryHelper.itg();
                    GeometryHelper.irv(new RectangleF(placed.Location, new SizeF(placed.Width, placed.Height + gap)));
                    ((LayoutItem2)owner).__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb(true);
                }
            }
        }
        // May be null when no earlier path assigned GeometryHelper; callers read ovu and owd for
        // the status.
        return GeometryHelper;
    }
}
