/*
 * Reads and writes a table of entries, each named by a class id and located by an offset from the
 * start of the stream. The stream constructor rewinds to position 0, parses the header and the
 * id/offset list into EntryRecord objects, then lets each entry read itself in list order. Save
 * writes the same header layout, then writes the entries and fills in their offsets afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class RecordContainer
{
    private const int FOPID = 0xFFFE;
    private static readonly Guid ShapeGuid = new Guid("{3A28AFD2-DD25-498B-B6A4-E2830640730E}");

    private int recordId = -1;
    private List<EntryRecord> records = new List<EntryRecord>();

    public RecordContainer()
    {
    }

    public RecordContainer(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        stream.Position = 0;
        ReadHeader(stream);
        ReadEntries(stream);
    }

    public List<EntryRecord> Records
    {
        get { return records; }
    }

    private void ReadEntries(Stream stream)
    {
        int count = records.Count;
        for (int i = 0; i < count; i++)
        {
            EntryRecord entry = records[i];
            entry.Read(stream);
        }
    }

    private void ReadHeader(Stream stream)
    {
        byte[] buffer = new byte[16];
        // The first four bytes must hold the 0xFFFE marker; any other value raises IOException.
        stream.Read(buffer, 0, 4);
        int byteOrder = BitConverter.ToInt32(buffer, 0);
        if (byteOrder != FOPID)
            throw new IOException();

        // Two 16-bit values and 16 bytes are skipped without being checked. WriteRecords emits
        // 261, 2 and sixteen zero bytes in these places.
        stream.Read(buffer, 0, 2);
        stream.Read(buffer, 0, 2);
        stream.Read(buffer, 0, 16);
        stream.Read(buffer, 0, 4);
        int count = BitConverter.ToInt32(buffer, 0);

        // Each entry holds a 16-byte class id followed by a 4-byte offset.
        if (count < 0 || count > (stream.Length - stream.Position) / 20)
            throw new IOException();

        for (int i = 0; i < count; i++)
        {
            stream.Read(buffer, 0, 16);
            Guid classId = new Guid(buffer);
            int offset = BinaryHelper.ReadInt32(stream, buffer);
            records.Add(new EntryRecord(classId, offset));
        }
    }

    private void WriteRecords(Stream stream)
    {
        BinaryHelper.WriteInt32(stream, FOPID);
        BinaryHelper.WriteInt16(stream, (short)261);
        BinaryHelper.WriteInt16(stream, (short)2);
        for (int i = 0; i < 16; i++)
            stream.WriteByte((byte)0);

        int count = records.Count;
        BinaryHelper.WriteInt32(stream, count);

        List<long> offsetPositions = new List<long>();
        for (int i = 0; i < count; i++)
        {
            EntryRecord entry = records[i];
            byte[] classId = entry.ClassId.ToByteArray();
            stream.Write(classId, 0, classId.Length);
            // Remembers where each offset placeholder sits, because an entry's position is known
            // only after the entries before it have been written.
            offsetPositions.Add(stream.Position);
            BinaryHelper.WriteInt32(stream, 0);
        }

        for (int i = 0; i < count; i++)
        {
            EntryRecord entry = records[i];
            // Seeks back to overwrite the placeholder with the entry's start position, then
            // returns to that position, so the stream must support seeking.
            long position = stream.Position;
            stream.Position = offsetPositions[i];
            BinaryHelper.WriteInt32(stream, (int)position);
            stream.Position = position;
            entry.Write(stream);
        }
    }

    public void Save(Stream stream)
    {
        WriteRecords(stream);
    }
}
