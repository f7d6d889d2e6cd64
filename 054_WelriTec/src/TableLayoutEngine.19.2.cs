/*
 * Turns a table's column grid into cell layout widths. LayoutTableColumns works out a scale when
 * the table's width is in points or percent and differs from the grid width. It then walks each
 * row's grid items, sums the widths of the columns each item covers, and assigns the scaled sum to
 * the matching cell. When that scale shrinks the table, LayoutCellWidths narrows percentage-width
 * tables nested in each cell to fit the cell's space, recursing through their cells.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class TableLayoutEngine : TableLayoutBase
{
    private void LayoutTableColumns(Table table, LayoutContext2 context, float width, float clientWidth)
    {
        if (table == null)
        {
            throw new NullReferenceException();
        }
        if (context == null)
        {
            throw new NullReferenceException();
        }

        if (table.PreferredTableWidth.aewr() != FtsWidth.Point)
        {
            clientWidth = (float)Math.Round(clientWidth + table.TableFormat.Paddings.PaddingWidth, 2);
        }

        width = (float)Math.Round(width, 2);
        if (context.xfv() <= 0)
        {
            return;
        }

        context.xha(width);
        float scale = 1f;
        float gridWidth = context.xgj();

        if (table.PreferredTableWidth.aewr() == FtsWidth.Point
            || table.PreferredTableWidth.aewr() == FtsWidth.Percentage)
        {
            // For example, a width of 400 over a grid of 500 gives a scale of 0.8; a zero grid
            // width leaves the scale at 1.
            if (width != gridWidth && gridWidth > 0f)
            {
                scale = width / gridWidth;
            }
        }

        if (table.PreferredWidth.Type == WidthType.None || table.PreferredWidth.Type == WidthType.Auto)
        {
            // A fixed-layout table with no explicit or auto preferred width takes the grid width
            // as its layout width.
            if (table.TableFormat.LayoutType == LayoutType.Fixed && context.xgj() != width)
            {
                table.LayoutWidth = context.xgj();
            }
        }

        for (int rowIndex = 0; rowIndex < context.xfv(); rowIndex++)
        {
            CellGrid grid = context.xgo(rowIndex);
            int columnOffset = 0;
            int cellIndex = 0;
            // When set, xhx() seeds the offset that is added to cellIndex for the xgh lookup.
            int? startColumn = grid.xhx();
            if (startColumn.HasValue)
            {
                int? start = grid.xhx();
                columnOffset = start.Value;
            }

            for (int itemIndex = 0; itemIndex < grid.xhv(); itemIndex++)
            {
                CellLayoutInfo2 info = grid.xie(itemIndex);
                // Skipped items use no cell index, so cellIndex counts only the items that are
                // assigned to cells.
                if (info.xka())
                {
                    continue;
                }

                float cellWidth = 0f;
                int columnCount = context.xfz().Count;
                int currentIndex = context.xgm();
                if (columnCount > 1 && currentIndex == columnCount - 1)
                {
                    cellWidth = context.xgh(columnOffset + cellIndex, info);
                    // Adds xjq() - 1 so that the next items' xgh index is shifted by that much
                    // beyond cellIndex.
                    columnOffset += info.xjq() - 1;
                }
                else if (info.xjr() <= 1)
                {
                    cellWidth = context.xha(info.xjs());
                }
                else
                {
                    // Sums columns xjs() through xjs()+xjr()-1; e.g. an xjs of 2 and an xjr of 3
                    // add columns 2, 3 and 4.
                    for (int column = info.xjs(); column < info.xjr() + info.xjs(); column++)
                    {
                        cellWidth += context.xha(column);
                    }
                }

                table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
                LayoutCellWidths(table.Rows[rowIndex].Cells[cellIndex], scale);
                cellIndex++;
            }
        }
    }


    private void LayoutCellWidths(TableCell cell, float scale)
    {
        if (cell == null)
        {
            return;
        }
        if (cell.Tables.Count <= 0)
        {
            return;
        }
        // Only a scale that aayf(scale, 1, 0.005) ranks below 1 goes on to shrink nested tables.
        if (FloatComparer.aayf(scale, 1f, 0.005f) >= 0)
        {
            return;
        }

        float padding = 0f;
        Table ownerTable = cell.OwnerRow.OwnerTable;

        padding = cell.CellFormat.SamePaddingsAsTable ? ownerTable.TableFormat.Paddings.PaddingWidth : cell.CellFormat.Paddings.PaddingWidth;

        // The space left for nested tables is the cell width minus the table's paddings when the
        // cell shares them, or else minus the cell's own paddings.
        float availableWidth = cell.LayoutWidth - padding;

        foreach (WelriTec.Interface.ITable item in cell.Tables)
        {
            if (item is Table)
            {
                Table table = (Table)(item);
                if (table.PreferredWidth.Type == WidthType.Percentage)
                {
                    float tableWidth = table.LayoutWidth;
                    if (FloatComparer.aayf(availableWidth, tableWidth, 0.005f) < 0)
                    {
                        // For example, 300 available over a 400-wide table gives a ratio of 0.75,
                        // so the table becomes 300 wide.
                        float ratio = (float)Math.Round(availableWidth / tableWidth, 2);
                        table.LayoutWidth = ratio * table.LayoutWidth;

                        foreach (TableRow row in table.Rows)
                        {
                            foreach (TableCell innerCell in row.Cells)
                            {
                                // Only percentage-width inner cells shrink, but every inner cell
                                // is recursed into so that tables nested deeper can shrink too.
                                if (innerCell.WidthType == FtsWidth.Percentage)
                                {
                                    innerCell.LayoutWidth = innerCell.LayoutWidth * ratio;
                                }
                                LayoutCellWidths(innerCell, scale);
                            }
                        }
                    }
                }
            }
        }

    }
}
