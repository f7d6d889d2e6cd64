/*
 * Lays out a floating table (a positioned table, a text-box table or a frame) inside the rectangle
 * A_0 and returns the resulting layout item. The method runs in stages that share the engine's
 * fields: it first records the table and its area, and may bail out early with
 * LayoutStatus.Reentry to re-lay the table with its first row split. Next it settles the available
 * rectangle from margins, earlier siblings and floating shapes. It then lays out visible rows
 * until the status stops being Normal. Last, it registers the finished bounds with the page as a
 * floating item, so later content can wrap around them or be layered against them.
 */
using System;

using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Interface;

internal partial class TableLayoutEngine : LayoutBase2
{
    public override LayoutItem LayoutFloatingTable(RectangleF A_0)
    {
        // Passed with an empty string to BookmarkStart.b in every text measurement below, so all
        // measurements use the same argument.
        int paraFormatBeginLayoutExSpecialIndex = 15;
        // Stays true unless the table is stacked under a previous table in the sibling walk;
        // ApplyRowPadding receives it.
        bool isFirstLayout = true;

        // Cell widths are computed at most once per pass; the Reentry exits below reset
        // IsHasCaculatedCellWidth to false so the next entry recomputes them with the first row
        // split.
        if (ovw is WelriTec.Table
            && !(ovw as WelriTec.Table).IsHasCaculatedCellWidth)
        {
            (ovw as WelriTec.Table).byz();
        }

        #region Update table width
        rgn = ovw as WelriTec.Table;
        WelriTec.Section section = null;
        WelriTec.Documents.MarginsF margin = FindSectionMargins(ref section);
        // In a right-to-left section, width and height of the area are swapped while the location
        // is kept; a 400x600 area becomes 600x400.
        if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
        {
            A_0 = new RectangleF(A_0.Location, new SizeF(A_0.Height, A_0.Width));
        }
        // rgu keeps the area as it was on entry, before margins, siblings and shapes adjust A_0;
        // the wrap checks and the text-box offset test later compare against it.
        rgu = A_0;
        #endregion

        #region Test rg
        // The first-row split tests are skipped entirely when owl().elm() is true.
        if (!owl().elm())
        {
            bool exceedsHeight = false;
            RectangleF table_text_box_area = A_0;

            if (rgn.IsTextBox && (rgn.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
                || rgn.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line))
            {
                // Text boxes anchored to a paragraph or line are tested at their vertical offset,
                // so the area is shifted down by VertPositionEx before the height check.
                table_text_box_area.Y += rhf().TablePosition.VertPositionEx;
            }

            // Only when rhc().oxj() is zero and the text box floats in front of or behind text
            // does the table measure a line of its owner paragraph's text range. If that line does
            // not fit the available height, it schedules a split re-entry.
            if (rhc().oxj() == 0
                && rgn.IsTextBox
                && !rgn.TextBoxFormat.IsInShape
                && (rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind))
            {
                WelriTec.Fields.TextRange textRange = rgn.TextBox.OwnerParagraph.adnh();
                SizeF s = owl().eli(textRange, WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex));
                if (FloatComparer.taldaren(s.Height, A_0.Height, false) > 0
                    && !((FloatingObject)rgn).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow)
                {
                    rgn.IsHasCaculatedCellWidth = false;
                    ((FloatingObject)rgn).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow = true;
                    ovv = new FieldContent(rhg(), 0);
                    ovu = LayoutStatus.Reentry;
                    // When the area has height and the measured line exceeds it by more than the
                    // 1.5 tolerance, rhc().oxc is also set before returning.
                    if (FloatComparer.taldaren(A_0.Height, 0f, 0.75f) > 0
                        && FloatComparer.taldaren(s.Height, A_0.Height, 1.5f) > 0)
                    {
                        rhc().oxc = true;
                    }
                    // Returning null with status Reentry tells the caller to lay the table out
                    // again, starting from the FieldContent stored in ovv.
                    return null;
                }
            }

            // Text boxes not anchored to a paragraph or line are checked against the text-box
            // height within the section margins.
            if (rgn.IsTextBox
                && rgn.TextBoxFormat.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph
                && rgn.TextBoxFormat.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Line)
            {
                exceedsHeight = ExceedsTextBoxHeight(margin, table_text_box_area);
            }

            bool splitFirstRow = false;
            if (!rgn.IsTextBox)
            {
                // For an ordinary table, the first row does not fit if its positive height exceeds
                // the available height. An Exactly row also does not fit when the absolute value
                // of its stored height does. For example, a stored height of -40 with 30 available
                // gives 40 > 30.
                if ((rgn.Rows[0].Height > 0f && A_0.Height < rgn.Rows[0].Height)
                    || (rgn.Rows[0].HeightType == WelriTec.Documents.TableRowHeightType.Exactly
                    && A_0.Height < Math.Abs(rgn.Rows[0].Height)))
                {
                    // Tables nested in a cell, frames and tables already split are never split
                    // again here.
                    splitFirstRow = !rgn.IsInCell
                        && !rgn.IsFrame
                        && !((FloatingObject)rgn).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow;
                }
            }
            else if (!rgn.TextBoxFormat.IsInShape
                && rgn.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && rgn.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && (!table_text_box_area.IsEmpty || table_text_box_area.Height <= 0f)
                && rgn.Rows[0].Height > 0f
                && rgn.Rows[0].Height + rhf().TablePosition.VertPositionEx <= section.PageSetup.PageSize.Height
                && exceedsHeight
                && !rgn.TextBoxFormat.IsFitShapeToText)
            {
                // For a text box that overflows, a top-to-bottom first cell anchored to a
                // paragraph or line always splits. Otherwise the split depends on apa() of the
                // text box being zero.
                if (rgn.Rows[0].Cells.Count > 0
                    && rgn.Rows[0].Cells[0].CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottom
                    && (rgn.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
                    | rgn.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line))
                {
                    splitFirstRow = true;
                }
                else
                {
                    splitFirstRow = (rgn.TextBox as WelriTec.Fields.ParagraphBase).apa() == 0;
                }
            }

            if (splitFirstRow)
            {
                // Same re-entry protocol as above: force a width recompute, mark the split and
                // return null.
                rgn.IsHasCaculatedCellWidth = false;
                ((FloatingObject)rgn).__n4e07408562bedb8b60ce05c1().IsSplitFirstRow = true;
                ovv = new FieldContent(rhg(), 0);
                ovu = LayoutStatus.Reentry;
                return null;
            }
        }
        #endregion

