/*
 * Works out a table's layout width and moves a bounds rectangle to where the table sits
 * horizontally. EnsureTableWidth computes the width once per table and then marks it done. It
 * sends Fixed layouts to ApplyTableLayoutWidth and AutoFit layouts to ComputeTableLayoutWidth.
 * Both start from MeasureTableWidth, which chooses a width from the preferred width type and
 * stores it in table.LayoutWidth, and then share it out among the cells inside a TableLayout2
 * scope. PlaceRectangleHorizontally reads CurrentTable.LayoutWidth, the value those methods store,
 * to shift bounds.X and set bounds.Width.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase
{
    /// <summary>
    /// Changes bounds in place. Text-box tables keep their X and only receive the width. The two
    /// absolute page branches further down assign X outright, so they discard any indent shift made
    /// in the first block.
    /// </summary>
    private void PlaceRectangleHorizontally(ref System.Drawing.RectangleF bounds)
    {
        WelriTec.Formatting.RowFormat format;
        WelriTec.Documents.MarginsF margins;
        float width;
        format = CurrentTable.TableFormat;
        margins = GetSectionMargins();
        width = CurrentTable.LayoutWidth;
        if (!CurrentTable.IsTextBox)
        {
            // float.MinValue means no indent is set, and only left-aligned rows take the indent.
            if (CurrentTable.IndentFromLeft != float.MinValue && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                if (qbr().UseAbsolutePosition)
                {
                    // With absolute positioning, the full indent is added when the table is not at
                    // Left with offset 0. It is also added when the table is in a cell and bounds
                    // are wider than the table. In every other case GetLeftOffset is taken off the
                    // indent.
                    if (format.Positioning.HorizPositionAbs != WelriTec.HorizontalPosition.Left || format.Positioning.HorizPosition != 0f)
                    {
                        bounds.X += CurrentTable.IndentFromLeft;
                    }
                    else if (CurrentTable.OwnerTextBody is WelriTec.TableCell && bounds.Width > width)
                    {
                        bounds.X += CurrentTable.IndentFromLeft;
                    }
                    else
                    {
                        bounds.X += CurrentTable.IndentFromLeft - GetLeftOffset();
                    }
                }
                else
                {
                    // A table nested in a cell of a table that is not a text box gets the raw
                    // indent. Any other table has GetLeftOffset taken off it.
                    WelriTec.TableCell ownerCell = CurrentTable.OwnerTextBody as WelriTec.TableCell;
                    if (ownerCell != null && !ownerCell.OwnerRow.OwnerTable.IsTextBox)
                    {
                        bounds.X += CurrentTable.IndentFromLeft;
                    }
                    else
                    {
                        bounds.X += CurrentTable.IndentFromLeft - GetLeftOffset();
                    }
                }
            }

            // Right-aligned to the page at offset 0 and outside a cell. If width plus right
            // padding fits within the right margin, the table starts at the content's right edge.
            // Otherwise its right edge lands at the margin's outer edge less padding. Example:
            // page width 450, margins 72 and 72, width 100, padding 5: 105 >= 72, so X =
            // 450+72+72-100-5 = 489.
            if (qbr().UseAbsolutePosition
                && format.Positioning.HorizPosition == 0f
                && format.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Right
                && format.Positioning.HorizRelationTo == WelriTec.HorizontalRelation.Page
                && !(CurrentTable.OwnerTextBody is WelriTec.TableCell)
                && margins != null)
            {
                System.Drawing.RectangleF pageBounds = (LayoutContext as SectionLayouter).LastBounds;
                if (width + format.Paddings.Right < margins.Right)
                {
                    bounds.X = pageBounds.Width + margins.Left;
                }
                else
                {
                    bounds.X = pageBounds.Width + margins.Left + margins.Right - width - format.Paddings.Right;
                }
            }
            else if (qbr().UseAbsolutePosition
                && format.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Left
                && format.Positioning.HorizPosition == 0f
                && format.Positioning.HorizRelationTo == WelriTec.HorizontalRelation.Page
                && !(CurrentTable.OwnerTextBody is WelriTec.TableCell)
                && margins != null)
            {
                // Left-aligned to the page at offset 0. If the table, its left padding and the
                // indent fit in the left margin, the table ends just inside it. Example: margin
                // 72, width 40, padding 5, indent 10: 55 < 72, so X = 72-40-5-10 = 17. Otherwise X
                // is the indent alone.
                if (width + format.Paddings.Left + CurrentTable.IndentFromLeft < margins.Left)
                {
                    bounds.X = margins.Left - width - format.Paddings.Left - CurrentTable.IndentFromLeft;
                }
                else
                {
                    bounds.X = CurrentTable.IndentFromLeft;
                }
            }
            else if (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                // Both right edges are rounded to two decimals, so tiny float differences cause no
                // shift. Example: bounds X 10, width 300, so right is 310. Table width 200 with
                // right padding 5 gives contentRight 205, so X moves by 105 to 115.
                float right = (float)System.Math.Round((double)bounds.Right, 2);
                System.Drawing.RectangleF contentBounds = new System.Drawing.RectangleF(bounds.Location, bounds.Size);
                contentBounds.Width = width - format.Paddings.Right;
                float contentRight = (float)System.Math.Round((double)contentBounds.Right, 2);
                if (right != contentRight)
                {
                    bounds.X += right - contentRight;
                }
            }
            else if (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
            {
                // A zero width skips centering. The paddings come from the owner cell first, then
                // from the cell's table, and are empty otherwise.
                if (width > 0)
                {
                    WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
                    WelriTec.TableCell ownerCell = CurrentTable.Owner as WelriTec.TableCell;
                    if (ownerCell != null)
                    {
                        if (!ownerCell.CellFormat.Paddings.IsEmpty)
                        {
                            paddings = ownerCell.CellFormat.Paddings;
                        }
                        else if (!ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                        {
                            paddings = ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings;
                        }
                        else
                        {
                            paddings = new WelriTec.Formatting.Paddings();
                        }
                    }

                    // Equal side paddings, or no owner cell, centre the table in bounds. Example:
                    // bounds width 300 and table 200 add 50. Unequal paddings centre it in the
                    // space left after padding and then offset it by the left padding.
                    if (ownerCell == null || paddings.Right == paddings.Left)
                    {
                        bounds.X += (bounds.Width - width) / 2;
                    }
                    else
                    {
                        bounds.X += (bounds.Width - width - paddings.PaddingWidth) / 2 + paddings.Left;
                    }
                }
            }
        }

        // Every path ends with the width set to the table's layout width, whichever alignment
        // branch ran.
        bounds.Width = width;
        if (bounds.Width == 0f)
        {
            bounds.Width = CurrentTable.LayoutWidth;
        }
    }

    /// <summary>
    /// A null table gives 0. Once IsHasCaculatedCellWidth is set, the stored LayoutWidth is
    /// returned without any new work. A layout type other than Fixed or AutoFit leaves LayoutWidth
    /// as it is but is still marked as computed.
    /// </summary>
    private float EnsureTableWidth(WelriTec.Table table, float clientWidth)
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
                ApplyTableLayoutWidth(table, clientWidth);
                break;
            case WelriTec.LayoutType.AutoFit:
                ComputeTableLayoutWidth(table, clientWidth);
                break;
        }

        // Later calls reuse this width until the flag is cleared elsewhere.
        table.IsHasCaculatedCellWidth = true;
        return table.LayoutWidth;
    }

    /// <summary>
    /// The style is applied before any format value is read. The TableLayout2 scope is disposed
    /// when the using block ends, after the cell widths are laid out.
    /// </summary>
    private float ComputeTableLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new System.NullReferenceException(nameof(table));
        }

        float result;
        using (TableLayout2 scope = new TableLayout2())
        {
            table.ApplyStyle();
            scope.SetLayout(table.TableFormat.LayoutType);
            float tableWidth = MeasureTableWidth(table, clientWidth);
            ComputeCellWidths(table, scope, tableWidth);
            // A left-aligned, non-wrapping table with an indent has RowIndent taken off the client
            // width, so its cells are laid out in the space that remains.
            if (table.IndentFromLeft != 0f
                && !table.TableFormat.WrapTextAround
                && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                clientWidth -= table.TableFormat.RowIndent;
            }

            LayoutCellWidths(table, scope, tableWidth, clientWidth);
            result = table.LayoutWidth;
        }

        return result;
    }

    /// <summary>
    /// The measured width is stored before the cell and row widths are computed. The method returns
    /// whatever LayoutWidth holds after LayoutRowWidths has run.
    /// </summary>
    private float ApplyTableLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new System.NullReferenceException(nameof(table));
        }

        float tableWidth = MeasureTableWidth(table, clientWidth);
        table.LayoutWidth = tableWidth;
        using (TableLayout2 scope = new TableLayout2())
        {
            scope.SetLayout(table.TableFormat.LayoutType);
            ComputeCellWidths(table, scope, tableWidth);
            LayoutRowWidths(table, scope, tableWidth, clientWidth);
        }

        return table.LayoutWidth;
    }

    /// <summary>
    /// Returns the chosen width and also stores it in table.LayoutWidth. availableWidth is the
    /// client width plus the table's own padding. For a nested table, cellPadding comes from the
    /// owner cell, or from its table when the cell shares the table's paddings.
    /// </summary>
    private float MeasureTableWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new System.NullReferenceException(nameof(table));
        }

        float tablePadding = table.TableFormat.Paddings.PaddingWidth;
        float availableWidth = clientWidth + tablePadding;
        float width = 0f;
        float cellPadding = 0f;
        WelriTec.TableCell ownerCell = null;
        if (table.IsInCell)
        {
            ownerCell = table.Owner as WelriTec.TableCell;
            WelriTec.Table ownerTable = ownerCell.OwnerRow.OwnerTable;
            if (ownerCell.CellFormat.SamePaddingsAsTable)
            {
                cellPadding = ownerTable.TableFormat.Paddings.PaddingWidth;
            }
            else
            {
                cellPadding = ownerCell.CellFormat.Paddings.PaddingWidth;
            }
        }

        WelriTec.FtsWidth widthType = table.PreferredTableWidth.GetWidthType();
        switch (widthType)
        {
            case WelriTec.FtsWidth.None:
            case WelriTec.FtsWidth.Auto:
                switch (table.TableFormat.LayoutType)
                {
                    case WelriTec.LayoutType.Fixed:
                        // For a Fixed table, a LayoutWidth that is already positive is kept. This
                        // is why a width stored by an earlier call carries over.
                        if (table.LayoutWidth > 0f)
                        {
                            width = table.LayoutWidth;
                        }
                        else if (table.IsInCell)
                        {
                            width = clientWidth - cellPadding;
                        }
                        else
                        {
                            width = availableWidth;
                        }
                        break;
                    case WelriTec.LayoutType.AutoFit:
                        // An unmerged parent cell with Auto width limits a nested table. Example:
                        // cell 200, padding 10, LayoutWidth 250 gives min(190, 250) = 190.
                        if (table.IsInCell
                            && ownerCell.LayoutWidth > 0f
                            && ownerCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.None
                            && widthType == WelriTec.FtsWidth.Auto)
                        {
                            width = System.Math.Min(ownerCell.LayoutWidth - cellPadding, table.LayoutWidth);
                        }
                        else if (table.LayoutWidth > tablePadding)
                        {
                            if (table.IsInCell || table.IsTextBox)
                            {
                                width = table.LayoutWidth;
                            }
                            else
                            {
                                width = table.LayoutWidth + tablePadding;
                            }
                        }
                        else if (table.IsInCell)
                        {
                            width = clientWidth - cellPadding;
                        }
                        else
                        {
                            width = availableWidth;
                        }

                        // A left-aligned indented table is clipped so that the indent plus its
                        // width stays inside availableWidth. Example: available 500, width 480,
                        // indent 40 gives 460.
                        if (table.IndentFromLeft != 0f
                            && !table.TableFormat.WrapTextAround
                            && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
                            && width + table.IndentFromLeft > availableWidth)
                        {
                            width = availableWidth - table.IndentFromLeft;
                        }
                        break;
                }
                break;
            case WelriTec.FtsWidth.Percentage:
                // Example: client width 500 at 50% gives 250. A nested table then has the cell
                // padding taken off, and any other table has the table padding added.
                float percentWidth = clientWidth * table.PreferredTableWidth.GetWidthValue() / 100f;
                if (table.IsInCell)
                {
                    width = percentWidth - cellPadding;
                }
                else
                {
                    width = percentWidth + tablePadding;
                }
                break;
            case WelriTec.FtsWidth.Point:
                // The stored value is divided by 20, so 2880 becomes 144. A nested table keeps its
                // current LayoutWidth if that is larger.
                float pointWidth = table.PreferredTableWidth.GetWidthValue() / 20f;
                if (table.IsInCell && table.LayoutWidth > pointWidth)
                {
                    width = table.LayoutWidth;
                }
                else
                {
                    width = pointWidth;
                }
                break;
        }

        // AutoFit tables with None or Auto widths are capped at availableWidth unless GrowAuotFit
        // is set. Point and percentage widths may go past it.
        if (!table.IsTextBox
            && table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
            && !table.GrowAuotFit
            && width > availableWidth
            && widthType != WelriTec.FtsWidth.Point
            && widthType != WelriTec.FtsWidth.Percentage)
        {
            width = availableWidth;
        }

        table.LayoutWidth = width;
        return width;
    }
}
