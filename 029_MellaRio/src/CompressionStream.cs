using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompressionStream : Stream
{
    internal CompressionEngine Engine;
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompressionStream"/> class with the
    /// specified target stream and mode, using the default level.
    /// </summary>
    /// <param name="stream">The stream to read from or write to.</param>
    /// <param name="mode">Whether the stream compresses or decompresses.</param>
    public CompressionStream(Stream stream, PaneState mode) : this(stream, mode, ResolveResult.Default, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompressionStream"/> class with the
    /// specified target stream, mode and level.
    /// </summary>
    /// <param name="stream">The stream to read from or write to.</param>
    /// <param name="mode">Whether the stream compresses or decompresses.</param>
    /// <param name="level">The compression level.</param>
    public CompressionStream(Stream stream, PaneState mode, ResolveResult level) : this(stream, mode, level, false)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompressionStream"/> class with the
    /// specified target stream and mode, and a value that indicates whether to leave the
    /// target stream open after this object is disposed.
    /// </summary>
    /// <param name="stream">The stream to read from or write to.</param>
    /// <param name="mode">Whether the stream compresses or decompresses.</param>
    /// <param name="leaveOpen">
    /// <b>true</b> to leave the target stream open after this object is disposed; otherwise, <b>false</b>.
    /// </param>
    public CompressionStream(Stream stream, PaneState mode, bool leaveOpen) : this(stream, mode, ResolveResult.Default, leaveOpen)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompressionStream"/> class with the
    /// specified target stream, mode and level, and a value that indicates whether to leave
    /// the target stream open after this object is disposed.
    /// </summary>
    /// <param name="stream">The stream to read from or write to.</param>
    /// <param name="mode">Whether the stream compresses or decompresses.</param>
    /// <param name="level">The compression level.</param>
    /// <param name="leaveOpen">
    /// <b>true</b> to leave the target stream open after this object is disposed; otherwise, <b>false</b>.
    /// </param>
    public CompressionStream(Stream stream, PaneState mode, ResolveResult level, bool leaveOpen)
    {
        Engine = new CompressionEngine(stream, mode, level, EngineOptions.Zlib, leaveOpen);
    }

    /// <summary>
    /// Gets the flush kind of the underlying engine.
    /// </summary>
    public virtual EventKind2 GetBuffer()
    {
        return Engine.FlushKind;
    }

    /// <summary>
    /// Sets the flush kind of the underlying engine.
    /// </summary>
    public virtual void SetBuffer(EventKind2 value)
    {
        if (_disposed)
            throw new ObjectDisposedException(RecordTableEnumerator.b("", 5));

        Engine.FlushKind = value;
    }

    /// <summary>
    /// Gets the buffer size.
    /// </summary>
    public int GetBufferSize()
    {
        return Engine.BufferSize;
    }

    /// <summary>
    /// Sets the buffer size.
    /// </summary>
    public void SetBufferSize(int value)
    {
        if (_disposed)
            throw new ObjectDisposedException(RecordTableEnumerator.b("", 15));

        if (Engine.WorkingBuffer != null)
            throw new StorageException(RecordTableEnumerator.b("", 15));

        if (value < 1024)
            throw new StorageException(string.Format(RecordTableEnumerator.b("", 15), value, 1024));

        Engine.BufferSize = value;
    }

    /// <summary>
    /// Gets the input byte count of the codec.
    /// </summary>
    public virtual long GetInputBytes()
    {
        return Engine.Codec.InputCount;
    }

    /// <summary>
    /// Gets the output byte count of the codec.
    /// </summary>
    public virtual long GetOutputBytes()
    {
        return Engine.Codec.OutputCount;
    }

    /// <summary>
    /// Releases the resources used by the <see cref="CompressionStream"/>.
    /// </summary>
    /// <param name="disposing"><b>true</b> to release both managed and unmanaged
    /// resources; <b>false</b> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (!_disposed)
            {
                if (disposing && Engine != null)
                {
                    Engine.Close();
                }
                // Ensure we don't try and close twice.
                _disposed = true;
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports reading.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            if (_disposed)
                throw new ObjectDisposedException(RecordTableEnumerator.b("", 3));

            return Engine.BaseStream.CanRead;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports seeking.
    /// </summary>
    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports writing.
    /// </summary>
    public override bool CanWrite
    {
        get
        {
            if (_disposed)
                throw new ObjectDisposedException(RecordTableEnumerator.b("", 3));

            return Engine.BaseStream.CanWrite;
        }
    }

    /// <summary>
    /// Clears all buffers for this stream and writes any buffered data to the underlying device.
    /// </summary>
    public override void Flush()
    {
        if (_disposed)
            throw new ObjectDisposedException(RecordTableEnumerator.b("", 9));

        Engine.Flush();
    }

    /// <summary>
    /// Finishes the pending work of the underlying engine.
    /// </summary>
    public void Finish()
    {
        Engine.Finish();
    }

    /// <summary>
    /// Gets a value indicating the length in bytes of the stream.
    /// </summary>
    /// <remarks>
    /// This property is not supported on this stream and always throws
    /// <see cref="T:System.NotSupportedException"/>.
    /// </remarks>
    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Gets the current position in this stream.
    /// </summary>
    /// <remarks>
    /// Setting the position is not supported on this stream and always throws
    /// <see cref="T:System.NotSupportedException"/>.
    /// </remarks>
    public override long Position
    {
        get
        {
            if (Engine.Mode == CompressionEngine.PositionMode.Writer)
                return Engine.Codec.OutputCount;
            else if (Engine.Mode == CompressionEngine.PositionMode.Reader)
                return Engine.Codec.InputCount;

            return 0;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads data from the current <see cref="CompressionStream"/>.
    /// </summary>
    /// <param name="buffer">The array to store the bytes read.</param>
    /// <param name="offset">The position in the buffer to begin storing the data.</param>
    /// <param name="count">The maximum number of bytes to read.</param>
    /// <returns>The total number of bytes read into the buffer.</returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (_disposed)
            throw new ObjectDisposedException(RecordTableEnumerator.b("", 17));

        return Engine.Read(buffer, offset, count);
    }

    /// <summary>
    /// Sets the position within the current stream.
    /// </summary>
    /// <remarks>
    /// This member is not supported on this stream and always throws
    /// <see cref="T:System.NotSupportedException"/>.
    /// </remarks>
    /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.</param>
    /// <param name="origin">A value of type <see cref="System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
    /// <returns>The new position within the current stream.</returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Sets the length of the current stream.
    /// </summary>
    /// <remarks>
    /// This member is not supported on this stream and always throws
    /// <see cref="T:System.NotSupportedException"/>.
    /// </remarks>
    /// <param name="value">The desired length of the current stream in bytes.</param>
    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Writes data to the current <see cref="CompressionStream"/>.
    /// </summary>
    /// <param name="buffer">An array of bytes that provides the data to write to the current stream.</param>
    /// <param name="offset">The byte offset in <paramref name="buffer"/> at which to begin writing bytes.</param>
    /// <param name="count">The maximum number of bytes to write.</param>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (_disposed)
            throw new ObjectDisposedException(RecordTableEnumerator.b("", 8));

        Engine.Write(buffer, offset, count);
    }


    /// <summary>
    /// Compresses the specified string to an array of <see cref="T:System.Byte"/> values.
    /// </summary>
    /// <returns>
    /// An array that contains the compressed bytes.
    /// </returns>
    /// <param name="buffer">A <see cref="T:System.String"/> to compress. </param>
    public static byte[] CompressText(string buffer)
    {
        using (MemoryStream output = new MemoryStream())
        {
            Stream stream = new CompressionStream(output, PaneState.Compress, ResolveResult.Best);
            CompressionEngine.CompressString(buffer, stream);
            byte[] returnByte = output.ToArray();
            return returnByte;
        }

    }

    /// <summary>
    /// Compresses the specified array of <see cref="T:System.Byte"/> values.
    /// </summary>
    /// <returns>
    /// An array that contains the compressed bytes.
    /// </returns>
    /// <param name="input">An array of <see cref="T:System.Byte"/> to compress. </param>
    public static byte[] CompressBytes(byte[] input)
    {

        using (var output = new MemoryStream())
        {
            Stream stream = new CompressionStream(output, PaneState.Compress, ResolveResult.Best);
            CompressionEngine.CompressBuffer(input, stream);
            byte[] returnByte = output.ToArray();
            return returnByte;
        }

    }

    /// <summary>
    ///  Decompresses the specified array of <see cref="T:System.Byte"/> values to a string.
    /// </summary>
    /// <returns>
    ///  The decompressed <see cref="T:System.String"/>.
    /// </returns>
    /// <param name="input">An array of <see cref="T:System.Byte"/> integers to decompress. </param>
    public static string DecompressToText(byte[] input)
    {
        using (var output = new MemoryStream(input))
        {
            Stream stream = new CompressionStream(output, PaneState.Decompress);
            string returnByte = CompressionEngine.DecompressString(input, stream);
            return returnByte;
        }
    }

    /// <summary>
    ///  Decompresses the specified array of <see cref="T:System.Byte"/> values.
    /// </summary>
    /// <returns>
    ///  The decompressed bytes.
    /// </returns>
    /// <param name="input">An array of <see cref="T:System.Byte"/> integers to decompress. </param>
    public static byte[] DecompressBytes(byte[] input)
    {
        using (var output = new MemoryStream(input))
        {
            Stream stream = new CompressionStream(output, PaneState.Decompress);
            byte[] returnByte = CompressionEngine.DecompressBuffer(input, stream);
            return returnByte;
        }

    }

}