        #region Update width.
        if (rgn.IsTextBox)
        {
            // A text box whose width is within 0.75 of zero gets special handling.
            if (FloatComparer.taldaren(A_0.Width, 0f, 0.75f) == 0)
            {
                WelriTec.Fields.TextBox textBox = rgn.TextBox as WelriTec.Fields.TextBox;
                // An inline text box returns a zero-size item at the area's location with status
                // Break. ovv points at the text box's index within its paragraph's widget
                // collection.
                if (textBox.Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                {
                    WelriTec.Documents.Paragraph paragraph = textBox.hg();
                    int pos = (paragraph.WidgetCollection as WelriTec.Collections.DocumentObjectCollection).IndexOf(textBox);
                    ovv = new LayoutNode(paragraph, textBox, pos);
                    ovx = new LayoutItem(rgn.TextBox as WelriTec.Fields.TextBox);
                    ovx.irv(new RectangleF(A_0.Location, new SizeF(0, 0)));
                    ovu = LayoutStatus.Break;
                    return ovx;
                }
                if (textBox.Format.IsFitShapeToText)
                {
                    // A zero-width fit-to-text box takes the section's client width instead.
                    A_0 = new RectangleF(A_0.Location, new SizeF(section.PageSetup.ClientWidth, A_0.Height));
                }
            }
        }
        // Absolutely positioned tables take their area from the margins, unless they were split
        // and their cell widths are no longer computed. In that case they follow the sibling-based
        // placement below.
        if (rhf().UseAbsolutePosition
            && (!rhf().IsSplitted || rgn.IsHasCaculatedCellWidth))
        {
            ComputeMargins(margin, ref A_0);
        }
        else
        {
            // Despite its name, nextBlock holds the previous sibling; the walk below goes
            // backwards through the document.
            WelriTec.Interface.IDocumentObject nextBlock = rgn.PreviousSibling;
            // For the first block outside headers and footers, when the current page's lgt() holds
            // exactly two entries, the table's top is pushed below floating items that overlap a
            // one-line-high strip at the top of the area.
            if (nextBlock == null
                && !owv().Self().GetIsHeaderFooter())
            {
                PageItem page = rhc().owl().ehu();
                if (page != null && page.lgt().Count == 2 && owv() != null)
                {
                    SizeF size = new SizeF();
                    // The line height comes from the first cell's last paragraph break format, or
                    // from the cell's own format when there is no paragraph. egw() picks between
                    // FontHandle measuring (eli) and Font measuring (elr).
                    if (owl().egw())
                    {
                        if (rgn.Rows[0].Cells[0].LastParagraph != null)
                        {
                            FontHandle format = owl().ell(rgn.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
                            size = owl().eli(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), format, null);
                        }
                        else
                        {
                            FontHandle format = owl().ell(rgn.Rows[0].Cells[0].CharacterFormat);
                            size = owl().eli(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), format, null);
                        }
                    }
                    else
                    {
                        if (rgn.Rows[0].Cells[0].LastParagraph != null)
                        {
                            Font font = rgn.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
                            size = owl().elr(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), font, null);
                        }
                        else
                        {
                            Font font = rgn.Rows[0].Cells[0].CharacterFormat.Font;
                            size = owl().elr(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), font, null);
                        }
                    }

                    RectangleF rect = RectangleF.Empty;
                    RectangleF r = new RectangleF(A_0.Location, new SizeF(A_0.Width, size.Height));
                    FloatingItem space = owl().ehu().lgx(r, (LayoutItem2)null);
                    // Repeatedly asks oxk for a free position and re-tests a strip of the same
                    // height there. The last non-empty position is kept in rect. An empty position
                    // replaces space with a new FloatingItem, whose hif() is then tested by the
                    // loop.
                    while (!space.hif().IsEmpty)
                    {
                        RectangleF point = rhc().oxk(space, A_0, A_0, (WelriTec.Documents.Paragraph)null, false, 0f);
                        if (point.IsEmpty)
                        {
                            space = new FloatingItem();
                        }
                        else
                        {
                            rect = point;
                            r = new RectangleF(point.Location, r.Size);
                            space = owl().ehu().lgx(r, (LayoutItem2)null);
                        }
                    }

                    if (!rect.IsEmpty)
                    {
                        // The area only ever moves down. For example, A_0.Y = 100 and rect.Y = 130
                        // give offset 30, so the area starts at 130 and loses 30 of height; a
                        // negative offset is clamped to 0 and changes nothing.
                        float offset = rect.Y - A_0.Y;
                        offset = offset < 0f ? 0f : offset;
                        if (offset > 0f)
                        {
                            A_0 = new RectangleF(A_0.X, rect.Y, A_0.Width, A_0.Height - offset);
                        }
                    }
                }
            }

            // Empty-text paragraphs before the table are skipped; the walk stops at the first
            // table or any other block.
            while (nextBlock != null)
            {
                if (nextBlock is WelriTec.Table)
                {
                    // A left-aligned, not absolutely positioned table laid out on the same page in
                    // a single-column section is overlapped when the area starts above its bottom.
                    // In that case this table starts 0.75 below it at the same X; a bottom of 200
                    // gives Y = 200.75.
                    if (!((FloatingObject)nextBlock).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition
                        && ((WelriTec.Table)nextBlock).LastLayoutPage == owl().ehu()
                        && ((WelriTec.Table)nextBlock).TableFormat.HorizontalAlignment == RowAlignment.Left
                        && section.Columns.Count == 1
                        && A_0.Y < ((WelriTec.Table)nextBlock).bww.Bottom)
                    {
                        A_0.Y = ((WelriTec.Table)nextBlock).bww.Bottom + 0.75f;
                        A_0.X = ((WelriTec.Table)nextBlock).bww.X;
                        isFirstLayout = false;
                    }
                    break;
                }
                if (nextBlock is WelriTec.Documents.Paragraph
                    && ((WelriTec.Documents.Paragraph)nextBlock).Text == String.Empty)
                {
                    nextBlock = nextBlock.PreviousSibling;
                }
                else
                {
                    break;
                }
            }
        }

        ApplyRowPadding(ref A_0, isFirstLayout);

        if (rgn != null
            && rgn.IsTextBox
            && owl().eho().IsAtLast)
        {
            // A text-box table laid out when owl().eho().IsAtLast is true has its first row's
            // height type switched to AtLeast.
            rgn.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }
        #endregion

        #region Get rg xy
        {
            // Measures one line in the first cell's font the same way as above; the width is then
            // replaced by the table's LayoutWidth before being passed to PlaceFloatingShapes.
            SizeF textSize = new SizeF();
            if (owl().egw())
            {
                if (rgn.Rows[0].Cells[0].LastParagraph != null)
                {
                    FontHandle format = owl().ell(rgn.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
                    textSize = owl().eli(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), format, null);
                }
                else
                {
                    FontHandle format = owl().ell(rgn.Rows[0].Cells[0].CharacterFormat);
                    textSize = owl().eli(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), format, null);
                }
            }
            else
            {
                if (rgn.Rows[0].Cells[0].LastParagraph != null)
                {
                    Font font = rgn.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
                    textSize = owl().elr(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), font, null);
                }
                else
                {
                    Font font = rgn.Rows[0].Cells[0].CharacterFormat.Font;
                    textSize = owl().elr(WelriTec.BookmarkStart.b("", paraFormatBeginLayoutExSpecialIndex), font, null);
                }
            }
            textSize.Width = rgn.LayoutWidth;
            Section sec = rgn.bzc();
            RectangleF tableBounds = rgn.TableBounds;
            // A wrapped table that already has bounds reuses them instead of being placed again.
            // This happens either when rgu is narrower than the current area in a multi-column
            // section whose flag is set, or when owr() holds and the table sits above its
            // anchoring paragraph (negative VertPositionEx relative to Paragraph).
            if (!tableBounds.IsEmpty
                && rgn.TableFormat.WrapTextAround
                && !rgn.IsTextBox
                && !rgn.IsSDTTable
                && ((rgu.Width < A_0.Width
                    && sec != null
                    && sec.Columns.Count > 1
                    && ((LayoutItem2)sec).__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b())
                || (owr()
                    && rhf().TablePosition.VertPositionEx < 0f
                    && rhf().TablePosition.VertRelationTo == WelriTec.VerticalRelation.Paragraph)))
            {
                A_0 = rgn.TableBounds;
                ExpandForCellSpacing(ref A_0);
                owx(A_0);
            }
            else
            {
                PlaceFloatingShapes(textSize, ref A_0);
            }
        }
        #endregion

        #region Adjust rows.
        {
            // Text boxes that wrap text squarely and are not anchored to a margin area are clamped
            // to the page. The clamped rectangle is applied only when it is non-empty.
            if (rgn.IsTextBox
                && !owl().elm()
                && rgn.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
                && rgn.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                && rgn.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                && rgn.TextBox.Format.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.RightMarginArea
                && !(rgn.TextBox.Format.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.LeftMarginArea))
            {
                RectangleF available_rectangle = ClampRectToPage(rgn.TextBox.Format, A_0);
                if (!available_rectangle.IsEmpty)
                {
                    ExpandForCellSpacing(ref A_0);
                    owx(available_rectangle);
                }
            }

            // rgh and rgi are sized to the cell count of the row selected by rhg(); rgt and
            // TableBounds both take the final area before any row is laid out.
            BuildGridDeltas();

            this.ows(A_0.Location);

            rgh = new double[rgn.Rows[rhg().__n4b227777d4dd1fc61c6f884f()].Cells.Count];
            rgi = new int[rgn.Rows[rhg().__n4b227777d4dd1fc61c6f884f()].Cells.Count];

            rgt = A_0;
            rgn.TableBounds = A_0;

            // Paired with RestoreFloatingShapeState after the row loop, so the shape state
            // captured here is put back once rows are done.
            SaveFloatingShapeState();
        }
        #endregion

        #region Precess row.
        {
            // Each pass advances to the next row. When TryAdvanceRow fails, the status becomes
            // NotFitted only if rgj is set.
            while (true)
            {
                if (!TryAdvanceRow())
                {
                    if (rgj)
                    {
                        ovu = LayoutStatus.NotFitted;
                    }
                    break;
                }

                // Advances rgb while the row at rhh() is hidden.
                for (; rhh() < rgn.Rows.Count && rgn.Rows[rhh()].Hidden; rgb++)
                {
                }

                // Running past the last row after skipping hidden rows ends the loop with
                // NotFitted.
                if (rhh() >= rgn.Rows.Count)
                {
                    ovu = LayoutStatus.NotFitted;
                }
                else
                {
                    LayoutRowCells();
                    LayoutRows();
                }

                // Any status other than Normal set during row layout ends the loop.
                if (ovu != LayoutStatus.Normal)
                {
                    break;
                }
            }
        }
        #endregion

        #region Paginate the rows.
        {
            ApplyRowBorderMerge();
            ComputeTextBoxBounds();

            // When the laid-out item starts more than 1 above the area saved in rgu, and hj.euv()
            // is false, isq(true) is set on the item and euw(true) on the text box's hj. This
            // applies to text boxes that do not float in front of or behind text.
            if (rgn.IsTextBox
                && !((WelriTec.Fields.TextBox)rgn.TextBox).hj.euv()
                && rgn.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && rgn.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && rgu.Y - ovx.itg().Y > 1)
            {
                ovx.isq(true);
                ((WelriTec.Fields.TextBox)rgn.TextBox).hj.euw(true);
            }
            else if (!rgn.IsTextBox
                && !rgn.hj.euv()
                && rgn.IsFrame)
            {
                // Frames apply the same test against the client rectangle from rha.owk().tlv().
                RectangleF clientRect = rha.owk().tlv();
                if (clientRect.Y - ovx.itg().Y > 1)
                {
                    ovx.isq(true);
                    rgn.hj.euw(true);
                }
            }

            // Records the current page so a later table's sibling walk can compare against it.
            rgn.LastLayoutPage = owl().ehu();
            RestoreFloatingShapeState();

            if (rgn.IsTextBox)
            {
                var tableInfo = new FloatingItem();
                RectangleF tableRect = ovx.itg();
                // The wrap rectangle grows by the wrap distances on each side. For example, X = 50
                // and Width = 100 with 9 left and 9 right give X = 41 and Width = 118.
                tableRect = new RectangleF(
                    tableRect.X - rgn.TextBoxFormat.WrapDistanceLeft,
                    tableRect.Y - rgn.TextBoxFormat.WrapDistanceTop,
                    tableRect.Width + rgn.TextBoxFormat.WrapDistanceRight + rgn.TextBoxFormat.WrapDistanceLeft,
                    tableRect.Height + rgn.TextBoxFormat.WrapDistanceBottom + rgn.TextBoxFormat.WrapDistanceTop
                );
                tableInfo.hig(rgn.TextBoxFormat.IsAllowInCell);
                tableInfo.hij(rgn.TextBoxFormat.AllowOverlap);
                tableInfo.hig(tableRect);
                tableInfo.hih().hhs(rgn.TextBoxFormat.TextWrappingStyle);
                tableInfo.hih().hhs(rgn.TextBoxFormat.TextWrappingType);
                tableInfo.hig(rgn.TextBox as LayoutItem2);
                tableInfo.hif(owl().elo());
                tableInfo.his(owl().eln());
                WelriTec.Documents.Paragraph paragraph = (rgn.TextBox as WelriTec.Fields.TextBox).hg();
                tableInfo.hig(paragraph != null && paragraph.IsInCell ? paragraph.Owner as TableCell : null);

                // Only text boxes that wrap text squarely and are not in a shape are added to the
                // page as wrap obstacles.
                if (!(rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
                    rgn.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind) &&
                    !(rgn.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) &&
                    !(rgn.TextBox.Format.IsInShape))
                {
                    owl().ehu().lgx(tableInfo);
                }

                // Unless isp() is already set, the item is layered on the page. InFrontOfText and
                // a positive z-order use lgw; Behind and a negative z-order use lgx. A non-inline
                // item with z-order zero and no front/behind style is not layered.
                if (!ovx.isp())
                {
                    long zorder = (rgn.TextBox as WelriTec.Fields.TextBox).ZOrderEx;
                    FloatingLayoutArgs duple = new FloatingLayoutArgs();
                    duple.esd((DocPicture)null);
                    duple.esg(false);
                    duple.esd(ovx);
                    duple.esd(owl().elm());
                    duple.esd(zorder);
                    if (rgn.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                    {
                        owl().ehu().lgw(duple);
                        duple.ese().isp(true);
                    }
                    else if (rgn.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
                    {
                        owl().ehu().lgx(duple);
                        duple.ese().isp(true);
                    }
                    else if (zorder > 0 && rgn.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                    {
                        owl().ehu().lgw(duple);
                        duple.ese().isp(true);
                    }
                    else if (zorder < 0 && rgn.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                    {
                        owl().ehu().lgx(duple);
                        duple.ese().isp(true);
                    }
                }
            }
            else if (rgn.TableFormat.WrapTextAround || rgn.IsFrame)
            {
                FloatingItem info = new FloatingItem();

                RectangleF tableBound = ovx.itg();
                if (rgn.IsFrame)
                {
                    float horizontCollision = rgn.FrameFormat.FrameHorizontalDistanceFromTextEx;
                    float vectiaclCollision = rgn.FrameFormat.FrameVerticalDistanceFromTextEx;

                    // FrameHeight is read as a 16-bit value; bit 15 (0x8000) selects whether
                    // growth is decided by comparing the laid-out height with FrameHeightEx or by
                    // the Exact height rule.
                    ushort hFlags = (ushort)rgn.FrameFormat.FrameHeight;
                    bool hFlagBit15 = ((hFlags & 0x1 << 15) != 0);

                    float testHeight = tableBound.Bottom - (owc as PageLayoutItem).GetOrigin().Y;
                    bool growHeight = hFlagBit15
                        ? testHeight < rgn.FrameFormat.FrameHeightEx
                        : rgn.FrameFormat.FrameHeightRule == FrameHeightRule2.Exact;
                    if (growHeight
                        && (!rgn.IsInSameFrameWithNextSibling || rgn.NextSibling is WelriTec.Table))
                    {
                        // The bound is set to FrameHeightEx measured from the page origin. A
                        // FrameHeightEx of 200 with a testHeight of 150 adds 50; under the Exact
                        // rule a taller table is reduced by the difference.
                        tableBound.Height += rgn.FrameFormat.FrameHeightEx - testHeight;
                    }

                    // Frames pad both sides by the same distance, so the width grows by twice the
                    // horizontal distance and the height by twice the vertical one.
                    tableBound = new RectangleF(tableBound.X - horizontCollision, tableBound.Y - vectiaclCollision,
                        tableBound.Width + horizontCollision * 2, tableBound.Height + vectiaclCollision * 2);
                }
                else
                {
                    // Other wrapped tables pad each side by its own TablePosition distance.
                    tableBound = new RectangleF(
                    tableBound.X - rhf().TablePosition.DistanceFromLeft,
                    tableBound.Y - rhf().TablePosition.DistanceFromTop,
                    tableBound.Width + rhf().TablePosition.DistanceFromRight + rhf().TablePosition.DistanceFromLeft,
                    tableBound.Height + rhf().TablePosition.DistanceFromBottom + rhf().TablePosition.DistanceFromTop
                   );
                }

                if (!rgn.bye(rgn))
                {
                    info.hig(rgn.IsInCell);
                }

                info.hij(rhf().TablePosition.TableOverlap);
                info.hig((LayoutItem2)rgn);
                info.hig(tableBound);
                info.hih().hhs(WelriTec.Documents.TextWrappingStyle.Square);
                info.hih().hhs(WelriTec.Documents.TextWrappingType.Both);
                info.hif(owl().elo());
                info.his(owl().eln());

                // The owning cell is attached only when info.hio() reports true.
                info.hig(info.hio() ? rgn.Owner as TableCell : null);

                // A table sitting in a cell whose Owner.Owner is a text-box table is not added as
                // a page obstacle.
                if (!(rgn.Owner is TableCell)
                    || !(rgn.Owner.Owner.Owner as WelriTec.Table).IsTextBox)
                {
                    owl().ehu().lgx(info);
                }
            }
        }
        #endregion
        // Returns ovx as it stands after the row passes; the early exits above return null or the
        // zero-size inline item instead.
        return ovx;
    }
}
