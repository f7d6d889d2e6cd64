/*
 * Keeps a byte sequence as an ordered list of segments without joining them into one array.
 * Segment 0 is held in its own field, and a chunk array is only created once a second segment
 * arrives. The first chunk acts as a header holding the segment count and the total byte count, so
 * every write path must update it too. Appends first try to merge into the last segment, and
 * indexed reads and writes go through the same slot mapping. Segments can be moved or copied
 * between buffers, optionally filtered by a flag mask, and flattened into an array or a stream.
 */
using System;
using System.IO;

internal class PagedBuffer
{
    /// <summary>
    /// The four top bits; passing this as a mask means no filtering, and each masked method checks
    /// for it to take an unfiltered path.
    /// </summary>
    internal const uint AllFlags = 0xf0000000U;
    internal const uint FlagBit28 = 0x10000000U;
    internal const uint FlagBit29 = 0x20000000U;

    // chunks[0] is a header: its offset holds the segment count, its length the total byte count.
    // Segment 0 lives in head, segments 1..4095 in chunks[index], later ones in pages of 4096.
    private Chunk[] chunks;
    private static PagedBuffer shared;
    private ByteSegment head = new ByteSegment();

    /// <summary>
    /// Hands out a DeepCopy of the static empty instance rather than the instance itself.
    /// </summary>
    internal static PagedBuffer SharedCopy()
    {
        return shared.DeepCopy(true);
    }

    internal PagedBuffer(byte[] buffer, int offset, int length)
    {
        head = new ByteSegment(buffer, offset, length);
        chunks = null;
    }

    internal PagedBuffer(ByteSegment segment)
    {
        head = ByteSegment.xld(segment);
        chunks = null;
    }

    internal PagedBuffer()
    {
    }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    internal ByteSegment this[int index]
    {
        get
        {
            // Segment 0 never lives in chunks, so this case also works while chunks is still null.
            if (index == 0)
            {
                return ByteSegment.xld(head);
            }

            if (index < 4096)
            {
                return chunks[index].Segment();
            }

            // Indices from 4096 up map to page chunks: index 5000 gives chunk 4096 + 1 - 1 = 4096
            // and page 904, and index 8192 gives chunk 4097 and page 0.
            return ByteSegment.xld(chunks[4096 + index / 4096 - 1].Pages()[index % 4096]);
        }

        set
        {
            // The old segment must be read before the slot is overwritten so the header total can
            // shift by the size difference: replacing 10 bytes with 14 adds 4.
            if (chunks != null)
            {
                ByteSegment old = this[index];
                Chunk header = chunks[0];
                header.SetLength(header.Length() + (value.xle() - old.xle()));
            }

            if (index == 0)
            {
                head = ByteSegment.xld(value);
                return;
            }

            if (index < 4096)
            {
                chunks[index].SetSegment(value);
                return;
            }

            chunks[4096 + index / 4096 - 1].Pages()[index % 4096] = ByteSegment.xld(value);
        }
    }

    /// <summary>
    /// Without chunks the count is 1 if head holds a data reference and 0 otherwise; with chunks
    /// the header offset holds the count.
    /// </summary>
    internal int Count()
    {
        if (chunks == null)
        {
            if (head.xlg() != null)
            {
                return 1;
            }
            return 0;
        }

        return chunks[0].Offset();
    }

    /// <summary>
    /// Without chunks the total is simply the head's length, because there is no header to read.
    /// </summary>
    internal int Length()
    {
        if (chunks == null)
        {
            return head.xle();
        }

        return chunks[0].Length();
    }

