/*
 * Reads and writes a binary directory of GUID-keyed entries. It has a fixed header, a count, a
 * table of GUID and offset pairs, and then each entry's own data. The stream constructor rewinds,
 * reads the header and table into the entries list, and then lets each entry read from the stream.
 * Save writes the same layout in the other direction, filling in the offsets once each entry's
 * data position is known.
 */
using System.Collections.Generic;
using System.IO;
using System;

internal class EntryDirectory
{
    private const int Signature = 65534;
    private static readonly Guid FormatId = new Guid(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 0));
    private int currentIndex = -1;
    private List<DirectoryEntry2> entries = new List<DirectoryEntry2>();
    public List<DirectoryEntry2> Entries()
    {
        return this.entries;
    }
    public EntryDirectory()
    {
    }
    public EntryDirectory(Stream stream)
    {
        int num = 9;
        if (stream == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
        }
        // Reading always starts from the beginning of the stream, whatever its current position
        // was.
        stream.Position = 0L;
        this.ReadHeader(stream);
        this.ReadEntries(stream);
    }
    private void ReadEntries(Stream stream)
    {
        // This must run after ReadHeader, because the entries are created from the header's table
        // and are then given the stream in table order.
        int count = this.entries.Count;
        for (int i = 0; i < count; i++)
        {
            DirectoryEntry2 entry = this.entries[i];
            entry.agti(stream);
        }
    }
    /// <summary>
    /// The header is 28 bytes: a 4-byte signature, two 2-byte values and a 16-byte block that are
    /// read and discarded, then a 4-byte entry count. Each ReadBytes call overwrites the start of
    /// the buffer, so ToInt32 at index 0 reads the newest bytes.
    /// </summary>
    private void ReadHeader(Stream stream)
    {
        byte[] array = new byte[16];
        ReadBytes(stream, array, 4);
        int num = BitConverter.ToInt32(array, 0);
        if (num != Signature)
        {
            throw new IOException();
        }
        ReadBytes(stream, array, 2);
        ReadBytes(stream, array, 2);
        ReadBytes(stream, array, 16);
        ReadBytes(stream, array, 4);
        int count = BitConverter.ToInt32(array, 0);
        // Each table row needs at least 20 bytes, 16 for the GUID and 4 for the offset, so the
        // count is limited by the bytes left. For example, with a 100-byte stream and the 28-byte
        // header already read, 72 / 20 allows at most 3 entries.
        if (count < 0 || count > (stream.Length - stream.Position) / 20)
        {
            throw new IOException();
        }
        for (int i = 0; i < count; i++)
        {
            ReadBytes(stream, array, 16);
            Guid guid = new Guid(array);
            int offset = BinaryStreamHelper.azcw(stream, array);
            this.entries.Add(new DirectoryEntry2(guid, offset));
        }
    }
    /// <summary>
    /// Stream.Read may return fewer bytes than asked for, so the loop keeps reading until count
    /// bytes have arrived. A return of 0 or less means the stream ended early and raises
    /// IOException.
    /// </summary>
    private static void ReadBytes(Stream stream, byte[] buffer, int count)
    {
        int offset = 0;
        while (offset < count)
        {
            int read = stream.Read(buffer, offset, count - offset);
            if (read <= 0)
            {
                throw new IOException();
            }
            offset += read;
        }
    }
    private void WriteEntryData(Stream stream)
    {
        int count = this.entries.Count;
        for (int i = 0; i < count; i++)
        {
            this.entries[i].agth(stream);
        }
    }
    private void WriteEntries(Stream stream)
    {
        // This writes the same 28-byte header layout that ReadHeader expects: the signature, two
        // short values, sixteen zero bytes and the entry count.
        BinaryStreamHelper.azcv(stream, 65534);
        BinaryStreamHelper.azcx(stream, (short)261);
        BinaryStreamHelper.azcx(stream, (short)2);
        for (int i = 0; i < 16; i++)
        {
            stream.WriteByte(0);
        }
        int count = this.entries.Count;
        BinaryStreamHelper.azcv(stream, count);
        List<long> offsetPositions = new List<long>();
        for (int i = 0; i < count; i++)
        {
            DirectoryEntry2 entry = this.entries[i];
            Guid guid = entry.agtg();
            byte[] bytes = guid.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
            // A zero is written as a placeholder for each entry's offset, and its position is kept
            // so it can be overwritten later.
            offsetPositions.Add(stream.Position);
            BinaryStreamHelper.azcv(stream, 0);
        }
        for (int i = 0; i < count; i++)
        {
            DirectoryEntry2 entry = this.entries[i];
            // For each entry, the current position is where its data will start. That value is
            // written back into its placeholder, the stream returns there, and the entry then
            // writes its data. The result is a table whose offsets point at each entry's data.
            long position = stream.Position;
            stream.Position = offsetPositions[i];
            BinaryStreamHelper.azcv(stream, (int)position);
            stream.Position = position;
            entry.agth(stream);
        }
    }
    public void Save(Stream stream)
    {
        // Writing begins at the stream's current position, which is not reset, unlike in the
        // reading constructor.
        this.WriteEntries(stream);
    }
}
