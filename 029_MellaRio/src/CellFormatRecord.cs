/*
 * Serializes a Track's channel number, first and end time, duration and flags into the emd buffer.
 */
using System;

internal class CellFormatRecord : RecordBase {
    internal CellFormatRecord() {
        eml(520);
        emh(16);
        emd = new byte[emg()];
    }

    internal void WriteCell(Track row) {
        if (row.Count() > 0) {
            // The end time is stored one past LastTime, and an empty track writes 0 and 0.
            WriteCellDetails(row, row.FirstTime(), row.LastTime() + 1);
            return;
        }
        WriteCellDetails(row, 0, 0);
    }

    internal void WriteCellDetails(Track row, int first, int last) {
        Array.Copy(BitConverter.GetBytes((ushort)row.ChannelNumber), 0, emd, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)first), 0, emd, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)last), 0, emd, 4, 2);
        Array.Copy(BitConverter.GetBytes(row.Duration()), 0, emd, 6, 2);
        int flags = row.Flags();
        // Moves bits 12–15 up to 28–31 and drops the original bits 12–15 and 28–31, so 0x1234
        // becomes 0x10000234.
        flags = (flags & 61440) << 16 | flags & 268374015;
        Array.Copy(BitConverter.GetBytes(flags), 0, emd, 12, 4);
    }
}
