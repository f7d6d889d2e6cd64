/*
 * Builds a 0xF0 record of 8 bytes, or 12 when the properties carry extended data. It holds the
 * kind and subkind bytes, a two-byte identifier, bytes 4-5 left zero, the entry count at 6-7, then
 * the four extended bytes.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

internal class SessionHeaderPacket : PacketBase
{
    internal SessionHeaderPacket(CellPropertySet properties)
    {
        SetRecordType(0xf0);
        SetLength(8);
        if (properties.HasExtendedData())
        {
            SetLength((short)(GetLength() + 4));
        }
        data = new byte[GetLength()];
        data[0] = properties.Kind;
        data[1] = properties.SubKind;
        System.Array.Copy(System.BitConverter.GetBytes(properties.Identifier), 0, data, 2, 2);
        // With null Entries the count stays zero.
        if (properties.Entries != null)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)properties.Entries.Count), 0, data, 6, 2);
        }
        if (properties.HasExtendedData())
        {
            data[8] = properties.Extended1;
            data[9] = properties.Extended2;
            data[10] = properties.Extended3;
            data[11] = properties.Extended4;
        }
    }
}
