/*
 * Reads segmentCount GlyphSink entries and then totalCount minus segmentCount shorts, in that
 * order, from one ByteReader2. GetSegment returns stored sinks directly and builds later ones from
 * the last sink's amrs and a stored short.
 */
using System;

internal class SegmentTable {
    internal short[] offsets;
    internal GlyphSink[] segments;
    internal SegmentTable(ByteReader2 reader, int segmentCount, int totalCount) {
        if (segmentCount < 0)
            throw new ArgumentOutOfRangeException("segmentCount");
        this.segments = new GlyphSink[segmentCount];
        for (int index = 0; index < this.segments.Length; ++index)
            this.segments[index] = new GlyphSink(reader);

        // Clamped at zero: totalCount 2 with segmentCount 3 gives no offsets instead of a negative
        // array length.
        int offsetCount = Math.Max(0, totalCount - segmentCount);
        this.offsets = new short[offsetCount];
        for (int index = 0; index < this.offsets.Length; ++index)
            this.offsets[index] = reader.aazy();
    }

    internal GlyphSink GetSegment(int index) {
        if (index < 0)
            throw new ArgumentOutOfRangeException("index");
        if (index < this.segments.Length)
            return this.segments[index];

        // Example: with 3 segments and 2 offsets, index 4 gives offsetIndex 1 and a sink built
        // from segments[2].amrs and offsets[1]; index 5 throws, as does any such index when there
        // are no segments.
        int offsetIndex = index - this.segments.Length;
        if (this.segments.Length == 0 || offsetIndex >= this.offsets.Length)
            throw new ArgumentOutOfRangeException("index");
        GlyphSink last = this.segments[this.segments.Length - 1];
        short offset = this.offsets[offsetIndex];
        return new GlyphSink(last.amrs, offset);
    }
}
