using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
    #region Methods

    /// <summary>
    /// Applies the styles of the table body and of its grouped header columns.
    /// </summary>
    private void RenderTableBody()
    {
        int key = 17;
        WorkbookContext workbook = context.Book.rob.jvg().adbc();

        WriteAllBlocks(StyleFactory.CreateBorderedCellFourColumns(workbook));
        WriteRowBlocks(StyleFactory.CreateSingleCellAtColumnSeventeen(workbook));
        WriteTopBlocks(StyleFactory.CreateColoredRow(workbook));
        WriteColumnBlocks(StyleFactory.CreateBorderedCellTwelveColumns(workbook));
        WriteRightBlocks(StyleFactory.CreateBorderedCellSevenColumns(workbook));
        WriteLeftBlocks(StyleFactory.CreateBorderedCellNineColumns(workbook));

        CellFormat7 blockFormat = StyleFactory.CreateAlignedBorderedCellFourteenColumns(workbook);
        WriteBlock(blockFormat, blockFormat, blockFormat);

        WriteSpan(null, StyleFactory.CreateBoldStyle(workbook), null);
        WriteMatchingRows(StyleFactory.CreateYellowFillBorderedCell(workbook));

        CellFormat7 rowLabelFormat = StyleFactory.CreateYellowFillBorderedCellFiveColumns(workbook);
        CellFormat7 rowValueFormat = StyleFactory.CreateBorderedCellSixteenColumns(workbook);
        WriteRowLabels(rowLabelFormat, rowValueFormat, null);

        WriteColumnLabels(StyleFactory.CreateSingleCellAtColumnSix(workbook));
        WriteHeaderCells(StyleFactory.CreateSingleCellEighteen(workbook));
        DrawRangeBorders(StyleFactory.CreateYellowFillBorderedCellFifteenColumns(workbook));
        DrawColumnBorders(StyleFactory.CreateSingleCellAtColumnOneTwo(workbook));
        WriteRowCells(StyleFactory.CreatePlainBorderedCell(workbook), false);

        int firstRow = context.AnchorRight - context.BaseIndex;

        if (context.Rows().anyp() >= 2)
        {
            int firstColumn = context.AnchorBottom - context.BaseColumn;
            int start = firstColumn;
            int end = firstColumn;
            bool groupOpen = false;
            CellFormat7 headerFormat = StyleFactory.CreateSixCharHeaderStyle(workbook);

            while (start < columnCount2)
            {
                string label = (string)columnLabels[start - firstColumn];
                int[] values = null;

                if (label != null && label.StartsWith(RecordTableEnumerator.b("", key)))
                {
                    string tmpString = label.Substring(RecordTableEnumerator.b("", key).Length);
                    values = ParseIntegers(tmpString.Split(new char[] { '+' }));
                }

                if (values == null || values[0] != 1)
                {
                    WriteRowSpan(headerFormat, firstRow, start, false);
                }
                else if (!groupOpen)
                {
                    WriteRowSpan(headerFormat, firstRow, start, true);
                    groupOpen = true;
                }
                else
                {
                    groupOpen = false;
                    end = start + 1;

                    while (end < columnCount2)
                    {
                        string nextLabel = (string)columnLabels[end - firstColumn];
                        if (nextLabel != null)
                        {
                            if (nextLabel == RecordTableEnumerator.b("", key))
                                break;

                            if (nextLabel.StartsWith(RecordTableEnumerator.b("", key)))
                            {
                                string tmpString = nextLabel.Substring(RecordTableEnumerator.b("", key).Length);
                                int[] nextValues = ParseIntegers(tmpString.Split(new char[] { '+' }));
                                if (nextValues[0] == 1)
                                    break;
                            }
                        }
                        end++;
                    }

                    if (end == columnCount2)
                        end = columnCount2 - 1;

                    CellFormat7 plainFormat = StyleFactory.CreateGrayFillStyle(workbook);
                    CellFormat7 borderFormat = StyleFactory.CreateGrayFillBorderStyle(workbook);

                    for (int column = start; column < end; column++)
                    {
                        WriteRowSpan(headerFormat, firstRow, column, column == start);

                        RecordFlags flags = new RecordFlags();
                        RecordCopier.CopyWithIndex(context.Grid[1, column], plainFormat, flags, 3, cellTables[1, column]);

                        string columnLabel = (string)columnLabels[column - firstColumn];
                        CellFormat7 fillFormat = columnLabel != null && columnLabel.StartsWith(RecordTableEnumerator.b("", key))
                            ? borderFormat
                            : plainFormat;

                        firstRow = context.AnchorRight - context.BaseIndex;
                        for (int row = firstRow; row < columnCount; row++)
                        {
                            string rowLabel = (string)rowLabels[row - firstRow];
                            if (rowLabel == null ||
                                (rowLabel != RecordTableEnumerator.b("", key) && rowLabel != RecordTableEnumerator.b("", key)))
                            {
                                RecordCopier.CopyWithIndex(context.Grid[row, column], fillFormat, flags, 3, cellTables[row, column]);
                            }
                        }
                    }

                    WriteRowSpan(headerFormat, firstRow, end, false);
                }

                end++;
                start = end;
            }
        }

        for (int row = firstRow; row < columnCount; row++)
        {
            string rowLabel = (string)rowLabels[row - firstRow];
            if (rowLabel == null || !rowLabel.StartsWith(RecordTableEnumerator.b("", key)))
                continue;

            string tmpString = rowLabel.Substring(RecordTableEnumerator.b("", key).Length);
            int[] values = ParseIntegers(tmpString.Split(new char[] { '+' }));
            if (values[0] != 1)
                continue;

            CellFormat7 rowFormat = StyleFactory.CreateThreeCharHeaderStyle(workbook);
            for (int column = 0; column < columnCount2; column++)
            {
                RecordFlags flags = new RecordFlags();
                flags.Option1 = true;
                RecordCopier.CopyWithIndex(context.Grid[row, column], rowFormat, flags, DefaultStyleIndex, cellTables[row, column]);
            }
        }
    }

    /// <summary>
    /// Applies the styles of the column header area.
    /// </summary>
    private void RenderColumnHeaders()
    {
        int key = 13;
        WorkbookContext workbook = context.Book.rob.jvg().adbc();

        WriteRowBlocks(StyleFactory.CreateMultiColumnHeaderStyle(workbook));
        WriteRowBlocksAlt(StyleFactory.CreateDefaultMultiColumnStyle(workbook));
        WriteColumnBlocks(StyleFactory.CreateBoldOnlyStyle(workbook));
        WriteRightBlocks(StyleFactory.CreateBoldNineteenStyle(workbook));
        WriteLeftBlocks(StyleFactory.CreateBoldBaseStyle(workbook));

        CellFormat7 labelFormat = StyleFactory.CreateFourColumnStyle(workbook);
        ReadLabelRanges(labelFormat, labelFormat, labelFormat);

        CellFormat7 rotatedFormat = StyleFactory.CreateBoldRotatedStyle(workbook);
        int firstColumn = context.AnchorBottom - context.BaseColumn;
        int headerRow = 0;

        if (context.Rows().anyp() > 0)
            headerRow = 1;

        for (int column = firstColumn; column < columnCount2; column++)
        {
            bool marked = false;
            string label = (string)columnLabels[column - firstColumn];

            if (label != null)
            {
                if (label.StartsWith(RecordTableEnumerator.b("", key)))
                {
                    string tmpString = label.Substring(RecordTableEnumerator.b("", key).Length);
                    int[] values = ParseIntegers(tmpString.Split(new char[] { '+' }));
                    if (values[0] == 1)
                        marked = true;
                }
                else if (label == RecordTableEnumerator.b("", key) || label == RecordTableEnumerator.b("", key))
                {
                    marked = true;
                }
            }

            if (marked)
            {
                RecordFlags flags = new RecordFlags();
                RecordCopier.CopyWithIndex(context.Grid[headerRow, column], rotatedFormat, flags, 22, cellTables[headerRow, column]);
            }
        }

        CellFormat7 twoColumnFormat = StyleFactory.CreateTwoColumnStyle(workbook);
        CellFormat7 eighteenCharFormat = StyleFactory.CreateEighteenCharStyle(workbook);
        WriteBlock(twoColumnFormat, eighteenCharFormat, eighteenCharFormat);
        WriteFooterRows(StyleFactory.CreateWhiteBoldGrayStyle(workbook));
        WriteSpan(StyleFactory.CreateBoldBaseAltStyle(workbook), null, null);

        if (context.Columns().anyp() > 1)
        {
            int startColumn = context.AnchorBottom - 1 - context.BaseColumn;
            int row = context.AnchorRight - context.BaseIndex - 1;
            CellFormat7 cellFormat = StyleFactory.CreateTwoCharStyle(workbook);

            for (int column = startColumn; column < columnCount2; column++)
            {
                RecordFlags flags = new RecordFlags();
                flags.Option2 = true;
                RecordCopier.CopyWithIndex(context.Grid[row, column], cellFormat, flags, 22, cellTables[row, column]);
            }
        }

        WriteFirstColumn(StyleFactory.CreateEnabled(workbook));
        WriteLastHeaderCell(StyleFactory.CreateEnabled(workbook));
        WriteRowLabels(StyleFactory.CreateFourteenCharStyle(workbook), null, null);

        CellFormat7 spanFormat = StyleFactory.CreateFiveCharStyle(workbook);
        WriteSpanBlocks(null, spanFormat, spanFormat);

        firstColumn = context.AnchorBottom - context.BaseColumn;
        int firstRow = context.AnchorRight - context.BaseIndex;

        // the border line styles of the corner and of the first and second header levels are held nowhere (ImageLayer has no
        // Corner, FirstLevel or SecondLevel)
#if MELLARIO_UNSETTLED_TABLE5HEADERLINES
        CellFormat7 cornerFormat = StyleFactory.CreateTextCellStyle(workbook, ImageLayer.Corner);
        CellFormat7 firstLevelFormat = StyleFactory.CreateTextCellStyle(workbook, ImageLayer.FirstLevel);
        CellFormat7 secondLevelFormat = StyleFactory.CreateTextCellStyle(workbook, ImageLayer.SecondLevel);
        WriteRowSpan(cornerFormat, firstRow, firstColumn, true);

        if (context.Rows().anyp() > 1)
        {
            for (int column = firstColumn; column < columnCount2; column++)
            {
                string label = (string)columnLabels[column - firstColumn];
                if (label == null || !label.StartsWith(RecordTableEnumerator.b("", key)))
                    continue;

                string tmpString = label.Substring(RecordTableEnumerator.b("", key).Length);
                int[] levels = ParseIntegers(tmpString.Split(new char[] { '+' }));

                if (levels[0] == 1)
                    WriteRowSpan(firstLevelFormat, 1, column, true);

                if (levels[0] == 2 || (levels.Length >= 2 && levels[1] == 2))
                    WriteRowSpan(secondLevelFormat, 2, column, true);
            }
        }
#endif

        DrawColumnBorders(StyleFactory.CreateSevenCharStyle(workbook));
        DrawRangeBorders(StyleFactory.CreateSeventeenCharStyle(workbook));
    }

    /// <summary>
    /// Applies the styles of the footer rows.
    /// </summary>
    private void RenderFooterRows()
    {
        int key = 0;
        WorkbookContext workbook = context.Book.rob.jvg().adbc();

        WriteAllBlocks(StyleFactory.CreateGreyTextStyle(workbook));

        CellFormat7 blackFormat = StyleFactory.CreateSevenBlackStyle(workbook);
        WriteRowBlocks(blackFormat);
        WriteRowBlocksAlt(blackFormat);

        WriteTopBlocks(StyleFactory.CreateFiveGreyStyle(workbook));
        WriteColumnBlocks(StyleFactory.CreateNineGreyStyle(workbook));
        WriteRightBlocks(StyleFactory.CreateFiveBlackStyle(workbook));
        WriteLeftBlocks(StyleFactory.CreateOliveFillStyle(workbook));

        CellFormat7 darkFillFormat = StyleFactory.CreateOliveDarkFillStyle(workbook);
        int firstColumn = context.AnchorBottom - context.BaseColumn;
        int row = 0;

        if (context.Rows().anyp() > 0)
            row = 1;

        for (int column = firstColumn; column < columnCount2; column++)
        {
            RecordFlags flags = new RecordFlags();
            RecordCopier.CopyWithIndex(context.Grid[row, column], darkFillFormat, flags, 22, cellTables[row, column]);
        }

        CellFormat7 oneCharFormat = StyleFactory.CreateOneCharStyle(workbook);
        ReadLabelRanges(oneCharFormat, oneCharFormat, oneCharFormat);
        WriteRowCells(StyleFactory.CreateZeroCharStyle(workbook), true);

        CellFormat7 elevenCharFormat = StyleFactory.CreateElevenCharStyle(workbook);
        WriteSpan(elevenCharFormat, elevenCharFormat, elevenCharFormat);

        CellFormat7 borderFormat = StyleFactory.CreateOliveFillBorderStyle(workbook);
        CellFormat7 nineBlackFormat = StyleFactory.CreateNineBlackStyle(workbook);
        WriteRowLabels(borderFormat, nineBlackFormat, nineBlackFormat);

        bool hasColumns = HasNoMarkedEntries(context.Columns());
        if (hasColumns)
        {
            ApplyStyleToMarkedRows(StyleFactory.BuildSingleCellStyleC(workbook));
        }

        WriteColumnLabels(StyleFactory.CreateDoubleBlackStyle(workbook));
        DrawRangeBorders(StyleFactory.CreateMaroonElevenStyle(workbook));
        DrawColumnBorders(StyleFactory.CreateMaroonTextStyle(workbook));

        if (context.Rows().anyp() <= 1)
            return;

        CellFormat7 darkRedFormat = StyleFactory.CreateDarkRedStyle(workbook);
        CellFormat7 plainBlackFormat = StyleFactory.CreateBlackStyle(workbook);
        firstColumn = context.AnchorBottom - context.BaseColumn;

        for (int column = firstColumn; column < columnCount2; column++)
        {
            string label = (string)columnLabels[column - firstColumn];
            if (label == null)
                continue;

            if (label.StartsWith(RecordTableEnumerator.b("", key)))
            {
                string tmpString = label.Substring(RecordTableEnumerator.b("", key).Length);
                int[] values = ParseIntegers(tmpString.Split(new char[] { '+' }));
                if (values[0] == 1)
                    WriteRowSpan(darkRedFormat, 1, column, true);
            }
            else if (label == RecordTableEnumerator.b("", key))
            {
                WriteRowSpan(darkRedFormat, 1, column, true);
            }
            else if (label == RecordTableEnumerator.b("", key))
            {
                WriteRowSpan(plainBlackFormat, 1, column, true);
            }
        }
    }

    #endregion
}
