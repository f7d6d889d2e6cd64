/*
 * Three methods apply layout shapes to the current sheet, and each follows the same pattern. Each
 * gets one Workbook2 through the sheet and asks LayoutFactory for a series of SheetShape values
 * for it. It hands each shape to a helper of this class in a fixed sequence, then copies cell
 * records for chosen rows and columns. It picks those cells by reading the marker strings in
 * columnFormulas and headerNames and the counts returned by sheet.epy().anwf() and
 * sheet.epz().anwf(). Copies go through RecordCopier.CopyRecordWithIndex, reading sheet.eou and
 * cellFlags at the same row and column.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Applies shapes in sequence, then copies records in three passes: row 1 of the formula
    /// columns, the last column before the formula columns for some header rows, and the crossing
    /// cells of header rows and formula columns.
    /// </summary>
    private void ExpandRowFormulas()
    {
        // The key is passed to every RecordTableEnumerator.b call in this method to get the marker
        // strings it compares.
        int stringKey = 14;
        // One workbook is fetched here and reused for every LayoutFactory call in the method.
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape header = LayoutFactory.aqjr(workbook);
        aqux(header);
        aquy(header);
        SheetShape defaults = LayoutFactory.aqjs(workbook);
        aqvb(defaults);
        SheetShape columns = LayoutFactory.aqjt(workbook);
        aqut(columns);
        SheetShape rows = LayoutFactory.aqju(workbook);
        aqus(rows);

        // The first data row keeps its own format unless its column carries a formula marker.
        if (sheet.epy().anwf() >= 2)
        {
            SheetShape firstRowShape = LayoutFactory.aqjv(workbook);
            // columnFormulas is indexed from zero at columnStart; with enn = 5 and enj = 2, column
            // 3 reads columnFormulas[0].
            int columnStart = sheet.enn - sheet.enj;
            int targetRow = 1;
            for (int column = columnStart; column < columnCount2; column++)
            {
                string formula = (string)columnFormulas[column - columnStart];
                // Only a non-null formula equal to the marker is skipped, so a column with a null
                // formula still gets its row-1 cell copied.
                if (formula != null
                    && (formula == RecordTableEnumerator.b("", stringKey)
                        || formula == RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }
                CellFormat format = new CellFormat();
                // Row 1 is copied with an untouched CellFormat and index 22, unlike the later
                // copies in this file, which set rms and pass DefaultCapacity.
                RecordCopier.CopyRecordWithIndex(sheet.eou[targetRow, column], firstRowShape, format, 22, cellFlags[targetRow, column]);
            }
        }

        SheetShape shared = LayoutFactory.aqjw(workbook);
        // The same shape serves as all three arguments to WriteRows.
        WriteRows(shared, shared, shared);
        SheetShape entries = LayoutFactory.aqjx(workbook);
        aquv(entries);
        SheetShape first = LayoutFactory.aqjy(workbook);
        SheetShape second = LayoutFactory.aqjz(workbook);
        SheetShape third = LayoutFactory.aqka(workbook);
        aqvc(first, second, third);
        // This flag chooses the label shapes built below and decides whether ScanLabels runs.
        bool hasLabels = aqtr(sheet.epz());
        SheetShape labelStart = LayoutFactory.aqkb(workbook, hasLabels);
        SheetShape labelEnd = LayoutFactory.aqkc(workbook, hasLabels);
        aqtp(labelStart, labelStart, labelEnd);
        SheetShape common = LayoutFactory.aqey(workbook);
        aqup(common);
        SheetShape group = LayoutFactory.aqkg(workbook);
        aqtp(group);
        SheetShape outline = LayoutFactory.aqkf(workbook);
        aqtp(outline, false);
        SheetShape summary = LayoutFactory.aqke(workbook);
        aqvc(summary);
        SheetShape totals = LayoutFactory.aqkd(workbook);
        aqtr(totals, false);
        SheetShape rowHeader = LayoutFactory.aqkh(workbook);
        if (sheet.epz().anwf() > 1)
        {
            // The row-header shape goes to column 0 of the first header row only when
            // sheet.epz().anwf() is above 1.
            aqtp(rowHeader, sheet.enm - sheet.enh, 0, true);
        }
        if (sheet.epy().anwf() > 1)
        {
            int columnStart = sheet.enn - sheet.enj;
            for (int column = columnStart; column < columnCount2; column++)
            {
                string formula = (string)columnFormulas[column - columnStart];
                if (formula == null)
                {
                    continue;
                }
                // A prefixed formula marks row 1 only when its first '+'-separated index is 1, so
                // a suffix "2+3" is passed over; an exact match always marks row 1.
                if (formula.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    int[] indices = ParseIndices(formula.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
                    if (indices[0] == 1)
                    {
                        aqtp(rowHeader, 1, column, true);
                    }
                }
                else if (formula == RecordTableEnumerator.b("", stringKey))
                {
                    aqtp(rowHeader, 1, column, true);
                }
            }
        }

        SheetShape layout = LayoutFactory.aqkl(workbook);
        aqvd(layout);
        if (hasLabels)
        {
            SheetShape labels = LayoutFactory.aqnd(workbook);
            ScanLabels(labels);
        }
        SheetShape records = LayoutFactory.aqki(workbook);
        aquo(records);

        // Rows whose marker ends at the current depth copy the format of the last column.
        int rowStart = sheet.enm - sheet.enh;
        // headerNames is offset by rowStart in the same way columnFormulas is offset by
        // columnStart.
        for (int row = rowStart; row < columnCount; row++)
        {
            string name = (string)headerNames[row - rowStart];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                continue;
            }
            int[] indices = ParseIndices(name.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
            // Copies only when the first index is 1 and the last index equals sheet.epz().anwf();
            // with a count of 3, "1+2+3" is copied and "1+2" is not.
            if (indices[0] != 1 || sheet.epz().anwf() <= 1 || indices[indices.Length - 1] != sheet.epz().anwf())
            {
                continue;
            }
            SheetShape lastColumnShape = LayoutFactory.aqkj(workbook);
            // This is the column just before columnStart; with enn = 5 and enj = 2 it is column 2.
            int lastColumn = sheet.enn - 1 - sheet.enj;
            CellFormat format = new CellFormat();
            format.rms = true;
            RecordCopier.CopyRecordWithIndex(sheet.eou[row, lastColumn], lastColumnShape, format, DefaultCapacity, cellFlags[row, lastColumn]);
        }

        // Crossing cells are written only when both counts exceed 2.
        if (sheet.epz().anwf() <= 2 || sheet.epy().anwf() <= 2)
        {
            return;
        }

        // Cross cells of nested rows and columns.
        int formulaColumnStart = sheet.enn - sheet.enj;
        SheetShape cornerShape = LayoutFactory.aqkk(workbook);
        for (int row = rowStart; row < columnCount; row++)
        {
            string name = (string)headerNames[row - rowStart];
            if (name == null || !name.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                continue;
            }
            // Here the whole suffix is parsed as one number, and rows whose suffix is 1 are left
            // out of the crossing pass.
            if (int.Parse(name.Substring(RecordTableEnumerator.b("", stringKey).Length)) == 1)
            {
                continue;
            }
            for (int column = formulaColumnStart; column < columnCount2; column++)
            {
                string formula = (string)columnFormulas[column - formulaColumnStart];
                if (formula == null || !formula.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }
                if (int.Parse(formula.Substring(RecordTableEnumerator.b("", stringKey).Length)) == 1)
                {
                    continue;
                }
                CellFormat format = new CellFormat();
                format.rms = true;
                // A cell is copied only when both its header row and its formula column carry the
                // prefix with a value other than 1.
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], cornerShape, format, DefaultCapacity, cellFlags[row, column]);
            }
        }
    }

    /// <summary>
    /// Unlike the other two methods, this one picks its first shared shape based on the column
    /// count and writes rows 2 and 3 directly for nested column markers.
    /// </summary>
    private void ExpandColumnFormulas()
    {
        int stringKey = 4;
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape header = LayoutFactory.aqkm(workbook);
        aqux(header);
        aquy(header);
        int rowStart = sheet.enm - sheet.enh;
        int columnStart = sheet.enn - sheet.enj;
        SheetShape columnHeader = LayoutFactory.aqla(workbook);
        // The column-header shape is applied twice on the first header row: once at the first
        // formula column and once at column 0.
        aqtp(columnHeader, rowStart, columnStart, true);
        aqtp(columnHeader, rowStart, 0, true);
        SheetShape columns = LayoutFactory.aqkn(workbook);
        aqut(columns);
        SheetShape shared = LayoutFactory.aqko(workbook);
        // When sheet.epy().anwf() is exactly 1, a different LayoutFactory shape replaces the first
        // WriteRows argument.
        if (sheet.epy().anwf() == 1)
        {
            shared = LayoutFactory.aqkp(workbook);
        }
        SheetShape sharedEnd = LayoutFactory.aqkq(workbook);
        WriteRows(shared, sharedEnd, sharedEnd);
        SheetShape totals = LayoutFactory.aqkr(workbook);
        aqtr(totals, true);
        SheetShape entries = LayoutFactory.aqks(workbook);
        aqtq(entries, entries, entries);
        SheetShape first = LayoutFactory.aqkt(workbook);
        SheetShape second = LayoutFactory.aqku(workbook);
        aqvc(first, second, second);
        bool hasLabels = aqtr(sheet.epz());
        SheetShape labelShape = LayoutFactory.aqkv(workbook, hasLabels);
        aqtp(labelShape, labelShape, labelShape);
        SheetShape layout = LayoutFactory.aqle(workbook);
        aqvd(layout);
        SheetShape common = LayoutFactory.aqey(workbook);
        aqup(common);
        SheetShape group = LayoutFactory.aqkw(workbook);
        aqtp(group);
        SheetShape summary = LayoutFactory.aqky(workbook);
        aqvc(summary);
        SheetShape outline = LayoutFactory.aqkx(workbook);
        aqve(outline);
        if (hasLabels)
        {
            SheetShape labels = LayoutFactory.aqnd(workbook);
            ScanLabels(labels);
        }

        // Everything below depends on column markers, which are only processed when the count
        // exceeds 1.
        if (sheet.epy().anwf() <= 1)
        {
            return;
        }

        SheetShape levelOne = LayoutFactory.aqlb(workbook);
        SheetShape levelTwo = LayoutFactory.aqlc(workbook);
        SheetShape levelThree = LayoutFactory.aqld(workbook);
        for (int column = columnStart; column < columnCount2; column++)
        {
            string formula = (string)columnFormulas[column - columnStart];
            if (formula == null)
            {
                continue;
            }
            // A formula without the prefix matters only if it equals the exact marker, which marks
            // row 1.
            if (!formula.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                if (formula == RecordTableEnumerator.b("", stringKey))
                {
                    aqtp(levelOne, 1, column, true);
                }
                continue;
            }

            int[] indices = ParseIndices(formula.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
            if (indices[0] == 1)
            {
                aqtp(levelOne, 1, column, true);
            }
            // With at least three levels, a second index of 2 copies the row-2 cell of this
            // column.
            if (sheet.epy().anwf() >= 3 && indices[1] == 2)
            {
                CellFormat format = new CellFormat();
                format.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[2, column], levelTwo, format, DefaultCapacity, cellFlags[2, column]);
            }
            // With at least four levels, row 3 is copied when either the third or the second index
            // is 3, so "1+3" and "1+2+3" both reach it.
            if (sheet.epy().anwf() >= 4 && (indices[2] == 3 || indices[1] == 3))
            {
                CellFormat format = new CellFormat();
                format.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[3, column], levelThree, format, DefaultCapacity, cellFlags[3, column]);
            }
            // A marker starting at level 2 copies row 2 and also applies levelTwo on the first
            // header row; with a count of 3, "2+…" takes this path.
            if (sheet.epy().anwf() >= 3 && indices[0] == 2)
            {
                CellFormat format = new CellFormat();
                format.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[2, column], levelTwo, format, DefaultCapacity, cellFlags[2, column]);
                aqtp(levelTwo, rowStart, column, true);
            }
            if (sheet.epy().anwf() >= 4 && indices[0] == 3)
            {
                CellFormat format = new CellFormat();
                format.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[3, column], levelThree, format, DefaultCapacity, cellFlags[3, column]);
                aqtp(levelThree, rowStart, column, true);
            }
        }
    }

    /// <summary>
    /// Applies the cell variant of the shapes, then copies row 1 for formula columns whose marker
    /// starts at 1 and places each marked column at the row its first index names.
    /// </summary>
    private void ExpandCellFormulas()
    {
        int stringKey = 7;
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape header = LayoutFactory.aqlf(workbook);
        aqux(header);
        aquy(header);
        SheetShape collapse = LayoutFactory.aqfe(workbook);
        aqva(collapse);
        SheetShape defaults = LayoutFactory.aqlg(workbook);
        aqvb(defaults);
        SheetShape columns = LayoutFactory.aqlh(workbook);
        aqut(columns);
        SheetShape rows = LayoutFactory.aqli(workbook);
        aqus(rows);
        int columnStart = sheet.enn - sheet.enj;

        if (sheet.epy().anwf() >= 2)
        {
            SheetShape firstRowShape = LayoutFactory.aqlj(workbook);
            int targetRow = 1;
            for (int column = columnStart; column < columnCount2; column++)
            {
                string formula = (string)columnFormulas[column - columnStart];
                // Unlike ExpandRowFormulas, only prefixed formulas whose first index is 1 have row
                // 1 copied; null and unprefixed columns are skipped.
                if (formula == null || !formula.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }
                int[] indices = ParseIndices(formula.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
                if (indices[0] != 1)
                {
                    continue;
                }
                CellFormat format = new CellFormat();
                RecordCopier.CopyRecordWithIndex(sheet.eou[targetRow, column], firstRowShape, format, 22, cellFlags[targetRow, column]);
            }
        }

        SheetShape shared = LayoutFactory.aqlk(workbook);
        SheetShape sharedEnd = LayoutFactory.aqll(workbook);
        WriteRows(shared, sharedEnd, sharedEnd);
        SheetShape layout = LayoutFactory.aqlz(workbook);
        aqvd(layout);
        SheetShape entries = LayoutFactory.aqlm(workbook);
        aquv(entries);
        SheetShape labelRows = LayoutFactory.aqln(workbook);
        aqtq(labelRows, labelRows, labelRows);
        // Same first-header-row offset that the other methods compute from enm and enh.
        int rowStart = sheet.enm - sheet.enh;
        SheetShape columnHeader = LayoutFactory.aqlo(workbook);
        aqtp(columnHeader, rowStart, columnStart, true);
        aqtp(columnHeader, rowStart, 0, true);
        SheetShape first = LayoutFactory.aqlp(workbook);
        SheetShape second = LayoutFactory.aqlq(workbook);
        SheetShape third = LayoutFactory.aqlr(workbook);
        aqvc(first, second, third);
        bool hasLabels = aqtr(sheet.epz());
        SheetShape labelStart = LayoutFactory.aqls(workbook, hasLabels);
        SheetShape labelEnd = LayoutFactory.aqlt(workbook, hasLabels);
        // Here the start shape is passed once, followed by the end shape twice.
        aqtp(labelStart, labelEnd, labelEnd);
        if (hasLabels)
        {
            SheetShape labels = LayoutFactory.aqnd(workbook);
            ScanLabels(labels);
        }
        SheetShape common = LayoutFactory.aqey(workbook);
        aqup(common);
        SheetShape group = LayoutFactory.aqlw(workbook);
        aqtp(group);
        SheetShape summary = LayoutFactory.aqlv(workbook);
        aqvc(summary);
        SheetShape totals = LayoutFactory.aqlu(workbook);
        aqtr(totals, false);

        // Per-column placement below needs more than one level.
        if (sheet.epy().anwf() <= 1)
        {
            return;
        }

        SheetShape cellShape = LayoutFactory.aqly(workbook);
        for (int column = columnStart; column < columnCount2; column++)
        {
            string formula = (string)columnFormulas[column - columnStart];
            if (formula == null)
            {
                continue;
            }
            if (formula.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                int[] indices = ParseIndices(formula.Substring(RecordTableEnumerator.b("", stringKey).Length).Split('+'));
                // The first index is used as the row: if it equals the count, that row's cell is
                // copied (count 3 with "3+1" copies sheet.eou[3, column]); otherwise cellShape is
                // applied at that row.
                if (indices[0] == sheet.epy().anwf())
                {
                    CellFormat format = new CellFormat();
                    format.rms = true;
                    RecordCopier.CopyRecordWithIndex(sheet.eou[indices[0], column], cellShape, format, DefaultCapacity, cellFlags[indices[0], column]);
                }
                else
                {
                    aqtp(cellShape, indices[0], column, true);
                }
            }
            else if (formula == RecordTableEnumerator.b("", stringKey))
            {
                aqtp(cellShape, 1, column, true);
            }
        }
    }
}
