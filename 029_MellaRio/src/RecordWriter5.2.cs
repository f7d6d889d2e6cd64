/*
 * A thin writer over a caller-supplied stream. The byte-array overloads pass straight to
 * Stream.Write, and each numeric overload converts its value with BitConverter into the shared
 * buffer field and writes the whole array. The bytes therefore follow the machine's byte order,
 * and the field holds only the last converted value. Position and SeekTo read and move the stream
 * position. Flush does nothing and does not flush the stream.
 */
using System;
using System.IO;

internal partial class RecordWriter5
{
    protected Stream baseStream;
    protected byte[] buffer;

    internal RecordWriter5(Stream stream)
    {
        this.baseStream = stream;
    }

    internal Stream BaseStream
    {
        get { return this.baseStream; }
    }

    internal void Write(byte[] data, int count)
    {
        this.baseStream.Write(data, 0, count);
    }

    internal void Write(byte[] data, int offset, int count)
    {
        this.baseStream.Write(data, offset, count);
    }

    internal void Write(byte[] data)
    {
        this.baseStream.Write(data, 0, data.Length);
    }

    internal void Write(byte value)
    {
        this.baseStream.WriteByte(value);
    }

    /// <summary>
    /// A char goes out as the two bytes of its UTF-16 code unit, with no text encoding applied.
    /// </summary>
    internal void Write(char value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    internal void Write(uint value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    internal void Write(int value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    internal void Write(ushort value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    internal void Write(short value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    /// <summary>
    /// The int is cut to its low 16 bits before the two bytes are written; for example, 65537 is
    /// written as 1.
    /// </summary>
    internal void WriteShort(int value)
    {
        this.buffer = BitConverter.GetBytes((short)value);
        this.Write(this.buffer);
    }

    internal void Write(double value)
    {
        this.buffer = BitConverter.GetBytes(value);
        this.Write(this.buffer);
    }

    /// <summary>
    /// Reading Position needs a seekable stream, or the stream throws NotSupportedException.
    /// </summary>
    internal long Position()
    {
        return this.baseStream.Position;
    }

    /// <summary>
    /// The seek is measured from the start of the stream, so position is an absolute offset.
    /// </summary>
    internal void SeekTo(long position)
    {
        this.baseStream.Seek(position, SeekOrigin.Begin);
    }

    internal void Flush()
    {
    }
}
