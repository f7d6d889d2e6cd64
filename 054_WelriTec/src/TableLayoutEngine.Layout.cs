/*
 * Lays out a table, or a text box held as a table, within the given area and returns the resulting
 * layout element. Style is applied first if cell widths are not yet computed, and the area's width
 * and height are swapped for right-to-left sections. A table whose first row is taller than the
 * space is reported as NotFitted and null is returned. Otherwise the area is placed absolutely or
 * pushed below an earlier table, the cells are arranged, and rows are laid out in a loop until eib
 * leaves Unknown. For most text boxes the page's floating shapes and ColumnBalancer's static
 * floating lists are swapped out around that loop, and wrap shapes or picture records are then
 * registered on the active item.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;
using System.Collections.Generic;
using System.Drawing;

internal partial class TableLayoutEngine : LayoutBase
{
    /// <summary>
    /// Returns null, with eib set to NotFitted and eic set to a new ColumnSplitState, when the
    /// first row cannot fit; every other path returns eie.
    /// </summary>
    public override LayoutElement Layout(RectangleF area)
    {
        // Stays true unless the area is moved below a previous table; it is passed to
        // ArrangeCellBounds.
        bool useOwnPosition = true;
        if (this.eid is Table && !(this.eid as Table).IsHasCaculatedCellWidth)
        {
            ((Table)this.eid).ApplyStyle();
        }
        this.qbe = this.eid as Table;
        Section section = null;
        // FindSectionMargins sets section by ref; these margins feed ApplyTablePositioning unless
        // replaced below by the padding of an enclosing cell or table.
        MarginsF margins = this.FindSectionMargins(ref section);
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            // Location is kept and the sides are swapped, so a 400 by 600 area becomes 600 by 400.
            area = new RectangleF(area.Location, new SizeF(area.Height, area.Width));
        }
        // qbl keeps the area as it was before positioning, and its width is compared with the
        // final area width in the wrap-around check further down.
        this.qbl = area;

        // The first-row fit check is skipped while eiq().IsRunning is true.
        if (!this.eiq().IsRunning)
        {
            RectangleF available = area;
            if (this.qbe.IsTextBox
                && (this.qbe.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph
                    || this.qbe.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                // For a text box anchored to a paragraph or line, the vertical offset is taken out
                // of the space: Y 100 and height 500 with VertPosition 50 give Y 150 and height
                // 450.
                available.Y += this.qbe.TableFormat.Positioning.VertPosition;
                available.Height -= this.qbe.TableFormat.Positioning.VertPosition;
            }

            // Applies to ordinary tables with a positive first-row height greater than the area
            // height. Requiring IsSplitFirstRow to be false means a table rejected once is laid
            // out on the next call even if the row still does not fit.
            bool firstRowDoesNotFit =
                !this.qbe.IsTextBox
                && this.qbe.Rows[0].Height > 0f
                && area.Height < this.qbe.Rows[0].Height
                && !this.qbe.IsInCell
                && !this.qbe.IsFrame
                && !this.qbe.IsSplitFirstRow;

            // Text box case: uses the reduced available height, needs a top-to-bottom first cell,
            // and requires row height plus offset to fit within the page client height, so a row
            // that can never fit on any page is not deferred.
            if (!firstRowDoesNotFit
                && this.qbe.IsTextBox
                && !this.qbe.TextBoxFormat.IsInShape
                && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && !available.IsEmpty
                && this.qbe.Rows[0].Height > 0f
                && this.qbe.Rows[0].Height + this.qbe.TableFormat.Positioning.VertPosition <= section.PageSetup.ClientHeight
                && available.Height < this.qbe.Rows[0].Height
                && this.qbe.Rows[0].Cells.Count > 0
                && this.qbe.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom
                && (this.qbe.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph
                    || this.qbe.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                firstRowDoesNotFit = true;
            }

            if (firstRowDoesNotFit)
            {
                // Clearing IsHasCaculatedCellWidth makes ApplyStyle run again on the next call;
                // setting IsSplitFirstRow stops a second rejection.
                this.qbe.IsHasCaculatedCellWidth = false;
                this.qbe.IsSplitFirstRow = true;
                this.eic = new ColumnSplitState(this.qbs(), 0);
                this.eib = LayoutState.NotFitted;
                return null;
            }
        }

        // Absolute positioning is used when qbr() reports UseAbsolutePosition and either the table
        // is not split or its cell widths are already computed.
        if (this.qbr().UseAbsolutePosition && (!this.qbr().IsSplitted || this.qbe.IsHasCaculatedCellWidth))
        {
            // A table nested in a cell has a Table three owners up; its margins come from the cell
            // padding, else the outer table's padding, else a new Paddings.
            Table ownerTable = (this.qbe.Owner != null && this.qbe.Owner.Owner != null)
                ? this.qbe.Owner.Owner.Owner as Table
                : null;
            if (ownerTable != null && !ownerTable.IsSDTTable)
            {
                TableCell ownerCell = this.qbe.Owner as TableCell;
                Paddings paddings;
                if (!ownerCell.CellFormat.Paddings.IsEmpty)
                {
                    paddings = ownerCell.CellFormat.Paddings;
                }
                else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings = ownerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings = new Paddings();
                }
                margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
            }
            else if (this.qbe.IsTextBox && this.qbe.IsTextBoxInTable && this.qbe.TextBoxFormat.IsAllowInCell)
            {
                // A text box inside a table sits one level deeper, so the same padding fallback is
                // looked up four owners up.
                Table outerTable = (this.qbe.Owner != null && this.qbe.Owner.Owner != null && this.qbe.Owner.Owner.Owner != null)
                    ? this.qbe.Owner.Owner.Owner.Owner as Table
                    : null;
                if (outerTable != null && !outerTable.IsSDTTable)
                {
                    TableCell outerCell = this.qbe.Owner.Owner as TableCell;
                    Paddings paddings;
                    if (!outerCell.CellFormat.Paddings.IsEmpty)
                    {
                        paddings = outerCell.CellFormat.Paddings;
                    }
                    else if (!outerTable.TableFormat.Paddings.IsEmpty)
                    {
                        paddings = outerTable.TableFormat.Paddings;
                    }
                    else
                    {
                        paddings = new Paddings();
                    }
                    margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
                }
            }
            this.ApplyTablePositioning(this.qbe, margins, ref area);
        }
        else
        {
            // Walks back over empty paragraphs only; the walk stops at the first table or at any
            // other sibling.
            IDocumentObject previous = this.qbe.PreviousSibling;
            while (previous != null)
            {
                if (previous is Table)
                {
                    Table previousTable = previous as Table;
                    // If the previous table was laid out on the current active item, is
                    // left-aligned and reaches below the area top, layout starts 1 unit under it
                    // at its X: bottom 300 and area Y 250 give Y 301.
                    if (previousTable.LastLayoutPage == this.eiq().GetActiveItem()
                        && previousTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                        && area.Y < previousTable.LayoutBounds.Bottom)
                    {
                        area.Y = previousTable.LayoutBounds.Bottom + 1f;
                        area.X = previousTable.LayoutBounds.X;
                        useOwnPosition = false;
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

        this.ArrangeCellBounds(ref area, useOwnPosition);
        // When the PDF parameters report IsAtLast, a text box's first row height becomes a minimum
        // so it can grow.
        if (this.qbe != null && this.qbe.IsTextBox && this.eiq().GetPdfParameters().IsAtLast)
        {
            this.qbe.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }

        // The font is taken from the last paragraph's break character, else from the cell's
        // character format; an empty string is measured for its line height, and the width is then
        // replaced by LayoutWidth.
        Font font = this.qbe.Rows[0].Cells[0].LastParagraph != null
            ? this.qbe.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font
            : this.qbe.Rows[0].Cells[0].CharacterFormat.Font;
        SizeF textSize = this.eiq().MeasureText("", font, null);
        textSize.Width = this.qbe.LayoutWidth;
        Section ownerSection = this.qbe.OwnerSection();
        RectangleF tableBounds = this.qbe.TableBounds;

        // In a relayout of a multi-column section, a wrap-around table narrower than qbl reuses
        // its stored TableBounds instead of avoiding wrapped objects again.
        if (!tableBounds.IsEmpty
            && this.qbe.TableFormat.WrapTextAround
            && !this.qbe.IsTextBox
            && !this.qbe.IsSDTTable
            && this.qbl.Width < area.Width
            && ownerSection != null
            && ownerSection.Columns.Count > 1
            && ownerSection.ReLayout)
        {
            area = this.qbe.TableBounds;
            this.ApplyCellSpacingInset(ref area);
            this.ejc(area);
        }
        else
        {
            this.AvoidWrappedObjects(textSize, ref area);
        }

        if (this.qbe.IsTextBox
            && !this.eiq().IsRunning
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            // Floating text boxes outside a run are clamped to the page, and ejc is given the
            // clamped rectangle when it is not empty.
            RectangleF clamped = this.ClampToPage(this.qbe.TextBox.Format, area);
            if (!clamped.IsEmpty)
            {
                this.ApplyCellSpacingInset(ref area);
                this.ejc(clamped);
            }
        }

        this.ComputeDifferences();
        this.SetLocation(area.Location);
        // qay and qaz get one slot per cell of the row that qbs() reports as the start row.
        this.qay = new double[this.qbe.Rows[this.qbs().StartRowIndex()].Cells.Count];
        this.qaz = new int[this.qbe.Rows[this.qbs().StartRowIndex()].Cells.Count];
        this.qbk = area;
        // Stored bounds are what the wrap-around branch above reuses on a later relayout.
        this.qbe.TableBounds = area;

        // The current floating lists are pushed and replaced with empty ones, so rows laid out
        // inside the text box see no outside floating shapes; they are popped after the row loop
        // under the same condition.
        if (this.qbe.IsTextBox
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            this.qbm.Push(this.eiq().GetActiveItem().FloatingShapes);
            this.qbo.Push(ColumnBalancer.floatingBounds);
            this.qbn.Push(ColumnBalancer.floatingWrapStyles);
            this.eiq().GetActiveItem().FloatingShapes = new WrapShapeList();
            ColumnBalancer.floatingBounds = new List<RectangleF>();
            ColumnBalancer.floatingWrapStyles = new List<TextWrappingStyle>();
        }

        // Each pass advances with TryAdvance; a false result ends the loop, marking Fitted only
        // when qba is true. Otherwise the loop runs until a row step sets eib to a state other
        // than Unknown.
        while (true)
        {
            if (!this.TryAdvance())
            {
                if (this.qba)
                {
                    this.eib = LayoutState.Fitted;
                }
                break;
            }
            // Hidden rows are skipped by incrementing qas while qbt() points at a hidden row.
            while (this.qbt() < this.qbe.Rows.Count && this.qbe.Rows[this.qbt()].Hidden)
            {
                this.qas++;
            }
            if (this.qbt() >= this.qbe.Rows.Count)
            {
                // Passing the last row means every visible row was placed.
                this.eib = LayoutState.Fitted;
            }
            else
            {
                this.LayoutRowCells();
                this.LayoutTableRows();
            }
            if (this.eib != LayoutState.Unknown)
            {
                break;
            }
        }

        this.AlignAndPruneCells();
        this.LayoutTableCell();
        // Recording the active item here lets a following table's previous-table check find this
        // one on the same page.
        this.qbe.LastLayoutPage = this.eiq().GetActiveItem();

        if (this.qbe.IsTextBox
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            // Each pop is guarded by a count check, so an empty stack leaves the current list in
            // place.
            if (this.qbm.Count > 0)
            {
                this.eiq().GetActiveItem().FloatingShapes = (WrapShapeList)this.qbm.Pop();
            }
            if (this.qbo.Count > 0)
            {
                ColumnBalancer.floatingBounds = (List<RectangleF>)this.qbo.Pop();
            }
            if (this.qbn.Count > 0)
            {
                ColumnBalancer.floatingWrapStyles = (List<TextWrappingStyle>)this.qbn.Pop();
            }
        }

        bool inHeaderFooter = this.qbe.Owner is HeaderFooter;
        if (!this.qbe.IsTextBox)
        {
            // Non-floating tables and tables in headers or footers add no wrap shape.
            if (!this.qbe.TableFormat.WrapTextAround || inHeaderFooter)
            {
                return this.eie;
            }
            WrapShape wrapShape = new WrapShape();
            RectangleF wrapBounds = this.eie.sli();
            wrapBounds = new RectangleF(
                wrapBounds.X - this.qbe.TableFormat.Positioning.DistanceFromLeft,
                wrapBounds.Y - this.qbe.TableFormat.Positioning.DistanceFromTop,
                wrapBounds.Width + this.qbe.TableFormat.Positioning.DistanceFromRight,
                wrapBounds.Height + this.qbe.TableFormat.Positioning.DistanceFromBottom);
            wrapShape.SetBounds(wrapBounds);
            wrapShape.GetStyle().SetWrapping(TextWrappingStyle.Square);
            wrapShape.GetStyle().SetWrapping(TextWrappingType.Both);
            // The wrap shape is tracked unless the table sits in a cell of a table that is a text
            // box.
            if (!(this.qbe.Owner is TableCell) || !(this.qbe.Owner.Owner.Owner as Table).IsTextBox)
            {
                this.eiq().GetActiveItem().Track(wrapShape);
            }
            return this.eie;
        }

        WrapShape textBoxShape = new WrapShape();
        RectangleF textBoxBounds = this.eie.sli();
        // The box grows by the wrap distance on every side: X 100 and width 200 with left and
        // right distances of 10 give X 90 and width 220, covering 90 to 310.
        textBoxBounds = new RectangleF(
            textBoxBounds.X - this.qbe.TextBoxFormat.WrapDistanceLeft,
            textBoxBounds.Y - this.qbe.TextBoxFormat.WrapDistanceTop,
            textBoxBounds.Width + this.qbe.TextBoxFormat.WrapDistanceRight + this.qbe.TextBoxFormat.WrapDistanceLeft,
            textBoxBounds.Height + this.qbe.TextBoxFormat.WrapDistanceBottom + this.qbe.TextBoxFormat.WrapDistanceTop);
        textBoxShape.SetIsActive(this.qbe.TextBoxFormat.IsAllowInCell);
        textBoxShape.SetBounds(textBoxBounds);
        textBoxShape.GetStyle().SetWrapping(this.qbe.TextBoxFormat.TextWrappingStyle);
        textBoxShape.GetStyle().SetWrapping(this.qbe.TextBoxFormat.TextWrappingType);
        textBoxShape.SetFill(this.qbe.TextBox as IIndexable);
        // Only wrapping styles that push text aside, and boxes not inside a shape, are tracked for
        // text avoidance.
        if (this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && !this.qbe.TextBox.Format.IsInShape)
        {
            this.eiq().GetActiveItem().Track(textBoxShape);
        }

        // The record wraps eie, is marked dirty when a run is in progress, and is ordered by
        // OrderIndex.
        PictureRecord item = new PictureRecord();
        item.Picture = null;
        item.IsLocked = false;
        item.Source = this.eie;
        item.IsDirty = this.eiq().IsRunning;
        item.Position = this.qbe.TextBoxFormat.OrderIndex;

        // InFrontOfText registers the record and Behind queues it as pending; other styles go by
        // the sign of OrderIndex, positive registering and negative queueing, while Inline or an
        // OrderIndex of zero adds nothing.
        if (this.qbe.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            this.eiq().GetActiveItem().Register(item);
            item.Source.IsLastOnLine = true;
        }
        else if (this.qbe.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
        {
            this.eiq().GetActiveItem().AddToPending(item);
            item.Source.IsLastOnLine = true;
        }
        else if (this.qbe.TextBoxFormat.OrderIndex > 0L)
        {
            if (this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                this.eiq().GetActiveItem().Register(item);
                item.Source.IsLastOnLine = true;
            }
        }
        else if (this.qbe.TextBoxFormat.OrderIndex < 0L)
        {
            if (this.qbe.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                this.eiq().GetActiveItem().AddToPending(item);
                item.Source.IsLastOnLine = true;
            }
        }
        return this.eie;
    }
}
