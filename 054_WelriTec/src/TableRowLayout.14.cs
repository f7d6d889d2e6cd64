internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Moves rect sideways to match the row's alignment (left indent, right or center), but only
    /// when the grid is not a text box. It then always sets rect's width to the grid layout width
    /// read on entry, so the alignment steps change only X.
    /// </summary>
    private void AlignRectangleToCell(ref System.Drawing.RectangleF rect)
    {
        WelriTec.Formatting.RowFormat format = this.grid.TableFormat;
        WelriTec.Documents.MarginsF margins = this.GetTextBoxMargins();
        float width = this.grid.LayoutWidth;

        if (!this.grid.IsTextBox)
        {
            // A left indent applies only when IndentFromLeft differs from float.MinValue, the row
            // is left-aligned and absolute positioning is off.
            if (this.grid.IndentFromLeft != float.MinValue
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
                && !this.Renderer().UseAbsolutePosition)
            {
                WelriTec.TableCell ownerCell = this.grid.OwnerTextBody as WelriTec.TableCell;
                // Inside a cell of a table that is not a text box, the full indent is added.
                // Otherwise, at compatibility version 14 or lower, CellSpan() is subtracted from
                // the indent first.
                if (ownerCell != null && !ownerCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    rect.X += this.grid.IndentFromLeft;
                }
                else if (this.grid.IsTextBox || this.grid.Document.Settings.GetCompatibilityVersion() <= 14)
                {
                    rect.X += this.grid.IndentFromLeft - this.CellSpan();
                }
                else
                {
                    rect.X += this.grid.IndentFromLeft;
                }
            }

            if (!this.Renderer().UseAbsolutePosition
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
            {
                // Both right edges are rounded to two decimals so tiny float differences cause no
                // shift. Example: X 10, width 300, layout width 200, right padding 5 gives d 310
                // and p 205. Since d > p, rect moves right by 105 plus both paddings. If d < p,
                // rect moves left by the difference.
                float d = (float) System.Math.Round(rect.Right, 2);
                System.Drawing.RectangleF e = new System.Drawing.RectangleF(rect.Location, rect.Size);
                e.Width = width - format.Paddings.Right;
                float p = (float) System.Math.Round(e.Right, 2);
                if (d > p)
                {
                    rect.X += d - p + format.Paddings.Left + format.Paddings.Right;
                }
                else if (d != p)
                {
                    rect.X += d - p;
                }
            }
            else if (!this.Renderer().UseAbsolutePosition
                && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
            {
                // Centering is skipped when the layout width is zero or negative.
                if (width > 0f)
                {
                    WelriTec.Formatting.Paddings s = new WelriTec.Formatting.Paddings();
                    // Paddings come from the owning cell if set, else from its table, else stay
                    // empty. When the owner is not a cell they stay a new default instance.
                    WelriTec.TableCell cell = this.grid.Owner as WelriTec.TableCell;
                    if (cell != null)
                    {
                        if (!cell.CellFormat.Paddings.IsEmpty)
                        {
                            s = cell.CellFormat.Paddings;
                        }
                        else if (!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                        {
                            s = cell.OwnerRow.OwnerTable.TableFormat.Paddings;
                        }
                        else
                        {
                            s = new WelriTec.Formatting.Paddings();
                        }
                    }

                    if (this.grid.Owner is WelriTec.TableCell && s.Right != s.Left)
                    {
                        // With unequal left and right paddings, the total padding is included
                        // before halving, and then the left padding is added as an offset.
                        rect.X += (rect.Width - width - s.PaddingWidth) / 2.0f + s.Left;
                    }
                    else if ((this.grid.PreferredTableWidth.GetWidthType() == ImageKind.Auto
                            || this.grid.PreferredTableWidth.GetWidthType() == ImageKind.None)
                        && format.LayoutType == WelriTec.LayoutType.AutoFit
                        && FloatComparer.Compare(rect.Width, width - format.Paddings.Left - format.Paddings.Right, 0.5f) > 0)
                    {
                        rect.X += (rect.Width - width + format.Paddings.Left + format.Paddings.Right) / 2.0f;
                    }
                    else
                    {
                        // Plain centering. A rect 300 wide with width 200 shifts by 50.
                        rect.X += (rect.Width - width) / 2.0f;
                    }
                }
            }
            else if (this.Renderer().UseAbsolutePosition && this.grid.layoutState.IsWidthExpanded())
            {
                // With absolute positioning and an expanded width, rect is replaced by the clip
                // bounds and then adjusted by ComputeTextBoxBounds using the margins read on
                // entry.
                rect = this.clipBounds;
                this.ComputeTextBoxBounds(this.grid, margins, ref rect);
            }
        }

        rect.Width = width;
        // If the captured width is zero, the LayoutWidth property is read again.
        if (rect.Width == 0f)
        {
            rect.Width = this.grid.LayoutWidth;
        }
    }

    /// <summary>
    /// Returns one integer per column: each column's position times 20, truncated toward zero. A
    /// null table gives an empty list. The steps match ComputeAutoFitWidth, except that the
    /// preferred width is never widened to the columns' total.
    /// </summary>
    internal System.Collections.ArrayList CollectRowPositions(WelriTec.Table table, float availableWidth)
    {
        System.Collections.ArrayList positions = new System.Collections.ArrayList();
        if (table == null)
        {
            return positions;
        }

        ColumnTracker tracker = new ColumnTracker();
        try
        {
            // ApplyStyle runs before TableFormat is read, so the layout type and alignment reflect
            // the applied style.
            table.ApplyStyle();
            tracker.SetLayoutType(table.TableFormat.LayoutType);
            float width = this.GetPreferredWidth(table, availableWidth);
            this.BuildColumns(table, tracker, width);
            if (table.IndentFromLeft != 0f
                && !table.TableFormat.WrapTextAround
                && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                // Left-aligned, indented tables without text wrapping lose their row indent from
                // the width available to columns.
                availableWidth -= table.TableFormat.RowIndent;
            }
            this.DistributeColumns(table, tracker, width, availableWidth);
            foreach (CellLayoutItem item in tracker.GetColumns())
            {
                positions.Add((int) (item.GetPosition() * 20f));
            }
            return positions;
        }
        finally
        {
            // The tracker is disposed even if building or distributing columns throws.
            if (tracker != null)
            {
                ((System.IDisposable) tracker).Dispose();
            }
        }
    }

    /// <summary>
    /// Computes the table width once. After that, the IsHasCaculatedCellWidth flag makes later
    /// calls return the stored LayoutWidth. The flag is set for every layout type, even one with no
    /// matching case. The result is always read back from table.LayoutWidth, not from the Compute
    /// methods' return values.
    /// </summary>
    internal float ResolveTableWidth(WelriTec.Table table, float availableWidth)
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
                this.ComputeFixedWidth(table, availableWidth);
                break;
            case WelriTec.LayoutType.AutoFit:
                this.ComputeAutoFitWidth(table, availableWidth);
                break;
        }

        table.IsHasCaculatedCellWidth = true;
        return table.LayoutWidth;
    }

    /// <summary>
    /// Throws NullReferenceException on a null table instead of returning.
    /// </summary>
    private float ComputeAutoFitWidth(WelriTec.Table table, float availableWidth)
    {
        if (table == null)
        {
            throw new System.NullReferenceException();
        }

        ColumnTracker tracker = new ColumnTracker();
        try
        {
            table.ApplyStyle();
            tracker.SetLayoutType(table.TableFormat.LayoutType);
            float width = this.GetPreferredWidth(table, availableWidth);
            this.BuildColumns(table, tracker, width);
            if (table.IndentFromLeft != 0f
                && !table.TableFormat.WrapTextAround
                && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                availableWidth -= table.TableFormat.RowIndent;
            }

            float totalWidth = tracker.GetTotalWidth();
            // Widens to the columns' total only if it exceeds the preferred width and still fits.
            // Example: preferred 300, total 350, available 400 gives width 350, and the table is
            // marked as expanded. A total of 450 keeps 300.
            if (width < totalWidth && totalWidth <= availableWidth)
            {
                if (table.layoutState != null)
                {
                    table.layoutState.SetWidthExpanded(true);
                }
                width = totalWidth;
                table.LayoutWidth = width;
            }

            this.DistributeColumns(table, tracker, width, availableWidth);
            return table.LayoutWidth;
        }
        finally
        {
            if (tracker != null)
            {
                ((System.IDisposable) tracker).Dispose();
            }
        }
    }

    /// <summary>
    /// Fixed layout stores the preferred width before building columns. It skips ApplyStyle and the
    /// indent reduction, and distributes columns against the full available width.
    /// </summary>
    private float ComputeFixedWidth(WelriTec.Table table, float availableWidth)
    {
        if (table == null)
        {
            throw new System.NullReferenceException();
        }

        float width = this.GetPreferredWidth(table, availableWidth);
        table.LayoutWidth = width;
        ColumnTracker tracker = new ColumnTracker();
        try
        {
            tracker.SetLayoutType(table.TableFormat.LayoutType);
            this.BuildColumns(table, tracker, width);
            this.DistributeColumns(table, tracker, width, availableWidth);
        }
        finally
        {
            if (tracker != null)
            {
                ((System.IDisposable) tracker).Dispose();
            }
        }
        return table.LayoutWidth;
    }
}
