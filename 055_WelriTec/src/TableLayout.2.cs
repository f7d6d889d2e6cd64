/*
 * Lays out a table, including tables that act as text boxes or frames, inside a given area and
 * returns the resulting layout box. ArrangeTable first settles cell widths and section margins,
 * may hand the table back as not fitted so its first row can be split, then positions it either
 * absolutely or relative to a preceding table before fitting and narrowing the area around
 * exclusions. It then loops, creating regions and laying out rows, until the layout state leaves
 * Unknown. For text boxes the current page's floating items and the PageExclusions lists are
 * swapped out before the row loop and restored after it, so those pushes and pops must stay
 * paired. At the end the table's outer bounds are registered with the page so that later content
 * can wrap around or stack with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class TableLayout : LayoutBase
{
    public override LayoutBox ArrangeTable(RectangleF area)
    {
        // Passed to FitTableBounds; it becomes false only when the table is attached directly
        // below a preceding table.
        bool keepPosition = true;

        // Cell widths are computed once and guarded by IsHasCaculatedCellWidth; the
        // split-first-row path clears that flag so the widths are computed again on the retry.
        if (this.LayoutWidget is Table && !(this.LayoutWidget as Table).IsHasCaculatedCellWidth)
        {
            (this.LayoutWidget as Table).PrepareCellWidths();
        }

        this.table = this.LayoutWidget as Table;
        Section section = null;
        // FindSectionMargins fills section through the ref argument, and the code below reads
        // section without a null check, so it relies on a section being found.
        MarginsF margins = this.FindSectionMargins(ref section);
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            // For right-to-left sections the area's width and height are exchanged while its
            // location is kept, e.g. 500 by 700 at (10, 20) becomes 700 by 500 at (10, 20).
            area = new RectangleF(area.Location, new SizeF(area.Height, area.Width));
        }
        // pageBounds keeps the area as it was before fitting; its width is compared later against
        // the fitted area to choose how exclusions are handled.
        this.pageBounds = area;

        // Split decisions are made only during real layout, never during a measuring pass.
        if (!this.GetLayoutContext().IsMeasuringOnly())
        {
            RectangleF textBoxArea = area;
            // A text box anchored to a paragraph or line has its vertical offset taken off the
            // available space, e.g. Y 100 and height 600 with VertPosition 50 give Y 150 and
            // height 550.
            if (this.table.IsTextBox && (this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                textBoxArea.Y += this.table.TableFormat.Positioning.VertPosition;
                textBoxArea.Height -= this.table.TableFormat.Positioning.VertPosition;
            }

            // A plain table splits when its first row has a fixed positive height taller than the
            // area and it is not inside a cell or a frame; IsSplitFirstRow stops the same table
            // from being split twice.
            bool splitFirstRow = !this.table.IsTextBox
                && this.table.Rows[0].Height > 0f
                && area.Height < this.table.Rows[0].Height
                && !this.table.IsInCell
                && !this.table.IsFrame
                && !this.table.IsSplitFirstRow;

            // A text box also splits when its first row fits on the page including its vertical
            // offset but not in the shifted text box area, its first cell runs top to bottom, and
            // it is neither inside a shape nor in front of or behind text.
            if (!splitFirstRow
                && this.table.IsTextBox
                && !this.table.TextBoxFormat.IsInShape
                && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && !textBoxArea.IsEmpty
                && this.table.Rows[0].Height > 0f
                && this.table.Rows[0].Height + this.table.TableFormat.Positioning.VertPosition <= section.PageSetup.ClientHeight
                && textBoxArea.Height < this.table.Rows[0].Height
                && this.table.Rows[0].Cells.Count > 0
                && this.table.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom
                && (this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                splitFirstRow = true;
            }

            // Returning null with NotFitted and a pending CellSequence starting at row 0 hands the
            // whole table back to the caller to be retried.
            if (splitFirstRow)
            {
                this.table.IsHasCaculatedCellWidth = false;
                this.table.IsSplitFirstRow = true;
                this.PendingSequence = new CellSequence(this.ParentContext, 0);
                this.State = LayoutState.NotFitted;
                return null;
            }
        }

        // Absolute positioning is used when the result has not been split, or when it has been
        // split but the cell widths are already calculated.
        if (this.LayoutResult.UseAbsolutePosition && (!this.LayoutResult.IsSplitted || this.table.IsHasCaculatedCellWidth))
        {
            // For a table nested in a cell of another non-SDT table, the section margins are
            // replaced by padding: the cell's if it has any, else the outer table's, else an empty
            // Paddings.
            if (this.table.Owner != null && this.table.Owner.Owner != null
                && this.table.Owner.Owner.Owner is Table
                && !(this.table.Owner.Owner.Owner as Table).IsSDTTable)
            {
                // table nested in a cell: take the cell padding, else the outer table padding
                TableCell cell = this.table.Owner as TableCell;
                Table outerTable = this.table.Owner.Owner.Owner as Table;
                Paddings paddings1;
                if (!cell.CellFormat.Paddings.IsEmpty)
                {
                    paddings1 = cell.CellFormat.Paddings;
                }
                else if (!outerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings1 = outerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings1 = new Paddings();
                }
                margins = new MarginsF(paddings1.Left, paddings1.Top, paddings1.Right, paddings1.Bottom);
            }
            else if (this.table.IsTextBox && this.table.IsTextBoxInTable && this.table.TextBoxFormat.IsAllowInCell
                && this.table.Owner != null && this.table.Owner.Owner != null && this.table.Owner.Owner.Owner != null
                && this.table.Owner.Owner.Owner.Owner is Table
                && !(this.table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
            {
                // A text box allowed inside a table cell sits one ownership level deeper, so the
                // cell is taken two levels up and the outer table four levels up, with the same
                // padding fallback order.
                TableCell cell = this.table.Owner.Owner as TableCell;
                Table outerTable = this.table.Owner.Owner.Owner.Owner as Table;
                Paddings paddings2;
                if (!cell.CellFormat.Paddings.IsEmpty)
                {
                    paddings2 = cell.CellFormat.Paddings;
                }
                else if (!outerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings2 = outerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings2 = new Paddings();
                }
                margins = new MarginsF(paddings2.Left, paddings2.Top, paddings2.Right, paddings2.Bottom);
            }

            // PositionTextBox adjusts area by reference, using the margins chosen above.
            this.PositionTextBox(this.table, margins, ref area);
        }
        else
        {
            // skip empty paragraphs and attach the table below a preceding table on the same page
            IDocumentObject previous = this.table.PreviousSibling;
            // Walks back over siblings: paragraphs whose text is empty are skipped, the first
            // table found decides the outcome, and any other object ends the search.
            while (previous != null)
            {
                if (previous is Table)
                {
                    Table previousTable = previous as Table;
                    // The previous table must be laid out inline on the current page, left
                    // aligned, in a single-column section, and end below the start of this area;
                    // e.g. a previous bottom of 300 and area.Y of 280 give area.Y 300.75, with X
                    // taken from the previous table.
                    if (!(previous as WidgetItem).GetLayoutInfo().UseAbsolutePosition
                        && previousTable.LastLayoutPage == this.GetLayoutContext().GetCurrentPage()
                        && previousTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                        && section.Columns.Count == 1
                        && area.Y < previousTable.LayoutBounds.Bottom)
                    {
                        area.Y = previousTable.LayoutBounds.Bottom + 0.75f;
                        area.X = previousTable.LayoutBounds.X;
                        keepPosition = false;
                    }
                    break;
                }

                if (!(previous is Paragraph) || (previous as Paragraph).Text != string.Empty)
                {
                    break;
                }
                previous = previous.PreviousSibling;
            }
        }

        this.FitTableBounds(ref area, keepPosition);

        // A text box at the last layout position gets an AtLeast first row, so that row's height
        // is a minimum and not fixed.
        if (this.table != null && this.table.IsTextBox && this.GetLayoutContext().GetPosition().IsAtLast)
        {
            this.table.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }

        // The font used for the marker is the break character format of the first cell's last
        // paragraph, falling back to the cell's own character format when it has no paragraph.
        Font font1;
        if (this.table.Rows[0].Cells[0].LastParagraph != null)
        {
            font1 = this.table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
        }
        else
        {
            font1 = this.table.Rows[0].Cells[0].CharacterFormat.Font;
        }
        // Only the measured height is kept; the width is replaced by the table's layout width, so
        // markerSize pairs the table width with one line height of that font.
        SizeF markerSize = this.GetLayoutContext().MeasureString(ColumnCollection.b("", 2), font1, null);
        markerSize.Width = this.table.LayoutWidth;
        Section section1 = this.table.GetOwnerSection();
        RectangleF textBoxBounds = this.table.TableBounds;

        // A wrapped, non-text-box table being laid out again in a multi-column section, whose
        // fitted area grew wider than the original area, reuses its stored TableBounds instead of
        // resolving exclusions again.
        if (!textBoxBounds.IsEmpty
            && this.table.TableFormat.WrapTextAround
            && !this.table.IsTextBox
            && !this.table.IsSDTTable
            && this.pageBounds.Width < area.Width
            && section1 != null
            && section1.Columns.Count > 1
            && section1.ReLayout)
        {
            area = this.table.TableBounds;
            this.ApplyCellSpacing(ref area);
            base.UpdateClientArea(area);
        }
        else
        {
            this.ResolveExclusions(markerSize, ref area);
        }

        // Text boxes that wrap text around themselves are clamped to the page during real layout;
        // an empty clamp result leaves the client area unchanged.
        if (this.table.IsTextBox
            && !this.GetLayoutContext().IsMeasuringOnly()
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            RectangleF clampedBounds = this.ClampToPage(this.table.TextBox.Format, area);
            if (!clampedBounds.IsEmpty)
            {
                this.ApplyCellSpacing(ref area);
                base.UpdateClientArea(clampedBounds);
            }
        }

        // The column widths are built before the location is set; rowHeights and cellIndexes are
        // sized by the cell count of the row at the parent context's current row index.
        this.BuildColumnWidths();
        base.SetLocation(area.Location);
        this.rowHeights = new double[this.table.Rows[this.ParentContext.GetRowIndex()].Cells.Count];
        this.cellIndexes = new int[this.table.Rows[this.ParentContext.GetRowIndex()].Cells.Count];
        this.cellBounds = area;
        // Stored on the table so a later pass can read it back as textBoxBounds and reuse it in
        // the multi-column branch above.
        this.table.TableBounds = area;

        if (this.table.IsTextBox
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            // the text box content is laid out with its own set of floating items
            this.saveStack.Push(this.GetLayoutContext().GetCurrentPage().GetFloatingItems());
            // The exclusion bounds and styles live on PageExclusions, not on the page, so they are
            // saved and replaced separately; the pops after the row loop run under the same
            // condition as these pushes.
            this.pendingStack.Push(PageExclusions.ExclusionBounds);
            this.layoutStack.Push(PageExclusions.ExclusionStyles);
            this.GetLayoutContext().GetCurrentPage().SetFloatingItems(new List<FloatingItem>());
            PageExclusions.ExclusionBounds = new List<RectangleF>();
            PageExclusions.ExclusionStyles = new List<TextWrappingStyle>();
        }

        // Ends when no further region can be created (Fitted only if allowRowBreak), when all rows
        // are done (Fitted), or when row layout sets any state other than Unknown.
        while (true)
        {
            if (!this.TryCreateNextRegion())
            {
                if (this.allowRowBreak)
                {
                    this.State = LayoutState.Fitted;
                }
                break;
            }

            while (this.CellIndex < this.table.Rows.Count && this.table.Rows[this.CellIndex].Hidden)
            {
                this.lastIndex++;
            }

            if (this.CellIndex >= this.table.Rows.Count)
            {
                this.State = LayoutState.Fitted;
            }
            else
            {
                this.PrepareTableRowLayout();
                this.SplitTableAcrossPages();
            }

            if (this.State != LayoutState.Unknown)
            {
                break;
            }
        }

        // LastLayoutPage is read by the preceding-table check of the next table, so it must be set
        // after this table's layout has finished.
        this.ApplyVerticalBorders();
        this.AdjustTableBounds();
        this.table.LastLayoutPage = this.GetLayoutContext().GetCurrentPage();

        if (this.table.IsTextBox
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            // The Count checks keep an empty stack from throwing if nothing was pushed for this
            // table.
            if (this.saveStack.Count > 0)
            {
                this.GetLayoutContext().GetCurrentPage().SetFloatingItems((List<FloatingItem>)this.saveStack.Pop());
            }
            if (this.pendingStack.Count > 0)
            {
                PageExclusions.ExclusionBounds = (List<RectangleF>)this.pendingStack.Pop();
            }
            if (this.layoutStack.Count > 0)
            {
                PageExclusions.ExclusionStyles = (List<TextWrappingStyle>)this.layoutStack.Pop();
            }
        }

        // Tables in a header or footer are not registered as wrapping floating items; this only
        // affects the non-text-box branch below.
        bool inHeaderFooter = this.table.Owner is HeaderFooter;

        if (this.table.IsTextBox)
        {
            FloatingItem textBoxItem = new FloatingItem();
            RectangleF FloatingtextBoxBounds = this.ResultBox.GetBounds();
            // The bounds grow by the wrap distances on each side, e.g. X 100 and width 200 with
            // left 10 and right 5 give X 90 and width 215.
            FloatingtextBoxBounds = new RectangleF(
                FloatingtextBoxBounds.X - this.table.TextBoxFormat.WrapDistanceLeft,
                FloatingtextBoxBounds.Y - this.table.TextBoxFormat.WrapDistanceTop,
                FloatingtextBoxBounds.Width + this.table.TextBoxFormat.WrapDistanceRight + this.table.TextBoxFormat.WrapDistanceLeft,
                FloatingtextBoxBounds.Height + this.table.TextBoxFormat.WrapDistanceBottom + this.table.TextBoxFormat.WrapDistanceTop);
            textBoxItem.SetAllowInCell(this.table.TextBoxFormat.IsAllowInCell);
            textBoxItem.SetBounds(FloatingtextBoxBounds);
            textBoxItem.GetWrapFormat().SetStyle(this.table.TextBoxFormat.TextWrappingStyle);
            textBoxItem.GetWrapFormat().SetType(this.table.TextBoxFormat.TextWrappingType);
            textBoxItem.SetKey(this.table.TextBox as LayoutKey);
            textBoxItem.SetColumn(this.GetLayoutContext().GetCurrentColumn());

            // Only styles that push text aside, outside a shape, become floating items that later
            // text wraps around.
            if (this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
                && !this.table.TextBox.Format.IsInShape)
            {
                this.GetLayoutContext().GetCurrentPage().AddFloatingItem(textBoxItem);
            }

            // In-front and behind styles go to the foreground and background lists; otherwise a
            // positive OrderIndex puts a non-inline box in the foreground, a negative one in the
            // background, and zero adds neither.
            WrapState wrapState = new WrapState();
            wrapState.SetPicture((DocPicture)null);
            wrapState.SetIsInline(false);
            wrapState.SetBox(this.ResultBox);
            wrapState.SetMeasuringOnly(this.GetLayoutContext().IsMeasuringOnly());
            wrapState.SetOrderIndex(this.table.TextBoxFormat.OrderIndex);

            if (this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                this.GetLayoutContext().GetCurrentPage().AddForegroundItem(wrapState);
                wrapState.GetWrapInfo().SetHandled(true);
            }
            else if (this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                this.GetLayoutContext().GetCurrentPage().AddBackgroundItem(wrapState);
                wrapState.GetWrapInfo().SetHandled(true);
            }
            else if (this.table.TextBoxFormat.OrderIndex > 0 && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                this.GetLayoutContext().GetCurrentPage().AddForegroundItem(wrapState);
                wrapState.GetWrapInfo().SetHandled(true);
            }
            else if (this.table.TextBoxFormat.OrderIndex < 0 && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                this.GetLayoutContext().GetCurrentPage().AddBackgroundItem(wrapState);
                wrapState.GetWrapInfo().SetHandled(true);
            }
        }
        else if (this.table.TableFormat.WrapTextAround && !inHeaderFooter)
        {
            FloatingItem tableItem = new FloatingItem();
            RectangleF wrapBounds = this.ResultBox.GetBounds();
            // Frame distances apply equally on both sides, e.g. a horizontal distance of 9 moves X
            // left by 9 and widens the bounds by 18.
            if (this.table.IsFrame)
            {
                float horizontalDistance = this.table.FrameFormat.FrameHorizontalDistanceFromTextEx;
                float verticalDistance = this.table.FrameFormat.FrameVerticalDistanceFromTextEx;
                wrapBounds = new RectangleF(wrapBounds.X - horizontalDistance, wrapBounds.Y - verticalDistance, wrapBounds.Width + horizontalDistance * 2f, wrapBounds.Height + verticalDistance * 2f);
            }
            else
            {
                wrapBounds = new RectangleF(
                    wrapBounds.X - this.table.TableFormat.Positioning.DistanceFromLeft,
                    wrapBounds.Y - this.table.TableFormat.Positioning.DistanceFromTop,
                    wrapBounds.Width + this.table.TableFormat.Positioning.DistanceFromRight + this.table.TableFormat.Positioning.DistanceFromLeft,
                    wrapBounds.Height + this.table.TableFormat.Positioning.DistanceFromBottom + this.table.TableFormat.Positioning.DistanceFromTop);
            }
            tableItem.SetBounds(wrapBounds);
            // Wrapped tables always register as square wrapping on both sides, whatever their own
            // format holds.
            tableItem.GetWrapFormat().SetStyle(TextWrappingStyle.Square);
            tableItem.GetWrapFormat().SetType(TextWrappingType.Both);
            tableItem.SetColumn(this.GetLayoutContext().GetCurrentColumn());

            // A table inside a cell of a text-box table is not added, so text inside the text box
            // does not wrap around it.
            if (!(this.table.Owner is TableCell && (this.table.Owner.Owner.Owner as Table).IsTextBox))
            {
                this.GetLayoutContext().GetCurrentPage().AddFloatingItem(tableItem);
            }
        }

        // ResultBox is returned on every path except the split-first-row case, which returns null.
        return this.ResultBox;
    }
}
