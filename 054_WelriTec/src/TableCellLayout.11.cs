/*
 * Computes a table's layout width and then places the table's rectangle horizontally inside its
 * layout area. ResolveTableWidth is the width entry point: it returns a cached width once a table
 * is flagged as calculated, and otherwise sends Fixed tables to UpdateLayoutWidth and AutoFit
 * tables to PrepareTableLayout. Both of those call ComputePreferredWidth, lay out cells through a
 * TableLayout2, and then apply widths. table.LayoutWidth is shared state, read as a prior value
 * and overwritten as the result. PositionTableRect then shifts bounds.X for indent, absolute
 * positioning and alignment, and finally sets the width.
 */
using System;

internal partial class TableCellLayout : LayoutBase
{
    /// <summary>
    /// Adjusts bounds in place. Tables that are text boxes keep their X and only get their width
    /// set. Otherwise the indent is applied first, and then one of four branches may add to X or
    /// replace it.
    /// </summary>
    private void PositionTableRect(ref System.Drawing.RectangleF bounds)
    {
        WelriTec.Formatting.RowFormat tableFormat = CurrentTable.TableFormat;
        WelriTec.Documents.MarginsF marginsF = GetSectionMargins();
        float layoutWidth = CurrentTable.LayoutWidth;
        if (!CurrentTable.IsTextBox)
        {
            // A value of float.MinValue in IndentFromLeft means no indent, and only left-aligned
            // tables receive an indent.
            if ((CurrentTable.IndentFromLeft != float.MinValue) && (tableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left))
            {
                if (!GetPositionOptions().UseAbsolutePosition)
                {
                    // A table nested in a cell of an ordinary table takes the full indent, while
                    // every other non-absolute case subtracts the indent correction.
                    if ((CurrentTable.OwnerTextBody is WelriTec.TableCell) && !(CurrentTable.OwnerTextBody as WelriTec.TableCell).OwnerRow.OwnerTable.IsTextBox)
                    {
                        bounds.X += CurrentTable.IndentFromLeft;
                    }
                    else
                    {
                        bounds.X += CurrentTable.IndentFromLeft - GetIndentCorrection();
                    }
                }
                else if ((CurrentTable.TableFormat.Positioning.HorizPositionAbs != WelriTec.HorizontalPosition.Left)
                    || (CurrentTable.TableFormat.Positioning.HorizPosition != 0f)
                    || ((CurrentTable.OwnerTextBody is WelriTec.TableCell) && (bounds.Width > layoutWidth)))
                {
                    // With absolute positioning, the full indent is kept when the table is not
                    // anchored at left with zero offset, or when it is nested and wider than its
                    // layout width.
                    bounds.X += CurrentTable.IndentFromLeft;
                }
                else
                {
                    bounds.X += CurrentTable.IndentFromLeft - GetIndentCorrection();
                }
            }

            // Right-anchored at zero offset relative to the page, X is replaced rather than
            // shifted. For example, with last bounds width 400, margins 72 and 72, layout width 50
            // and right padding 5, the sum 55 is less than 72, so X becomes 472.
            if (GetPositionOptions().UseAbsolutePosition
                && (CurrentTable.TableFormat.Positioning.HorizPosition == 0f)
                && (CurrentTable.TableFormat.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Right)
                && (CurrentTable.TableFormat.Positioning.HorizRelationTo == WelriTec.HorizontalRelation.Page)
                && !(CurrentTable.OwnerTextBody is WelriTec.TableCell)
                && (marginsF != null))
            {
                if ((layoutWidth + tableFormat.Paddings.Right) < marginsF.Right)
                {
                    bounds.X = (Layouter as SectionLayouter).LastBounds().Width + marginsF.Left;
                }
                else
                {
                    // When the table does not fit in the right margin, it is pulled back by its
                    // width plus padding. For example, with layout width 500 this gives 400 + 72 +
                    // 72 − 500 − 5 = 39.
                    bounds.X = (Layouter as SectionLayouter).LastBounds().Width + marginsF.Left + marginsF.Right - layoutWidth - tableFormat.Paddings.Right;
                }
            }
            else if (GetPositionOptions().UseAbsolutePosition
                && (CurrentTable.TableFormat.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Left)
                && (CurrentTable.TableFormat.Positioning.HorizPosition == 0f)
                && (CurrentTable.TableFormat.Positioning.HorizRelationTo == WelriTec.HorizontalRelation.Page)
                && !(CurrentTable.OwnerTextBody is WelriTec.TableCell)
                && (marginsF != null))
            {
                // Left-anchored case: a table that fits inside the left margin sits there. For
                // example, with margin 72, width 40, padding 5 and indent 10, X = 72 − 40 − 5 − 10
                // = 17. Otherwise X becomes just the indent.
                if ((layoutWidth + tableFormat.Paddings.Left + CurrentTable.IndentFromLeft) < marginsF.Left)
                {
                    bounds.X = marginsF.Left - layoutWidth - tableFormat.Paddings.Left - CurrentTable.IndentFromLeft;
                }
                else
                {
                    bounds.X = CurrentTable.IndentFromLeft;
                }
            }
            else if (tableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                // Both right edges are rounded to two decimals, so tiny float differences cause no
                // shift. For example, with X 10, width 300, layout width 250 and right padding 5,
                // the edges are 310 and 255, and X moves by 55 to 65.
                float right = (float) Math.Round((double) bounds.Right, 2);
                System.Drawing.RectangleF tableRect = new System.Drawing.RectangleF(bounds.Location, bounds.Size) {
                    Width = layoutWidth - tableFormat.Paddings.Right
                };
                float tableRight = (float) Math.Round((double) tableRect.Right, 2);
                if (right != tableRight)
                {
                    bounds.X += right - tableRight;
                }
            }
            else if ((tableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center) && (layoutWidth > 0f))
            {
                // For a table nested in a cell, the cell's paddings are used first, then the
                // owning table's paddings, and otherwise empty paddings.
                WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
                if (CurrentTable.Owner is WelriTec.TableCell)
                {
                    WelriTec.TableCell cell = CurrentTable.Owner as WelriTec.TableCell;
                    if (!cell.CellFormat.Paddings.IsEmpty)
                    {
                        paddings = cell.CellFormat.Paddings;
                    }
                    else if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                    {
                        paddings = cell.OwnerRow.OwnerTable.TableFormat.Paddings;
                    }
                    else
                    {
                        paddings = new WelriTec.Formatting.Paddings();
                    }
                }

                // Unequal left and right paddings centre the table in the padded space and offset
                // it by the left padding. With equal paddings, for example bounds width 300 and
                // layout width 200, X moves by 50.
                if ((CurrentTable.Owner is WelriTec.TableCell) && (paddings.Right != paddings.Left))
                {
                    bounds.X += ((bounds.Width - layoutWidth) - paddings.PaddingWidth) / 2f + paddings.Left;
                }
                else
                {
                    bounds.X += (bounds.Width - layoutWidth) / 2f;
                }
            }
        }

        // Every path, text boxes included, ends with the rectangle taking the layout width.
        bounds.Width = layoutWidth;
        if (bounds.Width == 0f)
        {
            bounds.Width = CurrentTable.LayoutWidth;
        }
    }

