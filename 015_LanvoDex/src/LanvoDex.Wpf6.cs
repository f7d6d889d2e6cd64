/*
 * Fixed-size byte array written in sequence. Position counts the bytes written, the array never
 * grows, and Buffer returns the whole array, unwritten bytes included.
 */
using Spire.License;
using System;

internal class ByteBuffer
{
    private byte[] buffer;
    private int position;

    public ByteBuffer(int capacity)
    {
        buffer = new byte[capacity];
    }

    public void WriteByte(byte value)
    {
        buffer[position++] = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Buffer()
    {
        return buffer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Position()
    {
        return position;
    }
}
