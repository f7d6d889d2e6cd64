/*
 * Implements an in-memory, growable Stream over a single byte array, where reads and writes move
 * one shared cursor inside the content range between origin and length. Writes that run past the
 * array go through EnsureCapacity, which reallocates to at least 256 bytes or double the current
 * size and rebases the indices. SetLength, Write and WriteByte zero any gap left by seeking beyond
 * the end, so skipped bytes never carry old data. Reset empties the stream but keeps the array,
 * and the reported Position keeps counting across resets through positionOffset. Close only sets a
 * flag, which the reading, writing and seeking members check.
 */
using System;
using System.IO;
using LanvoDex.Actions;

// Based on MemoryStream from framework. Simplified additionaly.
internal class BufferedMemoryStream : Stream
{
    /// <summary>
    /// Accumulates the Length present at each Reset call, so the Position getter counts from the
    /// first byte ever written rather than from the last reset.
    /// </summary>
    private long positionOffset;
    /// <summary>
    /// Bytes at indices origin to length-1 are the stream content; indices from there up to
    /// capacity-1 are spare room for growth.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Index in data where the content starts; every assignment in this class sets it to 0, and
    /// values reported to callers are computed relative to it.
    /// </summary>
    private int origin;
    private int capacity;
    /// <summary>
    /// position and length are raw indices into data, so position can lie beyond length after a
    /// seek past the end.
    /// </summary>
    private int position;
    private int length;
    /// <summary>
    /// expandable gates reallocation in EnsureCapacity and SetCapacity, writable gates Write,
    /// WriteByte and SetLength, and exposable gates GetBuffer; the constructor sets all three to
    /// true.
    /// </summary>
    private bool expandable;
    private bool writable;
    private bool exposable;
    private bool isClosed;

    public BufferedMemoryStream() : this(0)
    {
    }

