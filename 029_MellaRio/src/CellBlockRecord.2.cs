/*
 * Fills an 18-byte tag-574 payload from a SheetContext. WriteHeader writes into the buffer the
 * constructor allocates, and bytes it does not touch stay zero.
 */
using System;

internal class CellBlockRecord : PacketBase {
    internal CellBlockRecord(RecordContext context) {
        Tag(574);
        this.context = context;
        Size(18);
        data = new byte[18];
    }

    private void WriteTopRow(int row) {
        // Rows above 65535 are clamped so the ushort cast cannot wrap.
        if (row > 65535) {
            row = 65535;
        }
        Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, 2, 2);
    }

    private void WriteLeftColumn(int column) {
        data[4] = (byte)column;
    }

    internal void WriteHeader(SheetContext sheet) {
        Array.Copy(BitConverter.GetBytes(sheet.jta()), 0, data, 0, 2);
        if (sheet.jvj()) {
            data[1] |= 8;
        }
        WriteTopRow(sheet.jve());
        WriteLeftColumn(sheet.jvf());
        int gridColor = sheet.jvo();
        if (gridColor != -1) {
            data[6] = (byte)gridColor;
        } else {
            data[6] = 64;
        }
        // The two jvg() elements are written in reverse order, with element 1 at offset 10 and
        // element 0 at 12.
        Array.Copy(BitConverter.GetBytes(sheet.jvg()[1]), 0, data, 10, 2);
        Array.Copy(BitConverter.GetBytes(sheet.jvg()[0]), 0, data, 12, 2);
    }
}
