/*
 * Forwards read, write, seek, close and length calls on an untyped handle to System.IO.Stream.
 * Because the handle is cast with `as`, a null or non-Stream handle becomes null and causes an
 * ArgumentException. Every member is virtual, so a subclass can handle other kinds of handle.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class StreamAdapter
{
    public virtual int Read(object A_0, byte[] A_1, int A_2, int A_3)
    {
        Stream stream = A_0 as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0x10));
        }
        // Returns the count from Stream.Read, which may be fewer bytes than A_3 asks for and is 0
        // at the end of the stream.
        return stream.Read(A_1, A_2, A_3);
    }

    public virtual void Write(object A_0, byte[] A_1, int A_2, int A_3)
    {
        Stream stream = A_0 as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }
        stream.Write(A_1, A_2, A_3);
    }

    public virtual long Seek(object A_0, long A_1, SeekOrigin A_2)
    {
        // An offset of -1 returns -1 at once, before the handle is checked, so even a non-Stream
        // handle does not throw here.
        if (A_1 == -1L)
        {
            return -1L;
        }
        Stream stream = A_0 as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 2));
        }
        return stream.Seek(A_1, A_2);
    }

    public virtual void Close(object A_0)
    {
        Stream stream = A_0 as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0xE));
        }
        stream.Close();
    }

    public virtual long GetLength(object A_0)
    {
        Stream stream = A_0 as Stream;
        if (stream == null)
        {
            throw new ArgumentException(PdfNamedAction.b("", 0x13));
        }
        // Stream.Length throws NotSupportedException on streams that cannot seek.
        return stream.Length;
    }
}
