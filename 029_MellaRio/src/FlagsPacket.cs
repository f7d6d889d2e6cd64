/*
 * Builds the six-byte payload of record 163 from a cell state. The depth fills bytes 0 to 3, and
 * byte 4 gets bit 1 when the cell is suppressed and bit 2 when it is not visible.
 */
using System;
using System.Text;
class FlagsPacket : BiffRecord
{
    internal FlagsPacket(SheetCellState property)
    {
        recordId = 163;
        payload = new byte[6];
        Array.Copy(BitConverter.GetBytes(property.Depth()), 0, payload, 0, 4);
        byte flag = 0;
        if (property.Suppressed())
        {
            flag = (byte)(flag | (byte)1);
        }
        if (!property.Visible())
        {
            flag = (byte)(flag | (byte)2);
        }
        payload[4] = flag;
    }
}
