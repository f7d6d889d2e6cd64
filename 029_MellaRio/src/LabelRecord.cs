/*
 * Builds a tag 0x1c payload that places a row, column, visibility flag, object id and UTF-16
 * author name at fixed offsets.
 */
using System;
using System.Text;

internal class LabelRecord : PacketBase
{
    internal LabelRecord()
    {
        base.Tag(0x1c);
    }

    internal void BuildLabelRecord(ushort row, byte column, ushort objectId, bool visible, string author)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(author);
        // The size is twelve bytes plus the text, but the text starts at offset 11, so the final
        // byte stays zero.
        base.Size((short) (12 + bytes.Length));
        base.data = new byte[base.Size()];
        Array.Copy(BitConverter.GetBytes(row), 0, base.data, 0, 2);
        base.data[2] = column;
        if (visible)
        {
            base.data[4] = 2;
        }
        Array.Copy(BitConverter.GetBytes(objectId), 0, base.data, 6, 2);
        // Stores author.Length, the count of UTF-16 code units, which is half the byte count.
        Array.Copy(BitConverter.GetBytes((ushort) author.Length), 0, base.data, 8, 2);
        base.data[10] = 1;
        Array.Copy(bytes, 0, base.data, 11, bytes.Length);
    }
}
