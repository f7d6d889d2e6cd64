/*
 * Parses and writes a table of string entries stored as a 16-bit count, a 16-bit extra-data size
 * and then the entries one after another. When the first value equals 0xFFFF it is an extension
 * marker, and the real count follows in the next two bytes. Length adds the entries' lengths to a
 * fixed four bytes.
 */
using System;

[CLSCompliant(false)]
internal class StringTable : WordStructure
{
    private ushort extendMarker;
    private ushort count;
    private ushort extraDataSize;
    private StringTableEntry[] entries;
    private ushort extendedFlag = 0xFFFF;

    internal override int Length
    {
        get
        {
            int length = 4;
            if (entries != null)
            {
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i] != null)
                        length += entries[i].Length;
                }
            }
            return length;
        }
    }

    internal int Count
    {
        get
        {
            if (entries != null)
                return entries.Length;
            return 0;
        }
        // Setting Count replaces the array with that many null slots and discards the existing
        // entries.
        set { entries = new StringTableEntry[value]; }
    }

    internal StringTableEntry[] Entries
    {
        get { return entries; }
    }

    internal StringTable()
    {
    }

    internal override void Parse(byte[] data, int offset, int length)
    {
        if (data.Length < 2)
            return;

        extendMarker = count = WordStructure.GetUInt16(data, offset);
        offset += 2;
        if (extendMarker == extendedFlag)
            count = WordStructure.ReadUInt16(data, ref offset);

        extraDataSize = WordStructure.ReadUInt16(data, ref offset);
        // Each entry may use all bytes left in data. The length passed in is replaced, and both
        // offset and the remaining length shrink by each entry's size.
        length = data.Length - offset;
        entries = new StringTableEntry[count];
        for (int i = 0; i < count; i++)
        {
            StringTableEntry entry = new StringTableEntry();
            entries[i] = entry;
            entry.Parse(data, offset, length);
            offset += entry.Length;
            length -= entry.Length;
        }
    }

    internal override int Save(byte[] data, int offset)
    {
        count = (ushort)entries.Length;
        WordStructure.WriteUInt16(data, count, ref offset);
        WordStructure.WriteUInt16(data, extraDataSize, ref offset);
        for (int i = 0; i < entries.Length; i++)
        {
            offset = entries[i].Save(data, offset);
        }
        return 0;
    }
}
