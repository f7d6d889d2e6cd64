/*
 * Shifts a table's bounding rectangle horizontally and computes its column widths.
 * ArrangeCellBounds moves bounds.X according to the row alignment, the left indent, the owning
 * cell's paddings or relative positioning, and then forces the width to the table's layout width.
 * The width routines share one pattern: create a LayoutContext2, set its layout type from the
 * table format, compute a table width with CalculateTableWidth, run CalculateRowLayout, and then
 * distribute the cell widths, disposing the context in a finally block. ResolveTableWidth runs
 * fixed or autofit layout once per table and records this with a flag on the table.
 */
using System;

internal class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Changes bounds in place. Text box tables skip every horizontal shift, and then, like all
    /// other tables, get their width set to LayoutWidth.
    /// </summary>
    private void ArrangeCellBounds(ref System.Drawing.RectangleF bounds)
    {
        WelriTec.Formatting.Paddings paddings = default;
        WelriTec.Formatting.RowFormat format = LayoutTable.TableFormat;
        WelriTec.Documents.MarginsF margins = GetDefaultMargins();
        float width = LayoutTable.LayoutWidth;

        if (!LayoutTable.IsTextBox)
        {
            //Left Aligment
            if (LayoutTable.IndentFromLeft != float.MinValue
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
                && !GetItemState().UseAbsolutePosition)
            {
                // A table outside any cell, or inside a cell of a text box table, has
                // GetTotalSize() taken off its indent. A table nested in an ordinary cell uses the
                // raw indent.
                if (!(LayoutTable.OwnerTextBody is WelriTec.TableCell)
                    || ((WelriTec.TableCell)LayoutTable.OwnerTextBody).OwnerRow.OwnerTable.IsTextBox)
                {
                    bounds.X += LayoutTable.IndentFromLeft - GetTotalSize();
                }
                else
                {
                    bounds.X += LayoutTable.IndentFromLeft;
                }
            }

            if (!GetItemState().UseAbsolutePosition
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                // Both right edges are rounded to two decimals so tiny float differences do not
                // cause a shift. Example: X 10 and width 400 give right 410; LayoutWidth 450 and
                // right padding 5 give paddedRight 455, so X moves by -45.
                float right = (float)Math.Round(bounds.Right, 2);
                System.Drawing.RectangleF paddedBounds = new System.Drawing.RectangleF(bounds.Location, bounds.Size);
                paddedBounds.Width = width - format.Paddings.Right;
                float paddedRight = (float)Math.Round(paddedBounds.Right, 2);
                if (right > paddedRight)
                {
                    // When the current right edge is past the padded one, the shift also adds both
                    // format paddings.
                    bounds.X += right - paddedRight + format.Paddings.Left + format.Paddings.Right;
                }
                else if (right != paddedRight)
                {
                    bounds.X += right - paddedRight;
                }
            }
            else if (!GetItemState().UseAbsolutePosition
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
            {
                //Centre Aligment
                if (width > 0)
                {
                    // Padding is taken from the owner cell first, then from that cell's table, and
                    // is otherwise empty. A table whose owner is not a cell keeps empty paddings.
                    paddings = new WelriTec.Formatting.Paddings();
                    if (LayoutTable.Owner is WelriTec.TableCell)
                    {
                        WelriTec.TableCell ownerCell = (WelriTec.TableCell)LayoutTable.Owner;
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

                    if (LayoutTable.Owner is WelriTec.TableCell && paddings.Right != paddings.Left)
                    {
                        // Uneven cell paddings centre the table inside the padded area, offset by
                        // the left padding.
                        bounds.X += (bounds.Width - width - paddings.PaddingWidth) / 2 + paddings.Left;
                    }
                    else if ((LayoutTable.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Auto
                            || LayoutTable.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.None)
                        && format.LayoutType == WelriTec.LayoutType.AutoFit
                        && FloatComparer.Compare(bounds.Width, width - format.Paddings.Left - format.Paddings.Right, 0.5f) > 0)
                    {
                        // Autofit tables with an auto or unset preferred width, whose bounds
                        // exceed the width minus the format paddings (compared with a 0.5
                        // tolerance argument), add both paddings back before halving.
                        bounds.X += (bounds.Width - width + format.Paddings.Left + format.Paddings.Right) / 2;
                    }
                    else
                    {
                        // Plain centring, for example bounds width 500 and layout width 400 move X
                        // by 50.
                        bounds.X += (bounds.Width - width) / 2;
                    }
                }
            }
            //Check if the Table is in Absolute Position
            else if (GetItemState().UseAbsolutePosition && LayoutTable.LayoutState.HasRelativePosition())
            {
                // For absolutely positioned tables with a relative position, the bounds start
                // again from ClientArea before the relative offset is applied with the default
                // margins.
                bounds = ClientArea;
                ApplyTableRelativePosition(LayoutTable, margins, ref bounds);
            }
        }

        bounds.Width = width;

        if (bounds.Width == 0)
        {
            bounds.Width = LayoutTable.LayoutWidth;
        }
    }

    internal System.Collections.ArrayList GetCellWidthsTwips(WelriTec.Table table, float availableWidth)
    {
        System.Collections.ArrayList widths = new System.Collections.ArrayList();
        // A null table yields an empty list, and no context is created.
        if (table == null) return widths;
        var context = new LayoutContext2();

        try
        {
            table.ApplyStyle();
            context.SetLayoutType(table.TableFormat.LayoutType);
            var tableWidth = CalculateTableWidth(table, availableWidth);
            CalculateRowLayout(table, context, tableWidth);

            // Left-aligned, indented, non-wrapping tables lose RowIndent from the available width
            // before the cell widths are distributed.
            if (table.IndentFromLeft != 0.0F && !table.TableFormat.WrapTextAround && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                availableWidth -= table.TableFormat.RowIndent;
            }

            ApplyCellWidths(table, context, tableWidth, availableWidth);

            foreach (CellWidthInfo info in context.GetCellWidths())
            {
                // Converts points to twips (20 per point) and truncates: 72.5 gives 1450, and
                // 10.04 gives 200.
                widths.Add((int)(info.GetWidth() * 20F));
            }
        }
        finally
        {
            if ((context != null))
            {
                ((System.IDisposable)context).Dispose();
            }
        }

        return widths;
    }

    internal float ResolveTableWidth(WelriTec.Table table, float availableWidth)
    {
        if (table == null)
        {
            return 0.0F;
        }

        // Once the flag is set, later calls return the stored width whatever availableWidth is
        // passed.
        if (table.IsHasCaculatedCellWidth)
        {
            return table.LayoutWidth;
        }

        WelriTec.LayoutType layoutType = table.TableFormat.LayoutType;
        switch (layoutType)
        {
            case WelriTec.LayoutType.Fixed:
                ApplyFixedLayout(table, availableWidth);
                break;
            case WelriTec.LayoutType.AutoFit:
                ApplyAutoFitLayout(table, availableWidth);
                break;
        }

        // The flag is set even when the layout type matches neither case, so no layout is
        // attempted again.
        table.IsHasCaculatedCellWidth = true;

        return table.LayoutWidth;
    }

    /// <summary>
    /// Autofit layout lets the table grow to the widest content width the context reports, as long
    /// as it fits.
    /// </summary>
    private float ApplyAutoFitLayout(WelriTec.Table table, float availableWidth)
    {
        if (table == null) throw new System.NullReferenceException();

        var context = new LayoutContext2();
        float layoutWidth;

        try
        {
            table.ApplyStyle();
            context.SetLayoutType(table.TableFormat.LayoutType);
            layoutWidth = CalculateTableWidth(table, availableWidth);
            CalculateRowLayout(table, context, layoutWidth);

            if (table.IndentFromLeft != 0.0F && !table.TableFormat.WrapTextAround && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                availableWidth -= table.TableFormat.RowIndent;
            }

            float maximumWidth = context.GetMaximumWidth();

            // Example: computed 300, maximum 350 and available 400 expand the table to 350. With
            // 340 available it stays at 300.
            if (layoutWidth < maximumWidth && maximumWidth <= availableWidth)
            {
                if (table.LayoutState != null)
                {
                    table.LayoutState.SetWidthExpanded(true);
                }

                layoutWidth = maximumWidth;
                table.LayoutWidth = layoutWidth;
            }

            // Receives the possibly expanded width, so the cells are spread over the final table
            // width.
            ApplyCellWidths(table, context, layoutWidth, availableWidth);

            return table.LayoutWidth;
        }
        finally
        {
            if ((context != null))
            {
                ((System.IDisposable)context).Dispose();
            }
        }
    }

    /// <summary>
    /// Fixed layout stores the computed width on the table before rows are laid out. Unlike the
    /// other routines, it does not call ApplyStyle first.
    /// </summary>
    private float ApplyFixedLayout(WelriTec.Table table, float availableWidth)
    {
        if (table == null) throw new System.NullReferenceException();

        float tableWidth = CalculateTableWidth(table, availableWidth);
        table.LayoutWidth = tableWidth;
        var context = new LayoutContext2();
        try
        {
            context.SetLayoutType(table.TableFormat.LayoutType);
            CalculateRowLayout(table, context, tableWidth);
            // Columns are laid out against the fixed width, with availableWidth passed without any
            // indent deduction.
            LayoutTableColumns(table, context, tableWidth, availableWidth);
        }
        finally
        {
            if ((context != null))
            {
                ((System.IDisposable)context).Dispose();
            }
        }
        return table.LayoutWidth;
    }
}
