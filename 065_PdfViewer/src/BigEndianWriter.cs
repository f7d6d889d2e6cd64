/*
 * Wraps BinaryWriter so that, when the network-order flag is set at construction, every multi-byte
 * numeric Write override reverses the bytes BitConverter produces before writing them. Otherwise
 * each call passes straight to the base writer. The flag cannot change afterwards, so a writer
 * keeps one byte order for its whole life.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// BinaryWriter that can be configured to write multi-byte values in
/// network (big-endian) byte order.
/// </summary>
internal class BigEndianWriter : System.IO.BinaryWriter
{
    /// <summary>
    /// Set only by the three-argument constructor. When true, numeric writes are byte-reversed.
    /// </summary>
    private bool flip;

    /// <summary>
    /// Leaves the flag false, so all writes use the base writer's byte order.
    /// </summary>
    public BigEndianWriter(System.IO.Stream stream) : base(stream)
    {
    }
    
    public BigEndianWriter(System.IO.Stream stream, Encoding encoding) : base(stream, encoding)
    {
    }

    public BigEndianWriter(System.IO.Stream stream, Encoding encoding, bool networkOrder) : base(stream, encoding)
    {
        this.flip = networkOrder;
    }

    /// <summary>
    /// Converts to double, so the value keeps only double precision. In network order it throws
    /// NotSupportedException instead of writing anything.
    /// </summary>
    public void WriteDecimal(decimal value)
    {
        if (flip)
            throw new NotSupportedException();
        Write(decimal.ToDouble(value));
    }

    public override void Write(double value)
    {
        if (flip)
        {
            // BitConverter returns bytes in the machine's order, so reversing them yields
            // big-endian only on a little-endian machine; there the int 1 comes out as 00 00 00
            // 01.
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            // Calls the byte-array overload, which this class does not override, so the reversed
            // bytes are written as they stand.
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(float value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(int value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(long value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(short value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(uint value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(ulong value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }

    public override void Write(ushort value)
    {
        if (flip)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            this.Write(bytes);
        }
        else
        {
            base.Write(value);
        }
    }
}
