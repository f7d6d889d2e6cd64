/*
 * Keeps a private copy of a byte range passed to Write and reports that copy's array and length;
 * the three-argument constructor passes its arguments to the base.
 */
using System;

[CLSCompliant(false)]
internal class ShapeContainerData : ByteSegment
{
    private byte[] har;

    internal ShapeContainerData()
        : base()
    {

    }
    internal ShapeContainerData(byte[] buffer, int index, int count)
        : base(buffer, index, count)
    {
    }

    internal byte[] GetBuffer()
    {
        return this.har;
    }

    internal override int GetLength()
    {
        return this.har.Length;
    }

    internal override void Write(byte[] buffer, int index, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        if ((index < 0) || (index > buffer.Length))
        {
            throw new ArgumentOutOfRangeException("index", "cannot be negative or greater then buffer size");
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        // With the index check, this keeps index + count inside the buffer: for a 10-byte buffer,
        // index 8 and count 3 give 11, which throws.
        if ((count + index) > buffer.Length)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        if (this.har == null)
        {
            this.har = new byte[count];
        }
        else if (this.har.Length != count)
        {
            this.har = new byte[count];
        }
        Array.Copy(buffer, index, this.har, 0, count);
    }
}
