// Class held by no folder (third part): the formulas of the cells as XlsRange reads and sets them (rows and
// columns 1-based), over the cell table (CellRecords) and the workbook's FormulaUtil, as XlsRange's own
// FormatFormula and SetFormula do for a single cell.
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        // The cell's formula text with the leading '=' (the array's formula for a cell of an array formula);
        // null when the cell holds no formula.
        internal string GetFormula(int row, int column, bool isR1C1)
        {
            FormulaUtil formulaUtil = ParentWorkbook.FormulaUtil;
            ArrayFormulaRecord array = CellRecords.GetArrayRecord(row, column);
            if (array != null)
            {
                return "=" + formulaUtil.ToFormulaString(array.GetFormulaTokens(), array.GetFirstRow(), array.GetFirstColumn(), isR1C1, false);
            }
            Ptg[] tokens = CellRecords.Table.GetFormulaTokens(row, column);
            if (tokens == null)
            {
                return null;
            }
            return "=" + formulaUtil.ToFormulaString(tokens, row - 1, column - 1, isR1C1, false);
        }

        // value without the leading '='; the cell keeps its format.
        internal void SetFormula(int row, int column, string value, bool isR1C1)
        {
            Ptg[] tokens = ParentWorkbook.FormulaUtil.ParseFormula(value, (IWorksheet)this, null, row - 1, column - 1, isR1C1);
            FormulaRecord record = (FormulaRecord)CreateCellRecord(TBIFFRecord.Formula, row, column);
            record.Tokens = tokens;
            record.Bit0Flag = true;
            record.Bit1Flag = true;
            CellRecords.SetCellRecord(row, column, record);
        }

        internal bool HasArrayFormulaRecord(int row, int column)
        {
            return CellRecords.GetArrayRecord(row, column) != null;
        }

        // True when the cell record is a FORMULA record.
        internal bool HasFormula(BiffRecord3 record)
        {
            return record != null && record.TypeCode == TBIFFRecord.Formula;
        }
    }
}
