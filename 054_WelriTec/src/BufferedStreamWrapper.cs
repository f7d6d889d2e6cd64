/*
 * Wraps another stream and routes reads and writes through one lazily created byte array, which
 * holds either read-ahead bytes or pending write bytes. Reads refill the array from the inner
 * stream and hand out slices of it, while writes collect in it until it fills or a request is
 * large enough to skip it. Before changing direction, pending writes are pushed out by FlushWrite,
 * or unread bytes are handed back by FlushRead seeking the inner stream backwards. bufferStart
 * records the inner-stream offset of array index 0, so Position is computed without querying the
 * inner stream.
 */
using System;
using System.IO;
using WelriTec;

internal class BufferedStreamWrapper : Stream {
    private const int DefaultBufferSize = 4096;

    private Stream stream;

    /// <summary>
    /// Allocated on the first buffered read or write and shared by both modes.
    /// </summary>
    private byte[] buffer;

    /// <summary>
    /// Index of the next unread byte; readPosition below readLength means read-ahead data is still
    /// pending.
    /// </summary>
    private int readPosition;

    /// <summary>
    /// Count of valid read-ahead bytes, so the inner stream's position sits readLength bytes past
    /// bufferStart while reading.
    /// </summary>
    private int readLength;

    /// <summary>
    /// Count of bytes waiting to be written; nonzero means the array is in write mode.
    /// </summary>
    private int writePosition;

    private int bufferSize;

    private long bufferStart;

    public override bool CanRead {
        get {
            if (stream == null) {
                throw new ArgumentNullException(BookmarkStart.b("\0", 5));
            }

            return stream.CanRead;
        }
    }

    public override bool CanWrite {
        get {
            if (stream == null) {
                throw new ArgumentNullException(BookmarkStart.b("\0", 3));
            }

            return stream.CanWrite;
        }
    }

    public override bool CanSeek {
        get {
            if (stream == null) {
                throw new ArgumentNullException(BookmarkStart.b("\0", 13));
            }

            return stream.CanSeek;
        }
    }

    public override long Length {
        get {
            if (stream == null)
                throw new ArgumentNullException(BookmarkStart.b("\0", 11));
            // Pending bytes must reach the inner stream before its Length counts them.
            if (writePosition > 0)
                FlushWrite();
            return stream.Length;
        }
    }

    public override long Position {
        get { return bufferStart + readPosition + writePosition; }
        set {
            if (value < 0L)
                throw new ArgumentOutOfRangeException(BookmarkStart.b("\0", 16));
            if (stream == null)
                throw new ArgumentNullException(BookmarkStart.b("\0", 16));
            if (!stream.CanSeek)
                throw new ArgumentException(BookmarkStart.b("\0", 16));
            if (writePosition > 0)
                FlushWrite();
            // Only a target inside [bufferStart, bufferStart + readLength) reuses the buffer; e.g.
            // bufferStart 100 and readLength 50 give value 120 a readPosition of 20 with no seek,
            // while value 150 drops the buffer and seeks.
            if (bufferStart + readLength <= value || value < bufferStart) {
                readPosition = 0;
                readLength = 0;
                bufferStart = stream.Seek(value, SeekOrigin.Begin);
                return;
            }

            readPosition = (int) (value - bufferStart);
        }
    }

    public Stream UnderlyingStream() {
        return stream;
    }

    private BufferedStreamWrapper() { }

    public BufferedStreamWrapper(Stream stream)
        : this(stream, 4096) { }

