/*
 * Appends byte segments to a memory stream and records cumulative end offsets, then packs the
 * data, segment count, offsets and version flag into an OffsetTable2. The first write adds a
 * leading 0, so segments of 3 and 5 bytes give offsets {0, 3, 8} and a count of 2.
 */
using System.Collections.Generic;
using System.IO;

internal class SegmentWriter
{
    private MemoryStream stream;
    private int length;
    private byte version;
    private int reserved;

    private List<int> offsets = new List<int>();

    public SegmentWriter(byte version)
    {
        stream = new MemoryStream();
        this.version = version;
    }

    public void WriteSegment(byte[] src)
    {
        if (offsets.Count == 0)
        {
            offsets.Add(0);
        }

        stream.Write(src, 0, src.Length);
        length += src.Length;
        offsets.Add(length);
    }

    public OffsetTable2 ToResult()
    {
        OffsetTable2 data = new OffsetTable2();
        stream.Close();
        data.Data(stream.ToArray());
        // With no segments written, offsets is empty and the count becomes -1.
        data.Count(offsets.Count - 1);
        data.Offsets(offsets.ToArray());
        data.Flag(version);
        return data;
    }
}
