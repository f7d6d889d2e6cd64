/*
 * Buffers bytes in first-in, first-out order across a singly linked list of chunk buffers. Drained
 * chunks go onto a free list for reuse instead of being dropped. Writers call GetWriteSegment to
 * get a tail region with room for a given size, fill it, then call Commit with the bytes actually
 * written. Readers either copy bytes out with Read, or take the head chunk's bytes with
 * GetReadSegment and then Discard what they used. The length field holds the unread total over all
 * chunks and is adjusted by Commit, Read, Discard and Clear.
 */
using System;

internal class ByteQueue2
{
    private int length;
    /// <summary>
    /// A stack of empty chunks linked through Next. A chunk is pushed here only with Count zero,
    /// and it keeps its buffer.
    /// </summary>
    private Chunk freeList;
    private Chunk head;
    private Chunk tail;

    public ByteQueue2()
    {
    }

    public int Length
    {
        get
        {
            return this.length;
        }
    }

    /// <summary>
    /// Takes a free chunk if there is one, else allocates a new one, and appends it at the tail. A
    /// reused chunk may be smaller than size; its next TryGetWriteSegment grows it, because its
    /// Count is zero.
    /// </summary>
    private void AddChunk(int size)
    {
        Chunk chunk = this.freeList;
        if (chunk == null)
        {
            chunk = new Chunk(size);
        }
        else
        {
            this.freeList = chunk.Next;
            chunk.Next = null;
        }
        if (this.tail == null)
        {
            this.head = chunk;
        }
        else
        {
            this.tail.Next = chunk;
        }
        this.tail = chunk;
    }

    public void Commit(int count)
    {
        // Needs a prior GetWriteSegment, since tail is null on a new or fully drained queue.
        this.tail.Commit(count);
        this.length += count;
    }

    public void GetWriteSegment(int size, out byte[] buffer, out int offset)
    {
        if (this.tail != null && this.tail.TryGetWriteSegment(size, out buffer, out offset))
        {
            return;
        }
        // The tail had no room, so a chunk is appended. That chunk is empty, so the following call
        // resets it, grows it if needed and succeeds.
        this.AddChunk(size);
        this.tail.TryGetWriteSegment(size, out buffer, out offset);
    }

    public void GetReadSegment(out byte[] buffer, out int offset, out int count)
    {
        // Exposes only the head chunk's contiguous bytes; later chunks become visible once Discard
        // drains the head. The queue must be non-empty, because head is null otherwise.
        this.head.GetReadSegment(out buffer, out offset, out count);
    }

    public int Read(byte[] buffer, int offset, int count)
    {
        int total = 0;
        while (count != 0 && this.head != null)
        {
            // Example: chunks holding 10 and 20 bytes with count 25 copy 10 and retire the first
            // chunk, then copy 15 and leave 5 in the second. The result is less than count when
            // the queue runs out.
            int read = this.head.CopyTo(buffer, offset, count);
            offset += read;
            count -= read;
            total += read;
            this.length -= read;
            if (this.head.Count == 0)
            {
                Chunk chunk = this.head;
                this.head = this.head.Next;
                if (this.head == null)
                {
                    this.tail = null;
                }
                chunk.Next = this.freeList;
                this.freeList = chunk;
            }
            if (this.head == null)
            {
                break;
            }
        }
        return total;
    }

    public void Discard(int count)
    {
        // Works only within the head chunk. A drained head is unlinked and pushed onto the free
        // list.
        this.head.Consume(count);
        this.length -= count;
        if (this.head.Count != 0)
        {
            return;
        }
        Chunk chunk = this.head;
        this.head = this.head.Next;
        if (this.head == null)
        {
            this.tail = null;
        }
        chunk.Next = this.freeList;
        this.freeList = chunk;
    }

    public void Clear()
    {
        while (this.head != null)
        {
            // Chunks keep their buffers. Their stale offset is reset the next time
            // TryGetWriteSegment sees Count zero.
            this.head.Clear();
            Chunk chunk = this.head;
            this.head = this.head.Next;
            if (this.head == null)
            {
                this.tail = null;
            }
            chunk.Next = this.freeList;
            this.freeList = chunk;
        }
        this.length = 0;
    }

    internal class Chunk
    {
        private byte[] buffer;
        private int count;
        private Chunk next;
        /// <summary>
        /// Unread data occupies buffer from offset for count bytes.
        /// </summary>
        private int offset;

        public Chunk(int size)
        {
            this.Allocate(size);
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        public Chunk Next
        {
            get
            {
                return this.next;
            }
            set
            {
                this.next = value;
            }
        }

        private void Allocate(int size)
        {
            if (size < 2048)
            {
                size = 2048;
            }
            // Doubles the request and rounds it up to a multiple of 1024, treating any request
            // below 2048 as 2048. So 100 gives 4096, and 3000 gives (6000 + 1023) / 1024 * 1024 =
            // 6144.
            size = (size * 2 + 1023) / 1024 * 1024;
            this.buffer = new byte[size];
        }

        public void Commit(int count)
        {
            this.count += count;
        }

        public bool TryGetWriteSegment(int size, out byte[] segment, out int segmentOffset)
        {
            // An empty chunk restarts at the front of its buffer and may swap in a larger buffer,
            // since no data would be lost.
            if (this.count == 0)
            {
                this.offset = 0;
                if (this.buffer.Length < size)
                {
                    this.Allocate(size);
                }
            }
            if (this.buffer.Length - (this.offset + this.count) >= size)
            {
                segment = this.buffer;
                segmentOffset = this.offset + this.count;
                return true;
            }
            // With under 64 bytes held, moving them to the front is cheap. Example: buffer 4096,
            // offset 4000, count 50 and size 100 leave only 46 bytes at the end, so the 50 bytes
            // move to 0 and writing starts at 50.
            if (this.count < 64 && this.buffer.Length - this.count >= size)
            {
                Buffer.BlockCopy(this.buffer, this.offset, this.buffer, 0, this.count);
                this.offset = 0;
                segment = this.buffer;
                segmentOffset = this.offset + this.count;
                return true;
            }
            segment = null;
            segmentOffset = 0;
            // False tells the queue to append a new chunk.
            return false;
        }

        public void GetReadSegment(out byte[] segment, out int segmentOffset, out int segmentCount)
        {
            segment = this.buffer;
            segmentOffset = this.offset;
            segmentCount = this.count;
        }

        public int CopyTo(byte[] destination, int destinationOffset, int maxCount)
        {
            int copied = Math.Min(maxCount, this.count);
            Buffer.BlockCopy(this.buffer, this.offset, destination, destinationOffset, copied);
            this.count -= copied;
            // Copied bytes before offset become dead space, reclaimed only by compaction or by the
            // reset when the chunk empties.
            this.offset += copied;
            return copied;
        }

        public void Consume(int count)
        {
            this.offset += count;
            this.count -= count;
        }

        public void Clear()
        {
            this.count = 0;
        }
    }
}
