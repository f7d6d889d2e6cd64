using System;
internal class CellValueRecord : BiffRecord {
    internal CellValueRecord() {
        recordId = 171;
    }
    internal void WriteCellValue(PeriodWindow A_0) {
        data = new byte[21];
        System.Array.Copy(System.BitConverter.GetBytes(ContentTypeCatalog.aynu(A_0.yxc())), 0, data, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes((Double)A_0.Start()), 0, data, 5, 8);
        if (A_0.yxb() != null) {
            data[4] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((Double)A_0.yxb()), 0, data, 13, 8);
        }
    }
}