    /// <summary>
    /// A null table yields 0. Layout types other than Fixed and AutoFit leave LayoutWidth as it is,
    /// but the table is still marked as calculated.
    /// </summary>
    private float ResolveTableWidth(WelriTec.Table table, float width)
    {
        if (table == null)
        {
            return 0f;
        }
        if (table.IsHasCaculatedCellWidth)
        {
            return table.LayoutWidth;
        }
        switch (table.TableFormat.LayoutType)
        {
            case WelriTec.LayoutType.Fixed:
                UpdateLayoutWidth(table, width);
                break;

            case WelriTec.LayoutType.AutoFit:
                PrepareTableLayout(table, width);
                break;
        }
        // Setting the flag after the work means later calls return the stored width without laying
        // out again.
        table.IsHasCaculatedCellWidth = true;
        return table.LayoutWidth;
    }

    /// <summary>
    /// Resets the table's layout state before any measuring. The preferred width is computed before
    /// cells are laid out. For an indented, left-aligned, non-wrapping table, the width passed on
    /// to column sizing is reduced by RowIndent, while the preferred width keeps its own indent
    /// handling.
    /// </summary>
    private float PrepareTableLayout(WelriTec.Table table, float width)
    {
        if (table == null)
        {
            throw new NullReferenceException();
        }
        // The layout helper is disposed when the block ends, so any widths must be applied inside
        // it.
        using (TableLayout2 layout = new TableLayout2())
        {
            table.ResetLayoutState();
            layout.SetLayout(table.TableFormat.LayoutType);
            float preferredWidth = ComputePreferredWidth(table, width);
            LayoutTableCells(table, layout, preferredWidth);
            if ((table.IndentFromLeft != 0f) && !table.TableFormat.WrapTextAround && (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left))
            {
                width -= table.TableFormat.RowIndent;
            }
            ApplyColumnWidths(table, layout, preferredWidth, width);
            return table.LayoutWidth;
        }
    }

    /// <summary>
    /// Fixed layout skips ResetLayoutState and the indent reduction, and applies cell widths rather
    /// than column widths.
    /// </summary>
    private float UpdateLayoutWidth(WelriTec.Table table, float width)
    {
        if (table == null)
        {
            throw new NullReferenceException();
        }
        // Assigning LayoutWidth here means ApplyCellWidths starts from the preferred width.
        // ComputePreferredWidth has already stored the same value.
        float preferredWidth = ComputePreferredWidth(table, width);
        table.LayoutWidth = preferredWidth;
        using (TableLayout2 layout = new TableLayout2())
        {
            layout.SetLayout(table.TableFormat.LayoutType);
            LayoutTableCells(table, layout, preferredWidth);
            ApplyCellWidths(table, layout, preferredWidth, width);
        }
        return table.LayoutWidth;
    }

