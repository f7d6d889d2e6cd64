/*
 * Forwards read, write, seek, close and length calls on an untyped target to System.IO.Stream,
 * throwing ArgumentException when the target is not a Stream.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class StreamAdapter
{
    /// <summary>
    /// Returns Stream.Read's count, which can be below count; 0 means the end of the stream.
    /// </summary>
    public virtual int Read(object target, byte[] buffer, int offset, int count)
    {
        Stream stream = target as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b(0, 968));
        }
        return stream.Read(buffer, offset, count);
    }

    public virtual void Write(object target, byte[] buffer, int offset, int count)
    {
        Stream stream = target as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b(0, 970));
        }
        stream.Write(buffer, offset, count);
    }

    public virtual long Seek(object target, long offset, SeekOrigin origin)
    {
        // An offset of -1 returns -1 before the target is checked, so a null or non-Stream target
        // raises nothing here.
        if (offset == -1)
        {
            return -1L;
        }
        Stream stream = target as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b(0, 974));
        }
        return stream.Seek(offset, origin);
    }

    public virtual void Close(object target)
    {
        Stream stream = target as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b(0, 2));
        }
        stream.Close();
    }

    /// <summary>
    /// Throws whatever Stream.Length throws, such as NotSupportedException for unseekable streams.
    /// </summary>
    public virtual long Length(object target)
    {
        Stream stream = target as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b(0, 372));
        }
        return stream.Length;
    }
}
