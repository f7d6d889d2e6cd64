/*
 * Holds a stream's bytes in memory. The first Capacity bytes live in a paged block buffer whose
 * pages are allocated only when touched, and anything beyond Capacity goes to a MemoryStream
 * overflow. Write and the four-argument and one-argument __n5feceb66ffc86f38d952786c overloads
 * each split a request at Capacity: the low part goes to BlockBuffer and the rest to overflow. The
 * no-argument overload reports the logical length. overflowPosition mirrors the overflow stream's
 * position, so the stream is repositioned only when a request does not continue where the last one
 * ended.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class PagedStream : CachingStreamBase
{
    /// <summary>
    /// This is a mutable struct kept in a non-readonly field, so calls such as blockBuffer.Write
    /// change the stored value itself rather than a copy.
    /// </summary>
    private BlockBuffer blockBuffer;
    private static readonly object syncRoot;

    internal static volatile bool initialized;
    /// <summary>
    /// Both values are read only when an instance is constructed, so changing them affects later
    /// instances only. MaxCacheSize is computed once in the static constructor, so changing
    /// DefaultBlockSize afterwards does not rescale it.
    /// </summary>
    public static int DefaultBlockSize, MaxCacheSize;

    /// <summary>
    /// Offset within overflow where the next read or write would start without seeking; it is
    /// updated after every overflow access.
    /// </summary>
    private long overflowPosition;
    private Stream overflow;
    /// <summary>
    /// Total logical length across the block buffer and overflow; BlockBuffer keeps its own length
    /// for the paged part only.
    /// </summary>
    private long length;

    static PagedStream()
    {
        syncRoot = new object();
        initialized = false;
        DefaultBlockSize = 8192;
        // With the defaults the block buffer holds 8192 * 16 = 131072 bytes before anything goes
        // to overflow.
        MaxCacheSize = DefaultBlockSize * 16;
    }

    public PagedStream() : base()
    {
        blockBuffer = new BlockBuffer(DefaultBlockSize, MaxCacheSize);
    }

    /// <summary>
    /// Pages bytes 0 to Capacity - 1: the first BlockSize bytes live in firstBlock and later bytes
    /// in blocks, one array per page. length counts the valid bytes.
    /// </summary>
    private struct BlockBuffer
    {
        int capacity, blockSize;
        long length;
        byte[] firstBlock;
        byte[][] blocks;

        internal BlockBuffer(int blockSize, int capacity)
        {
            this.blockSize = blockSize;
            this.capacity = capacity;
            this.length = 0;
            this.firstBlock = null;
            this.blocks = null;
        }

        public int Capacity
        {
            get { return this.capacity; }
        }

        public int BlockSize
        {
            get { return this.blockSize; }
        }

        /// <summary>
        /// Returns how many bytes were copied, which is fewer than count when the range runs past
        /// length. The first page is handled separately because page indexes in blocks are counted
        /// from byte BlockSize.
        /// </summary>
        public int Read(long position, byte[] buffer, int offset, int count)
        {
            if (position >= this.length)
                return 0;

            int read = 0, first, chunk;
            int index, blockOffset;

            if (position < this.BlockSize)
            {
                first = (int)Math.Min(this.BlockSize - position, this.length - position);

                if (first > count)
                {
                    first = count;
                }

                System.Buffer.BlockCopy(this.firstBlock, (int)position, buffer, offset, first);

                offset += first;
                count -= first;
                position += first;
                read += first;
            }

            while (count != 0 && position < this.length)
            {
                // Example with 8192-byte pages: position 20000 gives index (20000 - 8192) / 8192 =
                // 1 and blockOffset 11808 % 8192 = 3616. The copy therefore starts 3616 bytes into
                // the third page overall.
                index = (int)((position - this.BlockSize) / this.BlockSize);
                blockOffset = (int)((position - this.BlockSize) % this.BlockSize);
                chunk = (int)Math.Min((long)(this.BlockSize - blockOffset), this.length - position);

                if (chunk > count)
                {
                    chunk = count;
                }

                System.Buffer.BlockCopy(this.blocks[index], blockOffset, buffer, offset, chunk);

                offset += chunk;
                count -= chunk;
                position += chunk;
                read += chunk;
            }

            return read;
        }

        /// <summary>
        /// Stores bytes only below Capacity and returns the count actually stored, so the caller
        /// can send the remainder to overflow. Any gap between the current length and position is
        /// zero-filled through SetLength first.
        /// </summary>
        public int Write(long position, byte[] buffer, int offset, int count)
        {
            int written = 0;
            int first, chunk;
            int index, blockOffset;

            if (position > this.length)
            {
                this.SetLength(position);
            }

            // A start at or past Capacity stores nothing here, which leaves all of the data for
            // the caller's overflow path.
            if (position >= this.Capacity)
            {
                return 0;
            }

            if (position < this.BlockSize)
            {
                if (this.firstBlock == null)
                {
                    this.firstBlock = new byte[this.BlockSize];
                }

                first = (int)Math.Min(this.BlockSize - position, (long)count);
                System.Buffer.BlockCopy(buffer, offset, this.firstBlock, (int)position, first);

                offset += first;
                count -= first;
                position += first;
                written += first;
            }

            while (count != 0 && position < this.Capacity)
            {
                if (this.blocks == null)
                {
                    // One slot per page after the first: (131072 - 8192) / 8192 = 15 slots with
                    // the defaults. The page arrays themselves are created only when a write
                    // touches them.
                    this.blocks = new byte[(this.Capacity - this.BlockSize) / this.BlockSize][];
                }

                index = (int)((position - this.BlockSize) / this.BlockSize);
                blockOffset = (int)((position - this.BlockSize) % this.BlockSize);

                if (this.blocks[index] == null)
                {
                    this.blocks[index] = new byte[this.BlockSize];
                }

                chunk = Math.Min(this.BlockSize - blockOffset, count);
                System.Buffer.BlockCopy(buffer, offset, this.blocks[index], blockOffset, chunk);

                offset += chunk;
                count -= chunk;
                position += chunk;
                written += chunk;
            }

            if (position > this.length)
            {
                this.length = position;
            }

            return written;
        }

        /// <summary>
        /// Shrinking only lowers length and keeps the old bytes, so growing must zero the range
        /// that becomes visible again. Newly allocated pages are already zero and need no clearing.
        /// </summary>
        public void SetLength(long value)
        {
            if (this.length >= value)
            {
                this.length = value;
                return;
            }

            int index, blockOffset, cleared;

            if (this.length < this.BlockSize)
            {
                cleared = (int)Math.Min(this.BlockSize - this.length, value - this.length);

                if (this.firstBlock == null)
                {
                    this.firstBlock = new byte[this.BlockSize];
                }
                else
                {
                    Array.Clear(this.firstBlock, (int)this.length, cleared);
                }

                this.length += cleared;
            }

            while (this.length < value)
            {
                // Growth stops silently at Capacity, because bytes beyond it belong to the
                // overflow stream.
                if (this.length >= this.Capacity)
                    return;

                if (this.blocks == null)
                {
                    this.blocks = new byte[(this.Capacity - this.BlockSize) / this.BlockSize][];
                }

                index = (int)((this.length - this.BlockSize) / this.BlockSize);
                blockOffset = (int)((this.length - this.BlockSize) % this.BlockSize);
                cleared = (int)Math.Min((long)(this.BlockSize - blockOffset), value - this.length);

                if (this.blocks[index] == null)
                {
                    this.blocks[index] = new byte[this.BlockSize];
                }
                else
                {
                    Array.Clear(this.blocks[index], blockOffset, cleared);
                }

                this.length += cleared;
            }
        }
    }

    /// <summary>
    /// Closes the overflow stream before the base class releases its own resources. Nulling the
    /// field makes a second release do nothing here.
    /// </summary>
    protected override void ReleaseResources()
    {
        while (this.overflow != null)
        {
            this.overflow.Close();
            this.overflow = null;
        }

        base.ReleaseResources();
    }

    /// <summary>
    /// Reads from the block buffer first, then continues in overflow for the part past Capacity,
    /// returning the combined count.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c(long position, byte[] buffer, int offset, int count)
    {
        int read = 0, overflowRead;

        if (position < this.blockBuffer.Capacity)
        {
            read = this.blockBuffer.Read(position, buffer, offset, count);

            offset += read;
            count -= read;
            position += read;
        }

        if (count == 0)
        {
            return read;
        }

        // If the position is still below Capacity after a short read, the logical data ended
        // inside the block buffer, so overflow is not consulted.
        if (position < this.blockBuffer.Capacity)
        {
            return read;
        }

        if (this.overflow != null)
        {
            // Seeking only when the tracked position differs lets sequential reads continue
            // without repositioning the overflow stream.
            if (this.overflowPosition != position - this.blockBuffer.Capacity)
            {
                this.overflow.Position = position - this.blockBuffer.Capacity;
            }
        }
        else
        {
            return read;
        }

        overflowRead = this.overflow.Read(buffer, offset, count);
        this.overflowPosition = position - this.blockBuffer.Capacity + overflowRead;

        return read + overflowRead;
    }

    /// <summary>
    /// Values up to Capacity resize only the block buffer and empty the overflow. Larger values
    /// fill the blocks to Capacity and size overflow to the remainder: 200000 gives 200000 - 131072
    /// = 68928 bytes of overflow.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(long value)
    {
        this.length = value;

        if (value <= this.blockBuffer.Capacity)
        {
            this.blockBuffer.SetLength(value);

            if (this.overflow != null)
            {
                this.overflow.SetLength(0);
                // The position is read back because truncating a MemoryStream moves its position
                // back to the new end.
                this.overflowPosition = this.overflow.Position;
            }

            return;
        }

        this.blockBuffer.SetLength(this.blockBuffer.Capacity);

        if (this.overflow == null)
        {
            this.overflow = new MemoryStream();
            this.overflowPosition = 0;
        }

        this.overflow.SetLength(value - this.blockBuffer.Capacity);
        this.overflowPosition = this.overflow.Position;
    }

    /// <summary>
    /// Writes through the block buffer up to Capacity and sends any remainder to overflow, raising
    /// length to the furthest byte written.
    /// </summary>
    internal override void Write(long position, byte[] buffer, int offset, int count)
    {
        int written;

        if (position < this.blockBuffer.Capacity)
        {
            written = this.blockBuffer.Write(position, buffer, offset, count);

            offset += written;
            count -= written;
            position += written;

            if (position > this.length)
            {
                this.length = position;
            }
        }

        if (count == 0)
        {
            return;
        }

        // Blocks must be full length so the overflow offset lines up with the logical position.
        this.blockBuffer.SetLength(this.blockBuffer.Capacity);

        if (this.overflow == null)
        {
            this.overflow = new MemoryStream();
            this.overflowPosition = 0;
        }

        // Example: a write at logical position 140000 with the default Capacity lands at overflow
        // offset 140000 - 131072 = 8928.
        if (this.overflowPosition != position - this.blockBuffer.Capacity)
        {
            this.overflow.Position = position - this.blockBuffer.Capacity;
        }

        this.overflow.Write(buffer, offset, count);
        position += count;
        this.overflowPosition = position - this.blockBuffer.Capacity;

        if (position > this.length)
        {
            this.length = position;
        }
    }

    /// <summary>
    /// Reports the total logical length, including bytes held in overflow.
    /// </summary>
    [SpecialName]
    internal override long __n5feceb66ffc86f38d952786c()
    {
        return this.length;
    }
}