    /// <summary>
    /// availableWidth is the given width plus the table's own paddings. For nested tables,
    /// cellPadding comes from the owner table when the cell shares its paddings, and from the cell
    /// otherwise.
    /// </summary>
    private float ComputePreferredWidth(WelriTec.Table table, float width)
    {
        if (table == null)
        {
            throw new NullReferenceException();
        }
        float paddingWidth = table.TableFormat.Paddings.PaddingWidth;
        float availableWidth = width + paddingWidth;
        float result = 0f;
        float cellPadding = 0f;
        if (table.IsInCell)
        {
            WelriTec.TableCell owner = table.Owner as WelriTec.TableCell;
            WelriTec.Table ownerTable = owner.OwnerRow.OwnerTable;
            cellPadding = owner.CellFormat.SamePaddingsAsTable ? ownerTable.TableFormat.Paddings.PaddingWidth : owner.CellFormat.Paddings.PaddingWidth;
        }
        switch (table.PreferredTableWidth.GetWidthType())
        {
            case WelriTec.FtsWidth.None:
            case WelriTec.FtsWidth.Auto:
            {
                switch (table.TableFormat.LayoutType)
                {
                    case WelriTec.LayoutType.Fixed:
                        // Fixed layout keeps an existing positive width. Otherwise it takes the
                        // given width less cell padding when nested, or availableWidth at top
                        // level.
                        if (table.LayoutWidth > 0f)
                        {
                            result = table.LayoutWidth;
                        }
                        else if (table.IsInCell)
                        {
                            result = width - cellPadding;
                        }
                        else
                        {
                            result = availableWidth;
                        }
                        break;

                    case WelriTec.LayoutType.AutoFit:
                        // An Auto-width table in an unmerged, already-sized cell is capped by that
                        // cell. For example, with cell 200, padding 10 and LayoutWidth 250, the
                        // result is 190.
                        if (table.IsInCell
                            && ((table.Owner as WelriTec.TableCell).LayoutWidth > 0f)
                            && ((table.Owner as WelriTec.TableCell).CellFormat.HorizontalMerge == WelriTec.CellMerge.None)
                            && (table.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Auto))
                        {
                            result = Math.Min((table.Owner as WelriTec.TableCell).LayoutWidth - cellPadding, table.LayoutWidth);
                        }
                        else if (table.LayoutWidth > paddingWidth)
                        {
                            // A prior width larger than the padding is reused, and only top-level
                            // tables that are not text boxes add their padding to it.
                            result = (table.IsInCell || table.IsTextBox) ? table.LayoutWidth : (table.LayoutWidth + paddingWidth);
                        }
                        else
                        {
                            result = table.IsInCell ? (width - cellPadding) : availableWidth;
                        }
                        // An indented left table must not overflow. For example, with available
                        // 500, indent 30 and result 480, the sum 510 exceeds 500, so the result
                        // becomes 470.
                        if ((table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit)
                            && (table.IndentFromLeft != 0f)
                            && !table.TableFormat.WrapTextAround
                            && (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
                            && ((result + table.IndentFromLeft) > availableWidth))
                        {
                            result = availableWidth - table.IndentFromLeft;
                        }
                        break;
                }
                break;
            }
            case WelriTec.FtsWidth.Percentage:
            {
                // The percentage applies to the given width. For example, 50% of 400 is 200, which
                // becomes 190 nested with cell padding 10, or 210 at top level with padding 10.
                float percentWidth = width * table.PreferredTableWidth.GetWidthValue() / 100f;
                result = table.IsInCell ? (percentWidth - cellPadding) : (percentWidth + paddingWidth);
                break;
            }
            case WelriTec.FtsWidth.Point:
            {
                // The stored value is divided by 20, so 2880 gives 144. A nested table keeps a
                // larger existing LayoutWidth.
                float pointWidth = table.PreferredTableWidth.GetWidthValue() / 20f;
                result = (table.IsInCell && (table.LayoutWidth > pointWidth)) ? table.LayoutWidth : pointWidth;
                break;
            }
        }
        // The final clamp to availableWidth applies only to AutoFit tables that are not text
        // boxes, not marked GrowAuotFit, and whose width type is None or Auto.
        if (!table.IsTextBox
            && (table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit)
            && !table.GrowAuotFit
            && (result > availableWidth)
            && (table.PreferredTableWidth.GetWidthType() != WelriTec.FtsWidth.Point)
            && (table.PreferredTableWidth.GetWidthType() != WelriTec.FtsWidth.Percentage))
        {
            result = availableWidth;
        }
        // The result is stored so that ResolveTableWidth and PositionTableRect read it through
        // LayoutWidth.
        table.LayoutWidth = result;
        return result;
    }
}
