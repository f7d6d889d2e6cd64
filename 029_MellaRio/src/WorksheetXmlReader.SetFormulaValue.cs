/*
 * Turns text values read from worksheet XML into spreadsheet objects: cached formula results,
 * array-formula and shared-formula records, and data-validation settings such as data type, alert
 * style, comparison operator and target ranges. The formula methods remove the leading equal sign,
 * parse the formula text through apru into tokens, and turn the 1-based row text of an address
 * into a 0-based record index before storing the record on the sheet. Shared formulas depend on
 * call order: a shared-formula definition is stored in the sheet's cell table under its shared
 * index, and each cell of that shared formula later reads the definition back from that index. The
 * validation parsers look up fixed strings, one of them through dictionaries cached in the static
 * LookupTables.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Stores the cached result of a formula cell by its declared type; any other cell type falls
    /// through the switch and sets nothing.
    /// </summary>
    private void SetFormulaValue(IInternalWorksheet sheet, WorksheetXmlWriter5.CellType cellType, string value, int row, int column)
    {
        double num;
        if (value == null)
        {
            throw new NullReferenceException(RecordTableEnumerator.b("", 13));
        }
        switch (cellType)
        {
            case WorksheetXmlWriter5.CellType.Boolean:
                // XmlConvert.ToBoolean follows XML Schema, so "true", "false", "1" and "0" are
                // accepted and any other text throws FormatException.
                sheet.SetFormulaBoolValue(row, column, XmlConvert.ToBoolean(value));
                break;
            case WorksheetXmlWriter5.CellType.Error:
                sheet.SetFormulaErrorValue(row, column, value);
                break;
            case WorksheetXmlWriter5.CellType.Number:
                num = 0.0;
                // The invariant-culture test keeps text that is not a number from throwing: such
                // text, for example an error-like or empty result, is stored as a string result
                // instead of a number.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
                {
                    sheet.SetFormulaNumberValue(row, column, XmlConvert.ToDouble(value));
                }
                else
                {
                    sheet.SetFormulaStringValue(row, column, value);
                }
                break;
            case WorksheetXmlWriter5.CellType.FormulaString:
                sheet.SetFormulaStringValue(row, column, value);
                break;
        }
    }

    /// <summary>
    /// Builds one array-formula record that spans the whole reference, either a range or a single
    /// cell, and hands it to the range at that reference together with index.
    /// </summary>
    private void SetArrayFormula(XlsWorksheet sheet, string formula, string reference, int index)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reference == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        // The record's tokens are parsed with no base cell, unlike shared formulas, which are
        // parsed relative to their row and column.
        ArrayFormulaRecord array = (ArrayFormulaRecord)RecordFactory.CreateRecord(TBIFFRecord.Array);
        formula = UtilityMethods.RemoveEqualSign(formula);
        array.SetFormulaTokens(this.apru.ParseFormula(formula, sheet, null));
        string firstRowText;
        string firstColumnText;
        string lastRowText;
        string lastColumnText;
        if (this.apru.ParseCellRange(reference, false, out firstRowText, out firstColumnText, out lastRowText, out lastColumnText))
        {
            // Row text is 1-based, so "5" becomes record row 4; the column numbers are lowered by
            // one in the same way.
            array.SetFirstRow(Convert.ToInt32(firstRowText) - 1);
            array.SetFirstColumn(CellKeyHelper.GetColumn(firstColumnText) - 1);
            array.SetLastRow(Convert.ToInt32(lastRowText) - 1);
            array.SetLastColumn(CellKeyHelper.GetColumn(lastColumnText) - 1);
        }
        else
        {
            // When the reference is not a range, it is read as one address, and the array covers
            // only that cell, so its first and last rows are the same, as are its first and last
            // columns.
            int row = 0;
            int column = 0;
            CellKeyHelper.ParseAddress(reference, null, out row, out column, out _, out _);
            array.SetFirstRow(row - 1);
            array.SetFirstColumn(column - 1);
            array.SetLastRow(row - 1);
            array.SetLastColumn(column - 1);
        }
        XlsRange xlsRange = (XlsRange)sheet.AllocatedRange[reference];
        xlsRange.WriteFormulaRecord(array, index);
    }

    /// <summary>
    /// Puts a formula cell that belongs to a shared formula on the sheet. When both reference and
    /// formula are given, the cell also defines the shared formula and stores it in the cell table
    /// under sharedIndex; otherwise it only reads the definition that an earlier call stored at
    /// that index.
    /// </summary>
    private void SetSharedFormula(XlsWorksheet sheet, string formula, string reference, uint sharedIndex, int row, int column, int formatIndex, bool bitFlag)
    {
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        bool flag = false;
        if (reference != null && formula != null)
        {
            string firstRowText = null;
            string firstColumnText = null;
            string lastRowText = null;
            string lastColumnText = null;
            SharedFormulaRecord2 sharedFormula = (SharedFormulaRecord2)RecordFactory.CreateRecord(TBIFFRecord.SharedFormula2);
            // flag is true only if the reference parses as a range or, failing that, as a single
            // cell; only then is a definition stored and the cell marked as the defining one.
            flag = this.apru.ParseCellRange(reference, false, out firstRowText, out firstColumnText, out lastRowText, out lastColumnText);
            if (!flag && (flag = FormulaUtil.IsCell(reference, false, out firstRowText, out firstColumnText)))
            {
                // A single-cell reference makes a one-cell shared area, with the last row and
                // column equal to the first.
                lastRowText = firstRowText;
                lastColumnText = firstColumnText;
            }
            if (flag)
            {
                // Unlike the array and range parsers, these bounds are stored as parsed, with no
                // one subtracted.
                int firstRow = Convert.ToInt32(firstRowText);
                int firstColumn = CellKeyHelper.GetColumn(firstColumnText);
                sharedFormula.SetFirstRow(firstRow);
                sharedFormula.SetFirstCol(firstColumn);
                sharedFormula.SetLastRow(Convert.ToInt32(lastRowText));
                sharedFormula.SetLastCol(CellKeyHelper.GetColumn(lastColumnText));
                formula = UtilityMethods.RemoveEqualSign(formula);
                // Tokens are parsed relative to the cell's own row and column, which
                // ConvertSharedTokens needs for shifting them to other cells.
                sharedFormula.SetParsedTokens(this.apru.ParseFormula(formula, row, column, sheet));
                CellBlock2 table = cellRecords.Table;
                table.GetSharedFormulas();
                // The definition goes in at position sharedIndex, the same index that later calls
                // for this shared formula use for lookup.
                table.AddSharedFormula(0, (int)sharedIndex, sharedFormula);
            }
        }
        FormulaRecord formulaRecord = (FormulaRecord)RecordFactory.CreateRecord(TBIFFRecord.Formula);
        SharedFormulaRecord2 xlsFormulaBase = cellRecords.Table.GetSharedFormulas()[(int)sharedIndex];
        // The shared tokens are rewritten for this cell's 0-based position; for cell row 3, column
        // 2 that is row 2, column 1.
        formulaRecord.Tokens(FormulaUtil.ConvertSharedTokens(xlsFormulaBase, sheet.ParentWorkbook, row - 1, column - 1));
        formulaRecord.FirstValue = row - 1;
        formulaRecord.Priority = column - 1;
        // The cast keeps only the low 16 bits, so a format index above 65535 wraps around.
        ushort format = (ushort)formatIndex;
        formulaRecord.ShortValue = format;
        formulaRecord.Bit1Flag = bitFlag;
        formulaRecord.SharedFormulaIndex = (int)sharedIndex;
        if (flag)
        {
            // State 1 marks only the cell that defined the shared formula; dependent cells keep
            // the record's default state.
            formulaRecord.SharedFormulaState = 1;
        }
        cellRecords.SetCellRecord(row, column, formulaRecord);
    }

    /// <summary>
    /// Maps the validation data-type text to CellDataType through a cached dictionary and a switch;
    /// null or empty text throws ArgumentNullException, and unknown text throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private CellDataType ParseDataType(string value)
    {
        if (value == null || value == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // The dictionary is built on first use and then kept in the static LookupTables, so later
        // calls from any reader reuse it.
        if (LookupTables.LookupTable213 == null)
        {
            LookupTables.LookupTable213 = new Dictionary<string, int>(8)
            {
                {
                    RecordTableEnumerator.b("", 1),
                    0
                },
                {
                    RecordTableEnumerator.b("", 1),
                    1
                },
                {
                    RecordTableEnumerator.b("", 1),
                    2
                },
                {
                    RecordTableEnumerator.b("", 1),
                    3
                },
                {
                    RecordTableEnumerator.b("", 1),
                    4
                },
                {
                    RecordTableEnumerator.b("", 1),
                    5
                },
                {
                    RecordTableEnumerator.b("", 1),
                    6
                },
                {
                    RecordTableEnumerator.b("", 1),
                    7
                }
            };
        }
        int num;
        if (LookupTables.LookupTable213.TryGetValue(value, out num))
        {
            switch (num)
            {
                case 0:
                    return CellDataType.Formula;
                case 1:
                    return CellDataType.Date;
                case 2:
                    return CellDataType.Decimal;
                case 3:
                    return CellDataType.User;
                case 4:
                    return CellDataType.Any;
                case 5:
                    return CellDataType.TextLength;
                case 6:
                    return CellDataType.Time;
                case 7:
                    return CellDataType.Integer;
            }
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
    }

    /// <summary>
    /// Matches the alert-style text against three fixed strings in order; no match throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private AlertStyleType ParseAlertStyle(string value)
    {
        if (value == null || value == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (value == RecordTableEnumerator.b("", 12))
        {
            return AlertStyleType.Info;
        }
        if (value == RecordTableEnumerator.b("", 12))
        {
            return AlertStyleType.Stop;
        }
        if (value == RecordTableEnumerator.b("", 12))
        {
            return AlertStyleType.Warning;
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
    }

    /// <summary>
    /// Works like ParseDataType, with its own cached dictionary in LookupTables, and maps the text
    /// to a comparison operator.
    /// </summary>
    private ValidationComparisonOperator ParseValidationOperator(string value)
    {
        if (value == null || value == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (LookupTables.LookupTable214 == null)
        {
            LookupTables.LookupTable214 = new Dictionary<string, int>(8)
            {
                {
                    RecordTableEnumerator.b("", 3),
                    0
                },
                {
                    RecordTableEnumerator.b("", 3),
                    1
                },
                {
                    RecordTableEnumerator.b("", 3),
                    2
                },
                {
                    RecordTableEnumerator.b("", 3),
                    3
                },
                {
                    RecordTableEnumerator.b("", 3),
                    4
                },
                {
                    RecordTableEnumerator.b("", 3),
                    5
                },
                {
                    RecordTableEnumerator.b("", 3),
                    6
                },
                {
                    RecordTableEnumerator.b("", 3),
                    7
                }
            };
        }
        int num;
        if (LookupTables.LookupTable214.TryGetValue(value, out num))
        {
            switch (num)
            {
                case 0:
                    return ValidationComparisonOperator.Between;
                case 1:
                    return ValidationComparisonOperator.Equal;
                case 2:
                    return ValidationComparisonOperator.Greater;
                case 3:
                    return ValidationComparisonOperator.GreaterOrEqual;
                case 4:
                    return ValidationComparisonOperator.Less;
                case 5:
                    return ValidationComparisonOperator.LessOrEqual;
                case 6:
                    return ValidationComparisonOperator.NotBetween;
                case 7:
                    return ValidationComparisonOperator.NotEqual;
            }
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
    }

    /// <summary>
    /// Splits a space-separated reference list, such as "A1 B2:C3", and parses each part, giving
    /// one address per part in the same order.
    /// </summary>
    private TAddr[] ParseRangeList(string ranges)
    {
        if (ranges == null || ranges == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        // Only single spaces separate the parts, so two spaces in a row leave an empty part, which
        // makes ParseRange throw ArgumentNullException.
        string[] array = ranges.Split(new char[]
        {
            ' '
        });
        List<TAddr> list = new List<TAddr>();
        string[] parts = array;
        for (int i = 0; i < parts.Length; i++)
        {
            string range = parts[i];
            list.Add(this.ParseRange(range));
        }
        return list.ToArray();
    }

    /// <summary>
    /// Reads one reference into a 0-based address. A single cell is tried first, then a range; text
    /// that is neither returns the default address.
    /// </summary>
    private TAddr ParseRange(string range)
    {
        if (range == null || range == string.Empty)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        string firstRowText = string.Empty;
        string firstColumnText = string.Empty;
        string lastRowText = string.Empty;
        string lastColumnText = string.Empty;
        TAddr value = default(TAddr);

        if (FormulaUtil.IsCell(range, false, out firstRowText, out firstColumnText))
        {
            int row = Convert.ToInt32(firstRowText) - 1;
            int column = CellKeyHelper.GetColumn(firstColumnText) - 1;
            // A single cell becomes an address whose first and last corners are the same cell.
            value = new TAddr(row, column, row, column);
        }
        else if (this.apru.ParseCellRange(range, false, out firstRowText, out firstColumnText, out lastRowText, out lastColumnText))
        {
            // When the row text does not match the pattern, the loop scans it and drops characters
            // outside '0' to '9' so that Convert.ToInt32 can read it.
            if (!Regex.IsMatch(firstRowText, RecordTableEnumerator.b("", 3)))
            {
                for (int i = 0; i < firstRowText.Length; i++)
                {
                    char c = firstRowText[i];
                    if (c < '0' || c > '9')
                    {
                        firstRowText = firstRowText.Remove(i, 1);
                    }
                }
            }
            if (!Regex.IsMatch(lastRowText, RecordTableEnumerator.b("", 3)))
            {
                for (int num = 0; num < lastRowText.Length; num++)
                {
                    char c = lastRowText[num];
                    if (c < '0' || c > '9')
                    {
                        lastRowText = lastRowText.Remove(num, 1);
                    }
                }
            }
            // Both corners are lowered by one, so the rows of "A1:B10" become 0 and 9.
            int firstRow = Convert.ToInt32(firstRowText) - 1;
            int firstCol = CellKeyHelper.GetColumn(firstColumnText) - 1;
            int lastRow = Convert.ToInt32(lastRowText) - 1;
            int lastCol = CellKeyHelper.GetColumn(lastColumnText) - 1;
            value = new TAddr(firstRow, firstCol, lastRow, lastCol);
        }
        return value;
    }
}
