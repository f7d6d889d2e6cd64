/*
 * Works out the width a table is laid out at from its preferred-width type, layout type, paddings
 * and any enclosing cell, then stores it in the table's LayoutWidth and returns it. Several
 * branches read the table's existing LayoutWidth, so a width written by an earlier call feeds into
 * the next one.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class TableRowLayout : LayoutBase2 {
    private float CalculateTableLayoutWidth(WelriTec.Table table, float availableWidth) {
        if (table == null)
            throw new NullReferenceException(WelriTec.BookmarkStart.b("", 10));

        float tablePadding = table.TableFormat.Paddings.PaddingWidth;
        // maxWidth adds the table padding to the available width, so an available width of 400
        // with padding 10 gives a maxWidth of 410.
        float maxWidth = availableWidth + tablePadding;
        float width = 0f;
        float cellPadding = 0f;
        WelriTec.TableCell ownerCell = null;

        // For a nested table, cellPadding comes from the owner row's table when the owner cell
        // shares the table paddings, and from the cell otherwise. For a top-level table it stays
        // 0.
        if (table.IsInCell) {
            ownerCell = ((object)table.Owner) as WelriTec.TableCell;
            WelriTec.Table ownerTable = ownerCell.OwnerRow.OwnerTable;
            if (ownerCell.CellFormat.SamePaddingsAsTable)
                cellPadding = ownerTable.TableFormat.Paddings.PaddingWidth;
            else
                cellPadding = ownerCell.CellFormat.Paddings.PaddingWidth;
        }

        WidthType2 widthType = table.PreferredTableWidth.vqc();
        switch (widthType) {
        case WidthType2.None:
        case WidthType2.Auto:
            // A layout type other than Fixed or AutoFit leaves width at 0.
            WelriTec.LayoutType layoutType = table.TableFormat.LayoutType;
            if (layoutType == WelriTec.LayoutType.Fixed) {
                if (table.LayoutWidth > 0f)
                    width = table.LayoutWidth;
                else if (table.IsInCell)
                    width = availableWidth - cellPadding;
                else
                    width = maxWidth;
            } else if (layoutType == WelriTec.LayoutType.AutoFit) {
                // A nested Auto table in an unmerged cell with a known width takes the cell width
                // minus its padding. An earlier LayoutWidth caps that only when the cell spans one
                // grid column.
                if (table.IsInCell
                    && ownerCell.LayoutWidth > 0f
                    && ownerCell.CellFormat.HorizontalMerge == CellMerge.None
                    && widthType == WidthType2.Auto) {
                    if (table.LayoutWidth > 0f && ownerCell.GridSpanEx == 1)
                        width = Math.Min(ownerCell.LayoutWidth - cellPadding, table.LayoutWidth);
                    else if (table.LayoutWidth > 0f)
                        width = table.LayoutWidth;
                    else
                        width = ownerCell.LayoutWidth - cellPadding;
                } else if (FloatComparer.cnw(table.LayoutWidth, maxWidth, 0.5f) < 0) {
                    if (FloatComparer.cnw(table.LayoutWidth, tablePadding, 0.5f) > 0 && table.bzt()) {
                        if (table.IsInCell || table.IsTextBox)
                            width = table.LayoutWidth;
                        else
                            width = table.LayoutWidth + tablePadding;
                    } else if (table.IsInCell) {
                        width = availableWidth - cellPadding;
                    } else {
                        width = maxWidth;
                    }
                } else {
                    if (table.IsInCell || table.IsTextBox)
                        width = table.LayoutWidth;
                    else
                        width = maxWidth;
                }

                // A left-aligned, non-wrapping table with an indent shrinks so that indent plus
                // width fit in maxWidth. With a maxWidth of 410, an indent of 30 and a width of
                // 400, the width becomes 380.
                if (table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
                    && table.IndentFromLeft != 0f
                    && !table.TableFormat.WrapTextAround
                    && table.TableFormat.HorizontalAlignment == RowAlignment.Left
                    && width + table.IndentFromLeft > maxWidth) {
                    width = maxWidth - table.IndentFromLeft;
                }
            }
            break;
        case WidthType2.Percentage:
            // With an available width of 400 and a value of 50, this gives 200. A top-level table
            // then adds its padding of 10, giving 210.
            float percentWidth = availableWidth * table.PreferredTableWidth.vqb() / 100f;
            if (table.IsInCell) {
                if (percentWidth - cellPadding > tablePadding)
                    width = percentWidth - cellPadding;
                else
                    width = percentWidth;
            } else {
                width = percentWidth + tablePadding;
            }
            break;
        case WidthType2.Twip:
            // Twips are divided by 20, so a value of 7200 gives 360. A nested table keeps an
            // earlier LayoutWidth that is wider than this.
            float fixedWidth = table.PreferredTableWidth.vqb() / 20f;
            if (table.IsInCell && table.LayoutWidth > fixedWidth)
                width = table.LayoutWidth;
            else
                width = fixedWidth;
            break;
        }

        // The clamp to maxWidth applies only to None or Auto widths, so Twip and Percentage widths
        // may exceed maxWidth.
        if (!table.IsTextBox
            && table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
            && !table.GrowAuotFit
            && width > maxWidth
            && table.PreferredTableWidth.vqc() != WidthType2.Twip
            && table.PreferredTableWidth.vqc() != WidthType2.Percentage) {
            width = maxWidth;
        }

        // Writing the width back is what lets the next call see it as table.LayoutWidth.
        table.LayoutWidth = width;
        return width;
    }
}
