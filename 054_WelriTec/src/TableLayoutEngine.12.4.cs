/*
 * Computes a table's horizontal placement and its layout width. PositionTableRect shifts the
 * bounds' X through ApplyHorizontalPosition, unless the table is a text box, and then sets the
 * width. GetCalculatedTableWidth picks one of two width passes by the table's LayoutType, and both
 * passes start from CalculateLayoutWidth. CalculateLayoutWidth reads the preferred width type, the
 * table and cell paddings and any indent, and stores its result in table.LayoutWidth. The
 * IsHasCaculatedCellWidth flag then makes later calls return that stored width without working it
 * out again.
 */
using System;
using System.Drawing;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Text boxes keep their X unchanged; only the width is set. If sdx.LayoutWidth is zero, the
    /// fallback at the end reads the same value again, so the width stays zero.
    /// </summary>
    private void PositionTableRect(ref RectangleF bounds)
    {
        WelriTec.Formatting.RowFormat format = sdx.TableFormat;
        WelriTec.Documents.MarginsF margins = GetSectionMargins();
        float width = sdx.LayoutWidth;
        if (!sdx.IsTextBox)
        {
            ApplyHorizontalPosition(ref bounds, format, margins, width);
        }

        bounds.Width = width;
        if (bounds.Width == 0f)
        {
            bounds.Width = sdx.LayoutWidth;
        }
    }

    /// <summary>
    /// Works in stages. An indent from the left is added first, for left-aligned rows only.
    /// Absolute positioning relative to the page can then replace X and return early. Right or
    /// centre alignment adjusts X last. Apart from the page-relative branches and the left-indent
    /// cases, X is only ever moved by an offset, never set outright.
    /// </summary>
    private void ApplyHorizontalPosition(ref RectangleF bounds, WelriTec.Formatting.RowFormat format, WelriTec.Documents.MarginsF margins, float width)
    {
        // float.MinValue marks "no indent set", so the indent step is skipped for it.
        if (sdx.IndentFromLeft != float.MinValue && format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
        {
            if (sek().UseAbsolutePosition)
            {
                if (format.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Left && format.Positioning.HorizPosition == 0f)
                {
                    if ((object)sdx.OwnerTextBody is WelriTec.TableCell && bounds.Width > width)
                    {
                        bounds.X += sdx.IndentFromLeft;
                    }
                    else
                    {
                        // In this case sen() is taken off the indent. The cell case above adds the
                        // indent unchanged when the bounds are already wider than the layout
                        // width.
                        bounds.X += sdx.IndentFromLeft - sen();
                    }
                }
                else
                {
                    bounds.X += sdx.IndentFromLeft;
                }
            }
            else
            {
                WelriTec.TableCell ownerBodyCell = (object)sdx.OwnerTextBody as WelriTec.TableCell;
                if (ownerBodyCell != null && !ownerBodyCell.OwnerRow.OwnerTable.IsTextBox)
                {
                    bounds.X += sdx.IndentFromLeft;
                }
                else
                {
                    bounds.X += sdx.IndentFromLeft - sen();
                }
            }
        }

        bool useAbsolutePosition = sek().UseAbsolutePosition;
        // This branch applies only to tables at horizontal offset zero relative to the page,
        // outside a table cell, and with section margins present.
        if (useAbsolutePosition
            && format.Positioning.HorizPosition == 0f
            && format.Positioning.HorizRelationTo == WelriTec.HorizontalRelation.Page
            && !((object)sdx.OwnerTextBody is WelriTec.TableCell)
            && margins != null)
        {
            if (format.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Right)
            {
                RectangleF pageBounds = ((object)ctd as LayoutContext).hbi();
                // If the table and its right padding fit inside the right margin, it starts just
                // past the page width plus the left margin. Otherwise it is pulled left so that
                // its right edge lands inside the margins. For example, page width 400, margins 50
                // and 60, width 100 and padding 5 give X = 400 + 50 + 60 - 100 - 5 = 405.
                if (width + format.Paddings.Right < margins.Right)
                {
                    bounds.X = pageBounds.Width + margins.Left;
                }
                else
                {
                    bounds.X = pageBounds.Width + margins.Left + margins.Right - width - format.Paddings.Right;
                }

                return;
            }

            if (format.Positioning.HorizPositionAbs == WelriTec.HorizontalPosition.Left)
            {
                // A table narrow enough to fit in the left margin is placed so that it ends at the
                // margin. For example, margin 100, width 60, padding 5 and indent 10 give X = 25.
                if (width + format.Paddings.Left + sdx.IndentFromLeft < margins.Left)
                {
                    bounds.X = margins.Left - width - format.Paddings.Left - sdx.IndentFromLeft;
                }
                else
                {
                    bounds.X = sdx.IndentFromLeft;
                }

                return;
            }
        }

        // Absolutely positioned tables that are not frames keep the X computed so far and skip
        // alignment.
        if (!sdx.IsFrame && useAbsolutePosition)
        {
            return;
        }

        if (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right)
        {
            // Both right edges are rounded to two decimals so that tiny float differences cause no
            // shift. X moves by the gap between the current right edge and the edge given by width
            // minus right padding.
            float currentRight = (float)Math.Round((double)bounds.Right, 2);
            RectangleF target = new RectangleF(bounds.Location, bounds.Size);
            target.Width = width - format.Paddings.Right;
            float targetRight = (float)Math.Round((double)target.Right, 2);
            if (currentRight != targetRight)
            {
                bounds.X += currentRight - targetRight;
            }

            return;
        }

        // Centring needs a positive width; left alignment and zero width end here.
        if (format.HorizontalAlignment != WelriTec.Documents.RowAlignment.Center || !(width > 0f))
        {
            return;
        }

        WelriTec.TableCell ownerCell = (object)sdx.Owner as WelriTec.TableCell;
        if (ownerCell == null)
        {
            bounds.X += (bounds.Width - width) / 2f;
            return;
        }

        // The cell's own paddings win, then the owning table's paddings, then empty paddings. Only
        // unequal left and right paddings change the centring formula.
        WelriTec.Formatting.Paddings paddings;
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

        if (paddings.Right == paddings.Left)
        {
            // For example, bounds width 500 and table width 300 shift X by 100.
            bounds.X += (bounds.Width - width) / 2f;
        }
        else
        {
            bounds.X += (bounds.Width - width - paddings.PaddingWidth) / 2f + paddings.Left;
        }
    }

    /// <summary>
    /// Returns 0 for null. After the first call the stored LayoutWidth is returned until the flag
    /// is cleared. LayoutType values other than the two listed run no pass but still set the flag.
    /// </summary>
    internal float GetCalculatedTableWidth(WelriTec.Table table, float clientWidth)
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
                ApplyFixedLayoutWidth(table, clientWidth);
                break;
        }

        table.IsHasCaculatedCellWidth = true;
        return table.LayoutWidth;
    }

    /// <summary>
    /// This pass runs in a disposable LayoutStateScope. It computes the width, lays out the rows,
    /// reduces the client width by the row indent for indented, left-aligned, unwrapped tables, and
    /// then hands both widths to ApplyTableWidths.
    /// </summary>
    private float ApplyFixedLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 4));
        }

        using (LayoutStateScope scope = new LayoutStateScope())
        {
            table.cbx();
            scope.sgq(table.TableFormat.LayoutType);
            float layoutWidth = CalculateLayoutWidth(table, clientWidth);
            LayoutRows(table, scope, layoutWidth);
            if (table.IndentFromLeft != 0f
                && !table.TableFormat.WrapTextAround
                && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left)
            {
                clientWidth -= table.TableFormat.RowIndent;
            }

            ApplyTableWidths(table, scope, layoutWidth, clientWidth);
            return table.LayoutWidth;
        }
    }

    /// <summary>
    /// This pass stores the computed width before the rows are laid out, then passes both the
    /// layout width and the client width to LayoutRowCells inside the scope.
    /// </summary>
    private float ApplyTableLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 0));
        }

        float layoutWidth = CalculateLayoutWidth(table, clientWidth);
        table.LayoutWidth = layoutWidth;
        using (LayoutStateScope scope = new LayoutStateScope())
        {
            scope.sgq(table.TableFormat.LayoutType);
            LayoutRows(table, scope, layoutWidth);
            LayoutRowCells(table, scope, layoutWidth, clientWidth);
        }

        return table.LayoutWidth;
    }

    /// <summary>
    /// Picks a width by preferred-width type and stores it in table.LayoutWidth. maxWidth is the
    /// client width plus the table's own padding. A nested table instead loses its owner cell's
    /// padding, or the owner table's padding when the cell shares the table's paddings.
    /// </summary>
    private float CalculateLayoutWidth(WelriTec.Table table, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 12));
        }

        float tablePadding = table.TableFormat.Paddings.PaddingWidth;
        float maxWidth = clientWidth + tablePadding;
        float width = 0f;
        float cellPadding = 0f;
        WelriTec.TableCell ownerCell = (object)table.Owner as WelriTec.TableCell;
        // When IsInCell is true, the table's Owner is read as a TableCell.
        if (table.IsInCell)
        {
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

        switch (table.PreferredTableWidth.ccm())
        {
            case WelriTec.FtsWidth.None:
            case WelriTec.FtsWidth.Auto:
                switch (table.TableFormat.LayoutType)
                {
                    case WelriTec.LayoutType.Fixed:
                        // A width already computed earlier is reused.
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
                            width = maxWidth;
                        }

                        break;
                    case WelriTec.LayoutType.AutoFit:
                        // An auto-width nested table in an unmerged cell of known width fills that
                        // cell minus padding, capped by any earlier width.
                        if (table.IsInCell
                            && ownerCell.LayoutWidth > 0f
                            && ownerCell.CellFormat.HorizontalMerge == WelriTec.CellMerge.None
                            && table.PreferredTableWidth.ccm() == WelriTec.FtsWidth.Auto)
                        {
                            if (table.LayoutWidth > 0f)
                            {
                                width = Math.Min(ownerCell.LayoutWidth - cellPadding, table.LayoutWidth);
                            }
                            else
                            {
                                width = ownerCell.LayoutWidth - cellPadding;
                            }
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
                            width = maxWidth;
                        }

                        // A left indent must not push the table past maxWidth. For example,
                        // maxWidth 500, width 480 and indent 40 give 460.
                        if (table.IndentFromLeft != 0f
                            && !table.TableFormat.WrapTextAround
                            && table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
                            && width + table.IndentFromLeft > maxWidth)
                        {
                            width = maxWidth - table.IndentFromLeft;
                        }

                        break;
                }

                break;
            case WelriTec.FtsWidth.Percentage:
                // For example, client width 400 at 50 percent gives 200. A nested table then
                // subtracts the cell padding, while a top-level table adds its own padding.
                float percentWidth = clientWidth * table.PreferredTableWidth.ccl() / 100f;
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
                // Divides the stored value by 20, so 2880 gives 144. A nested table keeps a larger
                // earlier width.
                float pointWidth = table.PreferredTableWidth.ccl() / 20f;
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

        // Auto-fit widths beyond maxWidth are clamped, unless the table is a text box, may grow,
        // or has an explicit point or percentage width.
        if (!table.IsTextBox
            && table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
            && !table.GrowAuotFit
            && width > maxWidth
            && table.PreferredTableWidth.ccm() != WelriTec.FtsWidth.Point
            && table.PreferredTableWidth.ccm() != WelriTec.FtsWidth.Percentage)
        {
            width = maxWidth;
        }

        table.LayoutWidth = width;
        return width;
    }
}
