using System;
using System.Linq;
using System.IO;


/// <summary>
/// Stream wrapper that buffers reads and writes to an inner stream.
/// </summary>
internal class BufferedStreamWrapper : Stream
{
    private const int BUFFER_SIZE = 4096;
    private Stream innerStream;
    private byte[] buffer;
    private int bufStart;
    private int maxCount;
    private int bufEnd;
    private int maxBufferSize;
    private long stmStartPos;

    /// <summary>
    /// Gets a value indicating whether the current stream supports reading.
    /// </summary>
    /// <returns>
    ///   <b>true</b> if the stream supports reading; otherwise, <b>false</b>.
    /// </returns>
    public override bool CanRead
    {
        get
        {
            if (innerStream == null)
                throw new ArgumentNullException("");
            return innerStream.CanRead;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports writing.
    /// </summary>
    /// <returns>
    ///   <b>true</b> if the stream supports writing; otherwise, <b>false</b>.
    /// </returns>
    public override bool CanWrite
    {
        get
        {
            if (innerStream == null)
                throw new ArgumentNullException("");
            return innerStream.CanWrite;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports seeking.
    /// </summary>
    /// <returns>
    ///   <b>true</b> if the stream supports seeking; otherwise, <b>false</b>.
    /// </returns>
    public override bool CanSeek
    {
        get
        {
            if (innerStream == null)
                throw new ArgumentNullException("");
            return innerStream.CanSeek;
        }
    }

    /// <summary>
    /// Gets a value that determines the current length of the stream.
    /// </summary>
    /// <returns>
    /// A value that determines the current length of the stream.
    /// </returns>
    public override long Length
    {
        get
        {
            if (innerStream == null)
                throw new ArgumentNullException("");
            if (bufEnd > 0)
                FlushWriteBuffer();
            return innerStream.Length;
        }
    }


    /// <summary>
    /// Gets or sets the position of the stream.
    /// </summary>
    /// <returns>
    /// Gets or sets the current position of the stream object.
    /// </returns>
    public override long Position
    {
        get
        {
            return stmStartPos + bufStart + bufEnd;
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value");

            if (innerStream == null)
                throw new ArgumentNullException("");
            if (!innerStream.CanSeek)
                throw new ArgumentException("");

            if (bufEnd > 0)
                FlushWriteBuffer();

            if (value >= stmStartPos && value < stmStartPos + maxCount)
            {
                bufStart = (int)(value - stmStartPos);
                return;
            }

            bufStart = 0;
            maxCount = 0;
            stmStartPos = innerStream.Seek(value, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// Gets the inner source stream.
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.SpecialName]
    public Stream GetInnerStream()
    {
        return innerStream;
    }

    /// <summary>
    /// Initializes the <see cref="T:BufferedStreamWrapper"/> class.
    /// </summary>
    private BufferedStreamWrapper()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:BufferedStreamWrapper"/> class with the default buffer size.
    /// </summary>
    /// <param name="source">The inner source stream.</param>
    public BufferedStreamWrapper(Stream source)
        : this(source, BUFFER_SIZE)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:BufferedStreamWrapper"/> class.
    /// </summary>
    /// <param name="source">The inner source stream.</param>
    /// <param name="buffersize">The buffer size.</param>
    public BufferedStreamWrapper(Stream source, int buffersize)
    {
        if (source == null)
            throw new ArgumentNullException("");
        if (buffersize <= 0)
            throw new ArgumentOutOfRangeException("");

        innerStream = source;
        maxBufferSize = buffersize;

        if (!innerStream.CanRead && !innerStream.CanWrite)
            throw new ArgumentException("", "");
    }

    /// <summary>
    /// Reads a sequence of bytes from the current <see cref="T:System.IO.Stream"/> and advances the position within the stream by the number of bytes read.
    /// </summary>
    /// <param name="destBuffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) replaced by the bytes read from the current source.</param>
    /// <param name="offset">The zero-based byte offset in <paramref name="destBuffer"/> at which to begin storing the data read from the current stream.</param>
    /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
    /// <returns>
    /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
    /// </returns>
    public override int Read(byte[] destBuffer, int offset, int count)
    {
        int readout = maxCount - bufStart;
        int readin;

        if (readout == 0)
        {
            if (!innerStream.CanRead)
                throw new ArgumentException("");

            if (bufEnd > 0)
                FlushWriteBuffer();

            if (count >= maxBufferSize)
            {
                readout = innerStream.Read(destBuffer, offset, count);
                stmStartPos = innerStream.Position;
                bufStart = 0;
                maxCount = 0;
                return readout;
            }

            if (buffer == null)
                buffer = new byte[maxBufferSize];

            long oldStartPos = stmStartPos;
            stmStartPos = innerStream.Position;
            readout = innerStream.Read(buffer, 0, maxBufferSize);
            if (readout == 0)
            {
                stmStartPos = oldStartPos;
                return 0;
            }

            bufStart = 0;
            maxCount = readout;
        }

        if (readout > count)
            readout = count;

        Buffer.BlockCopy(buffer, bufStart, destBuffer, offset, readout);
        bufStart += readout;

        if (readout < count)
        {
            readin = innerStream.Read(destBuffer, offset + readout, count - readout);
            readout += readin;
            stmStartPos = innerStream.Position;
            bufStart = 0;
            maxCount = 0;
        }
        return readout;
    }

    /// <summary>
    /// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if at the end of the stream.
    /// </summary>
    /// <returns>
    /// The unsigned byte cast to an Int32, or -1 if at the end of the stream.
    /// </returns>
    public override int ReadByte()
    {
        if (innerStream == null)
            throw new ArgumentNullException("");
        if (maxCount == 0 && !innerStream.CanRead)
            throw new ArgumentException("");

        if (bufStart == maxCount)
        {
            if (bufEnd > 0)
                FlushWriteBuffer();
            if (buffer == null)
                buffer = new byte[maxBufferSize];

            stmStartPos = innerStream.Position;
            maxCount = innerStream.Read(buffer, 0, maxBufferSize);
            bufStart = 0;
        }

        if (bufStart == maxCount)
            return -1;

        return buffer[bufStart++];
    }





    /// <summary>
    /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
    /// </summary>
    /// <param name="destBuffer">An array of bytes. This method copies <paramref name="count"/> bytes from <paramref name="destBuffer"/> to the current stream.</param>
    /// <param name="offset">The zero-based byte offset in <paramref name="destBuffer"/> at which to begin copying bytes to the current stream.</param>
    /// <param name="count">The number of bytes to be written to the current stream. </param>
    public override void Write(byte[] destBuffer, int offset, int count)
    {
        if (destBuffer == null)
            throw new ArgumentNullException("");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("");
        if (count < 0)
            throw new ArgumentOutOfRangeException("");
        if (destBuffer.Length - offset < count)
            throw new ArgumentException();
        if (innerStream == null)
            throw new ArgumentNullException("");

        if (bufEnd == 0)
        {
            if (!innerStream.CanWrite)
                throw new ArgumentException("");
            if (bufStart < maxCount)
                DiscardReadBuffer();
        }

        if (bufEnd > 0)
        {
            int free = maxBufferSize - bufEnd;
            if (free > 0)
            {
                if (free > count)
                    free = count;

                Buffer.BlockCopy(destBuffer, offset, buffer, bufEnd, free);
                bufEnd += free;

                if (count == free)
                    return;

                offset += free;
                count -= free;
            }

            innerStream.Write(buffer, 0, bufEnd);
            stmStartPos = innerStream.Position;
            bufEnd = 0;
        }

        if (count >= maxBufferSize)
        {
            innerStream.Write(destBuffer, offset, count);
            stmStartPos = innerStream.Position;
            return;
        }

        if (count == 0)
            return;

        if (buffer == null)
        {
            buffer = new byte[maxBufferSize];
        }

        Buffer.BlockCopy(destBuffer, offset, buffer, 0, count);
        bufEnd += count;
    }

    /// <summary>
    /// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
    /// </summary>
    /// <param name="value">The byte to write to the stream.</param>
    public override void WriteByte(byte value)
    {
        if (innerStream == null)
            throw new ArgumentNullException("");

        if (bufEnd == 0)
        {
            if (!innerStream.CanWrite)
                throw new ArgumentException("");
            if (bufStart < maxCount)
                DiscardReadBuffer();
            if (buffer == null)
            {
                buffer = new byte[maxBufferSize];
            }
        }

        if (bufEnd == maxBufferSize)
        {
            FlushWriteBuffer();
        }

        buffer[bufEnd++] = value;
    }

    /// <summary>
    /// Sets the position within the current stream.
    /// </summary>
    /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.</param>
    /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
    /// <returns>
    /// The new position within the current stream.
    /// </returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        long oldPosition;
        long pos;
        if (innerStream == null)
            throw new ArgumentNullException("");
        if (!innerStream.CanSeek)
            throw new ArgumentException("");

        if (bufEnd > 0)
        {
            FlushWriteBuffer();
        }
        else if (origin == SeekOrigin.Current)
        {
            offset -= (maxCount - bufStart);
        }

        oldPosition = innerStream.Position + (bufStart - maxCount);
        pos = innerStream.Seek(offset, origin);

        if (maxCount > 0)
        {
            if (oldPosition == pos)
            {
                if (bufStart > 0)
                {
                    Buffer.BlockCopy(buffer, bufStart, buffer, 0, maxCount - bufStart);
                    maxCount -= bufStart;
                    bufStart = 0;
                }
                if (maxCount > 0)
                    innerStream.Seek(maxCount, SeekOrigin.Current);
            }
            else if (oldPosition - bufStart < pos && pos < oldPosition + maxCount - bufStart)
            {
                int newstart = (int)(pos - oldPosition);
                Buffer.BlockCopy(buffer, bufStart + newstart, buffer, 0, maxCount - (bufStart + newstart));
                maxCount -= bufStart + newstart;
                bufStart = 0;
                if (maxCount > 0)
                    innerStream.Seek(maxCount, SeekOrigin.Current);
            }
            else
            {
                bufStart = 0;
                maxCount = 0;
            }
        }

        stmStartPos = pos;
        return pos;
    }

    /// <summary>
    /// Closes the current stream and releases any resources (such as sockets and file handles) associated with the current stream.
    /// </summary>
    public override void Close()
    {
        if (innerStream != null)
        {
            Flush();
            innerStream.Close();
        }
        innerStream = null;
        buffer = null;
    }

    /// <summary>
    /// Clears all buffers for this stream and causes any buffered data to be written to the underlying device.
    /// </summary>
    public override void Flush()
    {
        if (innerStream == null)
            throw new ArgumentNullException("");

        if (bufEnd > 0)
        {
            FlushWriteBuffer();
            return;
        }

        if (bufStart < maxCount && innerStream.CanSeek)
        {
            DiscardReadBuffer();
        }
    }

    private void DiscardReadBuffer()
    {
        if (bufStart - maxCount != 0)
            innerStream.Seek(bufStart - maxCount, SeekOrigin.Current);
        bufStart = 0;
        maxCount = 0;
    }

    private void FlushWriteBuffer()
    {
        innerStream.Write(buffer, 0, bufEnd);
        bufEnd = 0;
        stmStartPos = innerStream.Position;
        innerStream.Flush();
    }

    /// <summary>
    /// Sets the length of the current stream.
    /// </summary>
    /// <param name="value">The desired length of the current stream in bytes.</param>
    public override void SetLength(long value)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException("");
        if (innerStream == null)
            throw new ArgumentNullException("");
        if (!innerStream.CanSeek)
            throw new ArgumentException("");
        if (!innerStream.CanWrite)
            throw new ArgumentException("");

        if (bufEnd > 0)
            FlushWriteBuffer();
        else if (bufStart < maxCount)
            DiscardReadBuffer();

        innerStream.SetLength(value);
    }
}
