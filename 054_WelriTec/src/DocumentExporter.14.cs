internal partial class DocumentExporter : System.IDisposable
{
    /// <summary>
    /// Writes one element for a table row that records which conditional formats of the owning
    /// table's style apply to that row. Nothing is written when the style is missing, when it has
    /// no conditional formats, or when no condition matches. This method checks only row banding,
    /// the first row and the last row. The column and corner flags always keep their starting value
    /// here.
    /// </summary>
    private void ApplyRowStyle(WelriTec.TableRow row)
    {
        int stringKey = 5;
        // The style name comes from the owning table. During a revision pass it is replaced with
        // the name stored in the row's old format.
        string styleName = row.OwnerTable.TableStyleName;
        if (isRevisionPass)
        {
            // In a revision pass, property 4006 of the old row format gives the style name. The
            // old format must be a RowFormat, because the as-cast is dereferenced straight away. A
            // null property value becomes string.Empty.
            object revisedStyleName = ((object)row.RowFormat.FormatRevision.GetOldFormat() as WelriTec.Formatting.RowFormat).GetPropertyValue(4006);
            styleName = revisedStyleName != null ? (string)revisedStyleName : string.Empty;
        }

        // Only table styles are searched. If no style has this name, the method ends before
        // anything is written.
        WelriTec.Interface.IStyle style = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.TableStyle);
        if (style == null)
        {
            return;
        }
        // The style must be a ConditionalStyle for this as-cast to be dereferenced. A style with
        // zero conditional formats produces no output.
        if (((object)style as ConditionalStyle).GetConditionalFormats().Count <= 0)
        {
            return;
        }

        // Row indexes start at zero, so lastRowIndex is Count - 1. For example, a table with 5
        // rows has lastRowIndex 4.
        int rowIndex = row.GetRowIndex();
        WelriTec.Table table = row.OwnerTable;
        int lastRowIndex = table.Rows.Count - 1;
        // Each of the twelve flags starts with the value BookmarkStart.b returns for this method's
        // stringKey. A flag changes only when a matching case below reassigns it.
        string firstRow = WelriTec.BookmarkStart.b("", stringKey);
        string lastRow = WelriTec.BookmarkStart.b("", stringKey);
        string firstColumn = WelriTec.BookmarkStart.b("", stringKey);
        string lastColumn = WelriTec.BookmarkStart.b("", stringKey);
        string oddColumnBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenColumnBand = WelriTec.BookmarkStart.b("", stringKey);
        string oddRowBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenRowBand = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowLastCell = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowLastCell = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);

        // Only the codes that the style actually defines are visited, and codes without a case are
        // ignored. So a flag is set only when the style has that code and the table's matching
        // option is enabled.
        foreach (WelriTec.Documents.ConditionalFormattingCode code in ((object)style as ConditionalStyle).GetConditionalFormats().Keys)
        {
            switch (code)
            {
                case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
                    // Odd banding needs an odd index that is not the last row. With 5 rows
                    // (indexes 0 to 4), rows 1 and 3 qualify. Row 0 can never qualify because 0 %
                    // 2 is 0.
                    if (rowIndex != lastRowIndex && rowIndex % 2 == 1 && table.ApplyStyleForBandedRows)
                    {
                        oddRowBand = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
                    // Even banding leaves out both row 0 and the last row. With 5 rows, only row 2
                    // qualifies, because rows 0 and 4 belong to the first-row and last-row
                    // conditions.
                    if (rowIndex != 0 && rowIndex != lastRowIndex && rowIndex % 2 == 0 && table.ApplyStyleForBandedRows)
                    {
                        evenRowBand = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
                    // Only index 0 counts as the first row, and only when the table enables
                    // header-row styling.
                    if (rowIndex == 0 && table.ApplyStyleForHeaderRow)
                    {
                        firstRow = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.LastRow:
                    // The rowIndex != 0 test means a one-row table, whose row 0 is both first and
                    // last, can get the first-row flag but never the last-row flag.
                    if (rowIndex != 0 && rowIndex == lastRowIndex && table.ApplyStyleForLastRow)
                    {
                        lastRow = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        // The flags keep a fixed order: first row, last row, first column, last column, odd and
        // even column bands, odd and even row bands, then the four corner flags. They are joined
        // into one combined value.
        string[] flags = new string[12];
        flags[0] = firstRow;
        flags[1] = lastRow;
        flags[2] = firstColumn;
        flags[3] = lastColumn;
        flags[4] = oddColumnBand;
        flags[5] = evenColumnBand;
        flags[6] = oddRowBand;
        flags[7] = evenRowBand;
        flags[8] = firstRowLastCell;
        flags[9] = firstRowFirstCell;
        flags[10] = lastRowLastCell;
        flags[11] = lastRowFirstCell;
        string value = string.Concat(flags);
        // If the joined value equals the string from the same BookmarkStart.b call, the method
        // returns without writing anything. Unlike ApplyCellStyle, this path does not touch
        // hasPendingStyles.
        if (!(value != WelriTec.BookmarkStart.b("", stringKey)))
        {
            return;
        }

        // One element is written. It holds an attribute with the combined value, then one
        // attribute per flag. Each prefix, local name and namespace key comes from
        // BookmarkStart.b, and each namespace is looked up in namespaceMap. The write order, not
        // the array order, sets the attribute sequence: the first-row-first-cell attribute is
        // written before first-row-last-cell.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)]);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], value);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRow);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRow);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstColumn);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastColumn);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], oddColumnBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], evenColumnBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], oddRowBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], evenRowBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRowFirstCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRowLastCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRowLastCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRowFirstCell);
        // This closes the element opened above, so both calls must stay together on this path.
        writer.WriteEndElement();
    }

    /// <summary>
    /// This is the cell counterpart of ApplyRowStyle. It checks column banding, the first and last
    /// column, and the four corner cells, while the first-row, last-row and row-band flags keep
    /// their starting value. It always uses the table's current style name and ignores the revision
    /// pass. When no condition matches, it sets hasPendingStyles instead of writing.
    /// </summary>
    private void ApplyCellStyle(WelriTec.TableCell cell)
    {
        int stringKey = 12;
        WelriTec.Interface.IStyle style = document.Styles.FindByName(cell.OwnerRow.OwnerTable.TableStyleName, WelriTec.Documents.StyleType.TableStyle);
        if (style == null)
        {
            return;
        }
        if (((object)style as ConditionalStyle).GetConditionalFormats().Count <= 0)
        {
            return;
        }

        // The last column is measured against the owning row's own cell count, so rows with
        // different cell counts can end on different indexes. For example, a row with 4 cells has
        // lastCellIndex 3.
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        WelriTec.Table table = cell.OwnerRow.OwnerTable;
        int lastRowIndex = table.Rows.Count - 1;
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
        string firstRow = WelriTec.BookmarkStart.b("", stringKey);
        string lastRow = WelriTec.BookmarkStart.b("", stringKey);
        string firstColumn = WelriTec.BookmarkStart.b("", stringKey);
        string lastColumn = WelriTec.BookmarkStart.b("", stringKey);
        string oddColumnBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenColumnBand = WelriTec.BookmarkStart.b("", stringKey);
        string oddRowBand = WelriTec.BookmarkStart.b("", stringKey);
        string evenRowBand = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);
        string firstRowLastCell = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);
        string lastRowLastCell = WelriTec.BookmarkStart.b("", stringKey);

        foreach (WelriTec.Documents.ConditionalFormattingCode code in ((object)style as ConditionalStyle).GetConditionalFormats().Keys)
        {
            switch (code)
            {
                case WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding:
                    // Odd column banding leaves out the last cell. With 4 cells (indexes 0 to 3),
                    // only cell 1 qualifies, because cell 3 is last.
                    if (cellIndex != lastCellIndex && cellIndex % 2 == 1 && table.ApplyStyleForBandedColumns)
                    {
                        oddColumnBand = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding:
                    // Even column banding leaves out both cell 0 and the last cell. With 4 cells,
                    // only cell 2 qualifies.
                    if (cellIndex != 0 && cellIndex != lastCellIndex && cellIndex % 2 == 0 && table.ApplyStyleForBandedColumns)
                    {
                        evenColumnBand = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.FirstColumn:
                    if (cellIndex == 0 && table.ApplyStyleForFirstColumn)
                    {
                        firstColumn = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.LastColumn:
                    // The cellIndex != 0 test means a row with a single cell can get the
                    // first-column flag but never the last-column flag.
                    if (cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastColumn)
                    {
                        lastColumn = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell:
                    // This corner needs both the header-row and last-column options. It also needs
                    // cellIndex != 0, so a single-cell first row does not qualify.
                    if (rowIndex == 0 && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForHeaderRow && table.ApplyStyleForLastColumn)
                    {
                        firstRowLastCell = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell:
                    // This corner needs row 0 and cell 0, with both the header-row and
                    // first-column options enabled.
                    if (rowIndex == 0 && cellIndex == 0 && table.ApplyStyleForHeaderRow && table.ApplyStyleForFirstColumn)
                    {
                        firstRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell:
                    // This corner needs rowIndex != 0, so a one-row table never gets last-row
                    // corner flags. That matches the LastRow test in ApplyRowStyle, and this
                    // corner also needs the last-column option.
                    if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex != 0 && cellIndex == lastCellIndex && table.ApplyStyleForLastRow && table.ApplyStyleForLastColumn)
                    {
                        lastRowLastCell = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
                case WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell:
                    // This corner is the same as the previous one, except it applies to cell 0 and
                    // needs the first-column option.
                    if (rowIndex != 0 && rowIndex == lastRowIndex && cellIndex == 0 && table.ApplyStyleForLastRow && table.ApplyStyleForFirstColumn)
                    {
                        lastRowFirstCell = WelriTec.BookmarkStart.b("", stringKey);
                    }
                    break;
            }
        }

        // The array order is the same as in ApplyRowStyle, so the combined value has the same
        // layout for rows and cells.
        string[] flags = new string[12];
        flags[0] = firstRow;
        flags[1] = lastRow;
        flags[2] = firstColumn;
        flags[3] = lastColumn;
        flags[4] = oddColumnBand;
        flags[5] = evenColumnBand;
        flags[6] = oddRowBand;
        flags[7] = evenRowBand;
        flags[8] = firstRowLastCell;
        flags[9] = firstRowFirstCell;
        flags[10] = lastRowLastCell;
        flags[11] = lastRowFirstCell;
        string value = string.Concat(flags);
        // When no flag changed, hasPendingStyles is set to true before returning, and no element
        // is written.
        if (!(value != WelriTec.BookmarkStart.b("", stringKey)))
        {
            hasPendingStyles = true;
            return;
        }

        // The attributes follow the same pattern as the row element. The two last-row corners are
        // written first cell then last cell, which is the reverse of their order in the flags
        // array.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)]);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], value);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRow);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRow);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstColumn);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastColumn);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], oddColumnBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], evenColumnBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], oddRowBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], evenRowBand);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRowFirstCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], firstRowLastCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRowFirstCell);
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], lastRowLastCell);
        // This closes the cell element, matching the WriteStartElement call above.
        writer.WriteEndElement();
    }
}
