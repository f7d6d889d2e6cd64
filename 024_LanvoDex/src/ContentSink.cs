/*
 * Collects named byte arrays and writes them out as one archive: a header holding the number given
 * to the constructor and the entry count, then a table with one record per entry, then every
 * entry's bytes padded to a 4-byte boundary. WriteTo moves back and forth between the table slot
 * and the data area for each entry, so the target stream must support seeking. ToBytes runs
 * WriteTo on a memory stream.
 */
using System;
using System.Linq;
using System.Collections;
using System.IO;

internal class ContentSink
{
    private readonly int number;
    private readonly ObjectDictionary first;

    public ContentSink(int magic)
    {
        number = magic;
        first = new ObjectDictionary(true);
    }

    public void AddEntry(String name, byte[] value)
    {
        first.Add(name, value);
    }

    public byte[] ToBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            WriteTo(stream);
            return stream.ToArray();
        }
    }

    public void WriteTo(Stream stream)
    {
        ByteWriter output = new ByteWriter(stream);
        ArchiveHeader header = new ArchiveHeader();
        header.number = number;
        header.tableCount = (ushort)first.Count;
        header.Write(output);
        // The first data block is placed after space for 16 bytes per table record; for example,
        // three entries with the header ending at position 10 put the first block at 58.
        uint nextStart = (uint)(stream.Position + 16 * first.Count);
        long position = stream.Position;
        IDictionaryEnumerator defs = first.GetEnumerator();
        try
        {
            while (defs.MoveNext())
            {
                DictionaryEntry pair = (DictionaryEntry)defs.Current;
                // The previous pass left the stream at the end of its data, so this moves back to
                // the next free table slot.
                stream.Position = position;
                byte[] data = (byte[])pair.Value;
                EntryHeader entry = new EntryHeader();
                entry.id = (String)pair.Key;
                entry.length = (uint)data.Length;
                entry.start = nextStart;
                entry.hash = EntryHeader.ComputeHash(data);
                entry.Write(output);
                position = stream.Position;
                stream.Position = (long)nextStart;
                output.Write(data, 0, data.Length);
                // Padding makes the next entry's start offset, taken from the position just below,
                // a multiple of 4.
                Align(output);
                nextStart = (uint)stream.Position;
            }
        }
        finally
        {
            IDisposable disposable = defs as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }

    private void Align(ByteWriter output)
    {
        StreamUtil.Pad(output.BaseStream, 4);
    }
}
