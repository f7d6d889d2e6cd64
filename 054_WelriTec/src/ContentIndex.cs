/*
 * Reads and writes a binary index whose header holds a version word, a GUID id and an entry count,
 * followed by a table of 16-byte GUID and 4-byte offset records, with the entry bodies stored
 * after the table. The stream constructor reads the whole table first and then seeks to each
 * offset to parse a ContentEntry. WriteTo writes the table while buffering the bodies in a
 * MemoryStream, so each offset is known before any body is written.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal class ContentIndex
{
    /// <summary>
    /// Size of one table record: a 16-byte GUID plus a 4-byte offset.
    /// </summary>
    private const int EntryHeaderSize = 20;

    private readonly ArrayList entries = new ArrayList();

    private Guid id = Guid.Empty;

    public ContentIndex()
    {
    }

    public ContentIndex(Stream stream)
    {
        // Reading starts at position 0 and seeks later, so the stream must be seekable.
        stream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
        // The first ushort is read and ignored; only the second, the version, is checked.
        binaryReader.ReadUInt16();
        ushort num = binaryReader.ReadUInt16();
        if (num != 0)
        {
            throw new NotSupportedException("Unsupported content index version.");
        }
        binaryReader.ReadUInt32();
        id = new Guid(binaryReader.ReadBytes(16));
        int num2 = binaryReader.ReadInt32();
        // The count is checked against the bytes left before any arrays are allocated: with 100
        // bytes remaining, at most 5 entries pass.
        if (num2 < 0 || (long)num2 * EntryHeaderSize > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Invalid content index entry count.");
        }
        Guid[] array = new Guid[num2];
        int[] array2 = new int[num2];
        for (int i = 0; i < num2; i++)
        {
            array[i] = new Guid(binaryReader.ReadBytes(16));
            array2[i] = binaryReader.ReadInt32();
        }
        // Offsets are absolute seek positions, and entries are parsed in table order whatever
        // their offsets are.
        for (int j = 0; j < num2; j++)
        {
            binaryReader.BaseStream.Position = array2[j];
            entries.Add(new ContentEntry(array[j], binaryReader));
        }
    }

    [SpecialName]
    public ArrayList Entries()
    {
        return entries;
    }

    public void WriteTo(Stream stream)
    {
        BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
        binaryWriter.Write((ushort)65534);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(131333u);
        binaryWriter.Write(id.ToByteArray());
        binaryWriter.Write(entries.Count);
        // The first body begins right after the table; for example, the 28-byte header plus two
        // 20-byte records puts it at 68 when writing starts at 0.
        int num = (int)stream.Position + 20 * entries.Count;
        MemoryStream memoryStream = new MemoryStream();
        for (int i = 0; i < entries.Count; i++)
        {
            ContentEntry entry = (ContentEntry)entries[i];
            binaryWriter.Write(entry.Id().ToByteArray());
            int num2 = num + (int)memoryStream.Length;
            binaryWriter.Write(num2);
            byte[] array = entry.ToBytes();
            memoryStream.Write(array, 0, array.Length);
        }
        // GetBuffer can be longer than the data, so only Length bytes are copied.
        stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }
}