    public BufferedStreamWrapper(Stream stream, int bufferSize) {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 6));
        if (bufferSize <= 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("\0", 6));
        this.stream = stream;
        this.bufferSize = bufferSize;
        // At least one direction must be supported, since every operation depends on one.
        if (!this.stream.CanRead && !this.stream.CanWrite)
            throw new ArgumentException(BookmarkStart.b("\0", 6), BookmarkStart.b("\0", 6));
    }

    public override int Read(byte[] array, int offset, int count) {
        // Bytes still buffered and unread.
        int num = readLength - readPosition;
        if (num == 0) {
            if (!stream.CanRead)
                throw new ArgumentException(BookmarkStart.b("\0", 4));
            if (writePosition > 0)
                FlushWrite();
            // Requests of at least bufferSize skip the array and read straight into the caller's
            // array, leaving the buffer empty.
            if (count >= bufferSize) {
                num = stream.Read(array, offset, count);
                bufferStart = stream.Position;
                readPosition = 0;
                readLength = 0;
                return num;
            }

            if (buffer == null)
                buffer = new byte[bufferSize];
            // Kept so that a refill hitting end of stream leaves bufferStart unchanged.
            long previousStart = bufferStart;
            bufferStart = stream.Position;
            num = stream.Read(buffer, 0, bufferSize);
            if (num == 0) {
                bufferStart = previousStart;
                return 0;
            }

            readPosition = 0;
            readLength = num;
        }

        // Copy at most what the caller asked for.
        if (num > count)
            num = count;
        Buffer.BlockCopy(buffer, readPosition, array, offset, num);
        readPosition += num;
        // A short buffer is topped up by a direct read; e.g. 10 buffered bytes and count 30 copy
        // 10, then read up to 20 more from the inner stream, after which the buffer is empty.
        if (num < count) {
            int read = stream.Read(array, offset + num, count - num);
            num += read;
            bufferStart = stream.Position;
            readPosition = 0;
            readLength = 0;
        }

        return num;
    }

    public override int ReadByte() {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 2));
        // CanRead is only checked when nothing has been read ahead.
        if (readLength == 0 && !stream.CanRead)
            throw new ArgumentException(BookmarkStart.b("\0", 2));
        if (readPosition == readLength) {
            if (writePosition > 0)
                FlushWrite();
            if (buffer == null)
                buffer = new byte[bufferSize];
            bufferStart = stream.Position;
            readLength = stream.Read(buffer, 0, bufferSize);
            readPosition = 0;
        }

        // A refill that returned zero bytes means end of stream.
        if (readPosition == readLength)
            return -1;
        return buffer[readPosition++];
    }

    public override void Write(byte[] array, int offset, int count) {
        if (array == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 2));
        if (offset < 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("\0", 2));
        if (count < 0)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("\0", 2));
        if (array.Length - offset < count)
            throw new ArgumentException();
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 2));
        if (writePosition == 0) {
            if (!stream.CanWrite)
                throw new ArgumentException(BookmarkStart.b("\0", 2));
            // Unread read-ahead bytes are handed back first so the inner stream sits at the
            // logical position before writing.
            if (readPosition < readLength)
                FlushRead();
        }

        if (writePosition > 0) {
            // Fill the remaining space first; e.g. bufferSize 4096, writePosition 4000 and count
            // 200 copy 96, write out all 4096, then buffer the remaining 104.
            int num = bufferSize - writePosition;
            if (num > 0) {
                if (num > count)
                    num = count;
                Buffer.BlockCopy(array, offset, buffer, writePosition, num);
                writePosition += num;
                if (count == num)
                    return;
                offset += num;
                count -= num;
            }

            stream.Write(buffer, 0, writePosition);
            bufferStart = stream.Position;
            writePosition = 0;
        }

        // A large remainder goes straight to the inner stream.
        if (count >= bufferSize) {
            stream.Write(array, offset, count);
            bufferStart = stream.Position;
            return;
        }

        if (count == 0)
            return;
        if (buffer == null)
            buffer = new byte[bufferSize];
        // writePosition is zero here, so the copy starts at index 0.
        Buffer.BlockCopy(array, offset, buffer, 0, count);
        writePosition += count;
    }

    public override void WriteByte(byte value) {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 15));
        if (writePosition == 0) {
            if (!stream.CanWrite)
                throw new ArgumentException(BookmarkStart.b("\0", 15));
            if (readPosition < readLength)
                FlushRead();
            if (buffer == null)
                buffer = new byte[bufferSize];
        }

        // A full array is written out before the byte is stored.
        if (writePosition == bufferSize)
            FlushWrite();
        buffer[writePosition++] = value;
    }

    public override long Seek(long offset, SeekOrigin origin) {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 2));
        if (!stream.CanSeek)
            throw new ArgumentException(BookmarkStart.b("\0", 2));
        if (writePosition > 0)
            FlushWrite();
        else if (origin == SeekOrigin.Current)
            offset -= readLength - readPosition;

        // Logical position before the seek.
        long oldPosition = stream.Position + (readPosition - readLength);
        long newPosition = stream.Seek(offset, origin);
        if (readLength > 0) {
            // Same logical spot: unread bytes move to the front and the inner stream is stepped
            // forward past them again, keeping it just past the buffered data.
            if (oldPosition == newPosition) {
                if (readPosition > 0) {
                    Buffer.BlockCopy(buffer, readPosition, buffer, 0, readLength - readPosition);
                    readLength -= readPosition;
                    readPosition = 0;
                }

                if (readLength > 0)
                    stream.Seek(readLength, SeekOrigin.Current);
            } else if (oldPosition - readPosition < newPosition && newPosition < oldPosition + readLength - readPosition) {
                int shift = (int) (newPosition - oldPosition);
                Buffer.BlockCopy(buffer, readPosition + shift, buffer, 0, readLength - (readPosition + shift));
                readLength -= readPosition + shift;
                readPosition = 0;
                if (readLength > 0)
                    stream.Seek(readLength, SeekOrigin.Current);
            } else {
                readPosition = 0;
                readLength = 0;
            }
        }

        // Whichever branch ran, array index 0 now matches newPosition.
        bufferStart = newPosition;
        return newPosition;
    }

    public override void Close() {
        if (stream != null) {
            // Pending writes are sent out before closing, and the nulled fields make later calls
            // fail on the null checks.
            Flush();
            stream.Close();
        }

        stream = null;
        buffer = null;
    }

    public override void Flush() {
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 8));
        if (writePosition > 0) {
            FlushWrite();
            return;
        }

        // Unread bytes are only handed back when the inner stream can seek.
        if (readPosition < readLength && stream.CanSeek)
            FlushRead();
    }

    private void FlushRead() {
        // The difference is never positive, so this seeks back by the unread count; e.g.
        // readLength 100 and readPosition 40 seek by -60.
        if (readPosition - readLength != 0)
            stream.Seek(readPosition - readLength, SeekOrigin.Current);
        readPosition = 0;
        readLength = 0;
    }

    private void FlushWrite() {
        stream.Write(buffer, 0, writePosition);
        writePosition = 0;
        bufferStart = stream.Position;
        // The inner stream is flushed as well, so a buffered flush reaches the underlying storage
        // layer too.
        stream.Flush();
    }

    public override void SetLength(long value) {
        if (value < 0L)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("\0", 1));
        if (stream == null)
            throw new ArgumentNullException(BookmarkStart.b("\0", 1));
        if (!stream.CanSeek)
            throw new ArgumentException(BookmarkStart.b("\0", 1));
        if (!stream.CanWrite)
            throw new ArgumentException(BookmarkStart.b("\0", 1));
        // The buffer is emptied in whichever mode it is in, so stale bytes are not written or read
        // past the new length.
        if (writePosition > 0)
            FlushWrite();
        else if (readPosition < readLength)
            FlushRead();
        stream.SetLength(value);
    }
}
