/*
 * Writes table layout as XML through the shared writer. ComputeCellSpan maps a cell's width onto
 * the table's grid columns. WriteCell writes a cell's width element, and WriteRow writes a row's
 * tr element with its height, header, grid offsets, alignment and revision children. Every element
 * uses the namespace stored under the "TableCell" key of namespaceMap. ComputeCellSpan stores each
 * span in the cell's ExportCellFormat, and later calls for cells further right add those stored
 * spans, so a row's cells must be processed left to right. WriteRow sets the isRevisionPass field
 * around a recursive call, so the same code writes a row's earlier formatting inside a rowChange
 * element.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Returns how many grid columns the cell covers. A null cell gives 1, and so does a start
    /// position that falls past the end of the grid.
    /// </summary>
    private int ComputeCellSpan(TableCell cell, int column_index)
    {
        if (cell == null)
            return 1;

        var GridSpanCount = cell.GetGridSpanCount();
        var OwnerTable = cell.OwnerRow.OwnerTable;
        float tableWidth = OwnerTable.GetTableWidth(OwnerTable);
        // The table width times 20 is compared directly with GetCellWidth's result below, so that
        // result is treated as being in units 20 times finer than GetTableWidth's.
        float tableWidthTwips = tableWidth * 20f;
        float gridSpanWidth = OwnerTable.GetCellWidth(cell, tableWidth, false);
        // A cell that continues a vertical merge is measured through the row overload instead.
        if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
            gridSpanWidth = OwnerTable.GetCellWidth(cell.OwnerRow, cell, tableWidth);

        // A cell exactly as wide as the table (exact float equality) takes the remaining columns
        // minus one; e.g. grid Count 5 and column_index 1 give 3. This path and the out-of-range
        // path below return without storing anything in ExportCellFormat.
        if (gridSpanWidth == tableWidthTwips)
            return OwnerTable.TableGrid.Count - 1 - column_index;

        // The start position is column_index plus one, moved right by the spans already stored on
        // each cell to the left; those spans come from earlier calls on those cells.
        int gridIndex = column_index + 1;
        TableCell previousCell = cell.PreviousSibling as TableCell;
        while (previousCell != null)
        {
            gridIndex += previousCell.ExportCellFormat;
            previousCell = previousCell.PreviousSibling as TableCell;
        }

        float cellWidth = gridSpanWidth;
        float previousGridWidth = 0f;
        if (gridIndex >= OwnerTable.TableGrid.Count)
            return 1;

        // Grid entries are used as edge positions, and the width between two edges is the
        // difference of their entries.
        float gridWidth = OwnerTable.TableGrid[gridIndex];
        // With a grid span the left edge is the entry just before gridIndex; otherwise it is the
        // entry at column_index.
        if (GridSpanCount > 0)
            previousGridWidth = OwnerTable.TableGrid[gridIndex - 1];
        else
            previousGridWidth = OwnerTable.TableGrid[column_index];

        // When the comparer's result for cellWidth against this one-column width is at most 10,
        // the cell takes a single column, and that span is stored.
        if (FloatComparer.Compare(cellWidth, gridWidth - previousGridWidth) <= 10f)
        {
            cell.ExportCellFormat = 1;
            return 1;
        }

        int nextIndex = gridIndex + 1;
        int gridSpanCount = 1;
        var totlaCount = OwnerTable.TableGrid.Count;

        // Each pass moves the right edge one entry further while the left edge stays fixed. E.g.
        // with grid entries 0, 100, 250, 400 and gridIndex 1, the right edge goes to 250 and then
        // 400, and the count goes to 2 and then 3. The loop stops when the comparer no longer
        // reports cellWidth as larger, or when the grid ends.
        while (FloatComparer.Compare(cellWidth, gridWidth - previousGridWidth) > 0 && nextIndex != totlaCount)
        {
            gridWidth = OwnerTable.TableGrid[nextIndex];
            gridSpanCount++;
            nextIndex++;
        }

        // Stored so that cells later in the row can offset their start position by this span.
        cell.ExportCellFormat = gridSpanCount;
        return gridSpanCount;
    }

    /// <summary>
    /// Writes the cell's width element; when isNote is set, it reads a clone of the revision format
    /// instead of the current one.
    /// </summary>
    private void WriteCell(TableCell cell)
    {
        CellFormat format = null;
        if (isNote)
            format = cell.CellFormat.FormatRevision.Clone() as CellFormat;
        else
            format = cell.CellFormat;

        // A cell with no width unit writes nothing, and so does any unit the switch below does not
        // handle.
        if (format.WidthUnit == FtsWidth.None)
            return;

        switch (format.WidthUnit)
        {
            case FtsWidth.Auto:
                {
                    this.writer.WriteStartElement("width", this.namespaceMap["TableCell"]);
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "TableCellAuto");
                    this.writer.WriteAttributeString("width", this.namespaceMap["TableCell"], "0");
                    this.writer.WriteEndElement();
                    break;
                }
            case FtsWidth.Percentage:
                {
                    this.writer.WriteStartElement("width", this.namespaceMap["TableCell"]);
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "TableCellPercentage");
                    // Percentage widths are multiplied by 50 and rounded; e.g. 50 becomes "2500".
                    this.writer.WriteAttributeString("width", this.namespaceMap["TableCell"], RoundToIntegerString(format.CellWidth * 50f));
                    this.writer.WriteEndElement();
                    break;
                }
            case FtsWidth.Point:
                {
                    this.writer.WriteStartElement("width", this.namespaceMap["TableCell"]);
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "TableCellPoint");
                    // Point widths are multiplied by 20 and rounded; e.g. 36.3 becomes 726.
                    var pointWidth = (int)Math.Round(format.CellWidth * 20f);
                    this.writer.WriteAttributeString("width", this.namespaceMap["TableCell"], pointWidth.ToString());
                    this.writer.WriteEndElement();
                    break;
                }
        }
    }

    private void WriteRow(TableRow row)
    {
        RowFormat rowFormat;
        rowFormat = row.RowFormat;
        // In the revision pass the row's earlier formatting is read from a clone of
        // FormatRevision, and the rowFormat element is skipped.
        if (isRevisionPass)
        {
            rowFormat = row.RowFormat.FormatRevision.Clone() as RowFormat;
        }
        else if ((row.OwnerTable.Owner != null
                    && (row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.Table
                        || row.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.TableRow))
                || row.HasTblPrEx)
        {
            // Outside the revision pass, a rowFormat element is written only when the table's
            // owner is a table or a row, or when HasTblPrEx is set.
            this.writer.WriteStartElement("rowFormat", this.namespaceMap["TableCell"]);
            WriteRowFormat(rowFormat, null);
            this.writer.WriteEndElement();
        }

        // This tr element stays open until the final WriteEndElement, so every element written
        // below becomes its child.
        this.writer.WriteStartElement("tr", this.namespaceMap["TableCell"]);
        ApplyRowStyle(row);

        if (rowFormat.HasValue(123))
        {
            this.writer.WriteStartElement("div", this.namespaceMap["TableCell"]);
            int divID = rowFormat.DivId;
            this.writer.WriteAttributeString("TableCell", "class", this.namespaceMap["TableCell"], divID.ToString());
            this.writer.WriteEndElement();
        }

        // The height is written as its absolute value times 20, rounded, so -15 becomes "300".
        // Only AtLeast and Exactly add a class attribute.
        if (rowFormat.Height != 0f)
        {
            this.writer.WriteStartElement("height", this.namespaceMap["TableCell"]);
            this.writer.WriteAttributeString("TableCell", "style", this.namespaceMap["TableCell"],
                RoundToIntegerString((float)Math.Abs(rowFormat.Height) * 20f));
            switch (rowFormat.HeightType)
            {
                case TableRowHeightType.AtLeast:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "HeightTypeAtLeast");
                    break;
                case TableRowHeightType.Exactly:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "HeightTypeExactly");
                    break;
            }
            this.writer.WriteEndElement();
        }

        if (rowFormat.IsHeader)
        {
            this.writer.WriteStartElement("thead", this.namespaceMap["TableCell"]);
            this.writer.WriteEndElement();
        }

        WriteXmlProperties(rowFormat);
        for (int index = 0; index < rowFormat.XmlProps2010.Count; index++)
        {
            WriteBinaryPart(rowFormat.XmlProps2010[index]);
        }

        // GridBefore, and GridAfter below, each write a span element and a width element. The
        // width gets a class only for Percentage and Point units, and its value is written with
        // float.ToString, neither scaled nor rounded.
        if (rowFormat.GridBefore > 0)
        {
            this.writer.WriteStartElement("GridBefore", this.namespaceMap["TableCell"]);
            int gridBefore = rowFormat.GridBefore;
            this.writer.WriteAttributeString("span", this.namespaceMap["TableCell"], gridBefore.ToString());
            this.writer.WriteEndElement();
            this.writer.WriteStartElement("GridBeforeWidth", this.namespaceMap["TableCell"]);
            switch (rowFormat.GridBeforeWidth.UnitType())
            {
                case FtsWidth.Percentage:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "Percentage");
                    break;
                case FtsWidth.Point:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "Point");
                    break;
            }
            float gridBeforeWidth = rowFormat.GridBeforeWidth.Value();
            this.writer.WriteAttributeString("width", this.namespaceMap["TableCell"], gridBeforeWidth.ToString());
            this.writer.WriteEndElement();
        }

        if (rowFormat.GridAfter > 0)
        {
            this.writer.WriteStartElement("GridAfter", this.namespaceMap["TableCell"]);
            int boundVal = rowFormat.GridAfter;
            this.writer.WriteAttributeString("span", this.namespaceMap["TableCell"], boundVal.ToString());
            this.writer.WriteEndElement();
            this.writer.WriteStartElement("GridAfterWidth", this.namespaceMap["TableCell"]);
            switch (rowFormat.GridAfterWidth.UnitType())
            {
                case FtsWidth.Percentage:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "Percentage");
                    break;
                case FtsWidth.Point:
                    this.writer.WriteAttributeString("class", this.namespaceMap["TableCell"], "Point");
                    break;
            }
            float gridAfterWidth = rowFormat.GridAfterWidth.Value();
            this.writer.WriteAttributeString("width", this.namespaceMap["TableCell"], gridAfterWidth.ToString());
            this.writer.WriteEndElement();
        }

        // keepTogether is written only when property 4360 is present and the row may not break
        // across pages.
        if (rowFormat.HasValue(4360) && !rowFormat.IsBreakAcrossPages)
        {
            this.writer.WriteStartElement("keepTogether", this.namespaceMap["TableCell"]);
            this.writer.WriteEndElement();
        }

        if (rowFormat.HasValue(4010))
        {
            if (rowFormat.Bidi)
            {
                this.writer.WriteStartElement("rtl", this.namespaceMap["TableCell"]);
                this.writer.WriteEndElement();
            }

            // Any alignment other than Center or Right is written as RowAlignmentLeft.
            this.writer.WriteStartElement("align", this.namespaceMap["TableCell"]);
            RowAlignment alignment = rowFormat.HorizontalAlignment;
            switch (alignment)
            {
                case RowAlignment.Center:
                    this.writer.WriteAttributeString("TableCell", "class", this.namespaceMap["TableCell"], "RowAlignmentCenter");
                    break;
                case RowAlignment.Right:
                    this.writer.WriteAttributeString("TableCell", "class", this.namespaceMap["TableCell"], "RowAlignmentRight");
                    break;
                default:
                    this.writer.WriteAttributeString("TableCell", "class", this.namespaceMap["TableCell"], "RowAlignmentLeft");
                    break;
            }
            this.writer.WriteEndElement();
        }

        if (rowFormat.IsInsertRevision)
        {
            // The end call after this closes the element that WriteRevisionAttributes opened, so
            // that method must leave its element open.
            WriteRevisionAttributes("ins", rowFormat.InsertRevision.Author, rowFormat.InsertRevision.DateTime);
            this.writer.WriteEndElement();
        }

        if (rowFormat.IsDeleteRevision)
        {
            WriteRevisionAttributes("del", rowFormat.DeleteRevision.Author, rowFormat.DeleteRevision.DateTime);
            this.writer.WriteEndElement();
        }

        if (rowFormat.IsChangedFormat)
        {
            // Setting the flag makes the recursive call take the revision branch at the top, so it
            // writes a complete second tr from FormatRevision inside rowChange. The flag is
            // cleared afterwards so that the following rows use their current formatting.
            isRevisionPass = true;
            this.writer.WriteStartElement("rowChange", this.namespaceMap["TableCell"]);
            WriteRow(row);
            this.writer.WriteEndElement();
            isRevisionPass = false;
        }

        // Closes the tr element opened before ApplyRowStyle.
        this.writer.WriteEndElement();
    }
}
