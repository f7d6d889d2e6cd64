/*
 * Applies a fixed sequence of cell formats to the sheet being written, in three alternative
 * routines that each build CellFormat7 styles through StyleFactory from one workbook context and
 * pass them, in a set order, to the writer's block, label, span and border helpers. After those
 * general steps, each routine walks the column labels (the first also walks the row labels),
 * starting at offsets derived from the context's anchor and base values. For labels that begin
 * with a value from RecordTableEnumerator.b, it reads '+'-separated numbers to pick which cells
 * get extra styling through RecordCopier.CopyWithIndex or WriteRowSpan. The routines share the
 * context, columnLabels, rowLabels, cellTables and the columnCount and columnCount2 bounds, and
 * each returns early when the counts from anyp() are too small for its later steps.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
    #region Base methods
    /// <summary>
    /// Runs the general format steps, then three label-driven passes: one over the column labels
    /// with row 1, one over the row labels, and a final nested pass that needs more than two rows
    /// and more than two columns.
    /// </summary>
    private void ProcessRecord()
    {
        // Every label test in this method passes this same stringKey to RecordTableEnumerator.b,
        // so all comparisons here use the value obtained with 9.
        int stringKey = 9;

        // The workbook is fetched once and handed to every StyleFactory call below, so all formats
        // created in this pass come from the same workbook context.
        WorkbookContext activeWorkBook = context.Book.rob.jvg().adbc();
        CellFormat7 defaultCellStyleFormat = StyleFactory.CreateBlackQuadRunStyle(activeWorkBook);
        // The same format object is given to both WriteRowBlocks and WriteRowBlocksAlt.
        this.WriteRowBlocks(defaultCellStyleFormat);
        this.WriteRowBlocksAlt(defaultCellStyleFormat);

        CellFormat7 hyperlinkBorderFormat = StyleFactory.CreateBoldStyle2(activeWorkBook);
        this.WriteColumnBlocks(hyperlinkBorderFormat);

        CellFormat7 hyperlinkCellStyleFormat = StyleFactory.CreateBoldWhiteHeaderStyle(activeWorkBook);
        this.WriteRightBlocks(hyperlinkCellStyleFormat);

        CellFormat7 followedHyperlinkCellStyleFormat = StyleFactory.CreateBoldTextStyle(activeWorkBook);
        this.WriteLeftBlocks(followedHyperlinkCellStyleFormat);

        // This step writes only to row index 1 of Grid and cellTables, so it is skipped when
        // anyp() reports fewer than two rows.
        if (this.context.Rows().anyp() >= 2)
        {
            CellFormat7 normalFormat = StyleFactory.CreateGreyFillStyle(activeWorkBook);

            // Despite its name, rowCount is the first column index: AnchorBottom minus BaseColumn,
            // for example 5 - 2 = 3. columnLabels[column - rowCount] then maps column 3 to label
            // 0, column 4 to label 1, and so on up to columnCount2 - 1.
            int rowCount = this.context.AnchorBottom - this.context.BaseColumn;
            // Fixed at 1 and used as the Grid and cellTables row index for every column in this
            // loop.
            int tableIndex = 1;

            for (int column = rowCount; column < this.columnCount2; ++column)
            {
                string keyString = (string)this.columnLabels[column - rowCount];
                // Only non-null labels that match the b result are skipped. Null labels fall
                // through and are styled like any other column.
                if (keyString != null
                    && (keyString == RecordTableEnumerator.b("", stringKey)
                        || keyString == RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }

                // A fresh RecordFlags with Option3 left unset, and the literal 22 as style index,
                // unlike the later copies, which set Option3 and pass DefaultStyleIndex.
                RecordFlags expConfig = new RecordFlags();
                RecordCopier.CopyWithIndex(this.context.Grid[tableIndex, column], normalFormat, expConfig, 22, this.cellTables[tableIndex, column]);
            }
        }

        CellFormat7 headerRowFormat = StyleFactory.CreateBoldLabelStyle(activeWorkBook);
        // The single header format fills all three format parameters of WriteBlock.
        this.WriteBlock(headerRowFormat, headerRowFormat, headerRowFormat);

        CellFormat7 firstColumnFormat = StyleFactory.CreateBoldWhiteFilledStyle(activeWorkBook);
        this.WriteFooterRows(firstColumnFormat);

        CellFormat7 lastRowFormat = StyleFactory.CreateBoldGreyLabelStyle(activeWorkBook);
        CellFormat7 lastColumnFormat = StyleFactory.CreateBoldThreeRunStyle(activeWorkBook);
        CellFormat7 cornerFormat = StyleFactory.CreateThreeRunStyle(activeWorkBook);
        this.WriteRowLabels(lastRowFormat, lastColumnFormat, cornerFormat);

        // Computed once from the column collection. It picks the variant of the two band styles
        // below and later decides whether ApplyStyleToMarkedRows runs.
        bool useColband = this.HasNoMarkedEntries(this.context.Columns());

        CellFormat7 oddFormat = StyleFactory.CreateOptionalRunStyle(activeWorkBook, useColband);
        CellFormat7 evenFormat = StyleFactory.CreateOptionalBodyStyle(activeWorkBook, useColband);
        // oddFormat is passed for the first two parameters and evenFormat only for the third.
        this.WriteSpan(oddFormat, oddFormat, evenFormat);

        CellFormat7 formatting = StyleFactory.CreateTyped(activeWorkBook);
        this.WriteLabeledRows(formatting);

        CellFormat7 evenColFormatting = StyleFactory.CreateSwappedTwoRunStyle(activeWorkBook);
        this.DrawRangeBorders(evenColFormatting);

        CellFormat7 oddColFormatting = StyleFactory.CreateTwoRunStyle(activeWorkBook);
        this.WriteColumnCells(oddColFormatting, false);

        CellFormat7 rightCellFormatting = StyleFactory.CreateTwoRunAlignedStyle(activeWorkBook);
        this.DrawColumnBorders(rightCellFormatting);

        CellFormat7 bottomCellFormatting = StyleFactory.CreateBoldAlignedStyle(activeWorkBook);
        this.WriteRowCells(bottomCellFormatting, false);

        CellFormat7 cell = StyleFactory.CreateSingleRunStyle(activeWorkBook);

        // With more than one column, a span is written starting at row offset AnchorRight -
        // BaseIndex in column 0.
        if (this.context.Columns().anyp() > 1)
        {
            this.WriteRowSpan(cell, this.context.AnchorRight - this.context.BaseIndex, 0, true);
        }

        // Second column-label pass. Null labels are skipped. Prefixed labels whose first '+' value
        // is 1, and labels that match exactly, get a span starting at row 1 of their column.
        if (this.context.Rows().anyp() > 1)
        {
            int firstColumn = this.context.AnchorBottom - this.context.BaseColumn;
            for (int col = firstColumn; col < this.columnCount2; ++col)
            {
                string key = (string)this.columnLabels[col - firstColumn];
                if (key == null)
                {
                    continue;
                }

                if (key.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    string colFormatString = key.Substring(RecordTableEnumerator.b("", stringKey).Length);
                    // The suffix after the prefix is split on '+' (for example "1+3" gives "1" and
                    // "3") and passed to ParseIntegers. Element 0 is read, so the result must hold
                    // at least one value.
                    int[] colBandSizeArray = this.ParseIntegers(colFormatString.Split('+'));
                    if (colBandSizeArray[0] == 1)
                    {
                        this.WriteRowSpan(cell, 1, col, true);
                    }
                }
                else if (key == RecordTableEnumerator.b("", stringKey))
                {
                    this.WriteRowSpan(cell, 1, col, true);
                }
            }
        }

        CellFormat7 sequenceFormat = StyleFactory.CreateSequenceRunStyle(activeWorkBook);
        this.WriteColumnLabels(sequenceFormat);

        // Runs only when HasNoMarkedEntries returned true for the columns.
        if (useColband)
        {
            CellFormat7 summaryFormat = StyleFactory.BuildSingleCellStyleC(activeWorkBook);
            this.ApplyStyleToMarkedRows(summaryFormat);
        }

        CellFormat7 headerRowCellFormat = StyleFactory.CreateSingleRunFormatStyle(activeWorkBook);
        this.WriteDateColumns(headerRowCellFormat);

        // Row-label pass. Rows run from AnchorRight - BaseIndex up to columnCount, which serves
        // here as the row bound, and rowLabels is indexed relative to the first row, so that row
        // maps to label 0.
        int firstRow = this.context.AnchorRight - this.context.BaseIndex;
        for (int row = firstRow; row < this.columnCount; ++row)
        {
            string keyString = (string)this.rowLabels[row - firstRow];
            if (keyString == null)
            {
                continue;
            }

            if (!keyString.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                continue;
            }

            string rowFormatString = keyString.Substring(RecordTableEnumerator.b("", stringKey).Length);
            int[] rowBandSizeArray = this.ParseIntegers(rowFormatString.Split('+'));

            // All three conditions must hold. For example, with Columns().anyp() = 4, values [1,
            // 4] qualify, but [1, 3] or [2, 4] do not. The last element is read from the end, so a
            // single value [4] is compared with itself.
            if (rowBandSizeArray[0] == 1
                && this.context.Columns().anyp() > 1
                && rowBandSizeArray[rowBandSizeArray.Length - 1] == this.context.Columns().anyp())
            {
                CellFormat7 totalFormat = StyleFactory.CreateSingleRunPlainStyle(activeWorkBook);
                // One less than the start column used by the column loops: AnchorBottom 5 and
                // BaseColumn 2 give 2, while the loops start at 3.
                int lastColumn = this.context.AnchorBottom - 1 - this.context.BaseColumn;

                RecordFlags expConfig = new RecordFlags();
                expConfig.Option3 = true;
                RecordCopier.CopyWithIndex(this.context.Grid[row, lastColumn], totalFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[row, lastColumn]);
            }
        }

        // These two returns mean the nested banding pass below runs only when both the column and
        // row counts from anyp() exceed 2.
        if (this.context.Columns().anyp() <= 2)
        {
            return;
        }

        if (this.context.Rows().anyp() <= 2)
        {
            return;
        }

        int startRow = this.context.AnchorRight - this.context.BaseIndex;
        int startColumn = this.context.AnchorBottom - this.context.BaseColumn;
        // One band format is created and reused for every cell the nested loop styles.
        CellFormat7 bandFormat = StyleFactory.CreateShortRunStyle(activeWorkBook);

        for (int row = startRow; row < this.columnCount; ++row)
        {
            string rowKey = (string)this.rowLabels[row - startRow];
            if (rowKey == null)
            {
                continue;
            }

            if (!rowKey.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                continue;
            }

            // Unlike the other passes, the whole suffix goes to int.Parse without splitting on
            // '+', so a suffix such as "1+3" makes int.Parse throw a FormatException.
            int rowLevel = int.Parse(rowKey.Substring(RecordTableEnumerator.b("", stringKey).Length));
            // Level-1 rows are left unstyled. Only rows whose parsed level is any other number
            // continue to the column loop.
            if (rowLevel == 1)
            {
                continue;
            }

            // A cell is styled only where both its row label and its column label carry the prefix
            // and a level other than 1. For example, row level 2 and column level 3 qualify, while
            // row level 2 and column level 1 do not.
            for (int col = startColumn; col < this.columnCount2; ++col)
            {
                string colKey = (string)this.columnLabels[col - startColumn];
                if (colKey == null)
                {
                    continue;
                }

                if (!colKey.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }

                int colLevel = int.Parse(colKey.Substring(RecordTableEnumerator.b("", stringKey).Length));
                if (colLevel == 1)
                {
                    continue;
                }

                RecordFlags expConfig = new RecordFlags();
                expConfig.Option3 = true;
                RecordCopier.CopyWithIndex(this.context.Grid[row, col], bandFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[row, col]);
            }
        }
    }

    /// <summary>
    /// Alternative pass with its own format set. After the general steps it walks the column labels
    /// and, based on the first three '+' values of each prefixed label, styles rows 1 to 3 of that
    /// column.
    /// </summary>
    private void ProcessSecondPass()
    {
        int column, tableIndex;
        // Every b call in this method uses key 18.
        int stringKey = 18;

        WorkbookContext activeWorkBook = context.Book.rob.jvg().adbc();
        CellFormat7 defaultCellStyleFormat = StyleFactory.CreateColoredQuadRunStyle(activeWorkBook);
        this.WriteRowBlocks(defaultCellStyleFormat);
        this.WriteRowBlocksAlt(defaultCellStyleFormat);

        // tableIndex serves as a row offset (AnchorRight - BaseIndex) and column as the first
        // label column (AnchorBottom - BaseColumn).
        tableIndex = this.context.AnchorRight - this.context.BaseIndex;
        column = this.context.AnchorBottom - this.context.BaseColumn;
        CellFormat7 defaultFormat = StyleFactory.CreateTopBlackStyle(activeWorkBook);
        // The same format is spanned twice from the same row offset: once at the computed first
        // label column and once at column 0.
        this.WriteRowSpan(defaultFormat, tableIndex, column, true);
        this.WriteRowSpan(defaultFormat, tableIndex, 0, true);

        CellFormat7 hyperlinkBorderFormat = StyleFactory.CreateDarkRedHeaderStyle(activeWorkBook);
        this.WriteRightBlocks(hyperlinkBorderFormat);

        CellFormat7 hyperlinkCellFormat = StyleFactory.CreateRotatedHeaderStyle(activeWorkBook);

        // With exactly one row, the rotated header format is replaced by the rotated black variant
        // before WriteBlock uses it.
        if (this.context.Rows().anyp() == 1)
        {
            hyperlinkCellFormat = StyleFactory.CreateRotatedBlackStyle(activeWorkBook);
        }

        CellFormat7 lastCellLeftFormatting = StyleFactory.CreateColumnRunStyle(activeWorkBook);
        this.WriteBlock(hyperlinkCellFormat, lastCellLeftFormatting, lastCellLeftFormatting);

        CellFormat7 topBottomBorderFormatting = StyleFactory.CreateBlackAlignedStyle(activeWorkBook);
        // This pass calls WriteRowCells with true, where ProcessRecord and ProcessThirdPass pass
        // false.
        this.WriteRowCells(topBottomBorderFormatting, true);

        CellFormat7 hyperlinkBorderTopFormatting = StyleFactory.CreateTopBottomBlackStyle(activeWorkBook);
        // ReadLabelRanges receives the same format for all three parameters.
        this.ReadLabelRanges(hyperlinkBorderTopFormatting, hyperlinkBorderTopFormatting, hyperlinkBorderTopFormatting);

        CellFormat7 hyperlinkBorderLeftFormatting = StyleFactory.CreateHeaderGreyFillStyle(activeWorkBook);
        CellFormat7 hyperlinkBorderCornerFormatting = StyleFactory.CreateBoldThreeSideBlackStyle(activeWorkBook);
        this.WriteRowLabels(hyperlinkBorderLeftFormatting, hyperlinkBorderCornerFormatting, hyperlinkBorderCornerFormatting);

        bool useColBand = this.HasNoMarkedEntries(this.context.Columns());

        // The useColBand result picks the border variant, and that one format fills all three
        // WriteSpan parameters.
        CellFormat7 rightCellFormatting = StyleFactory.CreateConditionalBorderStyle(activeWorkBook, useColBand);
        this.WriteSpan(rightCellFormatting, rightCellFormatting, rightCellFormatting);

        CellFormat7 lastRowMiddleCellFormatting = StyleFactory.CreateTopLeftBlackStyle(activeWorkBook);
        this.WriteColumnLabels(lastRowMiddleCellFormatting);

        CellFormat7 formatting = StyleFactory.CreateTyped(activeWorkBook);
        this.WriteLabeledRows(formatting);

        CellFormat7 hyperlinkMiddleBorderFormatting = StyleFactory.CreateBoldDarkRedBorderStyle(activeWorkBook);
        this.DrawRangeBorders(hyperlinkMiddleBorderFormatting);

        CellFormat7 headerLeftBorder = StyleFactory.CreateDarkRedTopRightStyle(activeWorkBook);
        this.DrawColumnBorders(headerLeftBorder);

        CellFormat7 lastMiddleRightBorder = StyleFactory.CreateRotatedDarkRedBorderStyle(activeWorkBook);
        this.DrawRowBorders(lastMiddleRightBorder);

        if (useColBand)
        {
            CellFormat7 cell = StyleFactory.BuildSingleCellStyleC(activeWorkBook);
            this.ApplyStyleToMarkedRows(cell);
        }

        // The column loop below targets rows 1 to 3, so it is skipped entirely for one row or
        // none.
        if (this.context.Rows().anyp() <= 1)
        {
            return;
        }

        // defaultFormat is reassigned here. Its earlier value was used only by the two spans near
        // the start of the method.
        defaultFormat = StyleFactory.CreateTopDarkRedStyle(activeWorkBook);
        CellFormat7 evenFormat = StyleFactory.CreateSingleTopDarkRedStyle(activeWorkBook);
        CellFormat7 oddFormat = StyleFactory.CreateDeepTopDarkRedStyle(activeWorkBook);
        // tableIndex and column are recomputed from the same context fields as before.
        tableIndex = this.context.AnchorRight - this.context.BaseIndex;

        column = this.context.AnchorBottom - this.context.BaseColumn;
        for (int idx = column; idx < this.columnCount2; ++idx)
        {
            string cell = (string)this.columnLabels[idx - column];
            if (cell == null)
            {
                continue;
            }

            if (cell.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                string rowFormatString = cell.Substring(RecordTableEnumerator.b("", stringKey).Length);
                // The branches below read elements 0, 1 and 2, so how many values the label holds
                // limits which branches can be evaluated.
                int[] rowExpArray = this.ParseIntegers(rowFormatString.Split('+'));

                // A first value of 1 spans from row 1 of this column.
                if (rowExpArray[0] == 1)
                {
                    this.WriteRowSpan(defaultFormat, 1, idx, true);
                }

                // Row 2 gets evenFormat when three or more rows exist and the second value is 2.
                // With values [2, 2], the branch at the first-value-2 check also copies to row 2,
                // so that cell is written twice.
                if (this.context.Rows().anyp() >= 3 && rowExpArray[1] == 2)
                {
                    RecordFlags expConfig = new RecordFlags();
                    expConfig.Option3 = true;
                    RecordCopier.CopyWithIndex(this.context.Grid[2, idx], evenFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[2, idx]);
                }

                // Element 2 is read before element 1. Whenever four or more rows exist, the array
                // must therefore hold at least three values for this check to complete.
                if (this.context.Rows().anyp() >= 4 && (rowExpArray[2] == 3 || rowExpArray[1] == 3))
                {
                    RecordFlags expConfig = new RecordFlags();
                    expConfig.Option3 = true;
                    RecordCopier.CopyWithIndex(this.context.Grid[3, idx], oddFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[3, idx]);
                }

                // A first value of 2 styles row 2 directly and also spans evenFormat from the
                // tableIndex row offset in this column.
                if (this.context.Rows().anyp() >= 3 && rowExpArray[0] == 2)
                {
                    RecordFlags expConfig = new RecordFlags();
                    expConfig.Option3 = true;
                    RecordCopier.CopyWithIndex(this.context.Grid[2, idx], evenFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[2, idx]);
                    this.WriteRowSpan(evenFormat, tableIndex, idx, true);
                }

                // The same pattern for a first value of 3, using row 3 and oddFormat.
                if (this.context.Rows().anyp() >= 4 && rowExpArray[0] == 3)
                {
                    RecordFlags expConfig = new RecordFlags();
                    expConfig.Option3 = true;
                    RecordCopier.CopyWithIndex(this.context.Grid[3, idx], oddFormat, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[3, idx]);
                    this.WriteRowSpan(oddFormat, tableIndex, idx, true);
                }
            }
            else if (cell == RecordTableEnumerator.b("", stringKey))
            {
                this.WriteRowSpan(defaultFormat, 1, idx, true);
            }
        }
    }

    /// <summary>
    /// Third alternative pass. It adds WriteRowBlocks2 and a grey fill on row 1 for prefixed labels
    /// whose first value is 1, and finally styles, for each prefixed column, the row named by its
    /// first value.
    /// </summary>
    private void ProcessThirdPass()
    {
        int column, tableIndex;
        // Every b call in this method uses key 15.
        int stringKey = 15;

        WorkbookContext activeWorkBook = context.Book.rob.jvg().adbc();
        CellFormat7 defaultCellStyleFormat = StyleFactory.CreateFourSideBlackStyle(activeWorkBook);
        this.WriteRowBlocks(defaultCellStyleFormat);
        this.WriteRowBlocksAlt(defaultCellStyleFormat);

        CellFormat7 hyperlinkBorderFormat = StyleFactory.CreateSingleCellAlt(activeWorkBook);
        // WriteRowBlocks2 is called only in this pass.
        this.WriteRowBlocks2(hyperlinkBorderFormat);

        CellFormat7 hyperlinkCellStyleFormat = StyleFactory.CreateBoldStyle3(activeWorkBook);
        this.WriteColumnBlocks(hyperlinkCellStyleFormat);

        CellFormat7 followedHyperlinkCellStyleFormat = StyleFactory.CreateBoldThreeSideBlackFullStyle(activeWorkBook);
        this.WriteRightBlocks(followedHyperlinkCellStyleFormat);

        CellFormat7 hyperlinkFormatting = StyleFactory.CreateBoldBottomBlackStyle(activeWorkBook);
        this.WriteLeftBlocks(hyperlinkFormatting);

        column = this.context.AnchorBottom - this.context.BaseColumn;

        // The filter here is the reverse of ProcessRecord's: only prefixed labels whose first '+'
        // value is 1 get the grey fill on row 1. Null, unprefixed and other labels are skipped.
        if (this.context.Rows().anyp() >= 2)
        {
            CellFormat7 cellFormatting = StyleFactory.CreateGreyFillStyle2(activeWorkBook);

            int rowIndex = 1;
            for (int idx = column; idx < this.columnCount2; ++idx)
            {
                string key = (string)this.columnLabels[idx - column];
                if (key == null)
                {
                    continue;
                }

                if (!key.StartsWith(RecordTableEnumerator.b("", stringKey)))
                {
                    continue;
                }

                string valString = key.Substring(RecordTableEnumerator.b("", stringKey).Length);
                int[] valArray = this.ParseIntegers(valString.Split('+'));
                if (valArray[0] != 1)
                {
                    continue;
                }

                RecordFlags expConfig = new RecordFlags();
                // Like the grey fill in ProcessRecord, this copy uses default RecordFlags and the
                // literal 22 as style index.
                RecordCopier.CopyWithIndex(this.context.Grid[rowIndex, idx], cellFormatting, expConfig, 22, this.cellTables[rowIndex, idx]);
            }
        }

        CellFormat7 headerRowFormatting = StyleFactory.CreateBoldRotatedFourSideBlackStyle(activeWorkBook);
        CellFormat7 firstColumnFormatting = StyleFactory.CreateBoldFourSideBlackStyle(activeWorkBook);
        // The rotated format goes to the first WriteBlock parameter, and the plain four-side
        // format fills the other two.
        this.WriteBlock(headerRowFormatting, firstColumnFormatting, firstColumnFormatting);

        CellFormat7 columnLabelFormatting = StyleFactory.CreateSecondThird(activeWorkBook);
        this.WriteColumnLabels(columnLabelFormatting);

        CellFormat7 lastRowFormatting = StyleFactory.CreateTextAlignmentStyle(activeWorkBook);
        this.WriteFooterRows(lastRowFormatting);

        CellFormat7 lastColumnFormatting = StyleFactory.CreateTopLeftNineBlackStyle(activeWorkBook);
        this.ReadLabelRanges(lastColumnFormatting, lastColumnFormatting, lastColumnFormatting);

        tableIndex = this.context.AnchorRight - this.context.BaseIndex;
        column = this.context.AnchorBottom - this.context.BaseColumn;
        CellFormat7 cornerFormatting = StyleFactory.CreateTopBlackThirteenStyle(activeWorkBook);
        // The same two spans as in ProcessSecondPass, from the AnchorRight - BaseIndex row offset
        // at the first label column and at column 0.
        this.WriteRowSpan(cornerFormatting, tableIndex, column, true);
        this.WriteRowSpan(cornerFormatting, tableIndex, 0, true);

        CellFormat7 lastRowLeftCellFormatting = StyleFactory.CreateWhiteBackgroundHeaderStyle(activeWorkBook);
        CellFormat7 lastRowCenterCellFormatting = StyleFactory.CreateBlackThreeSideStyle(activeWorkBook);
        CellFormat7 lastRowRightCellFormatting = StyleFactory.CreateBlackThreeSideFourteenStyle(activeWorkBook);
        this.WriteRowLabels(lastRowLeftCellFormatting, lastRowCenterCellFormatting, lastRowRightCellFormatting);

        bool useColBand = this.HasNoMarkedEntries(this.context.Columns());

        CellFormat7 oddFormatting = StyleFactory.CreateConditionalBoldStyle(activeWorkBook, useColBand);
        CellFormat7 evenFormatting = StyleFactory.CreateConditionalBlackStyle(activeWorkBook, useColBand);
        // Here oddFormatting fills only the first parameter and evenFormatting the other two, the
        // reverse of ProcessRecord's pattern.
        this.WriteSpan(oddFormatting, evenFormatting, evenFormatting);

        if (useColBand)
        {
            CellFormat7 summaryFormatting = StyleFactory.BuildSingleCellStyleC(activeWorkBook);
            this.ApplyStyleToMarkedRows(summaryFormatting);
        }

        CellFormat7 headerFormatting = StyleFactory.CreateTyped(activeWorkBook);
        this.WriteLabeledRows(headerFormatting);

        CellFormat7 evenColFormatting = StyleFactory.CreateBoldWithoutThird(activeWorkBook);
        this.DrawRangeBorders(evenColFormatting);

        CellFormat7 firstColBorderFormatting = StyleFactory.CreateFourSideBlackAlignedStyle(activeWorkBook);
        this.DrawColumnBorders(firstColBorderFormatting);

        CellFormat7 singleColBorderFormatting = StyleFactory.CreateBoldRotatedStyle2(activeWorkBook);
        this.WriteRowCells(singleColBorderFormatting, false);

        // The final column pass indexes rows by parsed values, so it is skipped for one row or
        // none.
        if (this.context.Rows().anyp() <= 1)
        {
            return;
        }

        CellFormat7 cell = StyleFactory.CreateSecondOnly(activeWorkBook);
        column = this.context.AnchorBottom - this.context.BaseColumn;

        for (int idx = column; idx < this.columnCount2; ++idx)
        {
            string key = (string)this.columnLabels[idx - column];
            if (key == null)
            {
                continue;
            }

            if (key.StartsWith(RecordTableEnumerator.b("", stringKey)))
            {
                string colFormatString = key.Substring(RecordTableEnumerator.b("", stringKey).Length);
                int[] colBandSizeArray = this.ParseIntegers(colFormatString.Split('+'));

                // The first value acts as a row index. With 3 rows, a value of 3 copies the format
                // into Grid[3, idx] alone, while a value of 2 spans the format from row 2 with
                // WriteRowSpan(cell, 2, idx, true).
                if (colBandSizeArray[0] == this.context.Rows().anyp())
                {
                    RecordFlags expConfig = new RecordFlags();
                    expConfig.Option3 = true;
                    RecordCopier.CopyWithIndex(this.context.Grid[colBandSizeArray[0], idx], cell, expConfig, SheetRecordWriter.DefaultStyleIndex, this.cellTables[colBandSizeArray[0], idx]);
                }
                else
                {
                    this.WriteRowSpan(cell, colBandSizeArray[0], idx, true);
                }
            }
            else if (key == RecordTableEnumerator.b("", stringKey))
            {
                // Labels that match exactly get a span from row 1.
                this.WriteRowSpan(cell, 1, idx, true);
            }
        }
    }
    #endregion
}
