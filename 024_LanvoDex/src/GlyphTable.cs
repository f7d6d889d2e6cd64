/// <summary>
/// Reads segmentCount ShortPoint values and then totalCount minus segmentCount Int16 offsets from
/// the input, in that order, reading no offsets when the difference is negative. GetSegment returns
/// the stored points for low indices. Past them, it pairs the last point's X with an offset, or
/// returns the last point once the offsets run out. For example, with 3 segments and 2 offsets,
/// index 4 gives (last.X, Offsets[1]) and index 5 gives the last point.
/// </summary>
internal class GlyphTable
{
    internal short[] Offsets;

    internal ShortPoint[] Segments;

    internal GlyphTable(BinaryInput input, int segmentCount, int totalCount)
    {
        this.Segments = new ShortPoint[segmentCount];
        for (int i = 0; i < this.Segments.Length; i++)
        {
            this.Segments[i] = new ShortPoint(input);
        }

        int num = totalCount - segmentCount;
        if (num < 0)
        {
            num = 0;
        }

        this.Offsets = new short[num];
        for (int j = 0; j < this.Offsets.Length; j++)
        {
            this.Offsets[j] = input.ReadInt16();
        }
    }

    internal ShortPoint GetSegment(int index)
    {
        if (index < this.Segments.Length)
        {
            return this.Segments[index];
        }

        ShortPoint last = this.Segments[this.Segments.Length - 1];
        int offsetIndex = index - this.Segments.Length;
        if (offsetIndex >= this.Offsets.Length)
        {
            return last;
        }

        short offset = this.Offsets[offsetIndex];
        return new ShortPoint(last.X, offset);
    }
}
