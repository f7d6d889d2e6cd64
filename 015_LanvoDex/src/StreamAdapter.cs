/*
 * Forwards read, write, seek, close and length calls to a source passed as a plain object. Each
 * method first casts the source to Stream and throws ArgumentException when that cast fails. The
 * methods are virtual, so subclasses can supply other behaviour.
 */
using System;
using System.IO;

/*
Stream wrapper.
*/
class StreamAdapter
{
    public virtual int Read(object source, byte[] buffer, int offset, int count)
    {
        Stream s = source as Stream;
        if (s == null)
        {
            throw new ArgumentException("Operation valid only on real stream object");
        }
        // This may return fewer bytes than count, and zero at the end of the stream.
        return s.Read(buffer, offset, count);
    }

    public virtual void WriteToStream(object source, byte[] buffer, int offset, int count)
    {
        Stream s = source as Stream;
        if (s == null)
        {
            throw new ArgumentException("Operation valid only on real stream object");
        }
        s.Write(buffer, offset, count);
    }

    public virtual long Seek(object source, long offset, SeekOrigin loc)
    {
        // An offset of -1 returns -1 at once, before the source is checked, so even a non-stream
        // source gets no exception here.
        if (offset == -1)
        {
            // Invalid offset, do not propagate
            return -1;
        }
        Stream s = source as Stream;
        if (s == null)
        {
            throw new ArgumentException("Operation valid only on real stream object");
        }
        return s.Seek(offset, loc);
    }

    public virtual void Close(object source)
    {
        Stream s = source as Stream;
        if (s == null)
        {
            throw new ArgumentException("Operation valid only on real stream object");
        }
        s.Close();
    }

    public virtual long GetStreamLength(object source)
    {
        Stream s = source as Stream;
        if (s == null)
        {
            throw new ArgumentException("Operation valid only on real stream object");
        }
        return s.Length;
    }
}
