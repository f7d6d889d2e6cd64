/*
 * Reads and writes a stream made of a header, a format GUID, an entry count, a table of GUID and
 * offset pairs, and the entry bodies. Reading takes in the whole table before seeking to each
 * offset. Saving computes every offset up front, buffers the bodies in memory, and appends them
 * after the table.
 */
using System;
using System.IO;
using System.Text;

internal class StreamIndex
{
    private const int EntrySize = 20;

    private Guid formatId = Guid.Empty;

    private EntryList2 entries = new EntryList2();

    internal StreamIndex()
    {
    }

    internal StreamIndex(Stream A_0)
    {
        A_0.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(A_0, Encoding.Unicode);
        binaryReader.ReadUInt16();
        ushort num = binaryReader.ReadUInt16();
        if (num != 0)
        {
            throw new NotSupportedException("Only support Property Set Stream OLE format.");
        }
        binaryReader.ReadUInt32();
        this.formatId = new Guid(binaryReader.ReadBytes(16));
        int num2 = binaryReader.ReadInt32();
        // Each table pair takes EntrySize bytes, so a count the remaining bytes cannot hold is
        // rejected before any array is allocated; with 100 bytes left, at most 5 entries are
        // allowed.
        if (num2 < 0 || num2 > (A_0.Length - A_0.Position) / EntrySize)
        {
            throw new EndOfStreamException();
        }
        Guid[] ids = new Guid[num2];
        int[] array = new int[num2];
        for (int i = 0; i < num2; i++)
        {
            ids[i] = new Guid(binaryReader.ReadBytes(16));
            array[i] = binaryReader.ReadInt32();
        }
        for (int j = 0; j < num2; j++)
        {
            // Offsets are absolute stream positions. They are all read first because seeking here
            // moves the reader away from the table.
            binaryReader.BaseStream.Position = (long)array[j];
            this.entries.Add(new ListItem(ids[j], binaryReader));
        }
    }

    internal void Save(Stream A_0)
    {
        BinaryWriter binaryWriter = new BinaryWriter(A_0, Encoding.Unicode);
        binaryWriter.Write((ushort)65534);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(131333u);
        binaryWriter.Write(this.formatId.ToByteArray());
        binaryWriter.Write(this.entries.Count);
        // Bodies start right after the table. In a stream written from 0, the header and count end
        // at byte 28, so with 2 entries the first body starts at 68; each later offset adds the
        // bytes already buffered.
        int num = (int)A_0.Position + EntrySize * this.entries.Count;
        MemoryStream memoryStream = new MemoryStream();
        for (int i = 0; i < this.entries.Count; i++)
        {
            binaryWriter.Write(this.entries[i].pay().ToByteArray());
            int value = num + (int)memoryStream.Length;
            binaryWriter.Write(value);
            byte[] array = this.entries[i].paw();
            memoryStream.Write(array, 0, array.Length);
        }
        A_0.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }

    internal EntryList2 Entries()
    {
        return this.entries;
    }
}