    /// <summary>
    /// Allocates exactly capacity bytes up front; a capacity of 0 gives an empty array that the
    /// first write grows to 256 bytes. A negative capacity throws.
    /// </summary>
    public BufferedMemoryStream(int capacity)
    {
        int num = 7;
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num), PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        this.data = new byte[capacity];
        this.origin = 0;
        this.capacity = capacity;
        this.position = 0;
        this.length = 0;
        this.expandable = true;
        this.writable = true;
        this.exposable = true;
        this.isClosed = false;
    }

    /// <summary>
    /// Only marks the stream closed; the array is kept, so GetBuffer and ToArray still return the
    /// data afterwards.
    /// </summary>
    public override void Close()
    {
        this.isClosed = true;
    }

    /// <summary>
    /// There is nothing to flush because every write lands directly in the array.
    /// </summary>
    public override void Flush()
    {
    }

    /// <summary>
    /// Returns the internal array itself, whose length is capacity, so bytes at or beyond Length
    /// are spare room rather than content, and writes made through the returned array change the
    /// stream.
    /// </summary>
    public virtual byte[] GetBuffer()
    {
        int num = 14;
        if (this.exposable)
        {
            return this.data;
        }
        throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
    }

    private void EnsureNotClosed()
    {
        int num = 15;
        if (this.isClosed)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
    }

    private void EnsureWriteable()
    {
        int num = 11;
        if (this.isClosed)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (!this.writable)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
    }

    /// <summary>
    /// Reallocates data to hold at least value bytes counted from origin, using the largest of
    /// that, 256, and twice the current usable size. With capacity 300 and a write needing 301 this
    /// gives 600; with capacity 0 and a write needing 10 it gives 256. The content is copied to
    /// index 0, and position and length are shifted by origin so they still point at the same
    /// bytes.
    /// </summary>
    private void EnsureCapacity(int value)
    {
        int num = 15;
        if (!this.expandable)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        value -= this.origin;
        if (value < 0x100)
        {
            value = 0x100;
        }
        if (value < ((this.capacity - this.origin) * 2))
        {
            value = (this.capacity - this.origin) * 2;
        }
        byte[] newData = new byte[value];
        // An empty stream copies nothing; the new array is zero-filled on allocation, which is why
        // callers that grow through here need no clearing.
        if (this.length > this.origin)
        {
            Array.Copy(this.data, this.origin, newData, 0, this.length - this.origin);
        }
        this.data = newData;
        this.capacity = value;
        this.position -= this.origin;
        this.length -= this.origin;
        this.origin = 0;
    }

    /// <summary>
    /// Copies up to count bytes, limited to what remains between position and length. With length
    /// 10, position 7 and count 5, three bytes are copied and 3 is returned; at or past the end it
    /// returns 0.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        this.EnsureNotClosed();
        int num = this.length - this.position;
        if (num > count)
        {
            num = count;
        }
        if (num <= 0)
        {
            return 0;
        }
        Array.Copy(this.data, this.position, buffer, offset, num);
        this.position += num;
        return num;
    }

    /// <summary>
    /// Returns the byte as 0 to 255 and advances the cursor, or returns -1 once position reaches
    /// length.
    /// </summary>
    public override int ReadByte()
    {
        int num = 3;
        if (this.isClosed)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (this.position >= this.length)
        {
            return -1;
        }
        return this.data[this.position++];
    }

    /// <summary>
    /// Moves position relative to origin, the current position or length, and returns it. Offsets
    /// above int.MaxValue and targets before origin throw; targets past length are allowed and
    /// leave a gap that the next write zero-fills.
    /// </summary>
    public override long Seek(long offset, SeekOrigin loc)
    {
        int num = 0x10;
        this.EnsureNotClosed();
        if (offset > 0x7fffffffL)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (loc == SeekOrigin.Begin)
        {
            if (offset < 0L)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
            try
            {
                this.position = this.origin + ((int) offset);
            }
            catch (OverflowException)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
        }
        else if (loc == SeekOrigin.Current)
        {
            if ((offset + this.position) < this.origin)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
            try
            {
                this.position += (int) offset;
            }
            catch (OverflowException)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
        }
        else if (loc == SeekOrigin.End)
        {
            if ((offset + this.length) < this.origin)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
            try
            {
                this.position = this.length + ((int) offset);
            }
            catch (OverflowException)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        // Returns the raw index into data; unlike the Position getter, positionOffset is not
        // added.
        return (long) this.position;
    }

    /// <summary>
    /// Sets the content size to value bytes, growing the array when needed and pulling position
    /// back if it would lie past the new end.
    /// </summary>
    public override void SetLength(long value)
    {
        int num = 0;
        if (this.isClosed)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (!this.writable)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (value < 0L)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (value > (int.MaxValue - this.origin))
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        int newLength = this.origin + ((int) value);
        if (newLength > this.capacity)
        {
            this.EnsureCapacity(newLength);
        }
        else if (newLength > this.length)
        {
            // Growing inside the existing array zeroes the newly exposed range, because it can
            // still hold bytes left there by an earlier shrink or Reset.
            Array.Clear(this.data, this.length, newLength - this.length);
        }
        this.length = newLength;
        if (this.position > newLength)
        {
            this.position = newLength;
        }
    }

    /// <summary>
    /// Returns a new array holding only the content, so its length equals Length and later writes
    /// to the stream don't affect it.
    /// </summary>
    public virtual byte[] ToArray()
    {
        byte[] dst = new byte[this.length - this.origin];
        if (this.length > this.origin)
        {
            Array.Copy(this.data, this.origin, dst, 0, this.length - this.origin);
        }
        return dst;
    }

    /// <summary>
    /// Copies count bytes from buffer at the current position, overwriting existing content and
    /// extending length when the write runs past it.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        int num = 0x13;
        this.EnsureWriteable();
        // position + count wraps to a negative number when it exceeds int.MaxValue, and the next
        // check turns that into an IOException.
        int newPosition = this.position + count;
        if (newPosition < 0)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (newPosition > this.length)
        {
            if (newPosition > this.capacity)
            {
                this.EnsureCapacity(newPosition);
            }
            else if (this.position > this.length)
            {
                // When a seek left position beyond length and the array is already large enough,
                // the skipped bytes are zeroed so stale data does not become content.
                Array.Clear(this.data, this.length, this.position - this.length);
            }
            this.length = newPosition;
        }
        Array.Copy(buffer, offset, this.data, this.position, count);
        this.position = newPosition;
    }

    /// <summary>
    /// Single-byte form of Write with the same growth and gap-zeroing rules; a position of
    /// int.MaxValue is rejected because incrementing it would overflow.
    /// </summary>
    public override void WriteByte(byte value)
    {
        int num = 0;
        this.EnsureWriteable();
        if (this.position == int.MaxValue)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (this.position >= this.length)
        {
            if (this.position >= this.capacity)
            {
                this.EnsureCapacity(this.position + 1);
            }
            else if (this.position > this.length)
            {
                Array.Clear(this.data, this.length, this.position - this.length);
            }
            this.length = this.position + 1;
        }
        this.data[this.position++] = value;
    }

    /// <summary>
    /// Writes the content range from origin to length to the target stream in one call, without
    /// moving position.
    /// </summary>
    public virtual void WriteTo(Stream stream)
    {
        int num = 7;
        this.EnsureNotClosed();
        if (stream == null)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        stream.Write(this.data, this.origin, this.length - this.origin);
    }

    public override bool CanRead
    {
        get
        {
            return !this.isClosed;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return !this.isClosed;
        }
    }

    /// <summary>
    /// Writing needs both the writable flag and an open stream, while CanRead and CanSeek need only
    /// an open stream.
    /// </summary>
    public override bool CanWrite
    {
        get
        {
            if (this.writable)
            {
                return !this.isClosed;
            }
            return false;
        }
    }

    /// <summary>
    /// Reports the usable size from origin, which can exceed Length.
    /// </summary>
    public virtual int GetCapacity()
    {
        this.EnsureNotClosed();
        return (this.capacity - this.origin);
    }

    /// <summary>
    /// Reallocates data to exactly value bytes, copying the content and rebasing indices as
    /// EnsureCapacity does, but without the 256 minimum or doubling. A value equal to the current
    /// capacity does nothing, a value below length throws, and a non-positive value drops the array
    /// and zeroes position and length.
    /// </summary>
    public virtual void SetCapacity(int value)
    {
        int num = 0;
        this.EnsureNotClosed();
        if (value == this.capacity)
        {
            return;
        }
        if (!this.expandable)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (value < this.length)
        {
            throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
        }
        if (value > 0)
        {
            byte[] newData = new byte[value];
            if (this.data != null)
            {
                Array.Copy(this.data, this.origin, newData, 0, this.length - this.origin);
            }
            this.data = newData;
            this.position -= this.origin;
            this.length -= this.origin;
            this.origin = 0;
        }
        else
        {
            this.data = null;
            this.position = 0;
            this.length = 0;
            this.origin = 0;
        }
        this.capacity = value;
    }

    /// <summary>
    /// Empties the stream for reuse while keeping the allocated array, so later writes overwrite
    /// the old bytes in place. The Length being discarded is first added to positionOffset: after
    /// writing 100 bytes, calling Reset and then writing 20 more, Position reads 120 and Length
    /// reads 20.
    /// </summary>
    public void Reset()
    {
        this.positionOffset += this.Length;
        this.origin = 0;
        this.position = 0;
        this.length = 0;
    }

    public override long Length
    {
        get
        {
            this.EnsureNotClosed();
            return (this.length - this.origin);
        }
    }

    /// <summary>
    /// The getter adds positionOffset so it keeps counting across resets. The setter ignores
    /// positionOffset and places the cursor relative to origin within the current content only.
    /// </summary>
    public override long Position
    {
        get
        {
            this.EnsureNotClosed();
            return ((this.positionOffset + this.position) - this.origin);
        }
        set
        {
            int num = 0x11;
            this.EnsureNotClosed();
            if (value < 0L)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
            if (value > 0x7fffffffL)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
            try
            {
                this.position = this.origin + ((int) value);
            }
            catch (OverflowException)
            {
                throw new IOException(PdfNamedAction.b("㤂䙄 合ऊ‌Ž", num));
            }
        }
    }
}