    internal void Append(ByteSegment value)
    {
        // Zero-length values are dropped, so they never take up a slot or raise the count.
        if (value.xle() == 0)
        {
            return;
        }

        int count = Count();

        // An empty buffer stores into head; a buffer that was Reset keeps its chunk array, so the
        // header count and total are raised as well.
        if (count == 0)
        {
            head = ByteSegment.xld(value);
            if (chunks != null)
            {
                Chunk header = chunks[0];
                header.SetOffset(header.Offset() + 1);
                header.SetLength(header.Length() + value.xle());
            }
            return;
        }

        if (count >= 4096)
        {
            int chunkIndex = 4096 + count / 4096 - 1;
            int pageIndex = count % 4096;
            // A page array is created the first time a slot inside that 4096-wide page range is
            // written.
            if (chunks[chunkIndex].Pages() == null)
            {
                ByteSegment[] pages = new ByteSegment[4096];
                for (int i = 0; i < 1000; i++)
                {
                    pages[i] = new ByteSegment();
                }
                chunks[chunkIndex].SetPages(pages);
            }

            chunks[chunkIndex].Pages()[pageIndex] = ByteSegment.xld(value);
            Chunk pagedHeader = chunks[0];
            pagedHeader.SetOffset(pagedHeader.Offset() + 1);
            pagedHeader.SetLength(pagedHeader.Length() + value.xle());
            return;
        }

        // Chunks are created when a second segment arrives; the header starts at count 1 with the
        // head's length already in its total.
        if (chunks == null)
        {
            chunks = new Chunk[8];
            for (int i = 0; i < chunks.Length; i++)
            {
                chunks[i] = new Chunk();
            }
            chunks[0].SetOffset(1);
            chunks[0].SetLength(head.xle());
        }
        else if (count == chunks.Length)
        {
            // The array doubles (8, 16, ..., 2048), but once it would reach 4096 it jumps to 4128.
            // That holds the 4096 direct slots plus 32 page chunks.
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

        chunks[count].SetSegment(value);
        Chunk first = chunks[0];
        first.SetOffset(first.Offset() + 1);
        first.SetLength(first.Length() + value.xle());
    }

    internal void MoveFrom(PagedBuffer other)
    {
        MoveFromMasked(other, AllFlags);
    }

    /// <summary>
    /// With the full mask this steals the other buffer's head and chunk array and leaves it empty.
    /// With any other mask it clears this buffer and copies only the matching segments.
    /// </summary>
    internal void MoveFromMasked(PagedBuffer other, uint mask)
    {
        if (mask == AllFlags)
        {
            head = ByteSegment.xld(other.head);
            chunks = other.chunks;
            other.head = new ByteSegment();
            other.chunks = null;
            return;
        }

        Reset();
        CopyFromMasked(other, mask);
    }

    internal void CopyFrom(PagedBuffer other)
    {
        CopyFromMasked(other, AllFlags);
    }

    internal void CopyFromMasked(PagedBuffer other, uint mask)
    {
        // An empty target with no filter can take the source's storage directly instead of copying
        // it segment by segment.
        if (Count() == 0 && mask == AllFlags)
        {
            MoveFromMasked(other, mask);
            return;
        }

        for (int i = 0; i < other.Count(); i++)
        {
            ByteSegment value = other[i];
            // A segment is kept when any of its flag bits overlaps the mask.
            if (mask == AllFlags || (value.xlh() & mask) != 0)
            {
                Update(value);
            }
        }

        // The source is emptied after copying, whether or not its segments matched.
        other.Reset();
    }

    // Joins the value to the last segment when possible, otherwise appends it.
    internal void Update(ByteSegment value)
    {
        // The last index picks where the previous segment lives: head, a page slot, or a direct
        // chunk. Each successful merge only adds to the header total, because the count stays the
        // same.
        int last = Count();
        if (last != 0)
        {
            last--;
            if (last == 0)
            {
                if (head.xle(value))
                {
                    if (chunks != null)
                    {
                        Chunk header = chunks[0];
                        header.SetLength(header.Length() + value.xle());
                    }
                    return;
                }
            }
            else if (last >= 4096)
            {
                if (chunks[4096 + last / 4096 - 1].Pages()[last % 4096].xle(value))
                {
                    Chunk pagedHeader = chunks[0];
                    pagedHeader.SetLength(pagedHeader.Length() + value.xle());
                    return;
                }
            }
            else if (chunks[last].TryUpdate(value))
            {
                Chunk first = chunks[0];
                first.SetLength(first.Length() + value.xle());
                return;
            }
        }

        Append(value);
    }

    internal int CountMatching(uint mask)
    {
        // With no filter, the header total or head length already gives the answer without a loop.
        if (mask == AllFlags)
        {
            return Length();
        }

        int total = 0;
        for (int i = 0; i < Count(); i++)
        {
            ByteSegment value = this[i];
            if ((value.xlh() & mask) != 0)
            {
                total += value.xle();
            }
        }
        return total;
    }

    internal byte[] ToArray()
    {
        int count = Count();
        if (count == 0)
        {
            // An empty buffer gives null rather than an empty array.
            return null;
        }

        byte[] result = new byte[Length()];
        int position = 0;
        for (int i = 0; i < count; i++)
        {
            ByteSegment value = this[i];
            // The value returned by each copy moves the write position forward, so segments land
            // back to back in index order.
            position += value.xld(result, position);
        }
        return result;
    }

    internal byte[] ToArrayFlagged(uint mask)
    {
        if (mask == AllFlags)
        {
            return ToArray();
        }

        int count = Count();
        if (count == 0)
        {
            return null;
        }

        // The array is sized with the same mask test as the copy loop below, so the matching
        // segments fill it exactly.
        byte[] result = new byte[CountMatching(mask)];
        int position = 0;
        for (int i = 0; i < count; i++)
        {
            ByteSegment value = this[i];
            if ((value.xlh() & mask) != 0)
            {
                position += value.xld(result, position);
            }
        }
        return result;
    }

    internal void WriteTo(Stream s)
    {
        // Segments are written to the stream in index order.
        for (int idx = 0; idx < Count(); idx++)
        {
            this[idx].xld(s);
        }
    }

    internal PagedBuffer Clone()
    {
        return DeepCopy(true);
    }

    internal PagedBuffer DeepCopy(bool copyData)
    {
        PagedBuffer copy = new PagedBuffer();
        copy.head = ByteSegment.xld(head);

        if (!copyData)
        {
            // Without copyData the copy shares this buffer's chunk array, so changes made through
            // either buffer reach the other's chunks.
            copy.chunks = chunks;
            return copy;
        }

        if (chunks == null || chunks[0].Offset() <= 1)
        {
            return copy;
        }

        copy.chunks = new Chunk[chunks.Length];
        int count = Math.Min(Count(), 4096);
        for (int i = 0; i < count; i++)
        {
            // Chunk.Clone copies the data reference, so the copied chunks point at the same arrays
            // as the originals.
            copy.chunks[i] = Chunk.Clone(chunks[i]);
        }
        for (int i = count; i < copy.chunks.Length; i++)
        {
            copy.chunks[i] = new Chunk();
        }

        if (Count() > 4096)
        {
            int chunkIndex = 4096;
            // Each pass rebuilds one page chunk, copying as many segments as that range holds, at
            // most 4096.
            for (int start = 4096; start < Count(); start += 4096)
            {
                copy.chunks[chunkIndex].SetPages(new ByteSegment[4096]);
                int used = Math.Min(Count() - start, 4096);
                for (int j = 0; j < used; j++)
                {
                    copy.chunks[chunkIndex].Pages()[j] = ByteSegment.xld(chunks[chunkIndex].Pages()[j]);
                }
                for (int j = used; j < 1000; j++)
                {
                    copy.chunks[chunkIndex].Pages()[j] = new ByteSegment();
                }
                chunkIndex++;
            }
        }

        return copy;
    }

    /// <summary>
    /// Only the header is cleared and the chunk array is kept, so later appends reuse it; Count and
    /// Length then report zero.
    /// </summary>
    internal void Reset()
    {
        head = new ByteSegment();
        if (chunks != null)
        {
            chunks[0].Clear();
        }
    }

    static PagedBuffer()
    {
        shared = new PagedBuffer();
    }

    /// <summary>
    /// The data field holds a byte array for a direct segment slot or a segment array for a page
    /// chunk. In the header chunk, offset and length hold the count and the total instead of a
    /// position.
    /// </summary>
    private class Chunk
    {
        private object data;
        private int offset;
        private int length;

        internal int Offset() { return offset; }
        internal void SetOffset(int val) { offset = val; }
        internal int Length() { return length; }
        internal void SetLength(int val) { length = val; }

        internal ByteSegment Segment() { return new ByteSegment((byte[])data, offset, (uint)length); }
        internal void SetSegment(ByteSegment val) { data = val.xlg(); offset = val.xlf(); length = (int)val.xli(); }

        internal ByteSegment[] Pages() { return (ByteSegment[])data; }
        /// <summary>
        /// Installing pages resets offset and length, because those fields only describe a byte
        /// slice.
        /// </summary>
        internal void SetPages(ByteSegment[] val) { data = val; offset = 0; length = 0; }

        internal void Clear() { data = null; offset = 0; length = 0; }

        /// <summary>
        /// The slot is rewritten from the local segment only after a merge is reported, so a failed
        /// merge leaves the stored slot as it was.
        /// </summary>
        internal bool TryUpdate(ByteSegment val)
        {
            ByteSegment old = Segment();
            if (!old.xle(val))
            {
                return false;
            }
            SetSegment(old);
            return true;
        }

        internal Chunk Duplicate()
        {
            return Clone(this);
        }

        internal static Chunk Clone(Chunk that)
        {
            Chunk copy = new Chunk();
            copy.data = that.data;
            copy.offset = that.offset;
            copy.length = that.length;
            return copy;
        }

        public Chunk()
        {
        }
    }
}
