/*
 * Builds an IndexTable by appending byte chunks one after another to a memory stream and recording
 * where each chunk ends. Once all chunks are added, reading Table packs the bytes, offsets, count
 * and flags into the result.
 */
using System.Collections.Generic;
using System.IO;

internal class IndexTableBuilder
{
    private MemoryStream stream;
    private int totalLength;
    private byte flags;
    private List<int> offsets = new List<int>();

    public IndexTableBuilder(byte flags)
    {
        stream = new MemoryStream();
        this.flags = flags;
    }

    public void Add(byte[] data)
    {
        // The leading zero is added only on the first Add, so there is always one more offset than
        // chunks. For example, chunks of 3 and 5 bytes give offsets [0, 3, 8] and Count 2.
        if (offsets.Count == 0)
        {
            offsets.Add(0);
        }
        stream.Write(data, 0, data.Length);
        totalLength += data.Length;
        offsets.Add(totalLength);
    }

    public IndexTable Table
    {
        get
        {
            IndexTable table = new IndexTable();
            // ToArray still works on a closed MemoryStream, but any Add after reading Table throws
            // because the stream is closed.
            stream.Close();
            table.Data = stream.ToArray();
            // If Add was never called, offsets is empty and Count becomes -1.
            table.Count = offsets.Count - 1;
            table.Offsets = offsets.ToArray();
            table.Flags = flags;
            return table;
        }
    }
}
