/*
 * Serializes a list of rectangular ranges into a byte payload: a fixed header holding the entry
 * count, then eight bytes per range, then a trailing flags value. The constructor only sets the
 * tag, so SerializeEntries must run before data exists.
 */
using System;

internal class EntryListPacket : PacketBase
{
    internal EntryListPacket()
    {
        Tag(2152);
    }

    internal void SerializeEntries(RecordList3 list)
    {
        // The header takes 27 bytes, each range 8, and the flags 2, leaving 2 spare bytes at the
        // end. For example, 3 ranges give 55 bytes, with the flags at 51.
        Size((short)(list.items.Count * 8 + 31));
        data = new byte[Size()];

        int offset = 0;
        data[offset] = 104;
        data[offset + 1] = 8;
        offset += 12;
        data[offset] = 3;
        offset += 7;
        // Only the first two bytes of the count are copied, at offset 19.
        Array.Copy(BitConverter.GetBytes(list.items.Count), 0, data, offset, 2);
        offset += 2;
        data[offset] = 4;
        offset += 6;

        foreach (RangeBounds range in list.items)
        {
            // Each range is written as first X, last X, first Y, last Y, two bytes apiece.
            Array.Copy(BitConverter.GetBytes(range.FirstX), 0, data, offset, 2);
            Array.Copy(BitConverter.GetBytes(range.LastX), 0, data, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(range.FirstY), 0, data, offset + 4, 2);
            Array.Copy(BitConverter.GetBytes(range.LastY), 0, data, offset + 6, 2);
            offset += 8;
        }

        Array.Copy(BitConverter.GetBytes(list.flags), 0, data, offset, 2);
    }
}
