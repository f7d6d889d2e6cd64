internal partial class FloatingLayoutChecker : LayoutBase {
    /// <summary>
    /// Measures the owning element and decides whether it must go through the splitting path
    /// (LayoutTextRun, then floating-picture and wrap handling) or be laid out whole with
    /// LayoutElement; the outcome is left in the shared layoutNode and state fields, and layoutNode
    /// is returned, possibly null.
    /// </summary>
    public override LayoutNode Layout(System.Drawing.RectangleF A_0) {
        // The layout area must exist before anything below reads layoutArea's client or active
        // area.
        CreateLayoutArea(A_0);
        // The incoming width is saved before ComputeWrapBounds and ApplyTabLayout can change A_0
        // by ref; the whole-element path later lays out against this original width.
        float availableWidth = A_0.Width;
        IMeasurable element = (IMeasurable)Owner;

        System.Drawing.SizeF size = element.Measure(GetDrawingContext());
        // A column break gets zero width and the full height of the incoming rectangle, and its
        // parent section is flagged as column-broken so the section layout can react.
        if (element is WelriTec.Break && (element as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            size = new System.Drawing.SizeF(0, A_0.Height);
            WelriTec.Section section = GetParentSection(element as WelriTec.Break);
            if (section != null)
                section.IsColumnsBreak = true;
        }

        // From here on A_0 is the rectangle after wrap adjustment, so every fit test below
        // compares against the adjusted bounds rather than the caller's.
        ComputeWrapBounds(element, size, ref A_0);

        // For a text range owner, SplitRemainder gets the first chance; any non-null node it
        // returns ends the method without running the checks below or UpdateWrapState.
        if (Owner is WelriTec.Fields.TextRange)
        {
            layoutNode = SplitRemainder(A_0, size);
            if (layoutNode != null)
                return layoutNode;
        }

        // The text range is taken either from the owner itself or from the inner item of a
        // container owner, and stays null for other owners.
        WelriTec.Fields.TextRange textRange = null;
        if (Owner is WelriTec.Fields.TextRange)
            textRange = Owner as WelriTec.Fields.TextRange;
        else if (Owner is ContainerItem)
            if ((Owner as ContainerItem).GetInnerItem() is WelriTec.Fields.TextRange)
                textRange = (Owner as ContainerItem).GetInnerItem() as WelriTec.Fields.TextRange;

        // The marker is non-null only when the element's identity is an EmptyRunMarker; all
        // marker-specific work below is skipped otherwise.
        EmptyRunMarker marker = ((DocumentItem)element).Identity() as EmptyRunMarker;

        if (marker != null)
        {
            if (textRange != null)
            {
                WelriTec.Documents.Paragraph paragraph = null;
                if (textRange.OwnerParagraph != null)
                    paragraph = textRange.OwnerParagraph;
                else if (textRange.OwnerEmptyParagraph != null)
                    paragraph = textRange.OwnerEmptyParagraph;

                // The frame offset is pushed to the marker only for a framed paragraph whose
                // layout info reports an offset other than float.MinValue.
                if (paragraph != null && paragraph.Format.IsFrame)
                    if ((paragraph.ParagraphInfo as ParagraphLayoutInfo).GetFrameOffset() != float.MinValue)
                        marker.AdjustFrameOffset(paragraph, (paragraph.ParagraphInfo as ParagraphLayoutInfo).GetFrameOffset(), marker);
            }

            // Tab layout may change both the rectangle and the measured size, so runRight and all
            // later fit checks use the tab-adjusted values.
            ApplyTabLayout(ref A_0, ref size);

            if ((LayoutContext as SectionLayouter).HasOverflow || (LayoutContext as SectionLayouter).IsFloating)
                (element as WelriTec.Fields.TextRange).Text = WelriTec.BookmarkStart.b("", 1);
        }

        // A pending indent is applied only when the current item is being skipped and the indent
        // is non-zero.
        if (GetCurrentLayoutInfo().IsSkip() && layoutArea.GetPendingIndent() != 0d)
            layoutArea.ApplyPendingIndent();

        // Right edge of the run in the adjusted rectangle, compared later with the marker region's
        // right edge.
        float runRight = A_0.X + size.Width;
        // fontSize stays zero unless a text range or symbol is taller than the client area; it
        // then holds the font size, which later checks use as a fallback, e.g. measured height 20,
        // client height 15, font size 12 still counts as fitting because 12 < 15.
        float fontSize = 0f;
        if (element is WelriTec.Fields.TextRange)
        {
            if (size.Height > layoutArea.GetClientArea().Height)
                fontSize = (element as WelriTec.Fields.TextRange).CharacterFormat.FontSize;
            else
                fontSize = 0f;
        }
        else if (element is WelriTec.Fields.Symbol)
        {
            if (size.Height > layoutArea.GetClientArea().Height)
                fontSize = (element as WelriTec.Fields.Symbol).CharacterFormat.FontSize;
            else
                fontSize = 0f;
        }

        // A copy of the size is used for the fit trial so the leading width added below does not
        // change the size used for layout itself.
        System.Drawing.SizeF runSize = size;
        if (textRange != null)
        {
            string ownerText;
            if (Owner is WelriTec.Fields.TextRange)
                ownerText = (Owner as WelriTec.Fields.TextRange).Text;
            else
                ownerText = (Owner as ContainerItem).GetText();
            WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;

            // The paragraph's leading width is added only for the first piece of a run: it starts
            // at position 0, has text, and its text equals the owner's full text.
            if (textRange.StartPos == 0 && string.IsNullOrEmpty(ownerText) == false && ownerText == textRange.Text && ownerParagraph != null)
            {
                WelriTec.Documents.Paragraph.LayoutData paragraphData = ((DocumentItem)ownerParagraph).Identity() as WelriTec.Documents.Paragraph.LayoutData;
                runSize.Width += paragraphData.GetLeadingWidth();
            }
        }

        // The trial uses the widened size; a false result forces the split path.
        bool canLayout = TryLayoutRun(runSize);

        System.Drawing.RectangleF clientArea = layoutArea.GetClientArea();
        // needsSplit is chosen by the first matching branch: failed trial, run inside the marker
        // region that fits vertically, or a narrower-than-area run whose font size fits although
        // its measured height does not.
        bool needsSplit;
        if (canLayout == false)
            needsSplit = true;
        else if (marker != null && runRight <= marker.Region.GetRight()
                && (size.Height <= clientArea.Height || fontSize != 0f && fontSize < clientArea.Height))
            needsSplit = true;
        else if (size.Width < clientArea.Width && size.Height > clientArea.Height && fontSize != 0f && fontSize < clientArea.Height)
            needsSplit = true;
        else if (element is WelriTec.Fields.Symbol && size.Width < clientArea.Width && size.Height > clientArea.Height && fontSize != 0f)
            needsSplit = fontSize < clientArea.Height;
        else
            needsSplit = false;

        // When no active width is left, page and page-count fields, and a text range directly
        // before one, still take the split path instead of being laid out whole.
        if (layoutArea.GetClientActiveArea().Width <= 0f && needsSplit == false)
        {
            if (element is WelriTec.Fields.TextRange && (element as WelriTec.Fields.TextRange).NextSibling is WelriTec.Fields.Field
                && ((element as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.Field).DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                && (((element as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldPage
                    || ((element as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldNumPages))
            {
                needsSplit = true;
            }
            else if (element is WelriTec.Fields.Field && (element as WelriTec.Fields.Field).DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                && ((element as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldPage || (element as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldNumPages))
            {
                needsSplit = true;
            }
            else if (element is WelriTec.Fields.TextRange && (element as WelriTec.Fields.TextRange).NextSibling is WelriTec.Fields.FieldMark
                && ((element as WelriTec.Fields.TextRange).NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd
                && (element as WelriTec.Fields.TextRange).PreviousSibling is WelriTec.Fields.FieldMark
                && ((element as WelriTec.Fields.TextRange).PreviousSibling as WelriTec.Fields.FieldMark).Type == default(WelriTec.Documents.FieldMarkType))
            {
                needsSplit = true;
            }
        }

        // A text range in an empty paragraph of a cell whose text body has at most one item splits
        // whenever the rectangle has positive height.
        if (needsSplit == false && element is WelriTec.Fields.TextRange
            && (element as WelriTec.Fields.TextRange).OwnerEmptyParagraph != null
            && (element as WelriTec.Fields.TextRange).OwnerEmptyParagraph.IsInCell
            && A_0.Height > 0f
            && (element as WelriTec.Fields.TextRange).OwnerEmptyParagraph.OwnerTextBody != null
            && (element as WelriTec.Fields.TextRange).OwnerEmptyParagraph.OwnerTextBody.Items.Count <= 1)
        {
            needsSplit = true;
        }

        // A rectangle under one unit high still splits when the run's paragraph is inside a cell
        // of a framed table.
        if (needsSplit == false && A_0.Height < 1f)
        {
            WelriTec.Documents.Paragraph cellParagraph = null;
            if (element is WelriTec.Fields.TextRange
                || element is ContainerItem && (element as ContainerItem).GetInnerItem() is WelriTec.Fields.TextRange)
            {
                WelriTec.Fields.TextRange run;
                if (element is WelriTec.Fields.TextRange)
                    run = element as WelriTec.Fields.TextRange;
                else
                    run = (element as ContainerItem).GetInnerItem() as WelriTec.Fields.TextRange;

                if (run.OwnerParagraph != null)
                    cellParagraph = run.OwnerParagraph;
                else if (run.OwnerEmptyParagraph != null)
                    cellParagraph = run.OwnerEmptyParagraph;
            }

            if (cellParagraph != null && cellParagraph.IsInCell)
            {
                // The table is reached by walking three owners up from the cell paragraph.
                WelriTec.Table table = (cellParagraph.Owner.Owner.Owner as WelriTec.Table);
                if (table.IsFrame)
                {
                    needsSplit = true;
                }
            }
        }

        // A one-character run of non-opening punctuation always splits; a longer run ending in
        // such punctuation splits only if the text without that last character fits the rectangle
        // and the paragraph allows punctuation overflow, e.g. "end." is measured as "end".
        if (needsSplit == false && element is WelriTec.Fields.TextRange)
        {
            string text = (element as WelriTec.Fields.TextRange).Text;
            if (text.Length == 1 && PunctuationRules.IsPunctuation(text[0]) && PunctuationRules.IsOpeningPunctuation(text[0]) == false)
            {
                needsSplit = true;
            }
            else if (text.Length > 1 && PunctuationRules.IsPunctuation(text[text.Length - 1]) && PunctuationRules.IsOpeningPunctuation(text[text.Length - 1]) == false)
            {
                System.Drawing.SizeF trimmedSize = GetDrawingContext().MeasureString(element as WelriTec.Fields.TextRange, text.Substring(0, text.Length - 1));
                WelriTec.Documents.Paragraph ownerParagraph = (element as WelriTec.Fields.TextRange).OwnerParagraph;
                if (trimmedSize.Width <= A_0.Width && trimmedSize.Height <= A_0.Height && ownerParagraph != null && ownerParagraph.Format.OverflowPunc)
                {
                    needsSplit = true;
                }
            }
        }

        // Text runs and containers split when their text, with trailing spaces removed, fits the
        // rectangle; text containing the marker string is excluded.
        if (needsSplit == false && (element is WelriTec.Fields.TextRange || element is ContainerItem))
        {
            string doc = null;
            if (element is WelriTec.Fields.TextRange)
                doc = (element as WelriTec.Fields.TextRange).Text;
            else if (element is ContainerItem)
                doc = (element as ContainerItem).GetText();

            WelriTec.Fields.TextRange run = null;
            if (element is WelriTec.Fields.TextRange)
                run = element as WelriTec.Fields.TextRange;
            else if (element is ContainerItem)
                run = (element as ContainerItem).GetInnerItem() as WelriTec.Fields.TextRange;

            if (string.IsNullOrEmpty(doc) == false && doc.Contains(WelriTec.BookmarkStart.b("", 1)) == false && run != null)
            {
                // Trailing spaces are trimmed before measuring, so "ab  " is measured as "ab" and
                // spaces at a line end do not decide fit.
                doc = doc.TrimEnd(' ');
                System.Drawing.SizeF textSize = GetDrawingContext().MeasureString(run, doc);

                // A run made only of spaces becomes empty after trimming and then only needs its
                // measured height to fit the rectangle height.
                bool fitsArea = doc.Length > 0 && A_0.Width > 0 && A_0.Height > 0 && textSize.Width <= A_0.Width && textSize.Height <= A_0.Height;
                if (fitsArea || doc.Length == 0 && A_0.Height > 0 && textSize.Height <= A_0.Height)
                {
                    if (doc.Contains(WelriTec.BookmarkStart.b("", 1)) == false && doc.Contains(WelriTec.BookmarkStart.b("", 1)) == false)
                    {
                        needsSplit = true;
                    }
                }
            }
        }

        // A merge field whose text contains the marker string and that exceeds the client area by
        // more than one unit in width or height drops back to the whole-element path.
        if (needsSplit && element is WelriTec.Fields.MergeField
            && (element as WelriTec.Fields.MergeField).Text.Contains(WelriTec.BookmarkStart.b("", 1))
            && (size.Width - layoutArea.GetClientArea().Width > 1f || size.Height - layoutArea.GetClientArea().Height > 1f))
        {
            needsSplit = false;
        }

        if (needsSplit)
        {
            // The split attempt uses the remaining active width; any node it returns is final.
            LayoutNode splitNode = LayoutTextRun((IMeasurable)Owner, size, A_0, layoutArea.GetClientActiveArea().Width);
            if (splitNode != null)
                return splitNode;

            // When no split node comes back, the element is treated as possibly affected by a
            // floating picture, and the checks below read layoutNode's bounds and item.
            LayoutFloatingPicture(size, (DocumentItem)element);

            string text = null;
            if (element is WelriTec.Fields.TextRange)
                text = (element as WelriTec.Fields.TextRange).Text;
            else if (element is ContainerItem)
                text = (element as ContainerItem).GetText();

            FloatingItemInfo floatingItem = GetDrawingContext().GetActiveItem().FindFloatingItem(layoutNode.GetBounds(), layoutNode.GetItem());

            // Wrapping applies only to a text range or container node overlapping a non-empty
            // floating item whose style is not Inline, Behind or InFrontOfText, and not when the
            // text is one character long and contains the marker string.
            bool wrapsText = false;
            if (layoutNode.GetItem() is WelriTec.Fields.TextRange || layoutNode.GetItem() is ContainerItem)
            {
                System.Drawing.RectangleF floatingBounds = floatingItem.GetBounds();
                wrapsText = floatingBounds.IsEmpty == false
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Behind
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && text != null
                    && (text.Contains(WelriTec.BookmarkStart.b("", 1)) == false || text.Length != 1);
            }

            if (wrapsText)
            {
                ElementLayoutItem layoutItem = Owner as ElementLayoutItem;
                if (layoutItem != null
                    && (size.Height <= layoutArea.GetClientArea().Height
                        || ContainsBookmarkText()
                        || fontSize != 0f && fontSize < layoutArea.GetClientArea().Height))
                {
                    // After laying out in the active width, a node that reaches below the floating
                    // item is cut to end at its bottom, e.g. bounds bottom 130, height 30,
                    // floating bottom 120 gives height 20.
                    LayoutElement(layoutItem, layoutArea.GetClientActiveArea().Width);
                    System.Drawing.RectangleF bounds = layoutNode.GetBounds();
                    if (bounds.Bottom > floatingItem.GetBounds().Bottom)
                    {
                        float height = bounds.Height - (bounds.Bottom - floatingItem.GetBounds().Bottom);
                        layoutNode.SetBounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, height)));
                    }
                }
                else
                {
                    // Too tall without a fallback: the element is reported not fitted, and the
                    // vertical flag records whether height was the cause.
                    state = global::LayoutState.NotFitted;
                    isVerticalNotFitted = size.Height > layoutArea.GetClientArea().Height;
                }
            }
            else
            {
                // Without wrapping, the state is Fitted unless the paragraph keeps its lines
                // together and this is not the first item on the page, in which case it is
                // Breaked.
                ParagraphLayoutInfo paragraphInfo = GetCurrentLayoutInfo() as ParagraphLayoutInfo;
                bool keepTogether = paragraphInfo != null ? paragraphInfo.IsKeepLinesTogether() : false;
                if (keepTogether == false || GetCurrentLayoutInfo().IsFirstItemInPage())
                    state = global::LayoutState.Fitted;
                else
                    state = global::LayoutState.Breaked;
            }
        }
        else
        {
            // On the whole-element path, a split around a floating item is still tried when both
            // this run and the previous text range are non-empty and neither side of their
            // boundary is punctuation or the marker string.
            WelriTec.Interface.IDocumentObject previous = null;
            if (Owner is WelriTec.Fields.TextRange && (Owner as WelriTec.Fields.TextRange).PreviousSibling != null)
                previous = (Owner as WelriTec.Fields.TextRange).PreviousSibling;

            string previousText = previous is WelriTec.Fields.TextRange ? (previous as WelriTec.Fields.TextRange).Text : string.Empty;
            string currentText = Owner is WelriTec.Fields.TextRange ? (Owner as WelriTec.Fields.TextRange).Text : string.Empty;

            if (string.IsNullOrEmpty(currentText) == false && currentText.StartsWith(WelriTec.BookmarkStart.b("", 1)) == false
                && currentText.Length > 0 && !char.IsPunctuation(currentText, 0)
                && string.IsNullOrEmpty(previousText) == false && previousText.EndsWith(WelriTec.BookmarkStart.b("", 1)) == false
                && previousText.Length > 0 && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                float offset = 0f;
                System.Drawing.RectangleF runBounds = new System.Drawing.RectangleF(A_0.Location, size);
                FloatingItemInfo floatingItem = GetDrawingContext().GetActiveItem().FindFloatingItem(runBounds, (DocumentItem)Owner);
                if (Owner is WelriTec.Fields.TextRange
                    && floatingItem.GetBounds().IsEmpty == false
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Behind
                    && floatingItem.GetWrapFormat().GetTextWrappingStyle() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                {
                    // The split width is the gap from the run to the floating item's left edge
                    // when the run starts left of it, e.g. X 50 and item X 200 give 150; otherwise
                    // it is the space right of the item inside the active area.
                    if (A_0.X < floatingItem.GetBounds().X)
                        offset = floatingItem.GetBounds().X - A_0.X;
                    else
                        offset = layoutArea.GetClientActiveArea().Right - floatingItem.GetBounds().Right;

                    LayoutNode splitNode = LayoutTextRun((IMeasurable)Owner, size, A_0, offset);
                    if (splitNode != null)
                    {
                        return splitNode;
                    }
                }
            }

            ElementLayoutItem layoutItem = Owner as ElementLayoutItem;
            bool skip = false;
            // Only text ranges and containers can carry the skipped flag from their identity.
            if (Owner is WelriTec.Fields.TextRange || Owner is ContainerItem)
                skip = ((DocumentItem)Owner).Identity().IsSkipped();

            // Whole-element layout happens when the height fits, the bookmark-text check passes,
            // the font-size fallback fits, or a skipped item has any client height; otherwise it
            // is marked not fitted.
            if (layoutItem != null
                && (size.Height <= layoutArea.GetClientArea().Height
                    || ContainsBookmarkText()
                    || fontSize != 0f && fontSize < layoutArea.GetClientArea().Height
                    || skip && layoutArea.GetClientArea().Height > 0f))
            {
                // Laid out with the width captured before wrap and tab adjustment.
                LayoutElement(layoutItem, availableWidth);
            }
            else
            {
                state = global::LayoutState.NotFitted;
                isVerticalNotFitted = size.Height > layoutArea.GetClientArea().Height;
            }
        }

        // Reached on every path that did not return a split node early.
        UpdateWrapState();

        // Post-processing runs only when some node was produced.
        if (layoutNode != null)
        {
            // A run directly followed by a line break, alone or inside a container, marks its node
            // as ending the line.
            if (element is WelriTec.Fields.TextRange && (element as WelriTec.Fields.TextRange).NextSibling is WelriTec.Break
                && ((element as WelriTec.Fields.TextRange).NextSibling as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
            {
                layoutNode.SetEndsWithLineBreak(true);
            }
            else if (element is ContainerItem && (element as ContainerItem).GetInnerItem() is WelriTec.Fields.TextRange
                && ((element as ContainerItem).GetInnerItem() as WelriTec.Fields.TextRange).NextSibling is WelriTec.Break
                && (((element as ContainerItem).GetInnerItem() as WelriTec.Fields.TextRange).NextSibling as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
            {
                layoutNode.SetEndsWithLineBreak(true);
            }

            // While the drawing context is running, an inline picture whose right edge passes the
            // page width is flagged as not fitting horizontally.
            if (GetDrawingContext().IsRunning && layoutNode.GetItem() is WelriTec.Fields.DocPicture
                && (layoutNode.GetItem() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
                && layoutNode.GetBounds().Right > GetDrawingContext().GetActiveItem().GetPageSetup().PageSize.Width)
            {
                layoutNode.SetNotFittedHorizontally(true);
            }

            // The column break's full-height measured size was only needed for fitting; its final
            // node keeps the location but has zero size.
            if (element is WelriTec.Break && (element as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
            {
                layoutNode.SetBounds(new System.Drawing.RectangleF(layoutNode.GetBounds().Location, System.Drawing.SizeF.Empty));
            }
        }

        return layoutNode;
    }
}
