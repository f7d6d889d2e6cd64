/*
 * Turns primitive values into raw bytes and writes them straight into the wrapped stream, keeping
 * no buffer of its own. Each typed Write encodes through BitConverter, so byte order follows the
 * machine, then hands the array to Write(byte[]). GetPosition and SetPosition move the stream
 * cursor, so callers can return and overwrite earlier bytes.
 */
using System;
using System.Text;
using System.IO;

internal class BinaryStreamWriter
{
    protected Stream baseStream;
    /// <summary>
    /// Holds only the most recent encoded value; every typed Write replaces it with a new array.
    /// </summary>
    protected byte[] scratchBuffer;

    internal BinaryStreamWriter(Stream stream)
    {
        baseStream = stream;
    }

    internal Stream BaseStream
    {
        get { return baseStream; }
    }

    internal void Write(byte[] buffer, int count)
    {
        baseStream.Write(buffer, 0, count);
    }

    internal void Write(byte[] buffer, int offset, int count)
    {
        baseStream.Write(buffer, offset, count);
    }

    internal void Write(byte[] buffer)
    {
        baseStream.Write(buffer, 0, buffer.Length);
    }

    internal void Write(byte value)
    {
        baseStream.WriteByte(value);
    }

    internal void Write(char value)
    {
        // A char goes out as its two-byte UTF-16 code unit, not through a text encoding.
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal void Write(UInt32 value)
    {
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal void Write(Int32 value)
    {
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal void Write(UInt16 value)
    {
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal void Write(Int16 value)
    {
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal void WriteInt16(Int32 value)
    {
        // The cast keeps only the low 16 bits in an unchecked context, so 70000 is written as
        // 4464.
        scratchBuffer = BitConverter.GetBytes((Int16)value);
        Write(scratchBuffer);
    }

    internal void Write(double value)
    {
        scratchBuffer = BitConverter.GetBytes(value);
        Write(scratchBuffer);
    }

    internal long GetPosition()
    {
        return baseStream.Position;
    }

    internal void SetPosition(long position)
    {
        // Seek works only on a seekable stream, and the offset counts from the start of the
        // stream.
        baseStream.Seek(position, SeekOrigin.Begin);
    }

    internal void Flush()
    {
    }
}
