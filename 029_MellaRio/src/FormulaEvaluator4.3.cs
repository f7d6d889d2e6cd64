/*
 * Styles the record table's cells by copying SheetShape records from LayoutFactory into sheet
 * cells. ExpandRecordTable first applies every whole-table style in a fixed order. It then scans
 * columnFormulas and headerNames for entries that start with a decoded marker, whose remainder is
 * a '+'-separated list of levels. Those levels select column groups, row group headers, grand
 * total rows, second-level column subheadings and subtotal cells. Each selected cell is styled
 * through RecordCopier.CopyRecordWithIndex with a fresh CellFormat and that cell's entry in
 * cellFlags.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator4
{
    private void ExpandRecordTable()
    {
        // The same key goes to every Decode call in this method, so each marker check below uses
        // identical arguments.
        int stringKey = 18;
        // The level text after a marker is split on '+', so a suffix of "1+2" yields the pieces
        // "1" and "2" for ParseIndices.
        char[] separator = new char[] { '+' };

        // Every LayoutFactory call below receives this workbook, reached through the sheet's owner
        // chain.
        Workbook2 workbook = sheet.ParentBook.Owner.GetParent().GetInnerWorkbook();
        // The whole-table styles are applied here, before the group, total and subtotal passes, so
        // those later passes copy their records after these.
        SheetShape tableStyle = LayoutFactory.CreateTableStyle(workbook);
        ApplyTableStyle(tableStyle);
        SheetShape pageFieldLabels = LayoutFactory.CreatePageFieldLabels(workbook);
        ApplyPageFieldLabels(pageFieldLabels);
        SheetShape pageFieldValues = LayoutFactory.CreatePageFieldValues(workbook);
        ApplyPageFieldValues(pageFieldValues);
        SheetShape firstColumn = LayoutFactory.CreateFirstColumn(workbook);
        ApplyFirstColumn(firstColumn);
        SheetShape headerRow = LayoutFactory.CreateHeaderRow(workbook);
        ApplyHeaderRow(headerRow);
        SheetShape firstHeaderCell = LayoutFactory.CreateFirstHeaderCell(workbook);
        ApplyFirstHeaderCell(firstHeaderCell);
        SheetShape rowStripe = LayoutFactory.CreateRowStripe(workbook);
        WriteRows(rowStripe, rowStripe, rowStripe);
        SheetShape columnStripe = LayoutFactory.CreateColumnStripe(workbook);
        ApplyColumnStripes(columnStripe);
        SheetShape firstRowStripe = LayoutFactory.CreateFirstRowStripe(workbook);
        SheetShape secondRowStripe = LayoutFactory.CreateSecondRowStripe(workbook);
        ApplyRowStripes(firstRowStripe, secondRowStripe, secondRowStripe);
        SheetShape rowSubheading = LayoutFactory.CreateRowSubheading(workbook);
        ApplyRowSubheadings(rowSubheading);
        SheetShape columnSubheading = LayoutFactory.CreateColumnSubheading(workbook);
        ApplyColumnSubheadings(columnSubheading);
        SheetShape columnRecords = LayoutFactory.CreateColumnSubheading(workbook);
        ApplyColumnRecords(columnRecords);
        SheetShape grandTotalRow = LayoutFactory.CreateGrandTotalRow(workbook);
        ApplyGrandTotalRow(grandTotalRow);
        SheetShape blankRow = LayoutFactory.CreateBlankRow(workbook);
        ApplyBlankRows(blankRow);
        SheetShape lastColumn = LayoutFactory.CreateLastColumn(workbook);
        ApplyLastColumn(lastColumn, false);

        // This is the table-relative index of the first data row. Subtracting it from a row index
        // gives the matching headerNames position, so that row maps to entry 0.
        int rowOffset = sheet.FirstDataRow - sheet.FirstRow;

        // Column groups are only styled when the table has at least two row fields.
        if (sheet.GetRowFields().GetCount() >= 2)
        {
            int columnOffset = sheet.FirstDataColumn - sheet.FirstColumn;
            int groupStart = columnOffset;
            int groupEnd = columnOffset;
            // The flag starts true, so the first level-1 marker opens a styled group. After a
            // group is styled, the flag is false, so the next level-1 marker column that is
            // examined only sets it back to true and is not styled. Styled and unstyled level-1
            // groups therefore alternate.
            bool inGroup = true;
            while (groupStart < columnCount2)
            {
                // columnFormulas is indexed from the first data column, so column columnOffset
                // reads entry 0.
                string formula = (string)columnFormulas[groupStart - columnOffset];
                if (formula != null && formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                {
                    string indexText = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
                    int[] indices = ParseIndices(indexText.Split(separator));
                    // Only entries whose first level is 1 start a column group.
                    if (indices[0] == 1)
                    {
                        if (!inGroup)
                        {
                            inGroup = true;
                        }
                        else
                        {
                            inGroup = false;
                            groupEnd = groupStart + 1;
                            // The scan ends at the first later column whose formula is exactly the
                            // marker, or that carries another level-1 marker. That column becomes
                            // the exclusive end of the group.
                            while (groupEnd < columnCount2)
                            {
                                formula = (string)columnFormulas[groupEnd - columnOffset];
                                if (formula != null)
                                {
                                    if (formula == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey))
                                    {
                                        break;
                                    }
                                    if (formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                                    {
                                        string nextText = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
                                        indices = ParseIndices(nextText.Split(separator));
                                        if (indices[0] == 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                groupEnd++;
                            }
                            // When no boundary is found, the end is clamped to the last column
                            // index. Because the styling loop below uses column < groupEnd, it
                            // then stops before that last column.
                            if (groupEnd == columnCount2)
                            {
                                groupEnd = columnCount2 - 1;
                            }

                            SheetShape groupHeaderStyle = LayoutFactory.CreateColumnGroupHeader(workbook);
                            SheetShape subtotalStyle = LayoutFactory.CreateColumnSubtotal(workbook);
                            SheetShape otherStyle = LayoutFactory.CreateColumnGroupBody(workbook);
                            SheetShape bodyStyle = null;
                            // In each group column, row 1 gets the group header style. The data
                            // rows below it get the subtotal style if the column itself carries a
                            // marker, otherwise the group body style.
                            for (int column = groupStart; column < groupEnd; column++)
                            {
                                CellFormat format = new CellFormat();
                                RecordCopier.CopyRecordWithIndex(sheet.Cells[1, column], groupHeaderStyle, format, 3, cellFlags[1, column]);
                                rowOffset = sheet.FirstDataRow - sheet.FirstRow;
                                formula = (string)columnFormulas[column - columnOffset];
                                if (formula != null && formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                                {
                                    bodyStyle = subtotalStyle;
                                }
                                else
                                {
                                    bodyStyle = otherStyle;
                                }
                                // Rows run from the first data row up to columnCount, and
                                // headerNames is read at row - rowOffset.
                                for (int row = rowOffset; row < columnCount; row++)
                                {
                                    string header = (string)headerNames[row - rowOffset];
                                    // Rows whose header is exactly the bare marker keep their
                                    // earlier style. All other rows, including rows with no
                                    // header, are restyled.
                                    if (header == null || header != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey))
                                    {
                                        RecordCopier.CopyRecordWithIndex(sheet.Cells[row, column], bodyStyle, format, 3, cellFlags[row, column]);
                                    }
                                }
                            }
                        }
                    }
                }
                // groupEnd either equals groupStart or is the boundary found above, so this step
                // moves past the boundary column. That column is not examined as the start of a
                // new group.
                groupEnd++;
                groupStart = groupEnd;
            }
        }

        // Row pass: only rows whose header starts with the marker are considered.
        rowOffset = sheet.FirstDataRow - sheet.FirstRow;
        for (int row = rowOffset; row < columnCount; row++)
        {
            string header = (string)headerNames[row - rowOffset];
            if (header == null || !header.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
            {
                continue;
            }
            string levelText = header.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
            int[] levels = ParseIndices(levelText.Split(separator));
            // A first level of 1 styles the whole row, from column 0 to the last column, as a row
            // group header marked IsRowHeader.
            if (levels[0] == 1)
            {
                SheetShape rowHeaderStyle = LayoutFactory.CreateRowGroupHeader(workbook);
                for (int column = 0; column < columnCount2; column++)
                {
                    CellFormat headerFormat = new CellFormat();
                    headerFormat.IsRowHeader = true;
                    RecordCopier.CopyRecordWithIndex(sheet.Cells[row, column], rowHeaderStyle, headerFormat, DefaultCapacity, cellFlags[row, column]);
                }
            }
            // When the last level equals the number of column fields, the row's data columns get
            // the grand total style. For example, header levels "1+3" with three column fields
            // trigger both this branch and the one above.
            if (levels[levels.Length - 1] == sheet.GetColumnFields().GetCount())
            {
                SheetShape totalStyle = LayoutFactory.CreateRowGrandTotal(workbook);
                for (int column = sheet.FirstDataColumn - sheet.FirstColumn; column < columnCount2; column++)
                {
                    CellFormat totalFormat = new CellFormat();
                    // SetColumnFlags receives the column together with the first data column and
                    // the last column index as the range bounds.
                    SetColumnFlags(totalFormat, column, sheet.FirstDataColumn - sheet.FirstColumn, columnCount2 - 1);
                    totalFormat.IsColumnTotal = true;
                    RecordCopier.CopyRecordWithIndex(sheet.Cells[row, column], totalStyle, totalFormat, 0, cellFlags[row, column]);
                }
            }
        }

        // Second-level column subheadings are only styled when there are at least three row
        // fields.
        if (sheet.GetRowFields().GetCount() >= 3)
        {
            int firstDataColumn = sheet.FirstDataColumn - sheet.FirstColumn;
            int start = firstDataColumn;
            int end = firstDataColumn;
            while (start < columnCount2)
            {
                string formula = (string)columnFormulas[start - firstDataColumn];
                if (formula != null && formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                {
                    string levelText = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
                    int[] levels = ParseIndices(levelText.Split(separator));
                    // A column starts a subheading group when its first or second level is 2. For
                    // example, "1+2" qualifies and "1+3" does not.
                    if (levels[0] == 2 || (levels.Length >= 2 && levels[1] == 2))
                    {
                        end = start + 1;
                        // As in the first pass, the group ends at an exact marker or at the next
                        // column whose first or second level is 2, and the end is clamped to the
                        // last column index.
                        while (end < columnCount2)
                        {
                            formula = (string)columnFormulas[end - firstDataColumn];
                            if (formula != null)
                            {
                                if (formula == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey))
                                {
                                    break;
                                }
                                if (formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                                {
                                    string nextText = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
                                    levels = ParseIndices(nextText.Split(separator));
                                    if (levels[0] == 2 || (levels.Length >= 2 && levels[1] == 2))
                                    {
                                        break;
                                    }
                                }
                            }
                            end++;
                        }
                        if (end == columnCount2)
                        {
                            end = columnCount2 - 1;
                        }

                        SheetShape subheadingStyle = LayoutFactory.CreateColumnSubheading2(workbook);
                        // Each column in the group gets the subheading style in its row 2 header
                        // cell and in every data row, with IsSubtotal set.
                        for (int column = start; column < end; column++)
                        {
                            CellFormat subheadingFormat = new CellFormat();
                            subheadingFormat.IsSubtotal = true;
                            RecordCopier.CopyRecordWithIndex(sheet.Cells[2, column], subheadingStyle, subheadingFormat, DefaultCapacity, cellFlags[1, column]);
                            rowOffset = sheet.FirstDataRow - sheet.FirstRow;
                            for (int row = rowOffset; row < columnCount; row++)
                            {
                                RecordCopier.CopyRecordWithIndex(sheet.Cells[row, column], subheadingStyle, subheadingFormat, DefaultCapacity, cellFlags[row, column]);
                            }
                        }
                    }
                }
                // The boundary column is stepped past, just as in the column group pass.
                end++;
                start = end;
            }
        }

        // Subtotal cells in marker rows are only styled when there are at least three column
        // fields.
        if (sheet.GetColumnFields().GetCount() >= 3)
        {
            // With five column fields, subtotalCount is (5 - 1) / 2 = 2, and the loop adds the odd
            // columns 1 and 3.
            int subtotalCount = (sheet.GetColumnFields().GetCount() - 1) / 2;
            ArrayList subtotalColumns = new ArrayList();
            int subtotalColumn = -1;
            for (int i = 0; i < subtotalCount; i++)
            {
                subtotalColumn += 2;
                subtotalColumns.Add(subtotalColumn);
            }
            // rowOffset still holds the first data row offset set before the row pass.
            for (int row = rowOffset; row < columnCount; row++)
            {
                string header = (string)headerNames[row - rowOffset];
                if (header == null || !header.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey)))
                {
                    continue;
                }
                string columnText = header.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey).Length);
                int[] columns = ParseIndices(columnText.Split(separator));
                // Each parsed value v is treated as a one-based column, so the cell styled is at
                // column v - 1.
                for (int k = 0; k < columns.Length; k++)
                {
                    bool isSubtotal = false;
                    // Column 0, which comes from a value of 1, always counts as a subtotal. With
                    // the example above, values 1, 2 and 4 select columns 0, 1 and 3.
                    if (columns[k] - 1 == 0)
                    {
                        isSubtotal = true;
                    }
                    if (subtotalColumns.Contains(columns[k] - 1))
                    {
                        isSubtotal = true;
                    }
                    if (isSubtotal)
                    {
                        SheetShape subtotalRowStyle = LayoutFactory.CreateRowSubtotal(workbook);
                        CellFormat subtotalFormat = new CellFormat();
                        subtotalFormat.IsSubtotal = true;
                        // The subtotal style is copied into column v - 1 of the header row, using
                        // that cell's own cellFlags entry.
                        RecordCopier.CopyRecordWithIndex(sheet.Cells[row, columns[k] - 1], subtotalRowStyle, subtotalFormat, DefaultCapacity, cellFlags[row, columns[k] - 1]);
                    }
                }
            }
        }
    }
}
