/*
 * Lays out one table on the current page, including text boxes and frames that are represented as
 * tables. Layout first picks a starting area, and it may ask for a restart on the next page when
 * the first row or a text box cannot fit. It then moves that area around earlier tables or
 * floating objects, lays out and paginates rows one by one, and computes final bounds. Last, it
 * registers the result as a floating entry or item so later content wraps around it. The helpers
 * share state through fields such as curTable, returnLayoutInfo, laySta and relLayoutArg.
 * LayoutVertMergeRows must be balanced by LayoutVertMergeRows2, because the two swap the page's
 * floating state through stacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class TableLayouter : LayoutBase
{
    /// <summary>
    /// Layout table in current page.
    /// </summary>
    public override LayoutNode Layout(System.Drawing.RectangleF remainClientActArea)
    {
        // Stays true unless this table is snapped below a preceding left-aligned table further
        // down, and is then handed to PlaceTableRow.
        bool enableNewRule = true;
        //for table append to cell
        if (ownerObject is Table && !(ownerObject as Table).IsHasCaculatedCellWidth)
        {
            (ownerObject as Table).ApplyStyle();
        }

        // curTable is the field every helper reads; it must be set before GetSecMargins, which
        // walks curTable.Owner.
        curTable = ownerObject as Table;

        //Get the table section margins.
        Section sec = null;
        // The section is returned through the ref argument and is read on the next line, so the
        // owner chain is expected to reach a Section.
        MarginsF docMargins = GetSecMargins(ref sec);
        if (sec.TextDirection == TextDirection.RightToLeft)
        {
            // For right-to-left sections the available area keeps its top-left corner but swaps
            // width and height, e.g. 400 wide by 600 high becomes 600 wide by 400 high.
            remainClientActArea = new RectangleF(remainClientActArea.Location, 
                new SizeF(remainClientActArea.Height, remainClientActArea.Width));
        }
     
        // Keeps the area as first offered; later steps compare against it to detect a shifted text
        // box and a widened area in balanced columns.
        ownerChoosenArea = remainClientActArea;
        // The fit checks and restart requests below run only for body content, never inside
        // headers or footers.
        if (!GetViewBuilder().IsInHeaderFooter())
        {
            //need layout actual area in child layouter.
            bool uncertAdjust = false;
            RectangleF absPosActRect = remainClientActArea;
            if (curTable.IsTextBox)
            {
                if (curTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph ||
                    curTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line)
                {
                    // Text boxes anchored vertically to a paragraph or line get their vertical
                    // offset added, so the fit checks use their absolute Y.
                    absPosActRect.Y += GetCurrentTable().TablePosition.VertPositionEx;
                }
            }

            //If the left top corner is shifted for a little, when layout textbox, the actual size is changed, it should fit in and start layout in next page
            if (GetLayoutContext().GetStartRowIndex() == 0 && curTable.IsTextBox && (!curTable.TextBoxFormat.IsInShape))
                if (curTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
                    curTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                {
                    // The height of one space in the owner paragraph mark's formatting serves as
                    // the smallest line a floating text box needs.
                    TextRange paragraphMark = curTable.TextBox.OwnerParagraph.GetParagraphMark();
                    SizeF spaceMeasureSize = GetViewBuilder().MeasureString(paragraphMark, " ");

                    // When even one line is taller than the remaining height and the first row has
                    // not been split yet, layout is restarted instead of continuing. Setting
                    // IsSplitFirstRow makes this branch fire at most once per table.
                    if (FloatComparer.Compare(spaceMeasureSize.Height, remainClientActArea.Height, false) > 0 &&
                        !((TableLayoutInfo)curTable).GetTableInfo().IsSplitFirstRow)
                    {
                        // Clearing this flag makes the next pass recompute cell widths, because
                        // the styles are applied again at the top of Layout.
                        curTable.IsHasCaculatedCellWidth = false;
                        ((TableLayoutInfo)curTable).GetTableInfo().IsSplitFirstRow = true;
                        // A break at row 0 together with DataChange tells the caller to redo this
                        // table, and null signals that nothing was placed here.
                        relLayoutArg = new LayoutBreak(GetDocument(), 0);
                        laySta = LayoutState.DataChange;
                        // The line-height shift flag is raised only when some space remains
                        // (tolerance 0.75) but the line still exceeds it (tolerance 1.5).
                        if (FloatComparer.Compare(remainClientActArea.Height, 0f, 0.75f) > 0 &&
                            FloatComparer.Compare(spaceMeasureSize.Height, remainClientActArea.Height, 1.5f) > 0)
                            GetLayoutContext().IsShiftedForLineHeight = true;
                        return null;
                    }
                }

            // Only text boxes not anchored to a paragraph or line get the height-change check; its
            // result is one of the conditions of textBoxDoesNotFit.
            if (curTable.IsTextBox &&
                curTable.TextBoxFormat.VerticalOrigin != VerticalOrigin.Paragraph
                && curTable.TextBoxFormat.VerticalOrigin != VerticalOrigin.Line)
                uncertAdjust = HasTextBoxHeightChanged(docMargins, absPosActRect);
            // Ordinary tables do not fit when the remaining height is below the first row's
            // height; Exactly rows compare by absolute value. For example, a row of 40 with 30
            // remaining triggers it. Nested tables, frames and tables already split once are
            // exempt.
            bool rowDoesNotFit = !curTable.IsTextBox
                && (curTable.Rows[0].Height > 0 && remainClientActArea.Height < curTable.Rows[0].Height
                    || curTable.Rows[0].HeightType == TableRowHeightType.Exactly &&
                       remainClientActArea.Height < Math.Abs(curTable.Rows[0].Height))
                && !(curTable.IsInCell || curTable.IsFrame ||
                     ((TableLayoutInfo)curTable).GetTableInfo().IsSplitFirstRow);
            // Wrapped text boxes that are not in a shape and not in front of or behind text are
            // moved only when several conditions all hold. The first row must fit the page height
            // after adding the vertical offset, the height must have changed, and the box must not
            // be fit-to-text.
            bool textBoxDoesNotFit = curTable.IsTextBox && !curTable.TextBoxFormat.IsInShape
                && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && !(absPosActRect.IsEmpty && !(absPosActRect.Height <= 0))
                && curTable.Rows[0].Height > 0
                && curTable.Rows[0].Height + GetCurrentTable().TablePosition.VertPositionEx <= sec.PageSetup.PageSize.Height
                && uncertAdjust
                && !curTable.TextBoxFormat.IsFitShapeToText
                && !((curTable.Rows[0].Cells.Count <= 0
                      || curTable.Rows[0].Cells[0].CellFormat.TextDirection != TextDirection.TopToBottom
                      || !(curTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || curTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
                     && (curTable.TextBox as ParagraphBase).GetTextLength() != 0);
            // Both cases issue the same restart request as the line-height check, but leave the
            // line-height shift flag untouched.
            if (rowDoesNotFit || textBoxDoesNotFit)
            //when the first row height is large than than remain space and table can not fit in current page, need to move to next page
            {
                // The same reset as above: widths are recomputed on the next pass, and the split
                // flag stops the restart from repeating.
                curTable.IsHasCaculatedCellWidth = false;
                ((TableLayoutInfo)curTable).GetTableInfo().IsSplitFirstRow = true;
                relLayoutArg = new LayoutBreak(GetDocument(), 0);
                laySta = LayoutState.DataChange;
                return null;
            }
        }

        // Handles a text box that has essentially no width left, within a tolerance of 0.75.
        if (curTable.IsTextBox && FloatComparer.Compare(remainClientActArea.Width, 0f, 0.75f) == 0)
        {
            TextBox tb = curTable.TextBox as TextBox;
            if (tb.Format.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                // An inline text box is anchored at its own index among the owner paragraph's
                // widgets, so layout can resume from it.
                Paragraph p = tb.GetOwnerParagraph();
                int pos = (p.WidgetCollection as DocumentObjectCollection).IndexOf(tb);
                relLayoutArg = new CellAnchor((CellReference)p, (ChildObjectRef)tb, pos);

                // A zero-size node at the current location, together with RowPageBreak, pushes the
                // inline box to the next page or column.
                returnLayoutInfo = new LayoutNode((ChildObjectRef)(curTable.TextBox as TextBox));
                returnLayoutInfo.SetClientArea(new RectangleF(remainClientActArea.Location, new SizeF(0, 0)));
                laySta = LayoutState.RowPageBreak;
                return returnLayoutInfo;
            }
            else
                if (tb.Format.IsFitShapeToText)
                    remainClientActArea = new RectangleF(remainClientActArea.Location, new SizeF(sec.PageSetup.ClientWidth, remainClientActArea.Height));
        }

        // Absolutely positioned tables get cell margins applied. A split continuation goes through
        // the else branch unless its cell widths are still marked as calculated.
        if (GetCurrentTable().UseAbsolutePosition
            && (!GetCurrentTable().IsSplitted || curTable.IsHasCaculatedCellWidth))//set ClientArea for all table layout
        {
            ApplyCellMargins(docMargins, ref remainClientActArea);
        }
        else // this maybe only for some result relevent to splitted table
        {
            // The sibling walk runs when there is a previous sibling or this is the first page
            // layout; otherwise the floating-object adjustment runs.
            IDocumentObject prevSibling = curTable.PreviousSibling;
            if (prevSibling != null || OwnerParagraph().GetLayoutSettings().IsFirstPageLayout())
            {
                // Empty paragraphs are skipped; the first table found ends the walk, and so does
                // any other kind of sibling.
                while (prevSibling != null)
                {
                    if (prevSibling is Table)
                    {
                        Table pTable = prevSibling as Table;
                        // A previous table counts only if it is not absolutely positioned, was
                        // last laid out on this page, is left aligned in a single-column section,
                        // and reaches below the current top.
                        if (!(prevSibling as TableLayoutInfo).GetTableInfo().UseAbsolutePosition
                            && pTable.LastLayoutPage == GetViewBuilder().GetCurrentPageLayout()
                            && pTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                            && sec.Columns.Count == 1
                            && remainClientActArea.Y < pTable.LayoutBounds.Bottom)
                        {
                            // The new table starts 0.75 below the previous one and at its X. For
                            // example, a previous bottom of 200 and a top of 190 give a top of
                            // 200.75.
                            remainClientActArea.Y = pTable.LayoutBounds.Bottom + 0.75f;
                            remainClientActArea.X = pTable.LayoutBounds.X;
                            enableNewRule = false;
                        }
                        break;
                    }
                    else if (prevSibling is Paragraph
                             && (prevSibling as Paragraph).Text == string.Empty)
                    {
                        prevSibling = prevSibling.PreviousSibling;
                        continue;
                    }
                    break;
                }
            }
            else
            {
                PageLayout pageLayout = GetLayoutContext().GetViewBuilder().GetCurrentPageLayout();
                // The floating-object adjustment applies only when the current page layout has
                // exactly two child layouts and an owner paragraph exists.
                if (pageLayout != null && pageLayout.GetChildLayouts().Count == 2 && OwnerParagraph() != null)
                {
                    SizeF spaceMeasureSize = new SizeF();
                    // A space is measured in the first cell's last paragraph mark format, or in
                    // the cell's character format, to get one line's height. Flat data measures
                    // through a text cache key and other data through a font.
                    if (GetViewBuilder().IsFlatData())
                    {
                        TextCacheKey fr = curTable.Rows[0].Cells[0].LastParagraph != null
                                         ? GetViewBuilder().GetTextCacheKey(
                                               curTable.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat)
                                         : GetViewBuilder().GetTextCacheKey(curTable.Rows[0].Cells[0].CharacterFormat);
                        spaceMeasureSize = GetViewBuilder().MeasureString(" ", fr, null);
                    }
                    else
                    {
                        Font paragraphMarkFont = curTable.Rows[0].Cells[0].LastParagraph != null
                                                     ? curTable.Rows[0].Cells[0].LastParagraph.
                                                           BreakCharacterFormat.Font
                                                     : curTable.Rows[0].Cells[0].CharacterFormat.Font;
                        spaceMeasureSize = GetViewBuilder().MeasureText(" ", paragraphMarkFont, null);
                    }

                    RectangleF inValidRect = RectangleF.Empty;
                    // The probe is one line tall at the top of the area, so it still has height
                    // when the remaining area itself is empty.
                    RectangleF preClientActRect = new RectangleF(remainClientActArea.Location,
                        new SizeF(remainClientActArea.Width, spaceMeasureSize.Height));//in case of remain clientactArea is empty
                    FloatingEntry floatingEntry = GetViewBuilder().GetCurrentPageLayout().FindFloatingEntry(preClientActRect, null);
                    // Each floating entry that hits the probe yields a free region; the probe
                    // moves there and is tested again. An empty region ends the loop by replacing
                    // the entry with an empty one.
                    while (!floatingEntry.GetBounds().IsEmpty)
                    {
                        RectangleF inlineInValidRect = GetLayoutContext().FindAvailableRegion(floatingEntry, remainClientActArea, remainClientActArea, null, false, 0f);
                        if (!inlineInValidRect.IsEmpty)
                        {
                            inValidRect = inlineInValidRect;
                            preClientActRect = new RectangleF(inlineInValidRect.Location, preClientActRect.Size);
                            floatingEntry = GetViewBuilder().GetCurrentPageLayout().FindFloatingEntry(preClientActRect, null);
                        }
                        else
                            floatingEntry = new FloatingEntry();
                    }
                    if (!inValidRect.IsEmpty)
                    {
                        // A negative difference is clamped to 0, so the area can only move down.
                        float pdif = inValidRect.Y - remainClientActArea.Y;
                        pdif = pdif < 0 ? 0.0f : pdif;
                        if (pdif > 0)
                        {
                            // The top moves to the free region and the height shrinks by the same
                            // amount. For example, Y 100 and height 500 with a free region at 160
                            // become Y 160 and height 440.
                            remainClientActArea = new RectangleF(remainClientActArea.X,
                                inValidRect.Y,
                                remainClientActArea.Width,
                                remainClientActArea.Height - pdif);
                        }
                    }
                }
            }
        }

        // The area is passed by ref, so the row placement's changes carry into every step below.
        PlaceTableRow(ref remainClientActArea, enableNewRule);

        if (curTable != null && curTable.IsTextBox && GetViewBuilder().GetPageLayoutData().IsAtLast)
        {
            //adjust the row height to at least height type for paging, and word do so
            curTable.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }

        //adjust the cell margin
        Font paraMarkFont = null;
        // Measures a space as before, then swaps in the table's layout width, giving table width
        // by one line height for wrapping. This reads row 0 cell 0, so the table needs at least
        // one row and one cell.
        SizeF spaceSize = new SizeF();
        if (GetViewBuilder().IsFlatData())
        {
            TextCacheKey fr = curTable.Rows[0].Cells[0].LastParagraph != null
                             ? GetViewBuilder().GetTextCacheKey(curTable.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat)
                             : GetViewBuilder().GetTextCacheKey(curTable.Rows[0].Cells[0].CharacterFormat);
            spaceSize = GetViewBuilder().MeasureString(" ", fr, null);
        }
        else
        {
            paraMarkFont = curTable.Rows[0].Cells[0].LastParagraph != null
                               ? curTable.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font
                               : curTable.Rows[0].Cells[0].CharacterFormat.Font;
            spaceSize = GetViewBuilder().MeasureText(" ", paraMarkFont, null);
        }
        spaceSize.Width = curTable.LayoutWidth;

        Section ownerSection = curTable.GetOwnerSection();
        RectangleF tableBounds = curTable.TableBounds;
        // Only wrap-around tables that already have bounds and are neither text boxes nor SDT
        // tables can reuse their stored bounds.
        if (!tableBounds.IsEmpty && curTable.TableFormat.WrapTextAround && !curTable.IsTextBox && !curTable.IsSDTTable)
        {
            // Stored bounds are reused when the area grew wider than offered in a balanced
            // multi-column section. They are also reused on the first layout of a
            // paragraph-relative table with a negative vertical offset.
            if ((ownerChoosenArea.Width < remainClientActArea.Width && ownerSection != null 
                && ownerSection.Columns.Count > 1 && 
                ((ChildObjectRef)ownerSection).GetLayoutInfo().IsColumnBalanced())
                ||
                (IsFirstLayout() && GetCurrentTable().TablePosition.VertPositionEx < 0 &&
                GetCurrentTable().TablePosition.VertRelationTo == VerticalRelation.Paragraph))
            {
                remainClientActArea = curTable.TableBounds;
                ApplyCellSpacing(ref remainClientActArea);
                ChangeClientActArea(remainClientActArea);
            }
            else
            {
                // Otherwise the area is narrowed or shifted around the page's floating objects.
                AdjustTableClientBounds(spaceSize, ref remainClientActArea);
            }
        }
        else
        {
            // Tables that are not wrap-around, or have no stored bounds yet, also wrap around
            // floating objects.
            AdjustTableClientBounds(spaceSize, ref remainClientActArea);
        }
        // Wrapped body text boxes, except those anchored to the left or right margin area, are
        // kept inside the page.
        if (curTable.IsTextBox && !GetViewBuilder().IsInHeaderFooter()
            && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && curTable.TextBox.Format.HorizontalOrigin != HorizontalOrigin.RightMarginArea
            && curTable.TextBox.Format.HorizontalOrigin != HorizontalOrigin.LeftMarginArea)
        {
            RectangleF adjustBounds = AdjustAbsPosBoundsForTextBox(curTable.TextBox.Format, remainClientActArea);
            // An empty result means the box already lies inside the page, so nothing changes.
            if (!adjustBounds.IsEmpty)
            {
                ApplyCellSpacing(ref remainClientActArea);
                ChangeClientActArea(adjustBounds);
            }
        }

        // Column widths are computed from the final area, before the current point is set to its
        // corner.
        ComputeColumnWidths();
        SetCurrentPoint(remainClientActArea.Location);

        // Both arrays hold one slot per cell of the row at the document's current row index.
        repeatHeaderEnded = new double[curTable.Rows[GetDocument().GetCurrentRowIndex()].Cells.Count];
        vMegeBoundArr = new int[curTable.Rows[GetDocument().GetCurrentRowIndex()].Cells.Count];
        tableClientArea = remainClientActArea;
        // TableBounds keeps the starting area; a later layout pass reads it back when reusing
        // stored bounds.
        curTable.TableBounds = remainClientActArea;

        // The page's floating state is saved and emptied here, so rows see only floating objects
        // added during this table. Every path after this point reaches the restore call.
        LayoutVertMergeRows();

        // The loop ends when no next row exists, when the row index runs past the row count, or
        // when paginating a row leaves any state other than Continue. A pending page break turns
        // the end into Stop.
        while (true)
        {
            if (!MoveToNextRow())
            {
                if (isPageBreak)
                {
                    laySta = LayoutState.Stop;
                }
                break;
            }
            while (GetCurrentIndex() < curTable.Rows.Count && curTable.Rows[GetCurrentIndex()].Hidden)
            {
                hiddenRowsNum++;
            }

            if (GetCurrentIndex() < curTable.Rows.Count)
            {
                LayoutCurrentRow();
                PaginateCurrentRow();
            }
            else
            {
                laySta = LayoutState.Stop;
            }
            if (laySta != LayoutState.Continue)
            {
                break;
            }
        }

        // Vertical merges are applied before the bounds are computed, so merged cells count in the
        // final size.
        ApplyVerticalMerge();
        UpdateTableBounds();

        // A text box that ended more than 1 point above the originally offered top is marked for
        // search and flagged as shifted. The outer check keeps this from repeating once the flag
        // is set.
        if (curTable.IsTextBox && !((curTable.TextBox as TextBox).LayoutData as LayoutFlags).IsShifted())
        {
            if (curTable.IsTextBox && (curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind) && (curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText))
                if (ownerChoosenArea.Y - returnLayoutInfo.GetClientArea().Y > 1)
                {
                    returnLayoutInfo.SetForSearch(true);
                    ((curTable.TextBox as TextBox).LayoutData as LayoutFlags).SetShifted(true);
                }
        }
        // Frames get the same shifted check, measured against the owner paragraph's frame bounds.
        if (!(curTable.IsTextBox) && !(curTable.LayoutData as LayoutFlags).IsShifted() && curTable.IsFrame)
        {
            RectangleF frameRect = ownerParagraphLayoutInfo.GetParagraphRect().GetFrameBounds();
            if (frameRect.Y - returnLayoutInfo.GetClientArea().Y > 1)
            {
                returnLayoutInfo.SetForSearch(true);
                (curTable.LayoutData as LayoutFlags).SetShifted(true);
            }
        }

        // This page is what a following table compares in the sibling check.
        curTable.LastLayoutPage = GetViewBuilder().GetCurrentPageLayout();
        // Restored before the table's own entry is added, so the entry goes into the page's
        // original floating collection.
        LayoutVertMergeRows2();
        if (curTable.IsTextBox)
        {
            FloatingEntry spd = new FloatingEntry();
            RectangleF absBounds = returnLayoutInfo.GetClientArea();
            // The box is grown by its wrap distances on each side. For example, 100x50 at (10,20)
            // with all distances 5 becomes 110x60 at (5,15).
            absBounds = new RectangleF(absBounds.X - curTable.TextBoxFormat.WrapDistanceLeft, absBounds.Y - curTable.TextBoxFormat.WrapDistanceTop,
                absBounds.Width + curTable.TextBoxFormat.WrapDistanceRight + curTable.TextBoxFormat.WrapDistanceLeft,
                absBounds.Height + curTable.TextBoxFormat.WrapDistanceBottom + curTable.TextBoxFormat.WrapDistanceTop);
            spd.SetInCell(curTable.TextBoxFormat.IsAllowInCell);
            spd.SetAllowOverlap(curTable.TextBoxFormat.AllowOverlap);
            spd.SetBounds(absBounds);
            spd.GetWrapFormat().SetWrappingStyle(curTable.TextBoxFormat.TextWrappingStyle);
            spd.GetWrapFormat().SetWrappingType(curTable.TextBoxFormat.TextWrappingType);
            spd.SetOwner(curTable.TextBox as ChildObjectRef);
            spd.SetPageNumber(GetViewBuilder().GetPageNumber());
            spd.SetAtLastSection(GetViewBuilder().IsAtLastSection());
            Paragraph p = (curTable.TextBox as TextBox).GetOwnerParagraph();
            // The owner cell is set only when the anchoring paragraph exists and lies in a cell.
            spd.SetOwnerCell((p == null || p.IsInCell == false) ? null : (p.Owner as TableCell));
            // Only text boxes that make text wrap and are not inside a shape become floating
            // entries; in-front, behind and inline boxes do not.
            if (curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
                && !curTable.TextBox.Format.IsInShape)
                GetViewBuilder().GetCurrentPageLayout().AddFloatingEntry(spd);
            // InFrontOfText items are appended to the page's floating items and Behind items are
            // inserted. Other styles use the z-order: positive appends, negative inserts, and zero
            // adds nothing. Each added node switches to inline mode.
            if (!returnLayoutInfo.IsInLineMode())
            {
                long zOrder = (curTable.TextBox as TextBox).ZOrderEx;
                FloatingItemLayout pObject = new FloatingItemLayout();
                pObject.SetPicture(null);
                pObject.SetTextWrapped(false);
                pObject.SetLayoutNode(returnLayoutInfo);
                pObject.SetInHeaderFooter(GetViewBuilder().IsInHeaderFooter());
                pObject.SetZOrder(zOrder);
                if (curTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    GetViewBuilder().GetCurrentPageLayout().AppendFloatingItem(pObject);
                    pObject.GetLayoutNode().SetInLineMode(true);
                }
                else if (curTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                {
                    GetViewBuilder().GetCurrentPageLayout().InsertFloatingItem(pObject);
                    pObject.GetLayoutNode().SetInLineMode(true);
                }
                else if (zOrder > 0 && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    GetViewBuilder().GetCurrentPageLayout().AppendFloatingItem(pObject);
                    pObject.GetLayoutNode().SetInLineMode(true);
                }
                else if (zOrder < 0 && curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    GetViewBuilder().GetCurrentPageLayout().InsertFloatingItem(pObject);
                    pObject.GetLayoutNode().SetInLineMode(true);
                }
            }
        }
        else if (!curTable.IsTextBox)
        {
            // Wrap-around tables and frames register a square, both-sides wrap entry so text flows
            // around them.
            if (curTable.TableFormat.WrapTextAround || curTable.IsFrame)
            {
                FloatingEntry spd = new FloatingEntry();
                RectangleF absBounds = returnLayoutInfo.GetClientArea();
                if (curTable.IsFrame)
                {
                    float framel = curTable.FrameFormat.FrameHorizontalDistanceFromTextEx;
                    float framet = curTable.FrameFormat.FrameVerticalDistanceFromTextEx;
                    // The frame height is read as a 16-bit value, and its high bit chooses which
                    // height condition applies.
                    ushort h = (ushort)curTable.FrameFormat.FrameHeight;
                    bool fun = (h & 0x8000) != 0;
                    // The actual height runs from the owner layout's page location Y down to the
                    // table's bottom.
                    float actualHeight = absBounds.Bottom - (ownerChoosenLayoutInfo as LayoutSettings).GetPageLocation().Y;
                    // When the condition holds, the bounds are padded up to the frame height. For
                    // a frame that shares its frame with a following non-table sibling, this
                    // padding is skipped.
                    if (!fun && curTable.FrameFormat.FrameHeightRule == FrameHeightRule.Exact ||
                        fun && actualHeight < curTable.FrameFormat.FrameHeightEx)
                    {
                        if (!curTable.IsInSameFrameWithNextSibling || curTable.NextSibling is Table)
                            absBounds.Height += curTable.FrameFormat.FrameHeightEx - actualHeight;
                    }
                    // Frame distances apply equally on both sides. For example, horizontal 5 and
                    // vertical 3 widen by 10 and heighten by 6.
                    absBounds = new RectangleF(absBounds.X - framel, absBounds.Y - framet,
                    absBounds.Width + framel * 2, absBounds.Height + framet * 2);
                }
                else //effect table
                {
                    // Ordinary floating tables grow by each side's own distance from text.
                    absBounds = new RectangleF(absBounds.X - GetCurrentTable().TablePosition.DistanceFromLeft,
                    absBounds.Y - GetCurrentTable().TablePosition.DistanceFromTop,
                    absBounds.Width + GetCurrentTable().TablePosition.DistanceFromRight + GetCurrentTable().TablePosition.DistanceFromLeft,
                    absBounds.Height + GetCurrentTable().TablePosition.DistanceFromBottom + GetCurrentTable().TablePosition.DistanceFromTop);
                }
                // InCell is set only when the table is not inside a floating table; the owner cell
                // below depends on it.
                if (!curTable.IsInFloatingTable(curTable))
                    spd.SetInCell(curTable.IsInCell);
                spd.SetAllowOverlap(GetCurrentTable().TablePosition.TableOverlap);
                spd.SetOwner((ChildObjectRef)curTable);
                spd.SetBounds(absBounds);
                spd.GetWrapFormat().SetWrappingStyle(TextWrappingStyle.Square);
                spd.GetWrapFormat().SetWrappingType(TextWrappingType.Both);
                spd.SetPageNumber(GetViewBuilder().GetPageNumber());
                spd.SetAtLastSection(GetViewBuilder().IsAtLastSection());
                spd.SetOwnerCell(spd.IsInCell() ? curTable.Owner as TableCell : null);
                // The entry is skipped only for a table sitting in a cell of a text-box table; the
                // cell's owner's owner is that table.
                if (curTable.Owner is TableCell && !(curTable.Owner.Owner.Owner as Table).IsTextBox || !(curTable.Owner is TableCell))
                    GetViewBuilder().GetCurrentPageLayout().AddFloatingEntry(spd);
            }
        }
        return returnLayoutInfo;
    }

    /// <summary>
    /// save the floating object info of the current page and start with empty ones
    /// </summary>
    private void LayoutVertMergeRows()
    {
        // The current floating entries, merged entries, stored bounds and wrapping styles go onto
        // four separate stacks. Stacks let a nested table save and restore on top of its outer
        // table.
        verMergeObj.Push(GetViewBuilder().GetCurrentPageLayout().GetFloatingEntries());
        verMergeObj2.Push(GetViewBuilder().GetCurrentPageLayout().GetMergedEntries());
        verPushrowbounds.Push(FloatingBoundsStore.Bounds);
        verPushVerticalMerges2.Push(FloatingBoundsStore.WrappingStyles);
        // Only floating entries, bounds and wrapping styles are replaced with empty ones; merged
        // entries keep their current collection.
        GetViewBuilder().GetCurrentPageLayout().SetFloatingEntries(new LayoutCollection());
        FloatingBoundsStore.Bounds = new List<RectangleF>();
        FloatingBoundsStore.WrappingStyles = new List<TextWrappingStyle>();
    }

    /// <summary>
    /// put the original copy
    /// </summary>
    private void LayoutVertMergeRows2()
    {
        // Each stack is popped independently and only when non-empty, so a restore with nothing
        // saved leaves that piece unchanged.
        if (verMergeObj.Count > 0)
        {
            GetViewBuilder().GetCurrentPageLayout().SetFloatingEntries((LayoutCollection)verMergeObj.Pop());
        }
        if (verMergeObj2.Count > 0)
        {
            GetViewBuilder().GetCurrentPageLayout().SetMergedEntries((LayoutCollection)verMergeObj2.Pop());
        }
        if (verPushrowbounds.Count > 0)
        {
            FloatingBoundsStore.Bounds = (List<RectangleF>)verPushrowbounds.Pop();
        }
        if (verPushVerticalMerges2.Count > 0)
        {
            FloatingBoundsStore.WrappingStyles = (List<TextWrappingStyle>)verPushVerticalMerges2.Pop();
        }
    }

    /// <summary>
    /// update the table bounds for the cell spacing, the borders and the text box rotation.
    /// </summary>
    private void UpdateTableBounds()
    {
        RectangleF bounds = returnLayoutInfo.GetClientArea();
        float spacing = 0f;
        float leftBorder = 0f;
        float rightBorder = 0f;
        float topBorder = 0f;
        float bottomBorder = 0f;
        // With no cell spacing, all additions stay 0 and the bounds are unchanged unless the box
        // is rotated.
        if (curTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = curTable.TableFormat.CellSpacingEx * 2f;
            leftBorder = curTable.TableFormat.Borders.Left.LineWidth / 2f;
            rightBorder = curTable.TableFormat.Borders.Right.LineWidth / 2f;
            topBorder = curTable.TableFormat.Borders.Top.LineWidth / 2f;
            bottomBorder = curTable.TableFormat.Borders.Bottom.LineWidth / 2f;
        }
        // The table grows by twice the spacing plus half of each outer border. For example,
        // spacing 2 and borders of 1 move X and Y by -0.5 and add 5 to width and height.
        bounds.X -= leftBorder;
        bounds.Y -= topBorder;
        bounds.Width += spacing + leftBorder + rightBorder;
        bounds.Height += spacing + topBorder + bottomBorder;
        // Rotated text boxes with rotating text replace the bounds with the box around their
        // rotated corners, discarding the spacing and border additions.
        if (curTable.IsTextBox && curTable.TextBoxFormat.Rotation != 0f && curTable.TextBoxFormat.TextboxRotateText)
        {
            RectangleF rect = returnLayoutInfo.GetClientArea();
            if (curTable.TextBoxFormat.IsFitShapeToText)
            {
                // A fit-to-text box is at least as tall as its format height before rotating.
                rect.Height = Math.Max(rect.Height, curTable.TextBoxFormat.Height);
            }
            PointF[] corners = new PointF[4];
            corners[0] = rect.Location;
            corners[1] = new PointF(rect.Right, rect.Y);
            corners[2] = new PointF(rect.X, rect.Bottom);
            corners[3] = new PointF(rect.Right, rect.Bottom);
            PointF center;
            // Inline boxes rotate about a point half their height from the left edge; others
            // rotate about their true center.
            if (curTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                center = new PointF(rect.X + rect.Height / 2f, rect.Y + rect.Height / 2f);
            }
            else
            {
                center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
            }
            Matrix matrix = new Matrix();
            // Translate, rotate and translate back give a rotation about the center. For example,
            // 100x40 turned 90 degrees gives bounds of 40x100.
            matrix.Translate(center.X, center.Y);
            matrix.Rotate(curTable.TextBoxFormat.Rotation);
            matrix.Translate(-center.X, -center.Y);
            matrix.TransformPoints(corners);
            matrix.Dispose();
            float minX = corners[0].X;
            float minY = corners[0].Y;
            float maxX = corners[0].X;
            float maxY = corners[0].Y;
            // The min and max over the four rotated corners form the axis-aligned bounds.
            foreach (PointF corner in corners)
            {
                minX = Math.Min(minX, corner.X);
                maxX = Math.Max(maxX, corner.X);
                minY = Math.Min(minY, corner.Y);
                maxY = Math.Max(maxY, corner.Y);
            }
            bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
        curTable.LayoutBounds = bounds;
        returnLayoutInfo.SetClientArea(bounds);
        // Only unsplit, absolutely positioned tables have their vertical position adjusted.
        if (!GetCurrentTable().IsSplitted && GetCurrentTable().UseAbsolutePosition)
        {
            AdjustAbsPosHeightForPara();
        }
    }

    /// <summary>
    /// keep the text box inside the page, returns empty bounds when nothing is moved.
    /// </summary>
    private RectangleF AdjustAbsPosBoundsForTextBox(TextBoxFormat format, RectangleF bounds)
    {
        // The clamp uses the format's width and height rather than the rectangle's, and the result
        // keeps the rectangle's own size.
        float x = bounds.X;
        float y = bounds.Y;
        float pageWidth = GetViewBuilder().GetCurrentPageLayout().GetPageSetup().PageSize.Width;
        float pageHeight = GetViewBuilder().GetCurrentPageLayout().GetPageSetup().PageSize.Height;
        // A negative X goes to 0, and a right edge past the page moves back. For example, page
        // width 612, X 580 and width 100 give X 512.
        if (bounds.X < 0f)
        {
            x = 0f;
        }
        else if (bounds.X + format.Width > pageWidth)
        {
            x = pageWidth - format.Width;
        }
        // Overflow past the page bottom is checked before a negative Y, so a box taller than the
        // page ends with a negative Y.
        if (bounds.Y + format.Height > pageHeight)
        {
            y = pageHeight - format.Height;
        }
        else if (bounds.Y < 0f)
        {
            y = 0f;
        }
        // Exact equality means nothing moved, which callers read as an empty rectangle.
        if (x == bounds.X && y == bounds.Y)
        {
            return RectangleF.Empty;
        }
        return new RectangleF(x, y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// the Y location is adjusted for wrap absolute positions to prevent the flapping.
    /// adjust table clientarea for TextBoxFormat.VertAlignment 
    /// </summary>
    private void AdjustAbsPosHeightForPara()
    {
        // relX stays 0, so only vertical moves happen. pageHeight stays 0 when the section has no
        // margins.
        float relX = 0, relY = 0;
        MarginsF sectionMargins = GetTableSecMargins();
        float pageHeight = 0;
        RectangleF dRect;
        if (sectionMargins != null)
        {
            dRect = (ownerChoosenLayoutInfo as LayoutSettings).GetClientArea();
            // The page height is rebuilt as the owner client height plus the top and bottom
            // margins.
            pageHeight = dRect.Height + sectionMargins.Top + sectionMargins.Bottom;
        }
        RectangleF absRect = returnLayoutInfo.GetClientArea();
        // When the table is shorter than the owner area and not page-relative, relY is the free
        // space below it. For example, an owner bottom of 700 and a table bottom of 500 give 200.
        if (absRect.Height < (ownerChoosenLayoutInfo as LayoutSettings).GetClientArea().Height &&
            GetCurrentTable().TablePosition.VertRelationTo != VerticalRelation.Page)
        {
            if (GetCurrentTable().TablePosition.VertRelationTo == VerticalRelation.Margin &&
                GetCurrentTable().TablePosition.VertPositionAbs == VerticalPosition.Bottom &&
                GetViewBuilder().IsAtLastSection())
            {
                // For a margin-relative table at the bottom in the last section, the free space is
                // measured to the bottom margin instead.
                relY = pageHeight - returnLayoutInfo.GetClientArea().Bottom -
                    sectionMargins.Bottom;
            }
            else
            {
                relY = (ownerChoosenLayoutInfo as LayoutSettings).GetClientArea().Bottom -
                    returnLayoutInfo.GetClientArea().Bottom;
            }
        }
        else
        {
            // For page-relative tables, or those at least as tall as the owner area, the gap is
            // measured to the page height.
            if (absRect.Height < pageHeight)
            {
                relY = pageHeight - returnLayoutInfo.GetClientArea().Bottom;
            }
        }

        // For ordinary tables, a nonzero relY is needed, and the table must not be nested in a
        // cell of a non-SDT table. Text boxes qualify when not page-relative and given a vertical
        // position, even when relY is 0.
        if (relY != 0 && !curTable.IsTextBox &&
            (!(curTable.OwnerTextBody is TableCell)
             || !((curTable.OwnerTextBody as TableCell).Owner.Owner is Table)
             || ((curTable.OwnerTextBody as TableCell).Owner.Owner as Table).IsSDTTable) ||
            curTable.IsTextBox && GetCurrentTable().TablePosition.VertRelationTo != VerticalRelation.Page &&
            GetCurrentTable().TablePosition.VertPositionAbs != VerticalPosition.None)
        {
            // Center passes half the gap to ChangeLoc, while Bottom and Outside pass all of it;
            // other positions pass nothing. With a gap of 200, Center passes 100.
            if (GetCurrentTable().TablePosition.VertPositionAbs != VerticalPosition.Bottom)
            {
                //not Outside
                if (GetCurrentTable().TablePosition.VertPositionAbs != VerticalPosition.Outside)
                {
                    if (GetCurrentTable().TablePosition.VertPositionAbs == VerticalPosition.Center)
                    {
                        returnLayoutInfo.ChangeLoc(relX, relY / 2, false);
                    }
                }
                else
                {
                    returnLayoutInfo.ChangeLoc(relX, relY, false);
                }
            }
            else
            {
                returnLayoutInfo.ChangeLoc(relX, relY, false);
            }
        }
    }


    /// <summary>
    /// get the table section margins.
    /// </summary>
    private MarginsF GetTableSecMargins()
    {
        // Only the margins are wanted here; the located section is discarded.
        Section section = null;
        return GetSecMargins(ref section);
    }

    private MarginsF GetSecMargins(ref Section section)
    {
        // The search starts at the owner or, for a detached table, at its cloned owner, and climbs
        // until a Section or the root. If no Section is found, null is returned and the ref
        // argument is left as it was.
        ISection pSec = null;
        MarginsF s = null;
        IDocumentObject pDoc = curTable.Owner;
        if (pDoc == null)
        {
            pDoc = curTable.ClonedOwner;
        }

        if (pDoc != null)
        {
            while (pDoc.DocumentObjectType != DocumentObjectType.Section)
            {
                if (pDoc.Owner == null)
                {
                    break;
                }
                pDoc = pDoc.Owner;
            }

            if (pDoc.DocumentObjectType == DocumentObjectType.Section)
            {
                pSec = pDoc as Section;
                if (pSec != null)
                {
                    s = pSec.PageSetup.Margins;
                    section = pDoc as Section;
                }
            }
        }
        return s;
    }

    /// <summary>
    /// adjust table clientactarea for the floating objects of the page.
    /// </summary>
    /// <param name="sizeOfAT"></param>
    /// <param name="forLayoutRect"></param>
    private void AdjustTableClientBounds(SizeF sizeOfAT, ref RectangleF forLayoutRect)
    {
        // Text boxes take part only when they disallow overlap, wrap with text and have no shape
        // info; ordinary tables always take part.
        if ((curTable.IsTextBox && 
            !curTable.TextBoxFormat.AllowOverlap && 
            curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && 
            curTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText &&
            ((curTable.TextBox as TextBox).ShapeInfo == null))
            || (!curTable.IsTextBox))
        {
            // Nothing is adjusted when no floating bounds are stored, on the first page layout, or
            // for frames.
            if (FloatingBoundsStore.Bounds.Count > 0 && 
                !(ownerChoosenLayoutInfo as LayoutSettings).IsFirstPageLayout() && 
                !curTable.IsFrame)
            {
                int j;
                // The owner's client area is the reference area passed to every wrapping step.
                RectangleF owner2ndLeftAdjustBound = (ownerChoosenLayoutInfo as LayoutSettings).GetClientArea();
                if (!curTable.IsTextBox && curTable.TableFormat.WrapTextAround)
                {
                    // Wrap-around tables use the page's floating entries, sorted first. An entry
                    // that is itself a table is skipped when this table allows overlap.
                    if (GetViewBuilder().GetCurrentPageLayout().GetFloatingEntries().Count > 0)
                    {
                        GetViewBuilder().GetCurrentPageLayout().GetFloatingEntries().Sort();
                        foreach (FloatingEntry owner_2ndLeftAdjustBound in GetViewBuilder().GetCurrentPageLayout().GetFloatingEntries())
                        {
                            if (!(owner_2ndLeftAdjustBound.IsTable() && curTable.TableFormat.AllowOverlap && curTable.TableFormat.WrapTextAround))

                                ApplyTextWrapping(sizeOfAT, ref forLayoutRect, owner2ndLeftAdjustBound,
                                    owner_2ndLeftAdjustBound.GetBounds(),
                                    owner_2ndLeftAdjustBound.GetWrapFormat().GetWrappingStyle());
                        }
                    }
                }
                else
                {
                    // Other tables use the stored parallel lists, where each bound's wrapping
                    // style sits at the same index, so both lists must have equal length.
                    for (j = 0; j < FloatingBoundsStore.Bounds.Count; j++)
                    {
                        ApplyTextWrapping(sizeOfAT, ref forLayoutRect, owner2ndLeftAdjustBound,
                            FloatingBoundsStore.Bounds[j],
                            FloatingBoundsStore.WrappingStyles[j]);
                    }
                }
            }
        }
    }
}
