/*
 * Wraps another stream in one direction only, chosen by the mode. Reads pass the inner stream's
 * bytes through the owner's kgw before copying them to the caller. Writes pass the caller's bytes
 * through kgv and write the result to the inner stream. Seeking, length and position are not
 * supported.
 */
using System.IO;
using System;

internal class TransformStream : Stream
{
    private ArchiveOwner owner;
    private Stream stream;
    private SortOrder4 mode;

    public TransformStream(Stream stream, ArchiveOwner owner, SortOrder4 mode)
    {
        this.owner = owner;
        this.stream = stream;
        this.mode = mode;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // In Write mode reads are rejected, and in Read mode writes are rejected, matching CanRead
        // and CanWrite.
        if (mode == SortOrder4.Write)
        {
            throw new NotSupportedException("");
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("");
        }
        // Only the first read bytes of the result are copied, so kgw must return at least that
        // many; 0 signals the inner stream's end.
        byte[] data = new byte[count];
        int read = stream.Read(data, 0, count);
        byte[] transformed = owner.kgw(data, read);
        for (int i = 0; i < read; i++)
        {
            buffer[offset + i] = transformed[i];
        }
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (mode == SortOrder4.Read)
        {
            throw new NotSupportedException("");
        }
        if (buffer == null)
        {
            throw new ArgumentNullException("");
        }
        if (count == 0)
        {
            return;
        }
        byte[] data = null;
        // At offset 0 the caller's buffer goes to kgv as it is, with count; otherwise the count
        // bytes from offset are copied out first.
        if (offset == 0)
        {
            data = buffer;
        }
        else
        {
            data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = buffer[offset + i];
            }
        }
        // The whole result is written, so its length may differ from count.
        byte[] transformed = owner.kgv(data, count);
        stream.Write(transformed, 0, transformed.Length);
    }

    public override bool CanRead
    {
        get
        {
            return mode == SortOrder4.Read;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return mode == SortOrder4.Write;
        }
    }

    /// <summary>
    /// The inner stream is not flushed.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }
}
