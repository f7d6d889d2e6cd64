/*
 * Rebuilds an sfnt font from a WOFF-layout input. The header and directory entries are read,
 * sorted, and given 4-byte-aligned sfnt offsets stored in Length. Then the sfnt header, one
 * 16-byte directory entry per table and each table's bytes are written. ReadTableBytes fetches a
 * table from its input offset Value and inflates it when the original length Extra exceeds the
 * stored length Attributes.
 */
using System;
using System.IO;

internal class FontWriter
{
    //Methods
    public void WriteFont(Stream input, Stream output)
    {
        BigEndianReader3 reader = new BigEndianReader3(input);
        BinaryWriter writer = new BinaryWriter(output);
        DocumentHeader header = new DocumentHeader();
        header.ReadFrom(reader);
        WoffTableEntry[] array = new WoffTableEntry[header.Major];
        int index = 0;
        while (index < array.Length)
        {
            WoffTableEntry entry = new WoffTableEntry();
            entry.ReadFrom(reader);
            array[index] = entry;
            index++;
        }
        Array.Sort(array, new WoffTableEntryComparer());
        // Tables begin after the 12-byte sfnt header and the directory; each offset is aligned
        // before that table's original length is added.
        int offset = (0xc + (header.Major * 0x10));
        foreach (WoffTableEntry entry in array)
        {
            entry.Length = (uint) (offset = Align4(offset));
            offset += ((int) entry.Extra);
        }
        // BinaryWriter writes little-endian, so every value is byte-swapped to produce big-endian
        // output.
        writer.Write(BitUtilities.SwapBytes(header.Version));
        ushort tableCount = header.Major;
        writer.Write(BitUtilities.SwapBytes(tableCount));
        // For 10 tables, GetEntrySelector gives 3, searchRange is 8 * 16 = 128 and the last field
        // is 160 - 128 = 32.
        ushort entrySelector = (ushort) GetEntrySelector((int) tableCount);
        ushort searchRange = (ushort) ((1 << entrySelector) * 0x10);
        writer.Write(BitUtilities.SwapBytes(searchRange));
        writer.Write(BitUtilities.SwapBytes(entrySelector));
        writer.Write(BitUtilities.SwapBytes((ushort) ((tableCount * 0x10) - searchRange)));
        foreach (WoffTableEntry entry in array)
        {
            writer.Write(BitUtilities.SwapBytes(entry.SortKey));
            writer.Write(BitUtilities.SwapBytes(entry.Checksum));
            writer.Write(BitUtilities.SwapBytes(entry.Length));
            writer.Write(BitUtilities.SwapBytes(entry.Extra));
        }
        foreach (WoffTableEntry entry in array)
        {
            // Zero bytes fill the gap from the previous table's end up to this table's aligned
            // offset; nothing pads after the last table.
            int padding = (int) (entry.Length - writer.BaseStream.Position);
            if (padding > 0)
            {
                writer.Write(new byte[padding]);
            }
            writer.Write(ReadTableBytes(reader, entry));
        }
        output.Flush();
    }
    private static byte[] ReadTableBytes(BigEndianReader3 reader, WoffTableEntry entry)
    {
        reader.BaseStream.Seek(entry.Value, SeekOrigin.Begin);
        byte[] data = reader.ReadBytes((int) entry.Attributes);
        if (entry.Extra > entry.Attributes)
        {
            InflateStream decompressor = new InflateStream(new MemoryStream(data));
            byte[] buffer = new byte[entry.Extra];
            int total = 0;
            int read;
            // A single Read may return fewer bytes, so reading loops until the buffer is full or
            // the stream ends, leaving any shortfall as zeros.
            while (total < buffer.Length && (read = decompressor.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            data = buffer;
        }
        return data;
    }
    private static int Align4(int value)
    {
        return ((value + 3) & -4);
    }
    /// <summary>
    /// Returns floor(log2(count)) for a positive count, the largest exponent whose power of two
    /// does not exceed count.
    /// </summary>
    private static int GetEntrySelector(int count)
    {
        int power = 0;
        while (Math.Pow(2.0, (double) power) <= count)
        {
            power++;
        }
        return (power - 1);
    }
}
