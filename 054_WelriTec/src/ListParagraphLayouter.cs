/*
 * Lays out one paragraph-level block of a page or column area: it handles list indents, splitting
 * across pages, horizontal line alignment, wrapping around floating items and footnote space. The
 * overrides are entry points called from the base layouter. DispatchLayout builds the start
 * rectangle and creates CurrentBox, which most other overrides then read, so it has to run before
 * them. FitTable, CompleteLayout and SplitLayout turn a child's outcome into State.
 * HandleNotFitted aligns the line through AlignLine, and AdjustLineRectangles moves PageGeometry's
 * top past what was placed. CurrentBox, PageGeometry and the wrapping state of LayoutEngine() are
 * shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Layouter for paragraphs that may carry list numbering; the constructor forwards its arguments to
/// the base and sets HandlesLists.
/// </summary>
internal class ListParagraphLayouter : DocumentLayouter2
{
    public ListParagraphLayouter(DocumentContext2 A_0, DataSource2 A_1)
        : base(A_0, A_1)
    {
        HandlesLists = true;
    }

    /// <summary>
    /// Returns true when the current item is a paragraph with an active list level and the resolved
    /// list style level has a nonzero NumberPosition, or else when the paragraph has a nonzero
    /// first-line indent. Non-paragraph items, NoList formats and formats without a current level
    /// return false.
    /// </summary>
    private bool HasListNumbering(TableLayoutBase A_0)
    {
        WelriTec.Documents.Paragraph paragraph;

        paragraph = A_0.CurrentItem() as WelriTec.Documents.Paragraph;

        if (paragraph == null)
        {
            return false;
        }

        WelriTec.Documents.ParagraphStyle paragraphStyle = paragraph.GetStyle();
        WelriTec.Formatting.ListFormat listFormat = null;
        int iListLevelNumber;
        WelriTec.Documents.ListStyle listStyle = null;

        // The style's list format is used only when the paragraph has no level of its own, the
        // style has one, and key 0 is set on the style's format; otherwise the paragraph's own
        // format is used.
        if (paragraph.ListFormat.CurrentListLevel == null
            && paragraphStyle != null
            && paragraphStyle.ListFormat.CurrentListLevel != null
            && paragraphStyle.ListFormat.HasKey(0))
        {
            listFormat = paragraphStyle.ListFormat;
        }
        else
        {
            listFormat = paragraph.ListFormat;
        }

        if (listFormat == null
            || listFormat.ListType == WelriTec.Documents.ListType.NoList
            || listFormat.CurrentListLevel == null)
        {
            return false;
        }

        WelriTec.Collections.ListStyleCollection listStyleCollection = paragraph.Document.ListStyles;

        // This choice repeats the one above without the HasKey(0) condition, so the level number
        // and custom style name can come from the style even when key 0 is not set.
        if (paragraph.ListFormat.CurrentListLevel == null
            && paragraphStyle != null
            && paragraphStyle.ListFormat.CurrentListLevel != null)
        {
            iListLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
            listStyle = listStyleCollection.FindByName(paragraphStyle.ListFormat.CustomStyleName);
        }
        else
        {
            iListLevelNumber = paragraph.ListFormat.ListLevelNumber;
            listStyle = listStyleCollection.FindByName(paragraph.ListFormat.CustomStyleName);
        }

        WelriTec.Documents.ListLevel listLevel = listStyle.GetNearLevel(iListLevelNumber);

        if (listLevel.NumberPosition != 0)
        {
            return true;
        }

        // Example: NumberPosition 0 with FirstLineIndent 18 still returns true; both zero returns
        // false.
        return paragraph.Format.FirstLineIndent != 0;
    }

    /// <summary>
    /// Starts from the resolved page bounds and, for each indent applied, adds it to X and
    /// subtracts it from Width, so the right edge stays fixed; then creates CurrentBox from the
    /// result and resets the layout context.
    /// </summary>
    protected override void DispatchLayout(TableLayoutBase A_0)
    {
        RectangleF rectangleF;
        LayoutBox paragraphLayoutInfo;
        bool hasIndent;

        rectangleF = PageGeometry.ResolvedBounds();
        paragraphLayoutInfo = GetLayoutInfo() as LayoutBox;
        hasIndent = false;

        // hasIndent stays false when the layout info is not a LayoutBox.
        if (paragraphLayoutInfo != null)
        {
            hasIndent = paragraphLayoutInfo.GetIndent() != 0;
        }

        // Indents are applied only while GeometryHelper has no children yet, which is the first
        // content placed in this area.
        if (GeometryHelper.Children().Count == 0)
        {
            // A negative list level with a nonzero indent applies the paragraph indent once,
            // except when the current item is a LayoutContainer.
            if (hasIndent
                && paragraphLayoutInfo.GetListLevel() < 0
                && !(A_0.CurrentItem() is LayoutContainer))
            {
                rectangleF.X += paragraphLayoutInfo.GetIndent();
                rectangleF.Width -= paragraphLayoutInfo.GetIndent();
            }

            // Any negative list level also adds the list indent. Example: level -1, indent 10,
            // list indent 5, outside a LayoutContainer: the box starts 15 to the right and is 15
            // narrower.
            if (paragraphLayoutInfo.GetListLevel() < 0)
            {
                rectangleF.X += paragraphLayoutInfo.GetListIndent();
                rectangleF.Width -= paragraphLayoutInfo.GetListIndent();
            }

            // Any level other than -1 adds the list indent, plus the paragraph indent when that is
            // nonzero. A level such as -2 passes this test and the one above, so both blocks add
            // to it.
            if (paragraphLayoutInfo.GetListLevel() != -1 && !(A_0.CurrentItem() is LayoutContainer))
            {
                if (hasIndent)
                {
                    rectangleF.X += paragraphLayoutInfo.GetIndent() + paragraphLayoutInfo.GetListIndent();
                    rectangleF.Width -= paragraphLayoutInfo.GetIndent() + paragraphLayoutInfo.GetListIndent();
                }
                else
                {
                    rectangleF.X += paragraphLayoutInfo.GetListIndent();
                    rectangleF.Width -= paragraphLayoutInfo.GetListIndent();
                }
            }

            // For a LayoutContainer owned by a paragraph, both indents are added when the widget
            // found by counting back from the end by the split index is a page or column break.
            if (A_0.CurrentItem() is LayoutContainer textBoxes
                && textBoxes.GetOwnerParagraph() is WelriTec.Documents.Paragraph aboveParagraph)
            {
                int aboveIndex = aboveParagraph.WidgetCollection.Count;

                // Needs more than one widget and a split index different from the count. The index
                // read is Count - 1 - split index; for example, 5 widgets and split index 1 read
                // widget 3.
                if (aboveIndex > 1 && aboveIndex != textBoxes.GetSplitIndex())
                {
                    WelriTec.DocumentObject documentObject;

                    documentObject = aboveParagraph.WidgetCollection[aboveIndex - 1 - textBoxes.GetSplitIndex()];

                    if (documentObject is WelriTec.Break br
                        && (br.BreakType == WelriTec.Documents.BreakType.PageBreak
                            || br.BreakType == WelriTec.Documents.BreakType.ColumnBreak))
                    {
                        rectangleF.X += paragraphLayoutInfo.GetIndent() + paragraphLayoutInfo.GetListIndent();
                        rectangleF.Width -= paragraphLayoutInfo.GetIndent() + paragraphLayoutInfo.GetListIndent();
                    }
                }
            }
        }

        // The box is created only after all the shifts, so it gets the final rectangle; the
        // context resets follow its creation.
        CurrentBox = A_0.CreateBox(rectangleF);

        ((LayoutContext)LayoutServices).Reset(new LayoutBreak.LayoutAttributes());

        ((LayoutContext)LayoutServices).Reset(0f);
    }

    /// <summary>
    /// Returns null when there is no next context, which ends child creation; otherwise the new
    /// DocumentLayouter2 shares this layouter's LayoutServices.
    /// </summary>
    protected override TableLayoutBase CreateChildLayouter()
    {
        if (NextContext() == null)
        {
            return null;
        }

        return new DocumentLayouter2(NextContext(), LayoutServices);
    }

    /// <summary>
    /// Runs when the child did not fit. A split child gives Splitted and keeps the remainder,
    /// unless the paragraph is keep-together, which makes the whole block NotFitted. Missing layout
    /// info counts as not keep-together, and an unsplit child always gives NotFitted.
    /// </summary>
    protected override void FitTable(TableLayoutBase A_0)
    {
        // SplitContent is copied from the child before the decision, in every branch.
        SplitContent = A_0.GetSplitContent();

        if (IsSplitted == true)
        {
            LayoutBox paragraphLayoutInfo;
            bool flag;
            paragraphLayoutInfo = GetLayoutInfo() as LayoutBox;

            if (paragraphLayoutInfo != null)
            {
                flag = paragraphLayoutInfo.IsKeepTogether();
            }
            else
            {
                flag = false;
            }

            if (flag == true)
            {
                State = global::LayoutState.NotFitted;
            }
            else
            {
                RemainingItem = A_0.GetRemainder();

                State = global::LayoutState.Splitted;
            }
        }
        else
        {
            State = global::LayoutState.NotFitted;
        }
    }

    /// <summary>
    /// Reflows the lines first, then marks the block Fitted. A page break after the paragraph
    /// aligns PageGeometry to the bottom and upgrades the state to Breaked.
    /// </summary>
    protected override void CompleteLayout(TableLayoutBase A_0)
    {
        ReflowLines(A_0);

        State = global::LayoutState.Fitted;

        var pInfo = A_0.GetLayoutInfo() as LayoutBox;
        var pBreakAfter = pInfo != null && pInfo.HasPageBreakAfter();
        if (pBreakAfter)
        {
            PageGeometry.AlignToBottom();

            State = global::LayoutState.Breaked;
        }
    }

    /// <summary>
    /// Reflows the lines and records the child's remainder; the IsSplitted flag set here is what
    /// FitTable checks.
    /// </summary>
    protected override void SplitLayout(TableLayoutBase A_0)
    {
        ReflowLines(A_0);

        SplittedItem = A_0.GetRemainder();

        IsSplitted = true;
    }

    /// <summary>
    /// Moves PageGeometry's top below the current box. With floating items, the left edge is first
    /// adjusted by the pending offset and the pending state and offset are cleared. The new top is
    /// then the lowest inline picture bottom, minus the trailing spacer and the line's start
    /// margin. If there is no inline picture, the top is left unchanged.
    /// </summary>
    protected override void AdjustLineRectangles()
    {
        RectangleF bodyRect = CurrentBox.Bounds();

        if (LayoutEngine().Wrapping().HasFloatingItems())
        {
            PageGeometry.AdjustLeft((double)LayoutEngine().Wrapping().GetPendingOffset());

            LayoutEngine().Wrapping().SetPending(false);

            LayoutEngine().Wrapping().SetOffset(0f);

            // Only inline DocPicture children are collected; floating pictures do not affect the
            // bottom.
            List<RectangleF> lineRectList = new List<RectangleF>();
            int count = CurrentBox.Children().Count;

            for (int i = 0; i < count; i++)
            {
                LayoutBox3 drawingItem = CurrentBox.Children()[i];

                if (drawingItem.Container() is WelriTec.Fields.DocPicture drawingWrap
                    && drawingWrap.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    lineRectList.Add(drawingItem.Bounds());
                }
            }

            if (lineRectList.Count <= 0)
            {
                return;
            }

            RectangleF bottomRect = default(RectangleF);

            // Keeps the rectangle with the greatest Bottom. Because the search starts from the
            // default rectangle at 0, pictures whose bottoms are all below zero leave it empty.
            foreach (RectangleF lineRect in lineRectList)
            {
                bottomRect = bottomRect.Bottom > lineRect.Bottom ? bottomRect : lineRect;
            }

            // An empty result leaves the top unchanged, even though the pending offset was already
            // applied and cleared.
            if (bottomRect.IsEmpty)
            {
                return;
            }

            bottomRect.Height -= (float)CurrentBox.Container().LayoutInfo.TrailingSpacer.GetHeight();

            WelriTec.Documents.Paragraph pragraph;

            if (CurrentBox.Container() is WelriTec.Documents.Paragraph par2)
            {
                pragraph = par2;
            }
            else if (CurrentBox.Container() is LayoutContainer chidItem
                && chidItem.GetOwnerParagraph() is WelriTec.Documents.Paragraph)
            {
                pragraph = chidItem.GetOwnerParagraph() as WelriTec.Documents.Paragraph;
            }
            else
            {
                pragraph = null;
            }

            if (pragraph != null)
            {
                float lineheight;

                // Grid layout measures with GetFont and other layouts use GetGridFont; in both
                // cases the spacing's start margin is subtracted.
                if (LayoutEngine().IsGridLayout())
                {
                    lineheight = (float)LayoutEngine().GetSpacing(LayoutEngine().GetFont(pragraph.BreakCharacterFormat)).GetStartMargin();
                }
                else
                {
                    lineheight = (float)LayoutEngine().GetSpacing(LayoutEngine().GetGridFont(pragraph.BreakCharacterFormat)).GetStartMargin();
                }

                bottomRect.Height -= lineheight;
            }

            PageGeometry.AdjustTop((double)bottomRect.Bottom);
            return;
        }

        // Without floating items, content bounds whose X differs from the resolved bounds are
        // reset; the top then moves to the box bottom minus the trailing spacer height.
        RectangleF csWidthRect = PageGeometry.ContentBounds();
        if (csWidthRect.X != PageGeometry.ResolvedBounds().X)
        {
            PageGeometry.ResetContentBounds();
        }

        bodyRect.Height -= (float)CurrentBox.Container().LayoutInfo.TrailingSpacer.GetHeight();

        PageGeometry.AdjustTop((double)bodyRect.Bottom);
    }

    /// <summary>
    /// Acts only for a break-before container that has a footnote among the result's children. It
    /// shortens the page bounds by the container's Padding and keeps their location and width.
    /// </summary>
    protected override void ReserveFootnoteSpace(TextMeasurer2 A_0, TableLayoutBase A_1)
    {
        if (!(GeometryHelper.Container().LayoutInfo as LayoutContainer2).IsBreakBefore)
        {
            return;
        }

        if (!HasFootnotes(A_1))
        {
            return;
        }

        RectangleF pageBounds = PageGeometry.Bounds();

        PageGeometry.Bounds(new RectangleF(pageBounds.Location,
            new SizeF(pageBounds.Width,
                pageBounds.Height - (GeometryHelper.Container().LayoutInfo as LayoutContainer2).Padding)));
    }

    /// <summary>
    /// Scans only the direct children of the result box; it returns true at the first footnote
    /// found.
    /// </summary>
    private bool HasFootnotes(TableLayoutBase A_0)
    {
        foreach (LayoutBox3 item in A_0.ResultBox().Children())
        {
            if (item.Container() is WelriTec.Fields.Footnote)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Aligns the line, then, for a paragraph whose layout box has tab stops and a tab box, moves
    /// every child into the tab box and empties CurrentBox. A child with Left justification takes
    /// the tab box's justification when that justification is not Left.
    /// </summary>
    protected override void HandleNotFitted()
    {
        AlignLine(CurrentBox);

        if (!(CurrentBox.Container() is WelriTec.Documents.Paragraph))
        {
            return;
        }

        if (!(CurrentBox.Container().LayoutInfo is LayoutBox))
        {
            return;
        }

        LayoutBox paragraphLayoutInfo = CurrentBox.Container().LayoutInfo as LayoutBox;

        if (!paragraphLayoutInfo.HasTabStops() || paragraphLayoutInfo.TabBox() == null)
        {
            return;
        }

        WelriTec.Documents.TabJustification justification = paragraphLayoutInfo.TabBox().TabJustification();

        foreach (LayoutBox3 child in CurrentBox.Children())
        {
            if (justification != WelriTec.Documents.TabJustification.Left
                && child.TabJustification() == WelriTec.Documents.TabJustification.Left)
            {
                child.TabJustification(justification);
            }

            paragraphLayoutInfo.TabBox().Children().AddItem(child);
        }

        // Clearing after the loop keeps the enumeration valid and leaves each child only in the
        // tab box.
        CurrentBox.Children().Clear();
    }

    /// <summary>
    /// Lays out the block, sets its right limit and computes the leftover width,
    /// firstLineNullWidth. It then applies center, right or justify alignment with that width. When
    /// exactly two floating items are active, it also moves the line down to fit the line metrics.
    /// </summary>
    private void AlignLine(LayoutBox3 A_0)
    {
        bool isStretched = false;
        bool skipAlignment = false;
        int count = A_0.Children().Count;

        A_0.LayoutBlock(LayoutEngine());

        LayoutBox paragraphLayoutInfo = A_0.Container().LayoutInfo as LayoutBox;

        // A framed paragraph with a set frame X uses frame X plus frame width as its right limit;
        // float.MinValue marks an unset X.
        if (A_0.Container() is WelriTec.Documents.Paragraph
            && (paragraphLayoutInfo as ParagraphLayoutBox).GetIsFrame()
            && (A_0.Container().LayoutInfo as ParagraphLayoutBox).GetFrameX() != float.MinValue)
        {
            A_0.Ascent((paragraphLayoutInfo as ParagraphLayoutBox).GetFrameX()
                + (A_0.Container() as WelriTec.Documents.Paragraph).Format.FrameWidthEx);
        }
        else
        {
            A_0.Ascent(PageGeometry.ResolvedBounds().Right);
        }

        Spire.Layouting.HorizontalAlignment align;

        if (paragraphLayoutInfo != null)
        {
            // The alignment is cast through int, so both enums must use the same numbering.
            align = (Spire.Layouting.HorizontalAlignment)(int)paragraphLayoutInfo.GetAlignment();
        }
        else
        {
            align = Spire.Layouting.HorizontalAlignment.Left;
        }

        double firstLineNullWidth = LayoutEngine().GetAlignmentOffset(A_0);

        PointF location = A_0.Bounds().Location;
        // When the first child starts somewhere other than the box origin, the test rectangle
        // starts at the child.
        if (count > 0 && A_0.Bounds().Location != A_0.Children()[0].Bounds().Location)
        {
            location = A_0.Children()[0].Bounds().Location;
        }

        RectangleF drawRect = new RectangleF(location,
            new SizeF((float)(A_0.Bounds().Width + firstLineNullWidth), A_0.Bounds().Height));

        // The test rectangle is the line widened by its leftover width, checked against the
        // wrapping items.
        WrapInfo wrapInfo = LayoutEngine().Wrapping().Intersect(drawRect, GeometryHelper.Container());

        // Only wrapping styles other than Inline, Behind and InFrontOfText, starting right of the
        // line's left edge, narrow the leftover width.
        if (!wrapInfo.Bounds().IsEmpty
            && wrapInfo.Item().WrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline
            && wrapInfo.Item().WrappingStyle() != WelriTec.Documents.TextWrappingStyle.Behind
            && wrapInfo.Item().WrappingStyle() != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && wrapInfo.Bounds().X > A_0.Bounds().X)
        {
            double previousWidth = firstLineNullWidth;
            float curRectRight = A_0.Children()[LayoutEngine().IndexOf(A_0.Children().LastItem(), false)].Bounds().Right;

            // Example: wrap X 300 and box right 250 give 50. If the last child ends at 220 and the
            // frame right reaches 300, the width becomes 80; if the frame ends before 300, the
            // original width is kept.
            firstLineNullWidth = wrapInfo.Bounds().X - A_0.Bounds().Right;

            if (wrapInfo.Bounds().X > curRectRight)
            {
                if (paragraphLayoutInfo.GetFrameBounds().Right >= wrapInfo.Bounds().X)
                {
                    firstLineNullWidth = wrapInfo.Bounds().X - curRectRight;
                }
                else
                {
                    firstLineNullWidth = previousWidth;
                }
            }
        }

        WelriTec.Documents.Paragraph pragraph = GetParagraph();

        // A top-level paragraph without a frame width gets zero leftover width.
        if (pragraph != null && IsTopLevelParagraph(pragraph) && pragraph.Format.FrameWidth == 0)
        {
            firstLineNullWidth = 0;
        }

        // A negative width, as when the wrap starts left of the box's right edge, is clamped to 0.
        if (firstLineNullWidth < 0)
        {
            firstLineNullWidth = 0;
        }

        // Compression is on by default; a section found above the paragraph overrides that
        // setting.
        WelriTec.CharacterSpacing characterSpacing = WelriTec.CharacterSpacing.compressPunctuation;

        bool isWatch = false;

        if (pragraph != null)
        {
            WelriTec.Section section = GetSection(pragraph);

            if (section != null)
            {
                characterSpacing = section.PageSetup.CharacterSpacingControl;
            }

            // Justify stretches only lines with a nonempty label whose first child is not marked.
            // Unlabeled justified lines skip alignment unless the ExpShRtn compatibility option is
            // on.
            if (align == Spire.Layouting.HorizontalAlignment.Justify
                && A_0.Label() != ""
                && A_0.Children().Count > 0
                && !A_0.Children()[0].IsMarked())
            {
                isStretched = true;
            }

            isWatch = pragraph.Document.Settings.Compatibility().IsEnabled(WelriTec.Documents.CompatibilityOptions.ExpShRtn);

            if (align == Spire.Layouting.HorizontalAlignment.Justify
                && A_0.Label() == ""
                && !isWatch)
            {
                skipAlignment = true;
            }
        }

        if (characterSpacing != WelriTec.CharacterSpacing.doNotCompress)
        {
            CompressPunctuation(A_0);
        }

        // Alignment runs when neither flag is set, or for a stretched line ending a section that
        // is not the end of the document, with the option on. A paragraph starting with a table of
        // contents or a _Toc hyperlink is never aligned.
        if (!IsHyperlinkParagraph(pragraph)
            && ((!skipAlignment && !isStretched)
                || (isStretched && pragraph.IsEndOfSection && !pragraph.IsEndOfDocument && isWatch)))
        {
            switch (align)
            {
                case Spire.Layouting.HorizontalAlignment.Center:

                    A_0.CenterVertically(LayoutEngine(), firstLineNullWidth);

                    break;
                case Spire.Layouting.HorizontalAlignment.Right:

                    A_0.ApplyOffset(LayoutEngine(), firstLineNullWidth);

                    break;
                case Spire.Layouting.HorizontalAlignment.Justify:
                case Spire.Layouting.HorizontalAlignment.Distributed:
                    {
                        int itemcount = 0;

                        // The loop then marks each child from itemcount onward with the alignment.
                        A_0.LayoutContent(LayoutEngine(), firstLineNullWidth, ref itemcount);

                        for (int itempos = itemcount; itempos < A_0.Children().Count; itempos++)
                        {
                            A_0.Children()[itempos].HorizontalAlignment(align);

                            RectangleF itemRect = A_0.Children()[itempos].Bounds();
                            A_0.Children()[itempos].Bounds(new RectangleF(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height));

                            if (itempos < A_0.Children().Count - 1)
                            {
                                RectangleF nextRect = A_0.Children()[itempos + 1].Bounds();
                                A_0.Children()[itempos + 1].Bounds(new RectangleF(nextRect.Location.X, nextRect.Location.Y, nextRect.Width, nextRect.Height));
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // The downward shift needs exactly two floating items, active wrapping and a set max
        // extent; wrapping is switched off once it runs.
        if (LayoutEngine().Wrapping().FloatingItems().Count != 2)
        {
            return;
        }

        if (!LayoutEngine().Wrapping().IsActive())
        {
            return;
        }

        if (A_0.MaxExtent() == float.MinValue)
        {
            return;
        }

        LayoutEngine().Wrapping().SetActive(false);

        RectangleF bottomRect = LayoutEngine().Wrapping().FloatingItems()[0].Bounds();

        // needMoveY is the distance from the max extent to the larger of the first floating item's
        // bottom and the top margin.
        float needMoveY = A_0.MaxExtent() - Math.Max(bottomRect.Bottom, LayoutEngine().Wrapping().PageSetup().Margins.Top);

        // Example with total margin 20, start 12 and end 8: needMoveY 50 gives remainder 10 and 2
        // lines, and since 10 is below 12 the shift is |8-10| = 2. needMoveY 15 gives 0 lines and
        // a shift of 20-15 = 5. A remainder below 1 truncates to 0 and returns early.
        double remianMoveY = (double)needMoveY % A_0.Metrics().GetTotalMargin();

        if ((int)remianMoveY <= 0)
        {
            return;
        }

        int lineCount = (int)((double)needMoveY / A_0.Metrics().GetTotalMargin());

        double pageSpace;

        if (lineCount == 0)
        {
            pageSpace = A_0.Metrics().GetTotalMargin() - needMoveY;
        }
        else if (remianMoveY >= A_0.Metrics().GetStartMargin() && remianMoveY <= A_0.Metrics().GetTotalMargin())
        {
            pageSpace = A_0.Metrics().GetEndMargin();
        }
        else
        {
            pageSpace = Math.Abs(A_0.Metrics().GetEndMargin() - remianMoveY);
        }

        // Shifts the line down, then moves PageGeometry's top to the line's new bottom.
        A_0.OffsetBy(0d, pageSpace, true);

        PageGeometry.AdjustTop((double)A_0.Bounds().Bottom);
    }

    /// <summary>
    /// After the compressed widths are measured, each child that is not dirty shifts left by the
    /// total removed so far. A text range or text piece then adds half its measured width to that
    /// total. Dirty children are neither shifted nor counted. Example: two text ranges of width 6
    /// and 4 shift by 0 and 3, and later children shift by 5.
    /// </summary>
    private void CompressPunctuation(LayoutBox3 A_0)
    {
        float removeSpace = 0;

        A_0.MeasureCompressedWidth((WelriTec.Fields.TextRange)null, LayoutEngine());

        for (int i = 0; i < A_0.Children().Count; i++)
        {
            if (A_0.Children()[i].IsDirty())
            {
                continue;
            }

            A_0.Children()[i].OffsetBy(-removeSpace, 0d, true);

            if (A_0.Children()[i].Container() is WelriTec.Fields.TextRange)
            {
                removeSpace += (A_0.Children()[i].Container() as WelriTec.Fields.TextRange).MeasuredWidth() / 2f;
            }
            else if (A_0.Children()[i].Container() is TextPiece)
            {
                removeSpace += (A_0.Children()[i].Container() as TextPiece).MeasuredWidth() / 2f;
            }
        }
    }

    /// <summary>
    /// Shifts CurrentBox left by code. Codes -16 and -8 shift by the overflow A_1 minus the width,
    /// or by the whole width when A_1 fits; -4 shifts by half of that amount; other codes do
    /// nothing. Example: width 100 and A_1 140 give a shift of 40 for -8 and 20 for -4.
    /// </summary>
    protected override void ShiftForAlignment(short A_0, float A_1)
    {
        RectangleF currentRect;

        currentRect = CurrentBox.Bounds();

        switch (A_0)
        {
            case -16:
            case -8:
                if (A_1 > currentRect.Width)
                {
                    CurrentBox.OffsetBy(-(A_1 - currentRect.Width), 0, false);
                }
                else
                {
                    CurrentBox.OffsetBy(-currentRect.Width, 0, false);
                }
                break;
            case -4:
                if (A_1 > currentRect.Width)
                {
                    CurrentBox.OffsetBy(-(A_1 - currentRect.Width) / 2f, 0, false);
                }
                else
                {
                    CurrentBox.OffsetBy(-currentRect.Width / 2f, 0, false);
                }
                break;
        }
    }

    /// <summary>
    /// Follows Owner links to the first Section and returns null when the root is reached without
    /// one.
    /// </summary>
    private WelriTec.Section GetSection(WelriTec.DocumentObject A_0)
    {
        WelriTec.DocumentObject item;

        item = A_0;

        while (item is WelriTec.Section == false)
        {
            if (item.Owner == null)
            {
                break;
            }

            item = item.Owner;
        }

        return item as WelriTec.Section;
    }

    /// <summary>
    /// Resolves the paragraph the same way AdjustLineRectangles does: the container itself, or the
    /// owner paragraph of a LayoutContainer; otherwise null.
    /// </summary>
    private WelriTec.Documents.Paragraph GetParagraph()
    {
        if (CurrentBox.Container() is WelriTec.Documents.Paragraph)
            return CurrentBox.Container() as WelriTec.Documents.Paragraph;
        else if (CurrentBox.Container() is LayoutContainer pItem && pItem.GetOwnerParagraph() is WelriTec.Documents.Paragraph)
            return pItem.GetOwnerParagraph() as WelriTec.Documents.Paragraph;

        return null;
    }

    /// <summary>
    /// True when the first child is a table of contents, or a hyperlink field whose bookmark name
    /// starts with _Toc. A null paragraph, no children, another first child or a null bookmark give
    /// false.
    /// </summary>
    internal bool IsHyperlinkParagraph(WelriTec.Documents.Paragraph A_0)
    {
        if (A_0 == null)
        {
            return false;
        }

        if (A_0.ChildObjects.FirstItem == null)
        {
            return false;
        }

        if (A_0.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
        {
            return true;
        }

        if (!(A_0.ChildObjects.FirstItem is WelriTec.Fields.Field))
        {
            return false;
        }

        if ((A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).Type
            != WelriTec.FieldType.FieldHyperlink)
        {
            return false;
        }

        if (new WelriTec.Hyperlink(A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName == null)
        {
            return false;
        }

        return new WelriTec.Hyperlink(A_0.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName.StartsWith("_Toc");
    }

    /// <summary>
    /// Resolves the paragraph as GetParagraph does and registers it as an outline entry only while
    /// the layout context is collecting outlines.
    /// </summary>
    protected override void RelayoutColumns()
    {
        GetLayoutInfo();

        WelriTec.Documents.Paragraph aboveParagraph = null;

        if (CurrentBox.Container() is WelriTec.Documents.Paragraph)
            aboveParagraph = CurrentBox.Container() as WelriTec.Documents.Paragraph;
        else if (CurrentBox.Container() is LayoutContainer pItem && pItem.GetOwnerParagraph() is WelriTec.Documents.Paragraph)
            aboveParagraph = pItem.GetOwnerParagraph() as WelriTec.Documents.Paragraph;

        if ((LayoutServices as LayoutContext).IsCollectingOutline() == true)
        {
            RegisterOutline(aboveParagraph);
        }
    }

    /// <summary>
    /// Adds an outline entry for GeometryHelper only when the level list is nonempty, it contains
    /// the paragraph's OutlineLevelEx, and the body width is positive.
    /// </summary>
    private void RegisterOutline(WelriTec.Documents.Paragraph A_0)
    {
        if ((LayoutServices as LayoutContext).OutlineLevels().Count <= 0)
            return;

        int outlineLevel = A_0.Format.OutlineLevelEx;

        if (!(LayoutServices as LayoutContext).OutlineLevels().Contains(outlineLevel))
            return;

        System.Drawing.RectangleF bodyRect = GeometryHelper.Bounds();
        if (bodyRect.Width <= 0)
            return;

        LayoutServices.AddOutlineEntry(GeometryHelper);
    }
}
