using System;
using System.IO;

/// <summary>
/// Holds a sequence of byte spans in chunked storage.
/// </summary>
internal class SegmentedBuffer
{
    internal const uint AllFlagsMask = 4026531840u;
    internal const uint Bit28Flag = 268435456u;
    internal const uint Bit29Flag = 536870912u;

    private Chunk[] chunks;
    private static SegmentedBuffer emptyBuffer;
    private TokenSpan first = new TokenSpan();

    static SegmentedBuffer()
    {
        emptyBuffer = new SegmentedBuffer();
    }

    /// <summary>
    /// Creates a buffer holding a single span over the specified data.
    /// </summary>
    internal SegmentedBuffer(byte[] data, int offset, int length)
    {
        first = new TokenSpan(data, offset, length);
        chunks = null;
    }

    /// <summary>
    /// Creates a buffer holding a copy of the specified span.
    /// </summary>
    internal SegmentedBuffer(TokenSpan span)
    {
        first = TokenSpan.sck(span);
        chunks = null;
    }

    /// <summary>
    /// Creates an empty buffer.
    /// </summary>
    internal SegmentedBuffer()
    {
    }

    /// <summary>
    /// Gets a new empty buffer.
    /// </summary>
    internal static SegmentedBuffer Empty
    {
        get
        {
            return emptyBuffer.Copy(true);
        }
    }

