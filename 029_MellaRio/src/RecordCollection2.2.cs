/*
 * Reads and writes a list of sheet records behind a small header. The header holds a header size
 * and a record count, then padding up to the header size, and each record follows in turn. The
 * stream constructor keeps the header size it found, so WriteRecords reproduces the same framing.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class RecordCollection2
{
    private const int DefaultHeaderSize = 8;
    private int headerSize = DefaultHeaderSize;

    public List<SheetRecord> Records
    {
        get { return records; }
    }

    private List<SheetRecord> records = new List<SheetRecord>();

    public RecordCollection2()
    {
    }

    public RecordCollection2(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("filestream");

        byte[] buffer = new byte[4];
        headerSize = StreamHelper.atod(stream, buffer);
        int count = StreamHelper.atod(stream, buffer);
        // Capacity is capped by the bytes left in the stream: a count of 1000000 with 500 bytes
        // remaining reserves 500 slots. A negative count reserves nothing, and the loop reads no
        // records.
        if (records.Capacity < count)
            records.Capacity = (int)Math.Min(count, Math.Max(0L, stream.Length - stream.Position));

        if (headerSize != DefaultHeaderSize)
            stream.Position += headerSize - DefaultHeaderSize;

        for (int i = 0; i < count; i++)
        {
            SheetRecord record = new SheetRecord(stream);
            records.Add(record);
        }
    }

    public void WriteRecords(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("final");

        StreamHelper.atod(stream, headerSize);
        int count = records.Count;
        StreamHelper.atod(stream, count);
        if (headerSize > DefaultHeaderSize)
            stream.Write(new byte[headerSize - DefaultHeaderSize], 0, headerSize - DefaultHeaderSize);
        for (int i = 0; i < count; i++)
        {
            SheetRecord record = records[i];
            record.aprv(stream);
        }
    }
}
