using System;

internal class CellBlockRecord : RecordBase {
    internal CellBlockRecord(RecordContext context) {
        eml(574);
        emc = context;
        emh(18);
        emd = new byte[18];
    }

    private void WriteTopRow(int row) {
        if (row > 65535) {
            row = 65535;
        }
        Array.Copy(BitConverter.GetBytes((ushort)row), 0, emd, 2, 2);
    }

    private void WriteLeftColumn(int column) {
        emd[4] = (byte)column;
    }

    internal void WriteHeader(SheetContext sheet) {
        Array.Copy(BitConverter.GetBytes(sheet.jta()), 0, emd, 0, 2);
        if (sheet.jvj()) {
            emd[1] |= 8;
        }
        WriteTopRow(sheet.jve());
        WriteLeftColumn(sheet.jvf());
        int gridColor = sheet.jvo();
        if (gridColor != -1) {
            emd[6] = (byte)gridColor;
        } else {
            emd[6] = 64;
        }
        Array.Copy(BitConverter.GetBytes(sheet.jvg()[1]), 0, emd, 10, 2);
        Array.Copy(BitConverter.GetBytes(sheet.jvg()[0]), 0, emd, 12, 2);
    }
}
