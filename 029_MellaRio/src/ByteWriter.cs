using System;

internal class ByteWriter
{
    private byte[] buffer;

    private int position;

    internal ByteWriter(int capacity)
    {
        if (capacity < 16)
            capacity *= 2;
        this.buffer = new byte[capacity];
        this.position = 0;
    }

    /** adds a byte to the stream */
    internal void WriteByte(byte value)
    {
        this.EnsureCapacity(1);
        this.buffer[this.position++] = value;
    }

    /** adds byte(s) to the stream */
    internal void WriteBytes(byte[] source, int offset, int count)
    {
        this.EnsureCapacity(count);
        Array.Copy(source, offset, this.buffer, this.position, count);
        this.position += count;
    }

    /** writes byte(s) at the given offset of the stream */
    internal void WriteBytesAt(int target, byte[] source, int offset, int count)
    {
        Array.Copy(source, offset, this.buffer, target, count);
    }

    /** reserves size in the byte array */
    internal void Advance(int count)
    {
        this.EnsureCapacity(count);
        this.position += count;
    }

    /** copies the current contents of the stream to byte array */
    internal void CopyTo(byte[] destination, int offset)
    {
        Array.Copy(this.buffer, 0, destination, offset, this.position);
    }

    private void EnsureCapacity(int count)
    {
        if (this.position + count > this.buffer.Length)
        {
            int length = this.buffer.Length * 2;
            if (length < this.position + count)
                length = this.position + count;
            byte[] array = new byte[length];
            Array.Copy(this.buffer, 0, array, 0, this.position);
            this.buffer = array;
        }
    }

    /** returns the number of bytes written */
    internal int Length()
    {
        return this.position;
    }
}
