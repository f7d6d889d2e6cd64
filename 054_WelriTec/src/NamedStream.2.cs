/*
 * Stream base class that carries a name, which subclasses may change, and offers a chunked copy
 * into another named stream.
 */
using System;
using System.IO;

internal abstract class NamedStream : Stream
{
    private string _name;

    public NamedStream(string name)
    {
        _name = name;
    }

    /// <summary>
    /// Copies from the current position to the end in 32 KB chunks, so the caller should position
    /// this stream first.
    /// </summary>
    public virtual void CopyTo(NamedStream dest)
    {
        const int bufSize = 0x8000;
        byte[] buf = new byte[bufSize];
        int bytesRead = 0;
        long pos = 0;

        if (dest == null)
            throw new ArgumentNullException("dest");
        pos = this.Position;
        while ((bytesRead = this.Read(buf, 0, bufSize)) > 0)
            dest.Write(buf, 0, bytesRead);
    }

    public string GetName()
    {
        return _name;
    }

    protected void SetName(string value)
    {
        _name = value;
    }
}
