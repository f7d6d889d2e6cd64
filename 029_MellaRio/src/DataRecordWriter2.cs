/*
 * Emits packet 545 from a ShapeRecord: a 12-byte range header followed by the shape's raw bytes.
 */
using System;

internal class DataRecordWriter2 : PacketBase {
    internal DataRecordWriter2() {
        Tag(545);
    }

    internal void WriteDataRecord(ShapeRecord A_0) {
        RangeBounds spr = A_0.Range;
        byte[] array = A_0.Data;
        this.Size((short)(12 + array.Length));
        this.data = new byte[this.Size()];
        Array.Copy(array, 0, this.data, 12, array.Length);
        // Bytes 0–3 hold FirstX and LastX as 16-bit values. Bytes 4 and 5 keep only the low byte
        // of FirstY and LastY. Byte 6 is fixed at 2, and bytes 7–11 stay zero.
        Array.Copy(BitConverter.GetBytes((ushort)spr.FirstX), this.data, 2);
        Array.Copy(BitConverter.GetBytes((ushort)spr.LastX), 0, this.data, 2, 2);
        this.data[4] = (byte)spr.FirstY;
        this.data[5] = (byte)spr.LastY;
        this.data[6] = 2;
    }
}
