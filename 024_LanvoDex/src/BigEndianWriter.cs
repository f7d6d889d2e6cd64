/*
 * Writes numbers to a stream in big-endian order when the flag is set, and in BinaryWriter's usual
 * little-endian order otherwise. Each numbered Write method checks the flag. If it is set, the
 * method reverses the bytes BitConverter gives for the value and writes them as one byte array.
 * Only the three-argument constructor can set the flag, so the other two constructors give a plain
 * BinaryWriter.
 */
using System;
using System.IO;
using System.Text;

internal class BigEndianWriter : BinaryWriter
{
    public BigEndianWriter(Stream output) : base(output)
    {
    }

    public BigEndianWriter(Stream output, Encoding encoding) : base(output, encoding)
    {
    }

    /// <summary>
    /// The encoding is passed on to BinaryWriter, and the flag decides the byte order for every
    /// numbered Write method below.
    /// </summary>
    public BigEndianWriter(Stream output, Encoding encoding, bool bigEndian) : base(output, encoding)
    {
        this.bigEndian = bigEndian;
    }

    /// <summary>
    /// On a little-endian machine with the flag set, 1.0 becomes 3F F0 00 00 00 00 00 00, the
    /// reverse of BitConverter's 00 00 00 00 00 00 F0 3F.
    /// </summary>
    public void Write9(double value) {
        if (this.bigEndian) {
            byte[] a = BitConverter.GetBytes(value);
            Array.Reverse(a);
            base.Write(a);
            return;
        }
        base.Write(value);
    }

    public void Write8(float value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public void Write5(short value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public void Write4(uint value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public void Write3(ulong value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public void Write2(ushort value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    /// <summary>
    /// With the flag set on a little-endian machine, 1 is written as 00 00 00 01 rather than 01 00
    /// 00 00.
    /// </summary>
    public void Write7(int value) {
        if (this.bigEndian) {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public void Write6(long value)
    {
        if (this.bigEndian)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            base.Write(array);
            return;
        }
        base.Write(value);
    }

    public override void Write(decimal value)
    {
        if (this.bigEndian)
        {
            // With the flag set, decimals are refused, while a false flag falls through to
            // BinaryWriter's own decimal layout.
            throw new NotSupportedException();
        }
        base.Write(value);
    }

    /// <summary>
    /// This is false unless the three-argument constructor sets it, and nothing changes it
    /// afterwards.
    /// </summary>
    private bool bigEndian;
}
