/*
 * Fits one layout item, such as a text run, picture, footnote, break or field, into the given
 * rectangle and returns the layout box held in GeometryHelper, or a split box. A picture that sits
 * behind or in front of text, or a text run whose split state was reset, can end the call early.
 * Otherwise the item is measured, a footnote body is laid out and its height reserved, and a chain
 * of checks decides whether the item counts as fitted. Fitted items are placed and may be
 * re-segmented around a wrapping shape; unfitted text may be split into segments, with character
 * compression widening the bounds first. CompleteLayout then runs before the final box
 * adjustments.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class FloatingPictureLayout : TableLayoutBase
{
    // Methods
    public override LayoutBox3 FitContent(RectangleF rect)
    {
        // Preparation comes before any measuring; every check below reads layout state such as
        // PageGeometry and GeometryHelper.
        this.PrepareLayout(rect);
        // Stays rect.Width unless character compression widens the bounds further down; it is the
        // width handed to LayoutSegment in the not-fitted branch.
        float availableWidth = rect.Width;
        IMeasurableShape item = this.Owner;

        object owner = this.Owner;
        // True when the owner is a picture or shape with Behind or InFrontOfText wrapping; for a
        // DocumentObjectWrapper the picture from GetPicture is checked, and a null picture gives
        // false.
        bool behindOrInFront =
            (owner is DocPicture && ((owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Behind || (owner as DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText))
            || (owner is ShapeObject && ((owner as ShapeObject).TextWrappingStyle == TextWrappingStyle.Behind || (owner as ShapeObject).TextWrappingStyle == TextWrappingStyle.InFrontOfText))
            || (owner is DocumentObjectWrapper && (owner as DocumentObjectWrapper).GetPicture() != null
                && ((owner as DocumentObjectWrapper).GetPicture().TextWrappingStyle == TextWrappingStyle.Behind || (owner as DocumentObjectWrapper).GetPicture().TextWrappingStyle == TextWrappingStyle.InFrontOfText));
        // Only at the outermost rule depth: a behind or in-front object outside a table still
        // needs its paragraph mark to fit. For example, a mark 14 high in a rect 12 high compares
        // greater, so the item is NotFitted and the box is returned unchanged; IsOversized is set
        // when the mark is also taller than the whole content area.
        if (this.Rule.GetDepth() == 0 && behindOrInFront)
        {
            Paragraph ownerParagraph = ((object)this.Owner as ParagraphBase).GetOwnerParagraph();
            TextRange textRange = ownerParagraph.GetMarkTextRange();
            if (!ownerParagraph.IsInCell)
            {
                SizeF markSize = this.GetRenderer().MeasureString(textRange, ColumnCollection.Decrypt("", 15));
                if (FloatComparer.Compare((double)markSize.Height, (double)rect.Height, false) > 0)
                {
                    this.State = LayoutState.NotFitted;
                    this.IsOversized = markSize.Height > this.PageGeometry.ContentBounds().Height;
                    return this.GeometryHelper;
                }
            }
        }

        // Stays empty unless a footnote body is laid out below, so only footnotes add height to
        // requiredSize.
        SizeF footnoteSize = SizeF.Empty;
        SizeF size = item.MeasureShape(this.GetRenderer());
        // Only real footnotes whose layout info is not yet IsBreakAfter; IsBreakAfter is set at
        // the end of this block, so the body is laid out once.
        if (item is Footnote && (item as Footnote).FootnoteType == FootnoteType.Footnote && !((object)((LayoutItem)item).GetLayoutInfo() as LayoutContainer2).IsBreakAfter)
        {
            Paragraph footnoteParagraph = (item as Footnote).OwnerParagraph;
            Section section = footnoteParagraph.GetOwnerSection();
            DocumentContext2 textBody = (item as Footnote).TextBody;
            TableLayoutBase layout = TableLayoutBase.Create((LayoutItem)textBody, this.GetSettings(), rect.Width);
            RectangleF footnoteArea = this.GetRenderer().GetPage().GetClientArea();
            // A single section column with a nonzero width sets the footnote width; otherwise the
            // current column's content width is used.
            if (section.Columns.Count == 1 && section.Columns[0].Width != 0f)
                footnoteArea.Width = section.Columns[0].Width;
            else
                footnoteArea.Width = this.GetRenderer().GetColumnGeometry().ContentBounds().Width;

            LayoutBox3 footnoteBox = layout.Layout(footnoteArea);
            ((object)((LayoutItem)item).GetLayoutInfo() as ShapeLayoutAdapter).SetHeight(footnoteBox.Bounds().Height);
            footnoteSize = footnoteBox.Bounds().Size;
            // The box is appended only when the page does not already hold it, so laying out the
            // same footnote again adds no duplicate.
            if (!this.GetRenderer().GetPage().GetFootnoteBoxes().Contains(footnoteBox))
                this.GetRenderer().GetPage().GetFootnoteBoxes().Append(footnoteBox);

            ((object)section.LayoutData as LayoutContainer2).IsBreakBefore = true;
            ((object)footnoteParagraph.LayoutData as LayoutContainer2).IsBreakBefore = true;
            ((object)((LayoutItem)item).GetLayoutInfo() as LayoutContainer2).IsBreakAfter = true;
            // A footnote in a table cell also flags its row and table with IsBreakBefore and grows
            // both paddings by the footnote height, e.g. row padding 4 plus a footnote 30 high
            // gives 34.
            if (footnoteParagraph.IsInCell)
            {
                TableRow row = (object)footnoteParagraph.Owner.Owner as TableRow;
                ((object)row.LayoutData as LayoutContainer2).IsBreakBefore = true;
                LayoutContainer2 rowInfo = (object)row.LayoutData as LayoutContainer2;
                rowInfo.Padding = rowInfo.Padding + footnoteBox.Bounds().Height;
                ((object)row.OwnerTable.LayoutData as LayoutContainer2).IsBreakBefore = true;
                LayoutContainer2 tableInfo = (object)row.OwnerTable.LayoutData as LayoutContainer2;
                tableInfo.Padding = tableInfo.Padding + footnoteBox.Bounds().Height;
            }
        }

        // A column break takes zero width and the full remaining height, so nothing else fits
        // after it in the column; its bounds are collapsed to zero size at the end.
        if (item is Break && (item as Break).BreakType == BreakType.ColumnBreak)
        {
            size = new SizeF(0f, rect.Height);
            Section breakSection = (item as Break).FindSection();
            if (breakSection != null)
                breakSection.IsColumnsBreak = true;
        }
        // May move or shrink rect by reference; every fit test below uses the adjusted rectangle.
        this.AdjustRectForWrapping(item, size, ref rect);

        if (this.Owner is TextRange)
        {
            // A non-null result is kept in GeometryHelper and returned at once, skipping all fit
            // checks.
            this.GeometryHelper = this.ResetSplitState(rect, size);
            if (this.GeometryHelper != null)
                return this.GeometryHelper;
        }

        // The text range behind the owner, either the owner itself or the range a TextPiece
        // belongs to; null for any other item.
        TextRange ownerRange;
        if (this.Owner is TextRange)
            ownerRange = this.Owner as TextRange;
        else if (this.Owner is TextPiece && (object)(this.Owner as TextPiece).GetTextRange() is TextRange)
            ownerRange = (object)(this.Owner as TextPiece).GetTextRange() as TextRange;
        else
            ownerRange = null;

        LayoutBreak layoutBreak = (object)((LayoutItem)item).GetLayoutInfo() as LayoutBreak;
        if (layoutBreak != null)
        {
            if (ownerRange != null)
            {
                Paragraph rangeParagraph = ownerRange.OwnerParagraph != null ? ownerRange.OwnerParagraph : ownerRange.OwnerEmptyParagraph;
                // A frame top of float.MinValue is treated as no frame position, so ApplyFrame
                // runs only when a real top is stored.
                if (rangeParagraph != null && rangeParagraph.Format.IsFrame && ((object)rangeParagraph.LayoutData as LayoutBox).GetFrameTop() != float.MinValue)
                    layoutBreak.ApplyFrame(rangeParagraph, ((object)rangeParagraph.LayoutData as LayoutBox).GetFrameTop(), layoutBreak);
            }
            // Tab alignment may change both the rectangle and the measured size by reference.
            this.ApplyTabAlignment(ref rect, ref size);
            if (((object)this.LayoutServices as LayoutContext).ShouldResetText() || ((object)this.LayoutServices as LayoutContext).HasEmptyResult())
                ownerRange.Text = ColumnCollection.Decrypt("", 15);
        }

        if (this.GetParentLayout().IsVisible && this.PageGeometry.BaseHeight() != 0d)
            this.PageGeometry.BaseWidth();

        // Right edge of the item before any indent, compared with the frame's right boundary in
        // the fit test.
        float right = rect.X + size.Width;
        SizeF requiredSize = size;
        requiredSize.Height += footnoteSize.Height;
        if (footnoteSize.Height != 0f && this.GetRenderer().GetPage().GetFootnoteBoxes().Count == 1)
            requiredSize.Height += 12f;

        if (ownerRange != null)
        {
            string ownerText = this.Owner is TextRange ? (this.Owner as TextRange).Text : (this.Owner as TextPiece).GetText();
            Paragraph paragraph = ownerRange.OwnerParagraph;
            // Only the first piece of a run whose whole text is being laid out carries the
            // paragraph indent, e.g. width 40 with indent 18 needs 58.
            if (ownerRange.StartPos == 0 && !string.IsNullOrEmpty(ownerText) && ownerText == ownerRange.Text && paragraph != null)
            {
                ParagraphLayoutBox paragraphBox = (object)((LayoutItem)paragraph).GetLayoutInfo() as ParagraphLayoutBox;
                requiredSize.Width += paragraphBox.GetIndent();
            }
        }

        // Fitted when ShouldKeepElement is false, when the item stays inside the frame's right
        // boundary and content height, or when it is narrower than the content width and not
        // taller. The checks that follow can only turn fitted on, except the MergeField check.
        bool keep = this.ShouldKeepElement(requiredSize);
        bool fitted = !keep
            || (layoutBreak != null && right <= layoutBreak.Frame.GetRightBoundary() && size.Height <= this.PageGeometry.ContentBounds().Height)
            || (size.Width < this.PageGeometry.ContentBounds().Width && size.Height <= this.PageGeometry.ContentBounds().Height);

        // With no resolved width left, page and page-count fields, text just before them, and text
        // between a field separator and field end are still accepted.
        if (this.PageGeometry.ResolvedBounds().Width <= 0f && !fitted)
        {
            object element = item;
            if (element is TextRange && (element as TextRange).NextSibling is Field
                && ((element as TextRange).NextSibling as Field).DocumentObjectType == DocumentObjectType.Field
                && (((element as TextRange).NextSibling as Field).Type == FieldType.FieldPage || ((element as TextRange).NextSibling as Field).Type == FieldType.FieldNumPages))
            {
                fitted = true;
            }
            else if (element is Field && (element as Field).DocumentObjectType == DocumentObjectType.Field
                && ((element as Field).Type == FieldType.FieldPage || (element as Field).Type == FieldType.FieldNumPages))
            {
                fitted = true;
            }
            else if (element is TextRange && (element as TextRange).NextSibling is FieldMark
                && ((element as TextRange).NextSibling as FieldMark).Type == FieldMarkType.FieldEnd
                && (element as TextRange).PreviousSibling is FieldMark
                && ((element as TextRange).PreviousSibling as FieldMark).Type == FieldMarkType.FieldSeparator)
            {
                fitted = true;
            }
        }

        // A text range of an empty paragraph in a cell whose body has at most one item fits
        // whenever any height is left.
        if (!fitted && item is TextRange && (item as TextRange).OwnerEmptyParagraph != null && (item as TextRange).OwnerEmptyParagraph.IsInCell
            && rect.Height > 0f && (item as TextRange).OwnerEmptyParagraph.OwnerTextBody != null
            && (item as TextRange).OwnerEmptyParagraph.OwnerTextBody.Items.Count <= 1)
        {
            fitted = true;
        }

        // Below one point of height, text in a paragraph inside a frame table is still accepted;
        // the table is reached through three Owner steps.
        if (!fitted && rect.Height < 1f)
        {
            Paragraph cellParagraph = null;
            if (item is TextRange || (item is TextPiece && (object)(item as TextPiece).GetTextRange() is TextRange))
            {
                TextRange range = item is TextRange ? item as TextRange : (object)(item as TextPiece).GetTextRange() as TextRange;
                if (range.OwnerParagraph != null)
                    cellParagraph = range.OwnerParagraph;
                else if (range.OwnerEmptyParagraph != null)
                    cellParagraph = range.OwnerEmptyParagraph;
            }
            if (cellParagraph != null && cellParagraph.IsInCell && ((object)cellParagraph.Owner.Owner.Owner as Table).IsFrame)
                fitted = true;
        }

        if (!fitted && item is TextRange)
        {
            string text = (item as TextRange).Text;
            // A run longer than one character ending in non-opening punctuation is measured
            // without that character; e.g. "word." is measured as "word", and fits when the
            // paragraph allows OverflowPunc.
            if (text.Length > 1 && PunctuationRules.IsPunctuation(text[text.Length - 1]) && !PunctuationRules.IsOpeningPunctuation(text[text.Length - 1]))
            {
                SizeF trimmedSize = this.GetRenderer().MeasureString(item as TextRange, text.Substring(0, text.Length - 1));
                Paragraph punctuationParagraph = (item as TextRange).OwnerParagraph;
                if (trimmedSize.Width <= rect.Width && trimmedSize.Height <= rect.Height && punctuationParagraph != null && punctuationParagraph.Format.OverflowPunc)
                    fitted = true;
            }
        }

        if (!fitted)
        {
            // Retries the fit with trailing spaces trimmed, for runs without U+FFFC that are not
            // in an empty paragraph. When trimming leaves nothing, only the height is checked; a
            // success marks the layout info IsReversed.
            string key = item is TextRange ? (item as TextRange).Text : (item is TextPiece ? (item as TextPiece).GetText() : null);
            TextRange keyRange = item is TextRange ? item as TextRange : (item is TextPiece ? (object)(item as TextPiece).GetTextRange() as TextRange : null);
            if (!string.IsNullOrEmpty(key) && !key.Contains("\xFFFC") && keyRange != null && keyRange.OwnerEmptyParagraph == null)
            {
                key = key.TrimEnd(new char[] { ' ' });
                SizeF keySize = this.GetRenderer().MeasureString(keyRange, key);
                bool keyFits = key.Length > 0
                    ? rect.Width > 0f && rect.Height > 0f && keySize.Width <= rect.Width && keySize.Height <= rect.Height
                    : rect.Height > 0f && keySize.Height <= rect.Height;
                if (keyFits && !key.Contains("\xFFFC") && !key.Contains("\uFFFC"))
                {
                    fitted = true;
                    ((LayoutItem)item).GetLayoutInfo().IsReversed = true;
                }
            }
            if (!fitted && keyRange != null)
            {
                // An item taller than both the section's client height and the content bounds,
                // beyond a 0.005 tolerance, cannot fit on any page, so it is accepted here.
                Section keySection = keyRange.FindSection();
                if (keySection != null
                    && FloatComparer.Compare(size.Height, keySection.PageSetup.ClientHeight, 0.005f) > 0
                    && FloatComparer.Compare(size.Height, this.PageGeometry.ContentBounds().Height, 0.005f) > 0)
                {
                    fitted = true;
                }
            }
        }

        // A merge field containing the ColumnCollection.Decrypt string is rejected again when it
        // exceeds the content bounds by more than one point in width or height.
        if (fitted && item is MergeField && (item as MergeField).Text.Contains(ColumnCollection.Decrypt("", 15))
            && (size.Width - this.PageGeometry.ContentBounds().Width > 1f || size.Height - this.PageGeometry.ContentBounds().Height > 1f))
        {
            fitted = false;
        }

        if (fitted)
        {
            // Splitting at the resolved width can return a box, or set NotFitted with a null
            // result; either way the call ends here.
            LayoutBox3 splitBox = this.IsSplitChar(this.Owner, size, rect, this.PageGeometry.ResolvedBounds().Width);
            if (splitBox != null || this.State == LayoutState.NotFitted)
                return splitBox;

            this.PlaceElement(size, (LayoutItem)item);
            string placedText = item is TextRange ? (item as TextRange).Text : (item is TextPiece ? (item as TextPiece).GetText() : null);
            // Looks for a wrapping shape overlapping the box just placed.
            WrapInfo wrapInfo = this.GetRenderer().GetPage().FindWrapping(this.GeometryHelper.Bounds(), this.GeometryHelper.Container());
            IDocumentObject previous = this.Owner is TextRange ? (this.Owner as TextRange).PreviousSibling : null;
            string previousText = previous is TextRange ? (previous as TextRange).Text : string.Empty;

            object container = this.GeometryHelper.Container();
            // Wrapped only for text containers that overlap a shape with a wrapping style other
            // than Inline, Behind or InFrontOfText. Placed text and previous run must not be
            // one-character strings containing the Decrypt string, and fields without visible
            // FieldCodeInfo are excluded.
            bool wrapped = (container is TextRange || container is TextPiece)
                && !wrapInfo.GetBounds().IsEmpty
                && wrapInfo.GetShape().GetTextWrappingStyle() != TextWrappingStyle.Inline
                && wrapInfo.GetShape().GetTextWrappingStyle() != TextWrappingStyle.Behind
                && wrapInfo.GetShape().GetTextWrappingStyle() != TextWrappingStyle.InFrontOfText
                && placedText != null
                && !(placedText.Contains(ColumnCollection.Decrypt("", 15)) && placedText.Length == 1)
                && !(previousText != null && previousText.Contains(ColumnCollection.Decrypt("", 15)) && previousText.Length == 1)
                && !(container is Field
                    && (!((object)this.GeometryHelper.Container().GetLayoutInfo() is FieldCodeInfo)
                        || ((object)this.GeometryHelper.Container().GetLayoutInfo() as FieldCodeInfo).IsHidden()));

            if (wrapped)
            {
                ITextSource textSource = (object)this.Owner as ITextSource;
                // Height within the content area, within 0.5 of it, or tab text allows
                // re-segmenting; otherwise the item is NotFitted.
                if (textSource != null
                    && (size.Height <= this.PageGeometry.ContentBounds().Height
                        || Math.Abs(this.PageGeometry.ContentBounds().Height - size.Height) <= 0.5
                        || this.ContainsTabText()))
                {
                    this.LayoutSegment(textSource, this.PageGeometry.ResolvedBounds().Width);
                    RectangleF placed = this.GeometryHelper.Bounds();
                    if (placed.Bottom > wrapInfo.GetBounds().Bottom)
                    {
                        // Clips the box at the shape's bottom, e.g. top 100 with height 30 against
                        // a shape ending at 120 leaves height 20.
                        float height = placed.Height - (placed.Bottom - wrapInfo.GetBounds().Bottom);
                        this.GeometryHelper.Bounds(new RectangleF(placed.Location, new SizeF(placed.Width, height)));
                    }
                }
                else
                {
                    this.State = LayoutState.NotFitted;
                    this.IsOversized = size.Height > this.PageGeometry.ContentBounds().Height;
                }
            }
            else
            {
                LayoutBox parentBox = (object)this.GetParentLayout() as LayoutBox;
                // A continuous parent that is not enabled marks the item Breaked rather than
                // Fitted.
                bool continuous = parentBox != null && parentBox.IsContinuous();
                if (continuous && !this.GetParentLayout().IsEnabled)
                    this.State = LayoutState.Breaked;
                else
                    this.State = LayoutState.Fitted;
            }
        }
        else
        {
            IDocumentObject previousObject = this.Owner is TextRange ? (this.Owner as TextRange).PreviousSibling : null;
            string previousText = previousObject is TextRange ? (previousObject as TextRange).Text : string.Empty;
            string currentText = this.Owner is TextRange ? (this.Owner as TextRange).Text : string.Empty;
            // Only when both this run and the previous run are plain text, not starting or ending
            // with U+FFFC or punctuation, is a split beside a wrapping shape tried.
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith("\xFFFC") && currentText.Length > 0 && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousText) && !previousText.EndsWith("\xFFFC") && previousText.Length > 0 && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                float offset = 0f;
                RectangleF probe = new RectangleF(rect.Location, size);
                WrapInfo probeWrap = this.GetRenderer().GetPage().FindWrapping(probe, (LayoutItem)this.Owner);
                if (this.Owner is TextRange
                    && !probeWrap.GetBounds().IsEmpty
                    && probeWrap.GetShape().GetTextWrappingStyle() != TextWrappingStyle.Inline
                    && probeWrap.GetShape().GetTextWrappingStyle() != TextWrappingStyle.Behind
                    && probeWrap.GetShape().GetTextWrappingStyle() != TextWrappingStyle.InFrontOfText)
                {
                    // Offset is the gap to the shape's left edge when the rect starts left of it,
                    // e.g. X 50 and shape at 200 give 150; otherwise the space right of the shape.
                    if (rect.X < probeWrap.GetBounds().X)
                        offset = probeWrap.GetBounds().X - rect.X;
                    else
                        offset = this.PageGeometry.ResolvedBounds().Right - probeWrap.GetBounds().Right;

                    LayoutBox3 shifted = this.IsSplitChar(this.Owner, size, rect, offset);
                    if (shifted != null)
                        return shifted;
                }
            }

            ITextSource source = (object)this.Owner as ITextSource;
            // Visible text with any positive content height may be segmented even when taller than
            // the content area.
            bool visible = (this.Owner is TextRange || this.Owner is TextPiece) ? ((LayoutItem)this.Owner).GetLayoutInfo().IsVisible : false;
            if (source != null
                && (size.Height <= this.PageGeometry.ContentBounds().Height
                    || Math.Abs(this.PageGeometry.ContentBounds().Height - size.Height) <= 0.5
                    || this.ContainsTabText()
                    || (visible && this.PageGeometry.ContentBounds().Height > 0f)))
            {
                TextRange range;
                if (this.Owner is TextRange)
                    range = this.Owner as TextRange;
                else if (this.Owner is TextPiece && (object)(this.Owner as TextPiece).GetTextRange() is TextRange)
                    range = (object)(this.Owner as TextPiece).GetTextRange() as TextRange;
                else
                    range = null;

                // Zero unless the section compresses characters; the compressed width shifts the
                // resolved and content bounds left and widens them by the same amount.
                float compression = 0f;
                Section rangeSection = range.FindSection();
                if (rangeSection != null && rangeSection.PageSetup.CharacterSpacingControl != CharacterSpacing.doNotCompress)
                {
                    compression = this.Rule.GetLayoutBox().MeasureCompressedWidth(range, this.GetRenderer());
                    this.Rule.GetLayoutBox().ZOrder(this.Rule.GetLayoutBox().Children().Count);
                    RectangleF resolved = this.PageGeometry.ResolvedBounds();
                    this.Rule.GetGeometry().SetBounds(new RectangleF(resolved.X - compression, resolved.Y, resolved.Width + compression, resolved.Height));
                    RectangleF content = this.PageGeometry.ContentBounds();
                    this.PageGeometry.ContentBounds(new RectangleF(content.X - compression, content.Y, content.Width + compression, content.Height));
                    availableWidth = this.Rule.GetGeometry().ResolvedBounds().Width;

                    // When compression covers the required width, or the run is a single closing
                    // punctuation mark, the whole run is placed as Fitted instead of segmented.
                    if (compression >= requiredSize.Width
                        || (range.Text.Length == 1 && PunctuationRules.IsPunctuation(range.Text[0]) && !PunctuationRules.IsOpeningPunctuation(range.Text[0])))
                    {
                        this.PlaceElement(size, (LayoutItem)this.Owner);
                        this.State = LayoutState.Fitted;
                    }
                    else
                    {
                        this.LayoutSegment(source, availableWidth);
                    }
                    // Marks the box changed because its bounds were widened.
                    this.GeometryHelper.IsDirty(true);
                }
                else if (range.Text.Length == 1 && PunctuationRules.IsPunctuation(range.Text[0]) && !PunctuationRules.IsOpeningPunctuation(range.Text[0]))
                {
                    this.PlaceElement(size, (LayoutItem)this.Owner);
                    this.State = LayoutState.Fitted;
                }
                else
                {
                    this.LayoutSegment(source, availableWidth);
                }

                // Shifts the content bounds by compression once more; with compression 0 they are
                // left as they are.
                RectangleF bounds = this.PageGeometry.ContentBounds();
                this.PageGeometry.ContentBounds(new RectangleF(bounds.X - compression, bounds.Y, bounds.Width + compression, bounds.Height));
                this.RebalanceLastElement();
            }
            else
            {
                this.State = LayoutState.NotFitted;
                // IsOversized records that the item is taller than the whole content area.
                this.IsOversized = size.Height > this.PageGeometry.ContentBounds().Height;
            }
        }

        // Runs on both branches before the final adjustments; GeometryHelper may still be null
        // afterwards.
        this.CompleteLayout();
        if (this.GeometryHelper != null)
        {
            this.GeometryHelper.SetLayout(this.GetRenderer().CurrentLayout);
            if (item is Break && (item as Break).BreakType == BreakType.LineBreak)
                this.GeometryHelper.IsMarked(true);
            // In fixed layout, an inline picture reaching more than 5 points past the page width,
            // e.g. right 620 on a page 612 wide, is marked breakable.
            if (this.GetRenderer().IsFixedLayout()
                && (object)this.GeometryHelper.Container() is DocPicture
                && ((object)this.GeometryHelper.Container() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
                && FloatComparer.Compare((double)this.GeometryHelper.Bounds().Right, (double)this.GetRenderer().GetPage().GetPageSetup().PageSize.Width, 5d) > 0)
            {
                this.GeometryHelper.IsBreakable(true);
            }
            // A column break keeps its location but ends with zero size.
            if (item is Break && (item as Break).BreakType == BreakType.ColumnBreak)
                this.GeometryHelper.Bounds(new RectangleF(this.GeometryHelper.Bounds().Location, default(SizeF)));
        }

        return this.GeometryHelper;
    }
}
