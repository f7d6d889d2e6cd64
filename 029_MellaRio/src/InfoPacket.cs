/*
 * Builds a 24-byte payload tagged 0x890 from a cell reference. After a 0x90, 8 header, it writes
 * the owner's code, Index and valueIndex as 4 bytes each at offsets 12, 16 and 20.
 */
using System;

internal class InfoPacket : PacketBase
{
    internal InfoPacket(CellReference2 A_0)
    {
        Tag(0x890);
        Size(0x18);
        data = new byte[Size()];
        data[0] = 0x90;
        data[1] = 8;
        Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.CellErrorKindToCode(A_0.Owner)), 0, data, 12, 4);
        Array.Copy(BitConverter.GetBytes(A_0.Index), 0, data, 0x10, 4);
        Array.Copy(BitConverter.GetBytes(A_0.valueIndex), 0, data, 20, 4);
    }
}