    /// <summary>
    /// Gets the number of spans in the buffer.
    /// </summary>
    internal int Count
    {
        get
        {
            // Once chunk storage exists, chunks[0] stops holding a span and keeps bookkeeping
            // instead: Offset is the span count and Length is the total byte length. Index 0 lives
            // in the first field.
            if (chunks != null)
            {
                return chunks[0].Offset;
            }
            if (first.scn() != null)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Gets the total length of all spans.
    /// </summary>
    internal int Length
    {
        get
        {
            if (chunks == null)
            {
                return first.scl();
            }
            return chunks[0].Length;
        }
    }

    /// <summary>
    /// Gets or sets the span at the specified position.
    /// </summary>
    internal TokenSpan this[int index]
    {
        get
        {
            if (index == 0)
            {
                return TokenSpan.sck(first);
            }
            // Spans 4096 and above sit in overflow arrays of 4096 spans each, kept in chunks from
            // index 4096 on. For example, span 5000 is slot 904 of chunks[4096].
            if (index >= 4096)
            {
                return TokenSpan.sck(chunks[4096 + index / 4096 - 1].Segments[index % 4096]);
            }
            return chunks[index].Segment;
        }
        set
        {
            // The length change must be worked out from the old span before it is overwritten, or
            // the running total in chunks[0] drifts.
            if (chunks != null)
            {
                TokenSpan old = this[index];
                chunks[0].Length += value.scl() - old.scl();
            }
            if (index == 0)
            {
                first = TokenSpan.sck(value);
                return;
            }
            if (index >= 4096)
            {
                chunks[4096 + index / 4096 - 1].Segments[index % 4096] = TokenSpan.sck(value);
                return;
            }
            chunks[index].Assign(value);
        }
    }

    /// <summary>
    /// Appends a span to the end of the buffer.
    /// </summary>
    internal void Append(TokenSpan span)
    {
        if (span.scl() == 0)
        {
            return;
        }
        int count = Count;
        // A count of zero with chunks present means the buffer was cleared and its chunk storage
        // kept. The bookkeeping in chunks[0] then has to go up by one span and its bytes.
        if (count == 0)
        {
            first = TokenSpan.sck(span);
            if (chunks == null)
            {
                return;
            }
            chunks[0].Offset++;
            chunks[0].Length += span.scl();
            return;
        }
        if (count >= 4096)
        {
            // The overflow array holding span `count` is found the same way the indexer finds it.
            // The array is created the first time a span falls into that group.
            int chunkIndex = 4096 + count / 4096 - 1;
            int slot = count % 4096;
            if (chunks[chunkIndex].Segments == null)
            {
                TokenSpan[] segments = new TokenSpan[4096];
                for (int i = 0; i < 1000; i++)
                {
                    segments[i] = new TokenSpan();
                }
                chunks[chunkIndex].Segments = segments;
            }
            chunks[chunkIndex].Segments[slot] = TokenSpan.sck(span);
            chunks[0].Offset++;
            chunks[0].Length += span.scl();
            return;
        }
        if (chunks == null)
        {
            // Entry 0 becomes bookkeeping right away. It starts with one span, the existing first
            // span, and that span's length.
            chunks = new Chunk[8];
            for (int i = 0; i < chunks.Length; i++)
            {
                chunks[i] = new Chunk();
            }
            chunks[0].Offset = 1;
            chunks[0].Length = first.scl();
        }
        else if (count == chunks.Length)
        {
            // The array doubles until it would reach 4096. At that point it jumps to 4128 entries:
            // 4096 direct slots plus 32 overflow entries, which allows up to 4096 + 32 × 4096
            // spans.
            int newSize = count * 2;
            if (newSize >= 4096)
            {
                newSize = 4128;
            }
            Chunk[] grown = new Chunk[newSize];
            Array.Copy(chunks, 0, grown, 0, chunks.Length);
            for (int i = chunks.Length; i < newSize; i++)
            {
                grown[i] = new Chunk();
            }
            chunks = grown;
        }
        chunks[count].Assign(span);
        chunks[0].Offset++;
        chunks[0].Length += span.scl();
    }

    /// <summary>
    /// Moves all spans of another buffer into this one.
    /// </summary>
    internal void MoveFrom(SegmentedBuffer other)
    {
        MoveFrom(other, AllFlagsMask);
    }

    /// <summary>
    /// Moves the spans of another buffer that match the mask into this one.
    /// </summary>
    internal void MoveFrom(SegmentedBuffer other, uint mask)
    {
        // With the all-flags mask the storage is taken over instead of copied. The other buffer is
        // left empty and no longer shares the chunk array.
        if (mask == AllFlagsMask)
        {
            first = TokenSpan.sck(other.first);
            chunks = other.chunks;
            other.first = new TokenSpan();
            other.chunks = null;
            return;
        }
        Clear();
        CopyFrom(other, mask);
    }

    /// <summary>
    /// Adds all spans of another buffer to this one and clears the other buffer.
    /// </summary>
    internal void CopyFrom(SegmentedBuffer other)
    {
        CopyFrom(other, AllFlagsMask);
    }

    /// <summary>
    /// Adds the spans of another buffer that match the mask to this one and clears the other buffer.
    /// </summary>
    internal void CopyFrom(SegmentedBuffer other, uint mask)
    {
        // Copying everything into an empty buffer is the same as a move, so the chunk storage is
        // handed over instead of copied span by span.
        if (Count == 0 && mask == AllFlagsMask)
        {
            MoveFrom(other, mask);
            return;
        }
        for (int i = 0; i < other.Count; i++)
        {
            TokenSpan segment = other[i];
            // A span is taken when any of its flag bits overlap the mask. The other buffer is
            // cleared afterwards either way, so spans that do not match are dropped.
            if (mask == AllFlagsMask || (segment.sco() & mask) != 0u)
            {
                RemoveSegment(segment);
            }
        }
        other.Clear();
    }

    /// <summary>
    /// Adds a span, joining it to the last span where possible.
    /// </summary>
    internal void RemoveSegment(TokenSpan span)
    {
        // Only the last span is tried for a merge. If it cannot be joined, the span is added as a
        // new entry.
        int last = Count;
        if (last != 0)
        {
            last--;
            if (last == 0)
            {
                if (first.scl(span))
                {
                    // When the buffer holds only one span, chunks may be null, and then the total
                    // length is read straight from the first span. So there is nothing to update.
                    if (chunks != null)
                    {
                        chunks[0].Length += span.scl();
                    }
                    return;
                }
            }
            else if (last >= 4096)
            {
                if (chunks[4096 + last / 4096 - 1].Segments[last % 4096].scl(span))
                {
                    chunks[0].Length += span.scl();
                    return;
                }
            }
            else if (chunks[last].TryAssignIfEqual(span))
            {
                chunks[0].Length += span.scl();
                return;
            }
        }
        Append(span);
    }

    /// <summary>
    /// Gets the total length of the spans that match the mask.
    /// </summary>
    internal int LengthMatching(uint mask)
    {
        if (mask == AllFlagsMask)
        {
            return Length;
        }
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            TokenSpan segment = this[i];
            if ((segment.sco() & mask) != 0u)
            {
                total += segment.scl();
            }
        }
        return total;
    }

    /// <summary>
    /// Copies all spans into a new byte array.
    /// </summary>
    internal byte[] ToArray()
    {
        int count = Count;
        if (count == 0)
        {
            // An empty buffer gives null, not an empty array. Callers must check for null.
            return null;
        }
        // Length is the running total kept in the bookkeeping entry, so the array size depends on
        // that total staying in step with the spans.
        byte[] result = new byte[Length];
        int position = 0;
        for (int i = 0; i < count; i++)
        {
            TokenSpan segment = this[i];
            position += segment.sck(result, position);
        }
        return result;
    }

    /// <summary>
    /// Copies the spans that match the mask into a new byte array.
    /// </summary>
    internal byte[] ToArray(uint mask)
    {
        if (mask == AllFlagsMask)
        {
            return ToArray();
        }
        int count = Count;
        if (count == 0)
        {
            return null;
        }
        // The array is sized from the same mask test used in the copy loop below, so the two
        // always agree on which spans are included.
        byte[] result = new byte[LengthMatching(mask)];
        int position = 0;
        for (int i = 0; i < count; i++)
        {
            TokenSpan segment = this[i];
            if ((segment.sco() & mask) != 0u)
            {
                position += segment.sck(result, position);
            }
        }
        return result;
    }

    /// <summary>
    /// Writes all spans to the stream.
    /// </summary>
    internal void WriteTo(Stream stream)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].sck(stream);
        }
    }

    /// <summary>
    /// Creates a deep copy of the buffer.
    /// </summary>
    internal SegmentedBuffer Clone()
    {
        return Copy(true);
    }

    /// <summary>
    /// Creates a copy of the buffer; a shallow copy shares the chunk storage.
    /// </summary>
    internal SegmentedBuffer Copy(bool deep)
    {
        SegmentedBuffer copy = new SegmentedBuffer();
        copy.first = TokenSpan.sck(first);
        // A shallow copy shares the chunk array, bookkeeping included. An append or clear through
        // either buffer also changes what the other one sees.
        if (!deep)
        {
            copy.chunks = chunks;
            return copy;
        }
        // With one span or fewer, everything is held in the first field, so the copy needs no
        // chunk storage.
        if (chunks == null || chunks[0].Offset <= 1)
        {
            return copy;
        }
        copy.chunks = new Chunk[chunks.Length];
        // The direct slots, with bookkeeping in entry 0, are copied entry by entry. The byte
        // arrays the spans point to are shared, not duplicated.
        int inlineCount = Math.Min(Count, 4096);
        for (int i = 0; i < inlineCount; i++)
        {
            copy.chunks[i] = Chunk.CopyOf(chunks[i]);
        }
        for (int i = inlineCount; i < copy.chunks.Length; i++)
        {
            copy.chunks[i] = new Chunk();
        }
        if (Count > 4096)
        {
            // Each overflow array is rebuilt with only its used slots copied. For example, 5000
            // spans give one overflow array with 904 copied slots.
            int chunkIndex = 4096;
            for (int done = 4096; done < Count; done += 4096)
            {
                copy.chunks[chunkIndex].Segments = new TokenSpan[4096];
                int used = Math.Min(Count - done, 4096);
                for (int i = 0; i < used; i++)
                {
                    copy.chunks[chunkIndex].Segments[i] = TokenSpan.sck(chunks[chunkIndex].Segments[i]);
                }
                for (int i = used; i < 1000; i++)
                {
                    copy.chunks[chunkIndex].Segments[i] = new TokenSpan();
                }
                chunkIndex++;
            }
        }
        return copy;
    }

    /// <summary>
    /// Removes all spans.
    /// </summary>
    internal void Clear()
    {
        first = new TokenSpan();
        if (chunks != null)
        {
            // Clear keeps the chunk array and only resets the bookkeeping, so later appends reuse
            // the storage that is already allocated. Stale entries beyond the count are not read.
            chunks[0].Reset();
        }
    }

    private class Chunk
    {
        private object data;
        private int offset;
        private int length;

        public Chunk()
        {
        }

        internal int Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        internal int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        internal TokenSpan Segment
        {
            get
            {
                return new TokenSpan((byte[])data, offset, (uint)length);
            }
        }

        internal void Assign(TokenSpan span)
        {
            data = span.scn();
            offset = span.scm();
            length = (int)span.scp();
        }

        /// <summary>
        /// Setting overflow storage zeroes offset and length. This matters for chunks[0], whose
        /// Offset and Length are the count and total, but chunks[0] itself is never given overflow
        /// storage.
        /// </summary>
        internal TokenSpan[] Segments
        {
            get
            {
                return (TokenSpan[])data;
            }
            set
            {
                data = value;
                offset = 0;
                length = 0;
            }
        }

        internal void Reset()
        {
            data = null;
            offset = 0;
            length = 0;
        }

        /// <summary>
        /// The current span is only written back when the merge succeeds, so a failed merge leaves
        /// the chunk unchanged.
        /// </summary>
        internal bool TryAssignIfEqual(TokenSpan span)
        {
            TokenSpan current = Segment;
            if (!current.scl(span))
            {
                return false;
            }
            Assign(current);
            return true;
        }

        internal Chunk Duplicate()
        {
            return CopyOf(this);
        }

        internal static Chunk CopyOf(Chunk source)
        {
            Chunk copy = new Chunk();
            copy.data = source.data;
            copy.offset = source.offset;
            copy.length = source.length;
            return copy;
        }
    }
}
