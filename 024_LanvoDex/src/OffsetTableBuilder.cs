/*
 * Concatenates byte arrays into one buffer while recording where each one ends, and Finish hands
 * over the data, an item count, the offset list and the offset size. Offsets are cumulative and
 * start at 0, so item i spans offsets[i] to offsets[i+1].
 */
using System.Collections.Generic;
using System.IO;

internal class OffsetTableBuilder
{
    private MemoryStream stream;

    private int currentOffset = 0;

    private List<int> offsets = new List<int>();

    private byte offsetSize;

    public OffsetTableBuilder(byte offsetSize)
    {
        this.stream = new MemoryStream();
        this.offsetSize = offsetSize;
    }

    /// <summary>
    /// E.g. appending 3 bytes then 5 bytes gives offsets [0, 3, 8] and two items. An empty array
    /// adds a zero-length item with a repeated offset.
    /// </summary>
    public void Append(byte[] data)
    {
        if (this.offsets.Count == 0)
        {
            this.offsets.Add(0);
        }
        this.stream.Write(data, 0, data.Length);
        this.currentOffset += data.Length;
        this.offsets.Add(this.currentOffset);
    }

    /// <summary>
    /// Closes the stream, so Append cannot follow it. With no appends the offset list is empty and
    /// the count passed on is -1.
    /// </summary>
    public spr9701 Finish
    {
        get
        {
            spr9701 result = new spr9701();
            this.stream.Close();
            result.alek(this.stream.ToArray());
            result.alek(this.offsets.Count - 1);
            result.alek(this.offsets.ToArray());
            result.alek(this.offsetSize);
            return result;
        }
    }
}
