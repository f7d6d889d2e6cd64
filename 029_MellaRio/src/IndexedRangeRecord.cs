/*
 * Lays out a row and a first column, then one two-byte entry per column taken from values, and
 * ends with the last column.
 */
using System;
using System.Collections;

internal class IndexedRangeRecord : PacketBase
{
    internal IndexedRangeRecord(ushort row, short firstColumn, short lastColumn, ArrayList values)
    {
        this.SetRecordType(190);
        // The column span is inclusive: columns 2 to 4 give 3 entries and a length of 6 + 6 = 12.
        int count = lastColumn - firstColumn + 1;
        this.SetLength((short)(6 + 2 * count));
        this.buffer = new byte[this.GetLength()];
        this.buffer[0] = BitConverter.GetBytes(row)[0];
        this.buffer[1] = BitConverter.GetBytes(row)[1];
        this.buffer[2] = BitConverter.GetBytes(firstColumn)[0];
        this.buffer[3] = BitConverter.GetBytes(firstColumn)[1];
        for (int i = 0; i < count; i++)
        {
            // Every element read must be a boxed ushort, or unboxing throws InvalidCastException,
            // and values needs at least count elements.
            ushort value = (ushort)values[i];
            Array.Copy(BitConverter.GetBytes(value), 0, this.buffer, 2 * i + 4, 2);
        }

        // The last column fills the final two bytes, right after the entries at offsets 4 to 4 +
        // 2*count - 1.
        this.buffer[this.GetLength() - 2] = BitConverter.GetBytes(lastColumn)[0];
        this.buffer[this.GetLength() - 1] = BitConverter.GetBytes(lastColumn)[1];
    }
}
