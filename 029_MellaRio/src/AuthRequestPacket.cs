/*
 * Serializes a conditional format into a record of type 510: a flags byte, byte 1 left zero, a
 * four-byte condition count at offset 2, then either the title written by BinarySerializer or four
 * bytes of 255 when there is no title.
 */
using System;

internal class AuthRequestPacket : BiffRecord
{
    internal AuthRequestPacket(ConditionalFormat format)
    {
        this.recordId = 510;
        int size = 6;
        if (format.Title() != null)
        {
            // The title takes four bytes plus two per character, so a five-character title gives 6
            // + 4 + 10 = 20 bytes.
            size = size + 4 + format.Title().Length * 2;
        }
        else
        {
            size = size + 4;
        }
        this.payload = new byte[size];
        byte[] emptyTitle = new byte[]
            {
                255,
                255,
                255,
                255
            };
        byte flags = 0;
        if (format.IsEnabled())
        {
            // Enabled adds 2 and active adds 4, so a format that is both gets flags 6.
            flags = (byte)(flags | 2);
        }
        if (format.IsActive())
        {
            flags = (byte)(flags | 4);
        }
        this.payload[0] = flags;
        CellList2 conditions = format.Conditions();
        byte[] countBytes = BitConverter.GetBytes((uint)conditions.Count);
        System.Array.Copy(countBytes, 0, this.payload, 2, 4);
        int offset = 6;
        if (format.Title() != null)
        {
            BinarySerializer.WriteString(this.payload, ref offset, format.Title());
            return;
        }
        System.Array.Copy(emptyTitle, 0, this.payload, offset, 4);
        offset = offset + 4;
    }
}
