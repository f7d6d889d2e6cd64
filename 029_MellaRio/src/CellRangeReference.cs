/*
 * Turns a range reference given as text into formula tokens and then into an array of cell
 * descriptors. ParseReference must run first to fill formulaTokens. GetCells then calls
 * ApplyFormula, which hands this object and the tokens to FormulaReaderDispatcher.DispatchSource.
 * After that call it reads sheetName and the row and column bounds. The result is one-dimensional:
 * a column when the rows differ, otherwise a row.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Carriers.Buffers;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Serialize.Charts;
using MellaRio.Core.FormatParser;
using MellaRio.Core.Converter.Serialize.Drawing.Charts;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Parser.Biff_Records.ChartSheetRecord;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MSODrawingRecords;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MSODrawingTypes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;


internal class CellRangeReference
{
    internal Byte[] formulaTokens;
    internal String text;
    internal String sheetName;
    internal Int32 firstRow;
    internal Int32 firstColumn;
    internal Int32 lastRow;
    internal Int32 lastColumn;
    internal Boolean isRowRange;
    internal Boolean isColumnRange;
    internal Boolean isSingleCell;
    internal Boolean isCopy;
    internal Worksheet2 workbook;

    internal CellRangeReference( Worksheet2 worksheet )
    {
        workbook = worksheet;
    }

    /// <summary>
    /// Rebuilds the text from formulaTokens on every access rather than returning the text field.
    /// </summary>
    internal String FormulaText { get { return workbook.Records().rfp().EncodeSegment(-1, -1, formulaTokens, 0, 0, false); } }

    internal void ParseReference( String reference )
    {
        String value = reference;

        // Drops only a single leading quote.
        if (value.StartsWith("'"))
            value = value.Substring(1);
        // A range with ':' but no sheet qualifier gets the owning sheet's name prefixed, e.g.
        // "A1:B3" on sheet Data becomes "'Data'!A1:B3".
        if (value.IndexOf(':') != -1 && value.IndexOf('!') == -1)
            value = "'" + workbook.SheetName + "'" + "!" + value;
        // Prefixing "=" makes the reference compile as a formula.
        formulaTokens = workbook.Records().rhn().kkk("=" + value, 0, 0, GridlineMode.Default, OperandKind.Default, false, true);
    }

    internal CellDescriptor[] GetCells()
    {
        ApplyFormula();

        Allocator allocator = workbook.Records().FindByName(sheetName).Context();
        CellDescriptor[] arrayCellRanges;

        // When rows differ, only firstColumn is walked; rows 2 to 5 give four descriptors and any
        // further columns are ignored. A single cell takes the row branch with one element.
        if ( firstRow != lastRow)
        {
            arrayCellRanges = new CellDescriptor[lastRow - firstRow + 1];

            for (Int32 i = 0; i < arrayCellRanges.Length ; i++)
            {
                Cell cell = allocator.GetCellOrCreate(firstRow + i, firstColumn);
                CellDescriptor descriptor = new CellDescriptor();
                // A missing cell yields Kind Empty and no Tag.
                if (cell == null)
                {
                    descriptor.Kind = ValueKind8.Empty;
                }
                else
                {
                    descriptor.Kind = cell.ValueKind();
                    descriptor.Tag = cell.ComputedValue();
                }
                arrayCellRanges[i] = descriptor;
            }
        }
        else
        {
            arrayCellRanges = new CellDescriptor[lastColumn - firstColumn + 1];

            for (Int32 i = 0; i < arrayCellRanges.Length; i++)
            {
                Cell cell = allocator.GetCellOrCreate(firstRow, i + firstColumn);
                CellDescriptor descriptor = new CellDescriptor();
                if (cell == null)
                {
                    descriptor.Kind = ValueKind8.Empty;
                }
                else
                {
                    descriptor.Kind = cell.ValueKind();
                    descriptor.Tag = cell.ComputedValue();
                }
                arrayCellRanges[i] = descriptor;
            }
        }

        return arrayCellRanges;
    }

    internal void ApplyFormula()
    {
        FormulaReaderDispatcher.DispatchSource(workbook.Records(), this, formulaTokens, -1);
    }
}
