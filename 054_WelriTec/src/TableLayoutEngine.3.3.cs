/*
 * Lays out a table, which may also stand for a text box or a frame, inside a given rectangle, and
 * returns its layout box, or null when the first row cannot start here. LayoutWrapped makes sure
 * cell widths are computed and finds the section margins. It may leave early by recording a split
 * point at row 0 with state NotFitted, setting IsSplitFirstRow so the same early exit is not taken
 * again. Otherwise it places the table, either absolutely with cell-padding margins or below a
 * preceding table, arranges it and computes its free region. It then lays out rows between
 * PushLayoutState and PopLayoutState until crw leaves Unknown. Finally it records the page and
 * registers wrap and floating data so text flows around the result.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// The result is crz, or null on an early exit; crw and crx tell the caller whether the table
    /// fitted, split or must be retried from row 0.
    /// </summary>
    public override LayoutBox3 LayoutWrapped(RectangleF bounds)
    {
        // Stays true unless the table is stacked directly under a preceding table, in which case
        // ArrangeTable receives false.
        bool fitWidth = true;
        // ApplyStyle computes cell widths before any row or cell size is read below; each early
        // exit clears IsHasCaculatedCellWidth so the next attempt computes them again.
        if (this.cry is Table && !((Table)this.cry).IsHasCaculatedCellWidth)
            ((Table)this.cry).ApplyStyle();
        this.xdh = this.cry as Table;
        Section ownerSection = null;
        // GetSectionMargins also fills ownerSection through the ref argument, and later steps read
        // its text direction, page size and column count.
        MarginsF margins = this.GetSectionMargins(ref ownerSection);
        // For right-to-left sections width and height are swapped while the location is kept, so
        // 400 by 600 becomes 600 by 400.
        if (ownerSection.TextDirection == TextDirection.RightToLeft)
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, bounds.Width));
        // xdo keeps the incoming bounds after any swap, so they can be compared later with the
        // arranged bounds and the final box.
        this.xdo = bounds;
        if (!this.csn().nvk())
        {
            // Only Y is shifted, by the vertical position, for text boxes anchored to a paragraph
            // or line; this area is used by the third early-exit check.
            RectangleF verticalArea = bounds;
            if (this.xdh.IsTextBox && (this.xdh.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || this.xdh.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
                verticalArea.Y += this.xdh.TableFormat.Positioning.VertPositionEx;
            // When jua() returns 0, a text box that floats in front of or behind text is deferred
            // if the measured height of its anchor paragraph's last text range exceeds the
            // available height.
            if (this.GetWorkspace().jua() == 0 && this.xdh.IsTextBox && !this.xdh.TextBoxFormat.IsInShape && (this.xdh.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || this.xdh.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind))
            {
                TextRange lastRange = this.xdh.TextBox.OwnerParagraph.wgm();
                SizeF textSize = this.csn().nvg(lastRange, ColumnCollection.b("", 8));
                // aayf returning above 0 means the first value is larger within tolerance; the
                // IsSplitFirstRow test limits this deferral to one attempt while the flag stays
                // set.
                if (FloatComparer.aayf((double)textSize.Height, (double)bounds.Height, false) > 0 && !((PositionedElement)this.xdh).__n6b86b273ff34fce19d6b804e().IsSplitFirstRow)
                {
                    this.xdh.IsHasCaculatedCellWidth = false;
                    ((PositionedElement)this.xdh).__n6b86b273ff34fce19d6b804e().IsSplitFirstRow = true;
                    // A split point at index 0 makes the caller restart the whole element at the
                    // next location, and null reports that no box was produced.
                    this.crx = new SplitPoint(this.GetHost(), 0);
                    this.crw = global::LayoutState.NotFitted;
                    // jtt is set only when the bounds have real height (over 0 with 0.75
                    // tolerance) and the text still exceeds that height with 1.5 tolerance.
                    if (FloatComparer.aayf(bounds.Height, 0f, 0.75f) > 0 && FloatComparer.aayf(textSize.Height, bounds.Height, 1.5f) > 0)
                        this.GetWorkspace().jtt = true;
                    return (LayoutBox3)null;
                }
            }
            // A plain table, one that is not a text box, frame or nested table, is deferred once
            // when its first row has a positive height taller than the space, for example a
            // 30-point row with 20 points left.
            if (!this.xdh.IsTextBox && this.xdh.Rows[0].Height > 0f && (bounds.Height < this.xdh.Rows[0].Height && !this.xdh.IsInCell) && (!this.xdh.IsFrame && !((PositionedElement)this.xdh).__n6b86b273ff34fce19d6b804e().IsSplitFirstRow))
            {
                this.xdh.IsHasCaculatedCellWidth = false;
                ((PositionedElement)this.xdh).__n6b86b273ff34fce19d6b804e().IsSplitFirstRow = true;
                this.crx = new SplitPoint(this.GetHost(), 0);
                this.crw = global::LayoutState.NotFitted;
                return (LayoutBox3)null;
            }
            // A wrapped text box that does not fit its shape to text is deferred once when its
            // first row is taller than the vertical area but still fits on the page with its
            // vertical offset, and either its first cell runs top-to-bottom with a paragraph or
            // line origin, or anm() returns 0.
            if (this.xdh.IsTextBox && !this.xdh.TextBoxFormat.IsInShape && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && (!verticalArea.IsEmpty || verticalArea.Height <= 0f) && this.xdh.Rows[0].Height > 0f && this.xdh.Rows[0].Height + this.xdh.TableFormat.Positioning.VertPositionEx <= ownerSection.PageSetup.PageSize.Height && (verticalArea.Height < this.xdh.Rows[0].Height && !this.xdh.TextBoxFormat.IsFitShapeToText) && ((this.xdh.Rows[0].Cells.Count > 0 && this.xdh.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom && (this.xdh.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph | this.xdh.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line)) || (this.xdh.TextBox as ParagraphBase).anm() == 0))
            {
                this.xdh.IsHasCaculatedCellWidth = false;
                ((PositionedElement)this.xdh).__n6b86b273ff34fce19d6b804e().IsSplitFirstRow = true;
                this.crx = new SplitPoint(this.GetHost(), 0);
                this.crw = global::LayoutState.NotFitted;
                return (LayoutBox3)null;
            }
        }
        // Width is compared with 0 using a 0.75 tolerance.
        if (this.xdh.IsTextBox && FloatComparer.aayf(bounds.Width, 0f, 0.75f) == 0)
        {
            TextBox textBox = this.xdh.TextBox as TextBox;
            // An inline text box of zero width gets a box of zero size at the bounds location and
            // the state Splitted, and crx points at its index in the owner paragraph so layout
            // resumes there.
            if (textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                Paragraph owner = textBox.fq();
                int index = (owner.WidgetCollection as DocumentObjectCollection).IndexOf(textBox);
                this.crx = new LayoutContainer((DocumentContext2)owner, (LayoutItem)textBox, index);
                this.crz = new LayoutBox3((LayoutItem)(this.xdh.TextBox as TextBox));
                this.crz.Bounds(new RectangleF(bounds.Location, new SizeF(0.0f, 0.0f)));
                this.crw = global::LayoutState.Splitted;
                return this.crz;
            }
            // A text box that fits its shape to text takes the section client width in place of
            // the zero width so its content can be measured.
            if (textBox.Format.IsFitShapeToText)
                bounds = new RectangleF(bounds.Location, new SizeF(ownerSection.PageSetup.ClientWidth, bounds.Height));
        }
        // Absolute positioning is used on the first layout, or on a split continuation while cell
        // widths are still marked as computed.
        if (this.GetItemState().UseAbsolutePosition && (!this.GetItemState().IsSplitted || this.xdh.IsHasCaculatedCellWidth))
        {
            // For a table nested in a cell, the margins become padding: the cell's own padding,
            // else the outer table's, else a new Paddings.
            if (this.xdh.Owner != null && this.xdh.Owner.Owner != null && (this.xdh.Owner.Owner.Owner != null && this.xdh.Owner.Owner.Owner is Table) && !((Table)this.xdh.Owner.Owner.Owner).IsSDTTable)
            {
                TableCell ownerCell = this.xdh.Owner as TableCell;
                Table ownerTable = this.xdh.Owner.Owner.Owner as Table;
                Paddings paddings;
                if (ownerCell.CellFormat.Paddings.IsEmpty)
                    paddings = !ownerTable.TableFormat.Paddings.IsEmpty ? ownerTable.TableFormat.Paddings : new Paddings();
                else
                    paddings = ownerCell.CellFormat.Paddings;
                Paddings cellPaddings = paddings;
                margins = new MarginsF(cellPaddings.Left, cellPaddings.Top, cellPaddings.Right, cellPaddings.Bottom);
            }
            else if (this.xdh.IsTextBox && this.xdh.IsTextBoxInTable && (this.xdh.TextBoxFormat.IsAllowInCell && this.xdh.Owner != null && (this.xdh.Owner.Owner != null && this.xdh.Owner.Owner.Owner != null) && (this.xdh.Owner.Owner.Owner.Owner != null && this.xdh.Owner.Owner.Owner.Owner is Table) && !((Table)this.xdh.Owner.Owner.Owner.Owner).IsSDTTable))
            {
                // For a text box allowed inside a table cell the owner chain is one step longer,
                // so the cell is Owner.Owner and the table is four steps up; the padding fallback
                // is the same.
                TableCell ownerCell = this.xdh.Owner.Owner as TableCell;
                Table ownerTable = this.xdh.Owner.Owner.Owner.Owner as Table;
                Paddings paddings;
                if (ownerCell.CellFormat.Paddings.IsEmpty)
                    paddings = !ownerTable.TableFormat.Paddings.IsEmpty ? ownerTable.TableFormat.Paddings : new Paddings();
                else
                    paddings = ownerCell.CellFormat.Paddings;
                Paddings cellPaddings = paddings;
                margins = new MarginsF(cellPaddings.Left, cellPaddings.Top, cellPaddings.Right, cellPaddings.Bottom);
            }
            // ApplyTableRelativePosition moves the bounds in place, using either the section
            // margins or the padding margins chosen above.
            this.ApplyTableRelativePosition(this.xdh, margins, ref bounds);
        }
        else
        {
            // Walks back over paragraphs with empty text to find a directly preceding table; a
            // non-empty paragraph or any other element ends the walk.
            IDocumentObject previousSibling = this.xdh.PreviousSibling;
            while (!(previousSibling is Table))
            {
                if (previousSibling is Paragraph)
                {
                    if (((Paragraph)previousSibling).Text == string.Empty)
                        previousSibling = previousSibling.PreviousSibling;
                    else
                        break;
                }
                else
                    break;
            }

            // If that table is flowing, was last laid out on the current page, is left-aligned in
            // a single-column section and reaches past this start, the table moves 0.75 below it
            // at its X, so a bottom of 200 gives Y 200.75.
            if (previousSibling is Table && !((PositionedElement)previousSibling).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition && ((Table)previousSibling).LastLayoutPage == this.csn().nrt() && (((Table)previousSibling).TableFormat.HorizontalAlignment == RowAlignment.Left && ownerSection.Columns.Count == 1) && bounds.Y < ((Table)previousSibling).bgs.Bottom)
            {
                bounds.Y = ((Table)previousSibling).bgs.Bottom + 0.75f;
                bounds.X = ((Table)previousSibling).bgs.X;
                fitWidth = false;
            }
        }
        // ArrangeTable changes the bounds in place, honouring fitWidth.
        this.ArrangeTable(ref bounds, fitWidth);
        // A text box at the last position gets an at-least first row so its height can grow.
        if (this.xdh != null && this.xdh.IsTextBox && this.csn().nrn().IsAtLast)
            this.xdh.Rows[0].HeightType = TableRowHeightType.AtLeast;
        SizeF breakSize = new SizeF();
        // breakSize is a fixed string measured in the break format of the first cell's last
        // paragraph, or in the cell's own format when there is no paragraph; nqy() decides whether
        // style info or a Font is passed.
        if (this.csn().nqy())
        {
            CharacterStyleInfo styleInfo;
            if (this.xdh.Rows[0].Cells[0].LastParagraph != null)
                styleInfo = this.csn().nvj(this.xdh.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
            else
                styleInfo = this.csn().nvj(this.xdh.Rows[0].Cells[0].CharacterFormat);
            breakSize = this.csn().nvg(ColumnCollection.b("", 8), styleInfo, (StringFormat)null);
        }
        else
        {
            Font breakFont;
            if (this.xdh.Rows[0].Cells[0].LastParagraph != null)
                breakFont = this.xdh.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
            else
                breakFont = this.xdh.Rows[0].Cells[0].CharacterFormat.Font;
            breakSize = this.csn().nvg(ColumnCollection.b("", 8), breakFont, (StringFormat)null);
        }
        // Only the measured height is kept; the width becomes the table's layout width.
        breakSize.Width = this.xdh.LayoutWidth;
        Section tableSection = this.xdh.biz();
        RectangleF tableBounds = this.xdh.TableBounds;
        // A wrapped table that is neither a text box nor an SDT table reuses its stored
        // TableBounds when relaid out in a multi-column section wider than xdo, or when cst()
        // holds and it sits at a negative, paragraph-relative vertical offset.
        if (!tableBounds.IsEmpty && this.xdh.TableFormat.WrapTextAround && (!this.xdh.IsTextBox && !this.xdh.IsSDTTable) && ((this.xdo.Width < bounds.Width && tableSection != null && tableSection.Columns.Count > 1 && tableSection.ReLayout) || (this.cst() && this.xdh.TableFormat.Positioning.VertPositionEx < 0f && this.xdh.TableFormat.Positioning.VertRelationTo == VerticalRelation.Paragraph)))
        {
            bounds = this.xdh.TableBounds;
            this.ApplyCellSpacing(ref bounds);
            this.csz(bounds);
        }
        else
        {
            // In every other case ComputeFreeRegion fits the bounds to the available space, using
            // breakSize.
            this.ComputeFreeRegion(breakSize, ref bounds);
        }
        // Wrapping text boxes not positioned from a margin area are clamped to the page; an empty
        // result leaves the bounds unchanged.
        if (this.xdh.IsTextBox && !this.csn().nvk() && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline && (this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText) && (this.xdh.TextBox.Format.HorizontalOrigin != HorizontalOrigin.RightMarginArea && this.xdh.TextBox.Format.HorizontalOrigin != HorizontalOrigin.LeftMarginArea))
        {
            RectangleF rectangleF = this.ClampToPage(this.xdh.TextBox.Format, bounds);
            if (!rectangleF.IsEmpty)
            {
                this.ApplyCellSpacing(ref bounds);
                this.csz(rectangleF);
            }
        }
        // The per-cell arrays are sized to the cell count of the row at the host's index, and xdn
        // and TableBounds save the final bounds for the reuse branch above.
        this.ComputeCellWidthDeltas();
        this.csu(bounds.Location);
        this.xdb = new double[this.xdh.Rows[this.GetHost().__nd4735e3a265e16eee03f5971()].Cells.Count];
        this.xdc = new int[this.xdh.Rows[this.GetHost().__nd4735e3a265e16eee03f5971()].Cells.Count];
        this.xdn = bounds;
        this.xdh.TableBounds = bounds;
        // Paired with PopLayoutState after the row loop.
        this.PushLayoutState();
        while (true)
        {
            // The loop ends when TryAdvanceCell fails, which sets Fitted only if xdd is set; when
            // no visible row remains (Fitted); or once row layout sets crw to anything other than
            // Unknown.
            if (!this.TryAdvanceCell())
            {
                if (this.xdd)
                    this.crw = global::LayoutState.Fitted;
                break;
            }
            // Hidden rows are skipped by advancing xcv.
            while (this.GetSelectedIndex() < this.xdh.Rows.Count && this.xdh.Rows[this.GetSelectedIndex()].Hidden)
                ++this.xcv;
            if (this.GetSelectedIndex() >= this.xdh.Rows.Count)
            {
                this.crw = global::LayoutState.Fitted;
            }
            else
            {
                this.LayoutRowCells();
                this.LayoutRows();
            }
            if (this.crw != global::LayoutState.Unknown)
                break;
        }
        this.AdjustVerticalMergeBorders();
        this.LayoutTextBox();
        // If a text box's box starts more than 1 point above the incoming top, it is marked empty
        // and set to keep together; frames do the same, checked against xdu.csm().xne().Y.
        if (this.xdh.IsTextBox && !((LayoutContainer2)((TextBox)this.xdh.TextBox).ft).IsKeepTogether && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.xdo.Y - this.crz.Bounds().Y > 1f)
        {
            this.crz.IsEmpty(true);
            ((LayoutContainer2)((TextBox)this.xdh.TextBox).ft).IsKeepTogether = true;
        }
        else if (!this.xdh.IsTextBox && !((LayoutContainer2)this.xdh.ft).IsKeepTogether && this.xdh.IsFrame && this.xdu.csm().xne().Y - this.crz.Bounds().Y > 1f)
        {
            this.crz.IsEmpty(true);
            ((LayoutContainer2)this.xdh.ft).IsKeepTogether = true;
        }
        // The stacking check for the next table compares against this page.
        this.xdh.LastLayoutPage = this.csn().nrt();
        this.PopLayoutState();
        if (this.xdh.IsTextBox)
        {
            WrapInfo wrapInfo = new WrapInfo();
            RectangleF rect = this.crz.Bounds();
            // The wrap rectangle grows by the wrap distances, so a 100 by 50 box at (10,20) with
            // every distance 5 becomes 110 by 60 at (5,15).
            rect = new RectangleF(rect.X - this.xdh.TextBoxFormat.WrapDistanceLeft, rect.Y - this.xdh.TextBoxFormat.WrapDistanceTop, rect.Width + this.xdh.TextBoxFormat.WrapDistanceRight + this.xdh.TextBoxFormat.WrapDistanceLeft, rect.Height + this.xdh.TextBoxFormat.WrapDistanceBottom + this.xdh.TextBoxFormat.WrapDistanceTop);
            wrapInfo.shk(this.xdh.TextBoxFormat.IsAllowInCell);
            wrapInfo.shi(this.xdh.TextBoxFormat.AllowOverlap);
            wrapInfo.sha(rect);
            wrapInfo.shb().sgl(this.xdh.TextBoxFormat.TextWrappingStyle);
            wrapInfo.shb().sgl(this.xdh.TextBoxFormat.TextWrappingType);
            wrapInfo.sha(this.xdh.TextBox as LayoutItem);
            wrapInfo.sha(this.csn().nvm());
            wrapInfo.shf(this.csn().nvl());
            Paragraph ownerParagraph = ((TextBox)this.xdh.TextBox).fq();
            wrapInfo.sha(ownerParagraph != null && ownerParagraph.IsInCell ? ownerParagraph.Owner as TableCell : (TableCell)null);
            // Only text boxes that wrap text and are not in a shape add wrap info to the page.
            if (this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && (this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline && !this.xdh.TextBox.Format.IsInShape))
            {
                this.csn().nrt().scl(wrapInfo);
            }
            // A non-empty box becomes a floating item: in front of text or a positive order index
            // goes through scq, behind text or a negative index through sct, and an index of 0
            // adds nothing.
            if (!this.crz.IsEmpty())
            {
                FloatingItem doc = new FloatingItem();
                doc.obl((DocPicture)null);
                doc.obl(false);
                doc.obl(this.crz);
                doc.obo(this.csn().nvk());
                doc.obl(this.xdh.TextBoxFormat.OrderIndex);
                if (this.xdh.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    this.csn().nrt().scq(doc);
                    doc.obm().IsFloating(true);
                }
                else if (this.xdh.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
                {
                    this.csn().nrt().sct(doc);
                    doc.obm().IsFloating(true);
                }
                else if (this.xdh.TextBoxFormat.OrderIndex > 0L && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    this.csn().nrt().scq(doc);
                    doc.obm().IsFloating(true);
                }
                else if (this.xdh.TextBoxFormat.OrderIndex < 0L && this.xdh.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
                {
                    this.csn().nrt().sct(doc);
                    doc.obm().IsFloating(true);
                }
            }
        }
        else if (this.xdh.TableFormat.WrapTextAround)
        {
            WrapInfo wrapInfo = new WrapInfo();
            RectangleF rect = this.crz.Bounds();
            if (this.xdh.IsFrame)
            {
                float horizontalDistanceFromTextEx = this.xdh.FrameFormat.FrameHorizontalDistanceFromTextEx;
                float verticalDistanceFromTextEx = this.xdh.FrameFormat.FrameVerticalDistanceFromTextEx;
                ushort frameHeight = (ushort)this.xdh.FrameFormat.FrameHeight;
                // The top bit of FrameHeight, 0x8000, is tested; contentHeight runs from iiv().Y
                // to the box bottom.
                bool isMinimumHeight = ((int)frameHeight & 32768) > 0;
                float contentHeight = rect.Bottom - ((LayoutContext)this.cse).iiv().Y;
                // With the bit set and content shorter than FrameHeightEx, or without it and an
                // Exact rule, the box grows by the difference, e.g. 100 minus 70 adds 30; this is
                // skipped while the frame continues into a next sibling that is not a table.
                if ((isMinimumHeight ? contentHeight < this.xdh.FrameFormat.FrameHeightEx : this.xdh.FrameFormat.FrameHeightRule == FrameSizeRule.Exact) && (!this.xdh.IsInSameFrameWithNextSibling || this.xdh.NextSibling is Table))
                    rect.Height += this.xdh.FrameFormat.FrameHeightEx - contentHeight;
                // Frames widen evenly on both sides, so width grows by twice the horizontal
                // distance and height by twice the vertical one.
                rect = new RectangleF(rect.X - horizontalDistanceFromTextEx, rect.Y - verticalDistanceFromTextEx, rect.Width + horizontalDistanceFromTextEx * 2f, rect.Height + verticalDistanceFromTextEx * 2f);
            }
            else
                rect = new RectangleF(rect.X - this.xdh.TableFormat.Positioning.DistanceFromLeft, rect.Y - this.xdh.TableFormat.Positioning.DistanceFromTop, rect.Width + this.xdh.TableFormat.Positioning.DistanceFromRight + this.xdh.TableFormat.Positioning.DistanceFromLeft, rect.Height + this.xdh.TableFormat.Positioning.DistanceFromBottom + this.xdh.TableFormat.Positioning.DistanceFromTop);
            // shk is given IsInCell only when bhp returns false.
            if (!this.xdh.bhp((DocumentObject)this.xdh))
                wrapInfo.shk(this.xdh.IsInCell);
            wrapInfo.shi(this.xdh.TableFormat.Positioning.TableOverlap);
            wrapInfo.sha((LayoutItem)this.xdh);
            wrapInfo.sha(rect);
            wrapInfo.shb().sgl(TextWrappingStyle.Square);
            wrapInfo.shb().sgl(TextWrappingType.Both);
            wrapInfo.sha(this.csn().nvm());
            wrapInfo.shf(this.csn().nvl());
            // The owner cell is passed only when shj() returns true.
            wrapInfo.sha(wrapInfo.shj() ? this.xdh.Owner as TableCell : (TableCell)null);
            // Tables inside a cell of a table that is a text box do not add wrap info to the page.
            if (!(this.xdh.Owner is TableCell) || !(this.xdh.Owner.Owner.Owner as Table).IsTextBox)
                this.csn().nrt().scl(wrapInfo);
        }
        return this.crz;
    }
}
