/*
 * Positions a table row horizontally and works out table and column widths. ApplyRowAlignment
 * shifts the clip rectangle by the left indent, by right or center alignment, or replaces it
 * through absolute positioning, then resets its width to the table's layout width.
 * CalculateTableWidth caches its result through the table's IsHasCaculatedCellWidth flag and sends
 * fixed tables to LayoutTableWidth and auto-fit tables to ComputeAutoFitWidth. The width paths and
 * GetGridColumnWidths each fill a disposable CellGrid by measuring the table, then lay it out
 * against that grid.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Text-box tables skip every shift and only get their width reset at the end.
    /// </summary>
    private void ApplyRowAlignment(ref RectangleF clipBounds)
    {
        RowFormat rowdFormat = OwnerTable.TableFormat;
        MarginsF pageMargin = GetPageMargin();
        //Gets layout width.
        float layoutWidth = OwnerTable.LayoutWidth;
        if (!OwnerTable.IsTextBox)
        {
            bool absolutePosition = GetTablePosition().UseAbsolutePosition;

            #region Indent the row
            // The indent is applied only when IndentFromLeft is not float.MinValue, the row is
            // left aligned and the table is not absolutely positioned.
            if (OwnerTable.IndentFromLeft != float.MinValue
                && rowdFormat.HorizontalAlignment == RowAlignment.Left
                && !absolutePosition)
            {
                TableCell ownerTextBodyCell = OwnerTable.OwnerTextBody as TableCell;
                // Outside a cell, or in a cell of a text-box table, with compatibility mode 14 or
                // lower, the paragraph's left indent is taken off: indent 10 and paragraph indent
                // 4 move X by 6.
                if ((ownerTextBodyCell == null || ownerTextBodyCell.OwnerRow.OwnerTable.IsTextBox)
                    && OwnerTable.Document.Settings.GetCompatibilityMode() <= 14)
                {
                    clipBounds.X += OwnerTable.IndentFromLeft - Helper_TableLayout_GetParagraphIndentOnLeft();
                }
                else
                {
                    clipBounds.X += OwnerTable.IndentFromLeft;
                }
            }
            #endregion

            #region Align the row
            if (!absolutePosition && rowdFormat.HorizontalAlignment == RowAlignment.Right)
            {
                // Both right edges are rounded to two decimals so tiny float differences cause no
                // shift. With X 0, width 500, layout width 400 and right padding 5, the target
                // right is 395, so X grows by 105 plus both paddings; a smaller clip edge moves X
                // left instead.
                float clipBoundsRight = (float)Math.Round(clipBounds.Right, 2);
                RectangleF newClipBounds = new RectangleF(clipBounds.Location, clipBounds.Size);
                newClipBounds.Width = layoutWidth - rowdFormat.Paddings.Right;
                float right = (float)Math.Round(newClipBounds.Right, 2);
                if (clipBoundsRight > right)
                    clipBounds.X += clipBoundsRight - right + rowdFormat.Paddings.Left + rowdFormat.Paddings.Right;
                else if (clipBoundsRight != right)
                    clipBounds.X += clipBoundsRight - right;
            }
            else if (!absolutePosition && rowdFormat.HorizontalAlignment == RowAlignment.Center)
            {
                // A zero or negative layout width leaves the row uncentered.
                if (layoutWidth > 0f)
                {
                    Paddings cellPaddings = new Paddings();
                    TableCell ownerCell = OwnerTable.Owner as TableCell;
                    if (ownerCell != null)
                    {
                        // Paddings come from the owner cell first, then from that cell's table,
                        // else stay empty.
                        if (!ownerCell.CellFormat.Paddings.IsEmpty)
                            cellPaddings = ownerCell.CellFormat.Paddings;
                        else if (!ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
                            cellPaddings = ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings;
                        else
                            cellPaddings = new Paddings();
                    }
                    // Unequal left and right paddings center the row in the space left after the
                    // paddings, then offset it by the left padding.
                    if (ownerCell != null && cellPaddings.Right != cellPaddings.Left)
                    {
                        clipBounds.X += (clipBounds.Width - layoutWidth - cellPaddings.PaddingWidth) / 2f + cellPaddings.Left;
                    }
                    else
                    {
                        WidthType2 widthType = OwnerTable.PreferredTableWidth.GetWidthType();
                        // Auto or unset preferred widths on auto-fit rows whose clip is wider than
                        // the padded layout width, by more than the 0.5 tolerance, add both
                        // paddings back before halving.
                        if ((widthType == WidthType2.Auto || widthType == WidthType2.None)
                            && rowdFormat.LayoutType == LayoutType.AutoFit
                            && FloatComparer.Compare(clipBounds.Width, layoutWidth - rowdFormat.Paddings.Left - rowdFormat.Paddings.Right, 0.5f) > 0)
                        {
                            clipBounds.X += (clipBounds.Width - layoutWidth + rowdFormat.Paddings.Left + rowdFormat.Paddings.Right) / 2f;
                        }
                        else
                        {
                            // Plain centering: a width of 500 and a layout width of 300 move X by
                            // 100.
                            clipBounds.X += (clipBounds.Width - layoutWidth) / 2f;
                        }
                    }
                }
            }
            else if (absolutePosition && OwnerTable.Positioning.IsAbsolute())
            {
                #region Use absolute position
                // The clip bounds restart from the client bounds and LayoutTextBox adjusts them in
                // place.
                clipBounds = ClientBounds;
                LayoutTextBox(OwnerTable, pageMargin, ref clipBounds);
                #endregion
            }
            #endregion
        }
        //Restore clip bounds width.
        clipBounds.Width = layoutWidth;
        // If the layout width read at the start was zero, the table's current LayoutWidth is read
        // again.
        if (clipBounds.Width == 0f)
            clipBounds.Width = OwnerTable.LayoutWidth;
    }

    /// <summary>
    /// Get Column width list
    /// </summary>
    /// <returns></returns>
    internal ArrayList GetGridColumnWidths(Table ownerTable, float availableBounds)
    {
        // A null table yields an empty list.
        ArrayList arrayList = new ArrayList();
        if (ownerTable == null)
            return arrayList;

        using (CellGrid cellGrid = new CellGrid())
        {
            // Cached values are reset before the grid is measured.
            ownerTable.ResetValue();
            cellGrid.SetLayoutType(ownerTable.TableFormat.LayoutType);
            float layoutWidth = CalculateTableLayoutWidth(ownerTable, availableBounds);
            MeasureTable(ownerTable, cellGrid, layoutWidth);
            // A nonzero left indent on a left-aligned table that does not wrap text narrows the
            // width available to the layout by RowIndent.
            if (ownerTable.IndentFromLeft != 0f
                && !ownerTable.TableFormat.WrapTextAround
                && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left)
            {
                availableBounds -= ownerTable.TableFormat.RowIndent;
            }
            LayoutTable(ownerTable, cellGrid, layoutWidth, availableBounds);
            foreach (RowCell rowCell in cellGrid.GetRowCells())
            {
                // Each row cell width is multiplied by 20 and truncated, so 72.4 becomes 1448.
                arrayList.Add((int)(rowCell.GetWidth() * 20f));
            }
            return arrayList;
        }
    }

    /// <summary>
    ///  Calculates Table layout.
    /// </summary>
    internal float CalculateTableWidth(Table ownerTable, float availableBounds)
    {
        if (ownerTable == null)
            return 0f;
        // Once the flag is set, later calls return the stored width without measuring again.
        if (ownerTable.IsHasCaculatedCellWidth)
            return ownerTable.LayoutWidth;

        switch (ownerTable.TableFormat.LayoutType)
        {
            case LayoutType.Fixed:
                LayoutTableWidth(ownerTable, availableBounds);
                break;
            case LayoutType.AutoFit:
                ComputeAutoFitWidth(ownerTable, availableBounds);
                break;
        }
        // Layout types other than fixed and auto-fit leave the width untouched but are still
        // marked as calculated.
        ownerTable.IsHasCaculatedCellWidth = true;
        return ownerTable.LayoutWidth;
    }

    /// <summary>
    /// Calculates table layout with auto fit.
    /// </summary>
    /// <param name="ownerTable"></param>
    /// <param name="clientWidth"></param>
    /// <returns></returns>
    private float ComputeAutoFitWidth(Table ownerTable, float clientWidth)
    {
        if (ownerTable == null)
            throw new NullReferenceException();

        float layoutWidth;
        using (CellGrid cellGrid = new CellGrid())
        {
            #region Calculate
            ownerTable.ResetValue();
            cellGrid.SetLayoutType(ownerTable.TableFormat.LayoutType);
            layoutWidth = CalculateTableLayoutWidth(ownerTable, clientWidth);
            MeasureTable(ownerTable, cellGrid, layoutWidth);

            if (ownerTable.IndentFromLeft != 0f
                && !ownerTable.TableFormat.WrapTextAround
                && ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left)
            {
                clientWidth -= ownerTable.TableFormat.RowIndent;
            }

            float totalWidth = cellGrid.GetTotalWidth();
            // The layout width grows to the measured grid total only when that total fits the
            // client width: layout 300, total 350 and client 400 give 350, while a total of 450
            // keeps 300.
            if (layoutWidth < totalWidth && totalWidth <= clientWidth)
            {
                if (ownerTable.Positioning != null)
                    ownerTable.Positioning.SetWidthFixed(true);
                layoutWidth = totalWidth;
                ownerTable.LayoutWidth = layoutWidth;
            }

            LayoutTable(ownerTable, cellGrid, layoutWidth, clientWidth);
            #endregion
            // The table's stored width is returned, which matches the local value only when the
            // grid total was adopted.
            return ownerTable.LayoutWidth;
        }
    }

    /// <summary>
    /// Calculates table layout.
    /// </summary>
    /// <param name="ownerTable">Table widget.</param>
    /// <param name="availableBounds"></param>
    /// <returns></returns>
    private float LayoutTableWidth(Table ownerTable, float availableBounds)
    {
        if (ownerTable == null)
            throw new NullReferenceException();

        //Calculate layout width.
        float layoutWidth = CalculateTableLayoutWidth(ownerTable, availableBounds);
        // The fixed path stores the width before measuring, skips ResetValue and finishes with
        // ApplyTableLayout rather than LayoutTable.
        ownerTable.LayoutWidth = layoutWidth;
        using (CellGrid cellGrid = new CellGrid())
        {
            cellGrid.SetLayoutType(ownerTable.TableFormat.LayoutType);
            MeasureTable(ownerTable, cellGrid, layoutWidth);
            ApplyTableLayout(ownerTable, cellGrid, layoutWidth, availableBounds);
        }
        return ownerTable.LayoutWidth;
    }
}
