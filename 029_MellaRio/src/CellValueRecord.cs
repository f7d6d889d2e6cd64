/*
 * Fills the 21-byte payload of record 171 from a period window: a filter code at 0, Start as a
 * double at 5, and, only when End exists, flag 1 at 4 and End at 13.
 */
using System;
internal class CellValueRecord : BiffRecord {
    internal CellValueRecord() {
        recordId = 171;
    }
    internal void WriteCellValue(PeriodWindow A_0) {
        data = new byte[21];
        System.Array.Copy(System.BitConverter.GetBytes(ContentTypeCatalog.FunctionIdToCode(A_0.FilterType)), 0, data, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes((Double)A_0.Start), 0, data, 5, 8);
        if (A_0.End != null) {
            data[4] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((Double)A_0.End), 0, data, 13, 8);
        }
    }
}
