// Written from its caller: the multi-sheet range's local R1C1 address (MultiSheetRange.RangeR1C1AddressLocal), the
// R1C1 form of GetAddressLocal. Rows and columns are 1-based; the R1C1 names are absolute ("R2C3").
namespace MellaRio.Core.Spreadsheet
{
    internal static partial class CellKeyHelper
    {
        // "R1C1" for one cell or "R1C1:R2C2" when isR1C1, else the A1 form of GetAddressLocal.
        public static string GetAddressLocal(int firstRow, int firstColumn, int lastRow, int lastColumn, bool isR1C1)
        {
            if (!isR1C1)
                return GetAddressLocal(firstRow, firstColumn, lastRow, lastColumn);
            string first = RelativeRefPtg.ConvertToR1C1(0, 0, firstRow - 1, firstColumn - 1, false, false);
            if (firstRow == lastRow && firstColumn == lastColumn)
                return first;
            return first + ":" + RelativeRefPtg.ConvertToR1C1(0, 0, lastRow - 1, lastColumn - 1, false, false);
        }
    }
}
