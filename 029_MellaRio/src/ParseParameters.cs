// What FormulaUtil hands the formula parser for one formula: sheet, workbook, cell, reference style, sheet-name map.
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class ParseParameters
{
    internal IWorksheet Worksheet;

    internal IWorkbook Workbook;

    internal Dictionary<string, string> WorksheetNames;

    internal bool IsR1C1;

    internal int CellRow;

    internal int CellColumn;

    internal FormulaUtil FormulaUtility;

    internal ParseParameters(IWorksheet sheet, Dictionary<string, string> worksheetNames, bool isR1C1, int cellRow, int cellColumn, FormulaUtil formulaUtil, IWorkbook workbook)
    {
        Worksheet = sheet;
        WorksheetNames = worksheetNames;
        IsR1C1 = isR1C1;
        CellRow = cellRow;
        CellColumn = cellColumn;
        FormulaUtility = formulaUtil;
        Workbook = workbook;
    }

    internal ExcelVersion Version
    {
        get { return Workbook.Version; }
    }
}
