// Written from its callers (XlsRange.ParseBoundIndex SetFormula3 / WriteFormulaRecord(array), WorksheetXmlReader.SetFormulaValue
// SetArrayFormula): an array formula placed on the sheet the way the .xls reader leaves it in the cell
// table (CellBlock2.InitializeTable keeps the ARRAY record in the row storage right after the FORMULA record of the
// array's first cell; CellBlock2.GetArrayRecord finds it through that cell's single tExp token). Every cell of the
// array gets a FORMULA record holding one tExp token to the first cell; the first cell's row storage gets the
// ARRAY record (RecordTableWriter.WriteStructure). xf -1 keeps each cell's format, else every cell takes xf.
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange
    {
        [CLSCompliant(false)]
        internal void WriteFormulaRecord(ArrayFormulaRecord array, int xf)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            // Rows and columns of the array record are zero-based, the cell table's are 1-based.
            int firstRow = array.GetFirstRow();
            int firstColumn = array.GetFirstColumn();
            int lastRow = array.GetLastRow();
            int lastColumn = array.GetLastColumn();

            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    FormulaRecord formula = (FormulaRecord)worksheet.CreateCellRecord(TBIFFRecord.Formula, row + 1, column + 1);
                    formula.Tokens(new Ptg[] { new SharedAreaPtg(firstRow, firstColumn) });
                    formula.Bit0Flag = true;
                    formula.Bit1Flag = true;
                    if (xf != -1)
                        formula.ShortValue = (ushort)xf;
                    worksheet.CellRecords.SetCellRecord(row + 1, column + 1, formula);
                }
            }

            CellBlock2 table = worksheet.CellRecords.Table;
            RecordTableWriter storage = table.GetOrCreate(firstRow, worksheet.DefaultPrintRowHeight, true, table.GetWorkbook().Version);
            storage.WriteStructure(firstColumn, array, table.GetApplication().Decimals());
        }
    }
}
