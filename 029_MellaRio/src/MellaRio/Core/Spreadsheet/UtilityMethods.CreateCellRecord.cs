// Written from its caller (RecordTableWriter.ProcessCellRecord): a new cell record of the given type placed
// at the cell (row and column 0-based, as the row storage keeps them), as XlsWorksheet.CreateCellRecord makes one.
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class UtilityMethods
    {
        internal static BiffRecord3 CreateCellRecord(int row, int column, TBIFFRecord type)
        {
            BiffRecordRaw record = RecordFactory.CreateRecord(type);
            ChartCoordinateRecordBase cell = record as ChartCoordinateRecordBase;
            if (cell != null)
            {
                cell.FirstValue = row;
                cell.Priority = column;
            }
            return record as BiffRecord3;
        }
    }
}
