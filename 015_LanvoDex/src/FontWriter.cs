using System;
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

internal class FontWriter
{
    //Methods
    public void WriteFont(Stream input, Stream output)
    {
        BigEndianReader3 reader = new BigEndianReader3(input);
        BinaryWriter writer = new BinaryWriter(output);
        DocumentHeader header = new DocumentHeader();
        header.ReadFrom(reader);
        RecordHeader[] array = new RecordHeader[header.Major];
        int index = 0;
        while (index < array.Length)
        {
            RecordHeader entry = new RecordHeader();
            entry.ReadFrom(reader);
            array[index] = entry;
            index++;
        }
        Array.Sort(array, new RecordComparer());
        int offset = (0xc + (header.Major * 0x10));
        foreach (RecordHeader entry in array)
        {
            entry.Length = (uint) (offset = Align4(offset));
            offset += ((int) entry.Extra);
        }
        writer.Write(BitUtilities.SwapBytes(header.Version));
        ushort tableCount = header.Major;
        writer.Write(BitUtilities.SwapBytes(tableCount));
        ushort entrySelector = (ushort) GetEntrySelector((int) tableCount);
        ushort searchRange = (ushort) (entrySelector * 0x10);
        writer.Write(BitUtilities.SwapBytes(searchRange));
        writer.Write(BitUtilities.SwapBytes(entrySelector));
        writer.Write(BitUtilities.SwapBytes((ushort) ((tableCount * 0x10) - searchRange)));
        foreach (RecordHeader entry in array)
        {
            writer.Write(BitUtilities.SwapBytes(entry.SortKey));
            writer.Write(BitUtilities.SwapBytes(entry.Checksum));
            writer.Write(BitUtilities.SwapBytes(entry.Length));
            writer.Write(BitUtilities.SwapBytes(entry.Extra));
        }
        foreach (RecordHeader entry in array)
        {
            int padding = (int) (entry.Length - writer.BaseStream.Position);
            if (padding > 0)
            {
                writer.Write(new byte[padding]);
            }
            writer.Write(ReadTableBytes(reader, entry));
        }
        output.Flush();
    }
    private static byte[] ReadTableBytes(BigEndianReader3 reader, RecordHeader entry)
    {
        reader.BaseStream.Seek(entry.Value, SeekOrigin.Begin);
        byte[] data = reader.ReadBytes((int) entry.Attributes);
        if (entry.Extra > entry.Attributes)
        {
            ZlibCompressStream decompressor = new ZlibCompressStream(new MemoryStream(data), CompressionMode.Decompress);
            byte[] buffer = new byte[entry.Extra];
            decompressor.Read(buffer, 0, buffer.Length);
            data = buffer;
        }
        return data;
    }
    private static int Align4(int value)
    {
        return ((value + 3) & -4);
    }
    private static int GetEntrySelector(int count)
    {
        int power = 0;
        while (Math.Pow(2.0, (double) power) < count)
        {
            power++;
        }
        return (power - 1);
    }
}
