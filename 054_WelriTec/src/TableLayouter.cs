/*
 * Computes where a table or text-box table is placed by adjusting a bounds rectangle in place. The
 * inputs are the row positioning's vertical and horizontal relations, alignment values and
 * offsets. ApplyCellMargins picks the reference margins, using cell or table paddings when the
 * table sits inside a non-SDT table, then hands off to LayoutTableBounds, which does the
 * placement. HasTextBoxHeightChanged runs that same path on a copy of the bounds and compares the
 * resulting height with the text box's stored height. The constructors set the row indices to -1
 * and create empty stacks, and the parameterless one also builds its own metafile-backed Graphics
 * in points.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;

internal partial class TableLayouter : LayoutBase {
    /// <summary>
    /// Returns the RowBounds produced by the layout item's GetRowFormat. LayoutTableBounds both
    /// reads TablePosition through it and writes VertRelationTo back through it, so repeated calls
    /// must reach the same positioning data.
    /// </summary>
    [SpecialName]
    public RowBounds GetCurrentTable() {
        return GetDocument().GetRowFormat();
    }

    /// <summary>
    /// Casts the layout item with as, so the result is null when the item is not a TableLayoutInfo,
    /// and GetCurrentTable would then fail on the null.
    /// </summary>
    [SpecialName]
    public TableLayoutInfo GetDocument() {
        return this.layoutItem as TableLayoutInfo;
    }

    /// <summary>
    /// While useSplitIndex is set, splitIndex wins over currentIndex. Both start at -1 in the
    /// constructors, so -1 comes back until one of them is assigned.
    /// </summary>
    [SpecialName]
    public int GetCurrentIndex() {
        if (this.useSplitIndex) {
            return this.splitIndex;
        }
        return this.currentIndex;
    }

    /// <summary>
    /// Sums the left and right padding of the first cell of the first row of layoutTable, not the
    /// cell's width; paddings 5.4 and 5.4 give 10.8. It indexes Rows[0].Cells[0] directly, so the
    /// table needs at least one row with one cell.
    /// </summary>
    [SpecialName]
    internal float GetFirstRowCellWidth() {
        float width = (float)(((ChildObjectRef)this.layoutTable.Rows[0].Cells[0]).GetLayoutInfo().GetLeftPadding().GetValue() + ((ChildObjectRef)this.layoutTable.Rows[0].Cells[0]).GetLayoutInfo().GetRightPadding().GetValue());
        return width;
    }

    /// <summary>
    /// The layout item and options go to the base class. All three row indices start at -1, and the
    /// four stacks for bounds, row indices, cells and heights start empty.
    /// </summary>
    public TableLayouter(TableLayoutInfo info, LayoutOptions options) : base(info, options) {
        this.splitIndex = -1;
        this.currentIndex = -1;
        this.lastIndex = -1;
        this.currentRowBounds = default(System.Drawing.RectangleF);
        this.previousRowBounds = default(System.Drawing.RectangleF);
        this.boundsStack = new Stack();
        this.rowIndexStack = new Stack();
        this.cellStack = new Stack();
        this.heightStack = new Stack();
    }

    /// <summary>
    /// Builds a standalone layouter with no layout item or options and its own drawing surface.
    /// ownsEventArgs records that the event args were created here rather than supplied.
    /// </summary>
    internal TableLayouter() : base(null, null) {
        this.splitIndex = -1;
        this.currentIndex = -1;
        this.lastIndex = -1;
        this.currentRowBounds = default(System.Drawing.RectangleF);
        this.previousRowBounds = default(System.Drawing.RectangleF);
        this.boundsStack = new Stack();
        this.rowIndexStack = new Stack();
        this.cellStack = new Stack();
        this.heightStack = new Stack();
        // The 1x1 bitmap only provides a Graphics whose device context serves as the metafile's
        // reference. The bitmap is disposed once the metafile exists.
        System.Drawing.Bitmap image = new System.Drawing.Bitmap(1, 1);
        System.Drawing.Image metafile;
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image)) {
            // The metafile records into an in-memory stream with a 1x1 pixel frame, so nothing is
            // written to disk. EmfPlusDual stores both EMF+ and plain EMF records.
            metafile = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), graphics.GetHdc(), new System.Drawing.RectangleF(0f, 0f, 1f, 1f), System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
        }
        image.Dispose();
        // Graphics for layout is taken from the metafile, with points as the unit and an empty
        // size. The event args keep this Graphics, so it is not disposed here.
        LayoutEventArgs eventArgs = new LayoutEventArgs(System.Drawing.Graphics.FromImage(metafile), System.Drawing.GraphicsUnit.Point, default(System.Drawing.SizeF));
        this.ownsEventArgs = true;
        this.layoutEventArgs = eventArgs;
    }

    /// <summary>
    /// Adjusts bounds in place. Vertical placement comes first, from TablePosition.VertRelationTo,
    /// then horizontal placement from HorizRelationTo and HorizPositionAbs, and last the height
    /// corrections. Text boxes inside shapes skip all of this and take their box from
    /// TextBoxFormat. margins supplies the reference edges for the margin-relative cases; when
    /// called through ApplyCellMargins for a nested table these are cell or table paddings.
    /// </summary>
    private void LayoutTableBounds(WelriTec.Table table, WelriTec.Documents.MarginsF margins, ref System.Drawing.RectangleF bounds) {
        // Grouped shape: the box is offset from the shape's StartPoint by the text box's own
        // horizontal and vertical positions. A StartPoint of (100, 50) with positions 10 and 20
        // gives an origin of (110, 70).
        if (table.IsTextBox && table.TextBoxFormat.IsInShape && table.TextBoxFormat.IsInGroupShape) {
            bounds = new System.Drawing.RectangleF(table.TextBoxFormat.StartPoint.X + table.TextBoxFormat.HorizontalPosition, table.TextBoxFormat.StartPoint.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            return;
        }
        // Ungrouped shape: the box sits at StartPoint with no offset. The row positioning is
        // switched to paragraph-relative, and later reads of TablePosition see that change.
        if (table.IsTextBox && table.TextBoxFormat.IsInShape && !table.TextBoxFormat.IsInGroupShape) {
            float x = table.TextBoxFormat.StartPoint.X;
            PointF startPoint = table.TextBoxFormat.StartPoint;
            bounds = new System.Drawing.RectangleF(x, startPoint.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
            this.GetCurrentTable().TablePosition.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
            return;
        }
        // The incoming top is kept so that the height can be grown at the end if positioning moved
        // the table upward.
        float y = bounds.Y;
        WelriTec.Formatting.RowFormat.TablePositioning tablePosition = this.GetCurrentTable().TablePosition;
        // With skipVerticalPosition set, Y and Height stay as passed in; horizontal placement
        // still runs.
        if (!this.skipVerticalPosition) {
            // In the Margin and Page relations an offset applies only when VertPositionAbs is
            // None; any other value leaves Y unchanged. The Paragraph relation applies its offset
            // regardless.
            switch (tablePosition.VertRelationTo) {
                case WelriTec.VerticalRelation.Margin:
                if (tablePosition.VertPositionAbs == WelriTec.VerticalPosition.None) {
                    // Nested in a non-SDT table: Y is measured with margins.Top removed, and a
                    // negative offset is clamped so the table never rises above that edge. For
                    // example, Y 200, top 5 and offset -10 give 185, which is below the limit of
                    // 195, so Y becomes 195.
                    if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                        float offsetY = bounds.Y - margins.Top + tablePosition.VertPositionEx;
                        if (offsetY < bounds.Y - margins.Top) {
                            bounds.Y = bounds.Y - margins.Top;
                        }
                        else {
                            bounds.Y = offsetY;
                        }
                    }
                    else if (table.Owner is WelriTec.TableCell && ((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                        // In an SDT table the offset is added to the current Y and no margin is
                        // removed.
                        bounds.Y += tablePosition.VertPositionEx;
                    }
                    else if (table.IsTextBox && table.IsTextBoxInTable && !((WelriTec.Table)table.Owner.Owner.Owner.Owner).IsSDTTable) {
                        bounds.Y = bounds.Y - margins.Top + tablePosition.VertPositionEx;
                    }
                    else if (!((LayoutSettings)this.layoutSettings).IsCompatibilityMode() && table.IsTextBox) {
                        bounds.Y = Math.Max(this.GetPageLayouter().GetFloatingLayout().GetContentTop(), margins.Top) + tablePosition.VertPositionEx;
                    }
                    else {
                        // Default: the offset is measured from the top margin.
                        bounds.Y = margins.Top + tablePosition.VertPositionEx;
                    }
                }
                break;
                case WelriTec.VerticalRelation.Page:
                if (tablePosition.VertPositionAbs == WelriTec.VerticalPosition.None) {
                    // Page relation inside a non-SDT cell is handled like the margin case, but
                    // without the clamp.
                    if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                        bounds.Y = bounds.Y - margins.Top + tablePosition.VertPositionEx;
                    }
                    else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !((WelriTec.Table)table.Owner.Owner.Owner.Owner).IsSDTTable) {
                        bounds.Y = ((WelriTec.Table)table.Owner.Owner.Owner.Owner).TableBounds.Y - margins.Top + tablePosition.VertPositionEx;
                    }
                    else {
                        // Otherwise the offset is an absolute distance from the page top, and the
                        // incoming Y is discarded.
                        bounds.Y = tablePosition.VertPositionEx;
                    }
                }
                break;
                case WelriTec.VerticalRelation.Paragraph:
                {
                    // Text box: the offset is taken from the top of the anchor paragraph's layout
                    // info, reached through TextBoxFormat.OwnerBase.OwnerBase; the height is left
                    // as is.
                    if (table.IsTextBox) {
                        Paragraph paragraph = (WelriTec.Documents.Paragraph)table.TextBoxFormat.OwnerBase.OwnerBase;
                        bounds.Y = (((ChildObjectRef)paragraph).GetLayoutInfo() as ParagraphLayoutInfo).GetTop() + tablePosition.VertPositionEx;
                        break;
                    }
                    // Table in a cell: it moves down by the offset and the height shrinks by the
                    // same amount. If that would place it above the cell top, the shift is
                    // enlarged so Y lands exactly on the cell top. For example, Y 100, cell top
                    // 100 and offset -20 give shiftedY 80, the shift becomes -20 + 20 = 0, and Y
                    // stays 100.
                    if (table.Owner is WelriTec.TableCell) {
                        CellBox cellBox = ((ChildObjectRef)table.Owner).GetLayoutInfo() as CellBox;
                        float cellTop = cellBox.GetBounds().Y;
                        float shiftedY = bounds.Y + tablePosition.VertPositionEx;
                        if (shiftedY >= cellTop) {
                            bounds.Y += tablePosition.VertPositionEx;
                            bounds.Height -= tablePosition.VertPositionEx;
                        }
                        else {
                            float offset = tablePosition.VertPositionEx + (cellTop - shiftedY);
                            bounds.Y += offset;
                            bounds.Height -= offset;
                        }
                        break;
                    }
                    // Plain paragraph-relative table: it shifts down and the available height
                    // drops by the same offset, so the bottom edge stays fixed.
                    bounds.Y += tablePosition.VertPositionEx;
                    bounds.Height -= tablePosition.VertPositionEx;
                    break;
                }
            }
        }
        // A character-origin text box starts from the raw horizontal offset; the relation switch
        // below can still add to this X or overwrite it.
        if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Character) {
            bounds.X = tablePosition.HorizPositionEx;
        }
        {
            // Each relation picks the reference X for HorizPositionEx. Center and Right alignment
            // ignore the offset and align using the preferred width or the laid-out width.
            switch (tablePosition.HorizRelationTo) {
                case WelriTec.HorizontalRelation.Column:
                // Column relation with a nonzero offset adds it to a column-based origin. A zero
                // offset falls through to alignment by HorizPositionAbs.
                if (tablePosition.HorizPositionEx != 0f) {
                    if (table.IsTextBoxInTable) {
                        // Text box in a cell: the offset is measured from the left edge of the
                        // cell box reached through the cell's layoutInfo.
                        WelriTec.TableCell tableCell = (WelriTec.TableCell)table.TextBox.OwnerParagraph.Owner;
                        bounds.X = ((CellBox)tableCell.layoutInfo).GetBounds().X + tablePosition.HorizPositionEx;
                    }
                    else if (table.IsTextBox) {
                        // GetColumnLeft reports overlap through isOverlapPage. If the column left
                        // is zero or the box overlaps, the current column's location is used
                        // outside compatibility mode, and in compatibility mode the offset is
                        // added to the incoming X.
                        bool isOverlapPage = false;
                        float columnLeft = this.GetPageLayouter().GetFloatingLayout().GetColumnLeft(table.TextBox.OwnerParagraph, new System.Drawing.PointF(bounds.X, (float)bounds.Y), this.GetPageLayouter(), default(System.Drawing.PointF), ref isOverlapPage);
                        if (columnLeft != 0f && !isOverlapPage) {
                            bounds.X = columnLeft + tablePosition.HorizPositionEx;
                        }
                        else if (!((LayoutSettings)this.layoutSettings).IsCompatibilityMode()) {
                            bounds.X = this.GetPageLayouter().GetCurrentPage().GetCurrentColumn().GetLocation().X + tablePosition.HorizPositionEx;
                        }
                        else {
                            bounds.X += tablePosition.HorizPositionEx;
                        }
                    }
                    else {
                        bounds.X += tablePosition.HorizPositionEx;
                    }
                }
                else {
                    switch (tablePosition.HorizPositionAbs) {
                        case WelriTec.HorizontalPosition.None:
                        if (table.IsTextBox && table.IsTextBoxInTable) {
                            // A positive first-line indent of the anchor paragraph is subtracted
                            // from the offset. A zero or negative indent, or a missing anchor
                            // paragraph, subtracts nothing.
                            float firstLineIndent = (table.TextBox.OwnerParagraph == null || table.TextBox.OwnerParagraph.Format.FirstLineIndent <= 0f) ? 0f : table.TextBox.OwnerParagraph.Format.FirstLineIndent;
                            bounds.X += tablePosition.HorizPositionEx - firstLineIndent;
                        }
                        else if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            // Nested in a non-SDT table: the offset is applied to the incoming X,
                            // but X may move left by no more than the first cell's combined
                            // padding. For example, X 50, a padding total of 10 and offset -15
                            // give 35, which is below the limit of 40, so X becomes 40.
                            float offsetX = bounds.X + tablePosition.HorizPositionEx;
                            if (offsetX < bounds.X - this.GetFirstRowCellWidth()) {
                                bounds.X = bounds.X - this.GetFirstRowCellWidth();
                            }
                            else {
                                bounds.X = offsetX;
                            }
                        }
                        else if (table.Owner is WelriTec.TableCell && ((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            bounds.X = bounds.X + tablePosition.HorizPositionEx;
                        }
                        else if (table.IsTextBox) {
                            bounds.X = margins.Left + tablePosition.HorizPositionEx;
                        }
                        else {
                            // Top-level table: left margin plus table indent plus offset, pulled
                            // left by the table's left padding. For example, 72 + 0 + 0 - 5.4 =
                            // 66.6.
                            bounds.X = margins.Left + table.IndentFromLeft + tablePosition.HorizPositionEx - table.TableFormat.Paddings.Left;
                        }
                        break;
                        // Left follows exactly the same rules as None.
                        case WelriTec.HorizontalPosition.Left:
                        if (table.IsTextBox && table.IsTextBoxInTable) {
                            float firstLineIndent = (table.TextBox.OwnerParagraph == null || table.TextBox.OwnerParagraph.Format.FirstLineIndent <= 0f) ? 0f : table.TextBox.OwnerParagraph.Format.FirstLineIndent;
                            bounds.X += tablePosition.HorizPositionEx - firstLineIndent;
                        }
                        else if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            float offsetX = bounds.X + tablePosition.HorizPositionEx;
                            if (offsetX < bounds.X - this.GetFirstRowCellWidth()) {
                                bounds.X = bounds.X - this.GetFirstRowCellWidth();
                            }
                            else {
                                bounds.X = offsetX;
                            }
                        }
                        else if (table.Owner is WelriTec.TableCell && ((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            bounds.X = bounds.X + tablePosition.HorizPositionEx;
                        }
                        else if (table.IsTextBox) {
                            bounds.X = margins.Left + tablePosition.HorizPositionEx;
                        }
                        else {
                            bounds.X = margins.Left + table.IndentFromLeft + tablePosition.HorizPositionEx - table.TableFormat.Paddings.Left;
                        }
                        break;
                        case WelriTec.HorizontalPosition.Center: {
                            // A nested table centres within the incoming bounds; other tables
                            // start from the left margin. With a percentage width, half of the
                            // unused share sits on the left: width 500 at 80% gives 500 * 20 / 100
                            // / 2 = 50.
                            float left = (table.Owner is WelriTec.TableCell) ? bounds.X : margins.Left;
                            if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                                bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                            }
                            else if (table.LayoutWidth != 0f) {
                                // With a fixed layout width, the table is centred across the
                                // section's client width when a section is found, otherwise across
                                // the bounds width. Client width 468 and table width 300 give left
                                // + 84.
                                WelriTec.Section section = this.layoutTable.GetOwnerSection();
                                if (table.Owner is WelriTec.TableCell) {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                                if (section != null) {
                                    bounds.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                }
                                else {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Right: {
                            // Right with a percentage width: X is set so a table of that share of
                            // the bounds width ends at the right edge, while Width stays the full
                            // bounds width. X 0, width 500 and 60% give X 200.
                            if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                                bounds = new System.Drawing.RectangleF(bounds.Right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f, bounds.Y, bounds.Width, bounds.Height);
                            }
                            else if (table.LayoutWidth != 0f) {
                                // Fixed width: X is the right edge minus the layout width, pushed
                                // right by the table's right padding.
                                bounds = new System.Drawing.RectangleF(bounds.Right - table.LayoutWidth + table.TableFormat.Paddings.Right, bounds.Y, bounds.Width, bounds.Height);
                            }
                            break;
                        }
                    }
                }
                break;
                case WelriTec.HorizontalRelation.Margin:
                // Margin relation: a text box in a table takes the offset less any positive
                // first-line indent, whatever HorizPositionAbs says.
                if (table.IsTextBoxInTable) {
                    float firstLineIndent = (table.TextBox.OwnerParagraph == null || table.TextBox.OwnerParagraph.Format.FirstLineIndent <= 0f) ? 0f : table.TextBox.OwnerParagraph.Format.FirstLineIndent;
                    bounds.X += tablePosition.HorizPositionEx - firstLineIndent;
                }
                else {
                    // None and Left give the same results as the Column relation's None and Left
                    // for nested, SDT, plain and text-box tables.
                    switch (tablePosition.HorizPositionAbs) {
                        case WelriTec.HorizontalPosition.None:
                        if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            float offsetX = bounds.X + tablePosition.HorizPositionEx;
                            if (offsetX < bounds.X - this.GetFirstRowCellWidth()) {
                                bounds.X = bounds.X - this.GetFirstRowCellWidth();
                            }
                            else {
                                bounds.X = offsetX;
                            }
                        }
                        else if (table.Owner is WelriTec.TableCell && ((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            bounds.X = bounds.X + tablePosition.HorizPositionEx;
                        }
                        else if (!table.IsTextBox) {
                            bounds.X = margins.Left + table.IndentFromLeft + tablePosition.HorizPositionEx - table.TableFormat.Paddings.Left;
                        }
                        else {
                            bounds.X = margins.Left + tablePosition.HorizPositionEx;
                        }
                        break;
                        case WelriTec.HorizontalPosition.Left:
                        if (table.Owner is WelriTec.TableCell && !((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            float offsetX = bounds.X + tablePosition.HorizPositionEx;
                            if (offsetX < bounds.X - this.GetFirstRowCellWidth()) {
                                bounds.X = bounds.X - this.GetFirstRowCellWidth();
                            }
                            else {
                                bounds.X = offsetX;
                            }
                        }
                        else if (table.Owner is WelriTec.TableCell && ((WelriTec.Table)((WelriTec.TableCell)table.Owner).Owner.Owner).IsSDTTable) {
                            bounds.X = bounds.X + tablePosition.HorizPositionEx;
                        }
                        else if (!table.IsTextBox) {
                            bounds.X = margins.Left + table.IndentFromLeft + tablePosition.HorizPositionEx - table.TableFormat.Paddings.Left;
                        }
                        else {
                            bounds.X = margins.Left + tablePosition.HorizPositionEx;
                        }
                        break;
                        // Unlike the Column case, IsInCell (not a TableCell owner) decides whether
                        // the bounds width is used before the section's client width.
                        case WelriTec.HorizontalPosition.Center: {
                            float left = (table.Owner is WelriTec.TableCell) ? bounds.X : margins.Left;
                            if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                                bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                            }
                            else if (table.LayoutWidth != 0f) {
                                WelriTec.Section section2 = this.layoutTable.GetOwnerSection();
                                if (table.IsInCell) {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                                else if (section2 != null) {
                                    bounds.X = left + (section2.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
                                }
                                else {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Right:
                        // Right gives the same result as in the Column relation.
                        if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                            bounds = new System.Drawing.RectangleF(bounds.Right - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f, bounds.Y, bounds.Width, bounds.Height);
                        }
                        else if (table.LayoutWidth != 0f) {
                            bounds = new System.Drawing.RectangleF(bounds.Right - table.LayoutWidth + table.TableFormat.Paddings.Right, bounds.Y, bounds.Width, bounds.Height);
                        }
                        break;
                    }
                }
                break;
                case WelriTec.HorizontalRelation.Page:
                // Free-standing column-origin text box with an anchor paragraph: X is the column
                // left from the floating layout plus the text box's own horizontal position. If
                // the column left is zero, a nested table adds the row offset, and anything else
                // uses the offset as an absolute page X.
                if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null) {
                    WelriTec.Documents.Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
                    float columnLeft = this.GetPageLayouter().GetFloatingLayout().GetColumnLeft(ownerParagraph, ((ChildObjectRef)ownerParagraph).GetLayoutInfo() as ParagraphLayoutInfo, bounds.Location, this.GetPageLayouter(), table.TextBoxFormat);
                    if (columnLeft != 0f) {
                        bounds.X = columnLeft + table.TextBoxFormat.HorizontalPosition;
                    }
                    else if (table.Owner is WelriTec.TableCell) {
                        bounds.X += tablePosition.HorizPositionEx;
                    }
                    else {
                        bounds.X = tablePosition.HorizPositionEx;
                    }
                }
                else {
                    // The default branch covers every HorizPositionAbs value other than Center and
                    // Right.
                    switch (tablePosition.HorizPositionAbs) {
                        default: {
                            // Nested: the offset is added to the current X less the owning table's
                            // left padding. Frames add the table indent to the absolute offset,
                            // text boxes use the offset as is, and other tables add the indent and
                            // subtract their own left padding.
                            if (table.Owner is WelriTec.TableCell) {
                                bounds.X += tablePosition.HorizPositionEx - ((WelriTec.TableCell)table.Owner).OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                            }
                            else if (table.IsFrame) {
                                bounds.X = tablePosition.HorizPositionEx + table.IndentFromLeft;
                            }
                            else if (table.IsTextBox) {
                                bounds.X = tablePosition.HorizPositionEx;
                            }
                            else {
                                bounds.X = table.IndentFromLeft + tablePosition.HorizPositionEx - table.TableFormat.Paddings.Left;
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Center: {
                            // Top-level tables start from 0 and centre on the page width, not the
                            // client width. Page width 612 and bounds 500 at 80% give (612 - 400)
                            // / 2 = 106.
                            float left = (table.Owner is WelriTec.TableCell) ? bounds.X : 0f;
                            if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                                if (table.Owner is WelriTec.TableCell) {
                                    bounds.X = left + bounds.Width * (100f - table.PreferredTableWidth.GetWidthValue()) / 100f / 2f;
                                }
                                else {
                                    bounds.X = (table.GetOwnerSection().PageSetup.PageSize.Width - bounds.Width * table.PreferredTableWidth.GetWidthValue() / 100f) / 2f;
                                }
                            }
                            else if (table.LayoutWidth != 0f) {
                                // Fixed width follows the Column pattern, but centres on the full
                                // page width when a section is found.
                                WelriTec.Section section = this.layoutTable.GetOwnerSection();
                                if (table.Owner is WelriTec.TableCell) {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                                if (section != null) {
                                    bounds.X = left + (section.PageSetup.PageSize.Width - table.LayoutWidth) / 2f;
                                }
                                else {
                                    bounds.X = left + (bounds.Width - table.LayoutWidth) / 2f;
                                }
                            }
                            break;
                        }
                        case WelriTec.HorizontalPosition.Right: {
                            WelriTec.Section section2 = this.layoutTable.GetOwnerSection();
                            // The right edge is the page width for a top-level table whose section
                            // is found; otherwise it is the bounds' right edge.
                            float right = (!(table.Owner is WelriTec.TableCell)) ? ((section2 == null) ? bounds.Right : section2.PageSetup.PageSize.Width) : bounds.Right;
                            if (table.PreferredTableWidth.GetWidthType() == PreferredWidthType.Percentage) {
                                bounds.X = right - bounds.Width * (float)table.PreferredTableWidth.GetWidthValue() / 100f;
                            }
                            else if (table.LayoutWidth != 0f) {
                                // Nested fixed-width tables are pushed right by their left
                                // padding; top-level ones end exactly at the right edge. Page 612
                                // and width 300 give X 312.
                                if (table.Owner is WelriTec.TableCell) {
                                    bounds.X = right - table.LayoutWidth + table.TableFormat.Paddings.Left;
                                }
                                else {
                                    bounds.X = right - table.LayoutWidth;
                                }
                            }
                            break;
                        }
                    }
                }
                break;
            }
        }
        // If positioning raised the top, the height grows by the rise so the bottom stays put: an
        // original top of 300 and a new Y of 250 add 50. Paragraph-relative tables that are not
        // text boxes are excluded, because their height was already adjusted above.
        if (y > bounds.Y && (table.IsTextBox || tablePosition.VertRelationTo != WelriTec.VerticalRelation.Paragraph)) {
            bounds.Height = bounds.Height + (y - bounds.Y);
        }
        // A wrapping table, or a text box whose wrap style is not Behind, InFrontOfText or Inline,
        // is clipped to start at 0. Y -20 with height 100 becomes Y 0 with height 80.
        if (bounds.Y < 0f && ((!table.IsTextBox && table.TableFormat.WrapTextAround) || (table.IsTextBox && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && table.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline))) {
            bounds.Height += bounds.Y;
            bounds.Y = 0f;
        }
        // A vertically aligned, page-relative table that is not a text box, has no offset and is
        // not inside a cell takes the client bounds height. This replaces whatever height the
        // steps above produced.
        if (!this.layoutTable.IsTextBox && tablePosition.VertPositionAbs != WelriTec.VerticalPosition.None && tablePosition.VertPositionEx == 0f && tablePosition.VertRelationTo == WelriTec.VerticalRelation.Page && !(this.layoutTable.OwnerTextBody is WelriTec.TableCell)) {
            bounds.Height = ((LayoutSettings)this.layoutSettings).GetClientBounds().Height;
        }
    }

    /// <summary>
    /// Chooses the reference margins before placement. For a table inside a non-SDT table's cell,
    /// or an in-cell text box in one, the cell's paddings are used. If those are empty the table's
    /// paddings are used, and if both are empty a new Paddings. Reassigning margins does not affect
    /// the caller; it only changes what LayoutTableBounds receives.
    /// </summary>
    private void ApplyCellMargins(WelriTec.Documents.MarginsF margins, ref System.Drawing.RectangleF bounds) {
        // Each Owner level is null-checked before the type test, so a table with fewer ancestors
        // moves on to the next branch instead of failing in the casts.
        if (this.layoutTable.Owner != null && this.layoutTable.Owner.Owner != null && this.layoutTable.Owner.Owner.Owner != null && (this.layoutTable.Owner.Owner.Owner is WelriTec.Table) && !((WelriTec.Table)this.layoutTable.Owner.Owner.Owner).IsSDTTable) {
            WelriTec.TableCell tableCell = (WelriTec.TableCell)this.layoutTable.Owner;
            WelriTec.Table table = (WelriTec.Table)this.layoutTable.Owner.Owner.Owner;
            WelriTec.Formatting.Paddings paddings = (!tableCell.CellFormat.Paddings.IsEmpty) ? tableCell.CellFormat.Paddings : ((!table.TableFormat.Paddings.IsEmpty) ? table.TableFormat.Paddings : new WelriTec.Formatting.Paddings());
            margins = new WelriTec.Documents.MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        else if (this.layoutTable.IsTextBox && this.layoutTable.IsTextBoxInTable && this.layoutTable.TextBoxFormat.IsAllowInCell && this.layoutTable.Owner != null && this.layoutTable.Owner.Owner != null && this.layoutTable.Owner.Owner.Owner != null && this.layoutTable.Owner.Owner.Owner.Owner != null && (this.layoutTable.Owner.Owner.Owner.Owner is WelriTec.Table) && !((WelriTec.Table)this.layoutTable.Owner.Owner.Owner.Owner).IsSDTTable) {
            WelriTec.TableCell tableCell = (WelriTec.TableCell)this.layoutTable.Owner.Owner;
            WelriTec.Table table = (WelriTec.Table)this.layoutTable.Owner.Owner.Owner.Owner;
            WelriTec.Formatting.Paddings paddings = (!tableCell.CellFormat.Paddings.IsEmpty) ? tableCell.CellFormat.Paddings : ((!table.TableFormat.Paddings.IsEmpty) ? table.TableFormat.Paddings : new WelriTec.Formatting.Paddings());
            margins = new WelriTec.Documents.MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
        }
        // Placement runs in every case, with either the caller's margins or the padding-based
        // ones.
        this.LayoutTableBounds(this.layoutTable, margins, ref bounds);
    }

    /// <summary>
    /// Runs the full placement on a copy of bounds (RectangleF is a struct). Returns true when
    /// FloatComparer.Compare ranks the stored TextBoxFormat.Height above the computed height with a
    /// 0.005 tolerance. Placement can still change shared state, such as VertRelationTo for text
    /// boxes in ungrouped shapes.
    /// </summary>
    private bool HasTextBoxHeightChanged(WelriTec.Documents.MarginsF margins, System.Drawing.RectangleF bounds) {
        float height = this.layoutTable.TextBoxFormat.Height;
        this.ApplyCellMargins(margins, ref bounds);
        if (FloatComparer.Compare((double)height, (double)bounds.Height, 0.005) > 0) {
            return true;
        }
        return false;
    }
}
