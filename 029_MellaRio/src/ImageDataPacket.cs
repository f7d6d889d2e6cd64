/*
 * Builds a packet tagged 1212 whose size is the formula's byte length plus an 8-byte prefix. The
 * prefix holds the bounds of the formula's range and a cell count.
 */
using System;

internal class ImageDataPacket : PacketBase
{
    internal ImageDataPacket()
    {
        Tag(1212);
    }
    internal void SetImageData(ArrayFormula formula)
    {
        byte[] data = formula.awmu();
        Size((short)(data.Length + 8));
        data = new byte[Size()];
        CellRange5 range = formula.awms();
        Array.Copy(BitConverter.GetBytes(
            (ushort)range.afra), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes(
            (ushort)range.lastColumn), 0, data, 2, 2);
        data[4] = (byte)range.afrc;
        data[5] = (byte)range.afrd;
        // The count is the product of the two spans, truncated to a byte; afra 0, lastColumn 2,
        // afrc 1 and afrd 4 give 3 * 4 = 12.
        data[7] = (byte)((range.lastColumn - range.afra + 1) *
            (range.afrd - range.afrc  + 1));
        Array.Copy(data, 0, data, 8, data.Length);
    }
}
