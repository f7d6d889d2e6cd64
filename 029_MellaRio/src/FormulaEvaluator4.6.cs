internal partial class FormulaEvaluator4 {
    /// <summary>
    /// Applies a fixed sequence of LayoutFactory shapes for the workbook, each handed to its own
    /// writer, so the order of these calls is the order in which formatting is applied. After the
    /// shared header, outline and summary shapes it copies one body row, then rows, grid, value
    /// ranges, totals and formula columns. When sheet.epy().anwf() is above 1 it also copies
    /// per-column level cells chosen by each column's formula.
    /// </summary>
    private void BuildTabularLayout()
    {
        // Key passed to RecordTableEnumerator.b to get the prefix that marks the column formulas
        // handled in the final loop.
        int prefixKey = 8;
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape headerShape = LayoutFactory.aqma(workbook);
        aqux(headerShape);
        aquy(headerShape);
        SheetShape titleShape = LayoutFactory.aqmb(workbook);
        aqvb(titleShape);
        SheetShape outlineShape = LayoutFactory.aqmc(workbook);
        aqut(outlineShape);
        SheetShape summaryShape = LayoutFactory.aqmd(workbook);
        aqus(summaryShape);
        SheetShape bodyShape = LayoutFactory.aqme(workbook);
        // Data columns start at this offset; columnFormulas is keyed by the column relative to it,
        // so the first data column is key 0.
        int firstColumn = sheet.enn - sheet.enj;
        // The body row is row 0 of sheet.eou unless sheet.epy().anwf() is positive, in which case
        // row 1 is used; for example anwf() of 0 keeps row 0.
        int bodyRow = 0;
        if (sheet.epy().anwf() > 0)
        {
            bodyRow = 1;
        }
        // Each data column's body-row cell is copied with a fresh CellFormat and the fixed index
        // 22, where the other copies in this file pass DefaultCapacity.
        for (int column = firstColumn; column < columnCount2; column++)
        {
            CellFormat format = new CellFormat();
            RecordCopier.CopyRecordWithIndex(sheet.eou[bodyRow, column], bodyShape, format, 22, cellFlags[bodyRow, column]);
        }
        SheetShape rowShape = LayoutFactory.aqmf(workbook);
        WriteRows(rowShape, rowShape, rowShape);
        SheetShape stateShape = LayoutFactory.aqmg(workbook);
        aqvd(stateShape);
        SheetShape entryShape = LayoutFactory.aqmh(workbook);
        aquv(entryShape);
        SheetShape gridShape = LayoutFactory.aqmi(workbook);
        aqtq(gridShape, gridShape, gridShape);
        int firstRow = sheet.enm - sheet.enh;
        firstColumn = sheet.enn - sheet.enj;
        SheetShape valueShape = LayoutFactory.aqmj(workbook);
        // Both calls pass includeAllRows true, so each range runs from firstRow to columnCount -
        // 1, first for the first data column and then for column 0.
        WriteColumnRange(valueShape, firstRow, firstColumn, true);
        WriteColumnRange(valueShape, firstRow, 0, true);
        SheetShape cornerShape = LayoutFactory.aqmk(workbook);
        SheetShape edgeShape = LayoutFactory.aqml(workbook);
        aqvc(cornerShape, edgeShape, edgeShape);
        // The result picks the variant of the total shape and decides whether labels are scanned
        // with their own shape.
        bool normalized = NormalizeValue(sheet.epz());
        SheetShape totalShape = LayoutFactory.aqmm(workbook, normalized);
        aqtp(totalShape, totalShape, totalShape);
        if (normalized)
        {
            SheetShape labelShape = LayoutFactory.aqnd(workbook);
            ScanLabels(labelShape);
        }
        SheetShape formulaShape = LayoutFactory.aqey(workbook);
        WriteFormulaColumns(formulaShape);
        SheetShape detailShape = LayoutFactory.aqmn(workbook);
        aqtp(detailShape);
        SheetShape footerShape = LayoutFactory.aqmo(workbook);
        aqvc(footerShape);
        // Everything after this point only applies when sheet.epy().anwf() is above 1.
        if (sheet.epy().anwf() <= 1)
        {
            return;
        }
        // A new value shape is taken from the factory for the level loop, not the one used for the
        // earlier ranges.
        valueShape = LayoutFactory.aqmj(workbook);
        SheetShape secondLevelShape = LayoutFactory.aqmp(workbook);
        SheetShape thirdLevelShape = LayoutFactory.aqmq(workbook);
        int labelRow = sheet.enm - sheet.enh;
        if (sheet.epy().anwf() <= 1)
        {
            return;
        }
        firstColumn = sheet.enn - sheet.enj;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            // A null entry means the column has no formula and is skipped.
            string formula = (string)columnFormulas[(object)(column - firstColumn)];
            if (formula == null)
            {
                continue;
            }
            if (!formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
            {
                if (formula == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))
                {
                    WriteColumnRange(valueShape, 1, column, true);
                }
                continue;
            }
            // The prefix is stripped and the rest is split on '+' before ParseIndices turns the
            // pieces into level numbers.
            string expression = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length);
            char[] separators = new char[1];
            separators[0] = '+';
            int[] levels = ParseIndices(expression.Split(separators));
            // A first level of 1 writes the whole column from row 1 down with the value shape.
            if (levels[0] == 1)
            {
                WriteColumnRange(valueShape, 1, column, true);
            }
            // Because && short-circuits, levels[1] is read only when anwf() is at least 3 and
            // levels[2] only when it is at least 4, so ParseIndices must return that many entries
            // only for deeper levels.
            if (sheet.epy().anwf() >= 3 && levels[1] == 2)
            {
                CellFormat secondFormat = new CellFormat();
                secondFormat.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[2, column], secondLevelShape, secondFormat, DefaultCapacity, cellFlags[2, column]);
            }
            if (sheet.epy().anwf() >= 4 && (levels[2] == 3 || levels[1] == 3))
            {
                CellFormat thirdFormat = new CellFormat();
                thirdFormat.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[3, column], thirdLevelShape, thirdFormat, DefaultCapacity, cellFlags[3, column]);
            }
            // A first level of 2 copies the row-2 cell and then writes the column from labelRow
            // with the second-level shape.
            if (sheet.epy().anwf() >= 3 && levels[0] == 2)
            {
                CellFormat secondRangeFormat = new CellFormat();
                secondRangeFormat.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[2, column], secondLevelShape, secondRangeFormat, DefaultCapacity, cellFlags[2, column]);
                WriteColumnRange(secondLevelShape, labelRow, column, true);
            }
            // A first level of 3 does the same with row 3 and the third-level shape, and needs
            // anwf() of at least 4 so that row 3 is a level row.
            if (sheet.epy().anwf() >= 4 && levels[0] == 3)
            {
                CellFormat thirdRangeFormat = new CellFormat();
                thirdRangeFormat.rms = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[3, column], thirdLevelShape, thirdRangeFormat, DefaultCapacity, cellFlags[3, column]);
                WriteColumnRange(thirdLevelShape, labelRow, column, true);
            }
        }
    }
    /// <summary>
    /// Applies the outline variant of the shape sequence: entry, header, title, collapse, group,
    /// outline and summary shapes, then rows, grid and corners. It goes on to totals, optional
    /// labels, detail and footer, and finishes by writing marked columns. It has no body-row copy,
    /// value ranges or formula columns.
    /// </summary>
    private void BuildOutlineLayout()
    {
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape entryShape = LayoutFactory.aqms(workbook);
        aquw(entryShape);
        SheetShape headerShape = LayoutFactory.aqmt(workbook);
        aqux(headerShape);
        SheetShape titleShape = LayoutFactory.aqmu(workbook);
        aqvb(titleShape);
        SheetShape collapseShape = LayoutFactory.aqfb(workbook);
        aqva(collapseShape);
        SheetShape groupShape = LayoutFactory.aqfa(workbook);
        aquz(groupShape);
        SheetShape outlineShape = LayoutFactory.aqmv(workbook);
        aqut(outlineShape);
        SheetShape summaryShape = LayoutFactory.aqmw(workbook);
        aqus(summaryShape);
        SheetShape rowShape = LayoutFactory.aqmx(workbook);
        WriteRows(rowShape, rowShape, rowShape);
        SheetShape stateShape = LayoutFactory.aqmy(workbook);
        aqvd(stateShape);
        SheetShape gridShape = LayoutFactory.aqmz(workbook);
        aqtq(gridShape, gridShape, gridShape);
        SheetShape cornerShape = LayoutFactory.aqna(workbook);
        aqvc(cornerShape, cornerShape, cornerShape);
        bool normalized = NormalizeValue(sheet.epz());
        SheetShape totalShape = LayoutFactory.aqez(workbook, normalized);
        aqtp(totalShape, totalShape, totalShape);
        if (normalized)
        {
            SheetShape labelShape = LayoutFactory.aqnd(workbook);
            ScanLabels(labelShape);
        }
        SheetShape detailShape = LayoutFactory.aqnb(workbook);
        aqtp(detailShape);
        SheetShape footerShape = LayoutFactory.aqnc(workbook);
        aqvc(footerShape);
        SheetShape markedShape = LayoutFactory.aqfd(workbook);
        WriteMarkedColumns(markedShape);
    }
    /// <summary>
    /// Applies a single header shape through both header writers.
    /// </summary>
    private void BuildEmptyLayout()
    {
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        SheetShape headerShape = LayoutFactory.aqng(workbook);
        aqux(headerShape);
        aquy(headerShape);
    }
    /// <summary>
    /// For each data column whose formula starts with the key-19 prefix and whose first parsed
    /// level is 1, writes the column from row 1 down. Nothing happens unless sheet.epy().anwf() is
    /// above 1.
    /// </summary>
    private void WriteMarkedColumns(SheetShape target)
    {
        int prefixKey = 19;
        if (sheet.epy().anwf() <= 1)
        {
            return;
        }
        int firstColumn = sheet.enn - sheet.enj;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string formula = (string)columnFormulas[(object)(column - firstColumn)];
            if (formula == null)
            {
                continue;
            }
            if (!formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
            {
                continue;
            }
            string expression = formula.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length);
            char[] separators = new char[1];
            separators[0] = '+';
            int[] levels = ParseIndices(expression.Split(separators));
            if (levels[0] == 1)
            {
                WriteColumnRange(target, 1, column, true);
            }
        }
    }
    /// <summary>
    /// Copies every cell of row 0, starting from column 0 rather than the first data column.
    /// </summary>
    private void WriteFirstRowCells(SheetShape target)
    {
        for (int column = 0; column < columnCount2; column++)
        {
            CellFormat format = new CellFormat();
            SetColumnFlags(format, column, 0, columnCount2 - 1);
            // Set after SetColumnFlags, so these two flags end up true whatever that call
            // assigned.
            format.rmq = true;
            format.rmr = true;
            RecordCopier.CopyRecordWithIndex(sheet.eou[0, column], target, format, DefaultCapacity, cellFlags[0, column]);
        }
    }
    /// <summary>
    /// Copies the last cell of row 0 with all four flags set; columnCount2 must be at least 1 or
    /// the index would be -1.
    /// </summary>
    private void WriteLastHeaderCell(SheetShape target)
    {
        CellFormat format = new CellFormat();
        format.rmq = true;
        format.rmr = true;
        format.rms = true;
        format.rmt = true;
        RecordCopier.CopyRecordWithIndex(sheet.eou[0, columnCount2 - 1], target, format, DefaultCapacity, cellFlags[0, columnCount2 - 1]);
    }
    /// <summary>
    /// Copies row labels from the column just left of the first data column, for header names that
    /// start with the key-2 prefix and whose last parsed level equals sheet.epz().anwf(). For
    /// example, if anwf() is 2, levels {1, 2} match and are copied, while {1} is skipped. Nothing
    /// happens when anwf() is 0 or less.
    /// </summary>
    private void WriteMatchingRowLabels(SheetShape target)
    {
        int prefixKey = 2;
        if (sheet.epz().anwf() <= 0)
        {
            return;
        }
        int labelColumn = sheet.enn - 1 - sheet.enj;
        int firstRow = sheet.enm - sheet.enh;
        // headerNames is keyed by the row relative to firstRow; the loop bound here is
        // columnCount2.
        for (int row = firstRow; row < columnCount2; row++)
        {
            string name = (string)headerNames[(object)(row - firstRow)];
            if (name == null)
            {
                continue;
            }
            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
            {
                continue;
            }
            string expression = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length);
            char[] separators = new char[1];
            separators[0] = '+';
            int[] levels = ParseIndices(expression.Split(separators));
            if (levels[levels.Length - 1] != sheet.epz().anwf())
            {
                continue;
            }
            CellFormat format = new CellFormat();
            RecordCopier.CopyRecordWithIndex(sheet.eou[row, labelColumn], target, format, DefaultCapacity, cellFlags[row, labelColumn]);
        }
    }
    /// <summary>
    /// For header names starting with the key-8 prefix whose first level is 1, copies every cell of
    /// that row with rmq set. Requires sheet.epz().anwf() above 1.
    /// </summary>
    private void WriteMarkedRows(SheetShape target)
    {
        int prefixKey = 8;
        if (sheet.epz().anwf() <= 1)
        {
            return;
        }
        int firstRow = sheet.enm - sheet.enh;
        for (int row = firstRow; row < columnCount; row++)
        {
            string name = (string)headerNames[(object)(row - firstRow)];
            if (name == null)
            {
                continue;
            }
            if (!name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
            {
                continue;
            }
            string expression = name.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey).Length);
            char[] separators = new char[1];
            separators[0] = '+';
            int[] levels = ParseIndices(expression.Split(separators));
            if (levels[0] != 1)
            {
                continue;
            }
            for (int column = 0; column < columnCount2; column++)
            {
                CellFormat format = new CellFormat();
                format.rmq = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, format, DefaultCapacity, cellFlags[row, column]);
            }
        }
    }
    /// <summary>
    /// Copies every cell from firstRow to columnCount - 1 in each data column whose formula starts
    /// with the key-0 prefix, using a default CellFormat.
    /// </summary>
    private void WriteFormulaColumns(SheetShape target)
    {
        int prefixKey = 0;
        int firstColumn = sheet.enn - sheet.enj;
        int firstRow = sheet.enm - sheet.enh;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            string formula = (string)columnFormulas[(object)(column - firstColumn)];
            if (formula == null)
            {
                continue;
            }
            if (!formula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
            {
                continue;
            }
            for (int row = firstRow; row < columnCount; row++)
            {
                CellFormat format = new CellFormat();
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, format, DefaultCapacity, cellFlags[row, column]);
            }
        }
    }
    /// <summary>
    /// Copies every body cell with a default format except in rows whose header name starts with
    /// the key-2 prefix; rows with a null name are always copied.
    /// </summary>
    private void WritePlainCells(SheetShape target)
    {
        int prefixKey = 2;
        int firstColumn = sheet.enn - sheet.enj;
        int firstRow = sheet.enm - sheet.enh;
        for (int column = firstColumn; column < columnCount2; column++)
        {
            for (int row = firstRow; row < columnCount; row++)
            {
                string name = (string)headerNames[(object)(row - firstRow)];
                if (name != null)
                {
                    if (name.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey)))
                    {
                        continue;
                    }
                    if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))
                    {
                        continue;
                    }
                }
                CellFormat format = new CellFormat();
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, format, DefaultCapacity, cellFlags[row, column]);
            }
        }
    }
    /// <summary>
    /// Copies one column's cells from firstRow to lastRow with rms set; if firstRow is past
    /// lastRow, nothing is copied. lastRow is columnCount - 1 unless includeAllRows is false and
    /// sheet.eqm() holds. In that case a non-horizontal mode drops one trailing row, and horizontal
    /// mode drops sheet.eqb().anwf() rows when sheet.epz().anwf() is above 1. For example, with
    /// columnCount 10 and a vertical mode, the last row is 8.
    /// </summary>
    private void WriteColumnRange(SheetShape target, int firstRow, int column, bool includeAllRows)
    {
        int lastRow = columnCount - 1;
        if (!includeAllRows && sheet.eqm())
        {
            if (mode != AxisKind2.Horizontal)
            {
                lastRow--;
            }
            else if (sheet.epz().anwf() > 1)
            {
                lastRow -= sheet.eqb().anwf();
            }
        }
        for (int row = firstRow; row <= lastRow; row++)
        {
            CellFormat format = new CellFormat();
            format.rms = true;
            RecordCopier.CopyRecordWithIndex(sheet.eou[row, column], target, format, DefaultCapacity, cellFlags[row, column]);
        }
    }
    /// <summary>
    /// Makes each shared edge between neighbouring shapes agree, first between vertical neighbours
    /// and then between horizontal ones. When one side has a changed border whose weight is
    /// strictly greater than the facing edge's weight, that border is copied onto the neighbour
    /// through aybs and the neighbour's matching flag is set. Because the two comparisons are
    /// strict and opposite, at most one direction copies for an edge, and equal weights copy
    /// nothing. Every weights entry must hold a boxed int for each edge it is read for, or the cast
    /// throws. This method never writes to weights, so later comparisons use the weights as passed
    /// in.
    /// </summary>
    private void ResolveBorderConflicts(SheetShape[,] shapes, System.Collections.Hashtable[,] weights, int rowCount, int colCount)
    {
        // Starting at row 1 keeps row - 1 in range; row 0 has no upper neighbour.
        for (int row = 1; row < rowCount; row++)
        {
            for (int column = 0; column < colCount; column++)
            {
                if (shapes[row, column].HasChange(NodeFlag.TopBorder)
                    && (int)weights[row, column][BorderEdge.Top] > (int)weights[row - 1, column][BorderEdge.Bottom])
                {
                    shapes[row - 1, column].TextBody()[BorderEdge.Bottom].aybs(shapes[row, column].TextBody()[BorderEdge.Top]);
                    shapes[row - 1, column].SetChangeFlag(NodeFlag.BottomBorder);
                }
                if (shapes[row - 1, column].HasChange(NodeFlag.BottomBorder)
                    && (int)weights[row - 1, column][BorderEdge.Bottom] > (int)weights[row, column][BorderEdge.Top])
                {
                    shapes[row, column].TextBody()[BorderEdge.Top].aybs(shapes[row - 1, column].TextBody()[BorderEdge.Bottom]);
                    shapes[row, column].SetChangeFlag(NodeFlag.TopBorder);
                }
            }
        }
        for (int row = 0; row < rowCount; row++)
        {
            // Starting at column 1 keeps column - 1 in range for the left neighbour.
            for (int column = 1; column < colCount; column++)
            {
                if (shapes[row, column].HasChange(NodeFlag.LeftBorder)
                    && (int)weights[row, column][BorderEdge.Left] > (int)weights[row, column - 1][BorderEdge.Right])
                {
                    shapes[row, column - 1].TextBody()[BorderEdge.Right].aybs(shapes[row, column].TextBody()[BorderEdge.Left]);
                    shapes[row, column - 1].SetChangeFlag(NodeFlag.RightBorder);
                }
                if (shapes[row, column - 1].HasChange(NodeFlag.RightBorder)
                    && (int)weights[row, column - 1][BorderEdge.Right] > (int)weights[row, column][BorderEdge.Left])
                {
                    shapes[row, column].TextBody()[BorderEdge.Left].aybs(shapes[row, column - 1].TextBody()[BorderEdge.Right]);
                    shapes[row, column].SetChangeFlag(NodeFlag.LeftBorder);
                }
            }
        }
    }
}
